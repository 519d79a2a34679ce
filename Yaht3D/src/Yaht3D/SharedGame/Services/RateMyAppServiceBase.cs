/*
 * Counts app launches and asks the user to rate the app on the fifth and tenth, unless they have
 * already rated it; platform subclasses provide the store-rating action.
 */
using Yaht3D.SharedGame.Screens.Popups;

namespace Yaht3D.SharedGame.Services
{
    public abstract class RateMyAppServiceBase : IRateMyAppService
    {
        protected readonly ISettingsService _settingsService;
        private readonly INavigationService _navigationService;

        protected RateMyAppServiceBase(ISettingsService settingsService, INavigationService navigationService)
        {
            _settingsService = settingsService;
            _navigationService = navigationService;
        }

        public void ShowPrompt()
        {
            var launchCount = _settingsService.LaunchCount;
            launchCount++;
            // The count is saved on every call, even when the user has rated the app, so it keeps
            // rising.
            _settingsService.LaunchCount = launchCount;

            if (!_settingsService.HasUserRatedApp)
            {
                // Only these exact counts show the popup, for example the call that takes the
                // count from 4 to 5; from 11 on the popup never appears.
                if (launchCount == 5 || launchCount == 10)
                {
                    var title = "WE'D LOVE YOU TO RATE OUR APP 5 STARS.";
                    var detail = "SHOWING US SOME LOVE ON THE STORE HELPS US TO CONTINUE TO WORK ON THE APP AND MAKE THINGS EVEN BETTER!";

                    _navigationService.AddScreen(new RateMyAppPopup(title, detail));
                }
            }
        }

        public abstract void RateAppInStore();
    }
}

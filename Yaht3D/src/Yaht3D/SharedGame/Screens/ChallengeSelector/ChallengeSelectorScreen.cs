/*
 * Shows the offline challenges as a four-per-row grid of numbered buttons inside a scroll view,
 * using the state loaded from the offline challenge status service. LoadContent builds the UI and
 * then awaits the first load. Clicking an unlocked challenge builds a game from its spec and
 * pushes a ChallengeGameScreen, and it sets a flag so the list reloads when the player navigates
 * back. Clicking a locked challenge shows a popup with the reason from the status service. A
 * trailing locked button after the last challenge shows either a congratulation or a locked popup,
 * depending on the stars of the last challenge.
 */
using Microsoft.Xna.Framework;
using Yaht3D.SharedGame.ChallengeManagers;
using Yaht3D.SharedGame.OfflineChallengeMode;
using Yaht3D.SharedGame.Screens.ChallengeGame;
using Yaht3D.SharedGame.Screens.Popups;
using Yaht3D.SharedGame.Services;
using Yaht3D.SharedGame.UI;
using Yaht3D.SharedGame.UI.Core;

namespace Yaht3D.SharedGame.Screens.ChallengeSelector;

public class ChallengeSelectorScreen : BannerAdScreen
{
    /// <summary>
    /// Key of the attached property that stores each button's challenge number, which the button's
    /// click handler reads back.
    /// </summary>
    private static string ChallengeNumberProperty = "ChallengeNumber";

    private ChallengeScreenControl _ui;
    /// <summary>
    /// Set when a game screen is pushed; OnNavigatedBackToScreen clears it and reloads, so stars
    /// and lock states reflect the game just played.
    /// </summary>
    private bool _shouldRefreshWhenNavigatingBackToThisScreen;
    /// <summary>
    /// List from the most recent load; OnChallengeButtonClicked indexes it by challengeNumber - 1,
    /// so it relies on challenge N sitting at index N-1.
    /// </summary>
    private List<ChallengeSelectorModel> _challenges;

    public override string ScreenName => "ChallengeSelector";

    public override async void LoadContent()
    {
        base.LoadContent();

        _ui = UiFactory.MakeChallengeScreenControl(Content);
        _ui.FeedbackButtonClicked += (_, _) => OnFeedbackButtonClicked();
        _ui.HomeButtonClicked += (_, _) => OnHomeButtonClicked();
        _ui.SettingsButtonClicked += (_, _) => OnSettingsButtonClicked();

        ScrollView = new ScrollView(ScreenManager.GraphicsDevice, _resolutionAwareFonts, new Yaht3DViewportAdapter(ScreenManager.GraphicsDevice), new GuiRenderer(ScreenManager.SpriteBatch, _resolutionAwareFonts, _textureRegionService));
        ScrollViewPlaceholder = _ui.ScrollViewPlaceholder;

        SetContent(_ui, 400);

        // Because LoadContent is async void, its caller continues before the challenges arrive,
        // and the buttons appear only once SetChallenges runs.
        await LoadChallenges();
    }

    private async Task LoadChallenges()
    {
        _challenges = await ScreenManager.Game.Services.GetService<IOfflineChallengeStatusService>().GetStateOfChallenges();
        SetChallenges(_challenges);
    }

    private void SetChallenges(List<ChallengeSelectorModel> challenges)
    {
        var numOfChallenges = challenges.Count;
        var numOfRows = numOfChallenges / 4;
        if (numOfChallenges % 4 > 0)
        {
            numOfRows++;
        }
        var grid = new WrapGrid
        {
            ItemsPerRow = 4,
            HorizontalSpacing = 9,
            VerticalSpacing = 9,
            Padding = new(20, 0, 20, 72)
        };

        for (var i = 0; i < numOfChallenges; i++)
        {
            var challenge = challenges[i];
            // D2 pads to two digits, so 3 becomes "03" and 12 stays "12".
            var challengeNumberStr = $"{challenge.ChallengeNumber:D2}";
            var button = challenge.IsLocked ? UiFactory.MakeLockedChallengeButton(challengeNumberStr) : UiFactory.MakeChallengeButton(challengeNumberStr, challenge.NumOfStars);
            button.Clicked += (_, _) =>
            {
                // The number is read from the button at click time; it is attached just below, and
                // that happens before the button is added to the grid and can be clicked.
                var challengeNumber = (int)button.GetAttachedProperty(ChallengeNumberProperty);
                OnChallengeButtonClicked(challengeNumber);
            };
            button.SetAttachedProperty(ChallengeNumberProperty, challenge.ChallengeNumber);
            grid.Items.Add(button);
        }

        // The trailing button is numbered one past the count, so with 12 challenges it shows "13".
        var lockedButton = UiFactory.MakeLockedChallengeButton($"{numOfChallenges + 1:D2}");
        lockedButton.Clicked += (_, _) =>
        {
            // Only the last challenge is checked: any stars on it count as the set being finished.
            if (challenges[challenges.Count - 1].NumOfStars > 0)
            {
                var popup = new InfoPopup();
                popup.Icon = "Icons/trophy";
                popup.Title = "WELL DONE";
                popup.Text = "KEEP AN EYE OUT FOR MORE CHALLENGES WITH APP UPDATES";
                popup.ButtonText = "GREAT";
                // Only this popup wires its button to close itself; the locked popup below sets no
                // button handler here.
                popup.ButtonClicked += (s, a) => _navigationService.ExitScreen(popup);
                _navigationService.AddScreen(popup);
            }
            else
            {
                var popup = new InfoPopup();
                popup.Icon = "Icons/lock";
                popup.Title = "LOCKED";
                popup.Text = "YOU MUST COMPLETE THE PREVIOUS CHALLENGE.";
                _navigationService.AddScreen(popup);
            }
        };
        grid.Items.Add(lockedButton);

        ScrollView.SetContent(grid);
    }

    private async void OnChallengeButtonClicked(int challengeNumber)
    {
        var offlineChallengeSpecService = ScreenManager.Game.Services.GetService<IOfflineChallengeSpecService>();
        // challengeNumber is 1-based, so challenge 1 is at index 0.
        if (_challenges[challengeNumber - 1].IsLocked)
        {
            var reasonLocked = await ScreenManager.Game.Services.GetService<IOfflineChallengeStatusService>().ReasonChallengeLocked(challengeNumber);
            var popup = new InfoPopup();
            popup.Icon = "Icons/lock";
            popup.Title = "LOCKED";
            popup.Text = reasonLocked;
            _navigationService.AddScreen(popup);
        }
        else
        {
            // Set before the awaits, so the list reloads on return even though the game screen is
            // pushed later.
            _shouldRefreshWhenNavigatingBackToThisScreen = true;

            var challengeSpec = await offlineChallengeSpecService.GetOfflineChallengeSpec(challengeNumber);
            // Each step needs the previous one's result: the spec gives the game id, and the id
            // loads the challenge manager that the game screen receives.
            var challengeId = await ScreenManager.Game.Services.GetService<IOfflineChallengeFactory>().CreateGame(challengeSpec);
            var screen = new ChallengeGameScreen(
                await ScreenManager.Game.Services.GetService<IChallengeManagerFactory>().LoadOfflineChallenge(OfflineGameType.Challenge, challengeId),
                challengeSpec);
            ScreenManager.Game.Services.GetService<INavigationService>().AddScreen(screen);
        }
    }

    public override async void OnNavigatedBackToScreen()
    {
        if (_shouldRefreshWhenNavigatingBackToThisScreen)
        {
            // Cleared before the await, so another navigation back during this reload does not
            // start a second one unless a new game was launched meanwhile.
            _shouldRefreshWhenNavigatingBackToThisScreen = false;
            await LoadChallenges();
        }
        // This runs as a continuation, so when a reload happens the base method is called only
        // after the reload has finished.
        base.OnNavigatedBackToScreen();
    }
}

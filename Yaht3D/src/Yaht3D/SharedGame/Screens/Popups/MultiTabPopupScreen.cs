using Yaht3D.SharedGame.UI;
using System;
using Yaht3D.SharedGame.Utilities;

namespace Yaht3D.SharedGame.Screens.Popups
{
    public abstract class MultiTabPopupScreen : Yaht3DGameScreen
    {
        public MultiTabPopupControl Popup { get; private set; }

        public MultiTabPopupScreen()
        {
            IsPopup = true;
        }

        public override void LoadContent()
        {
            base.LoadContent();

            var resolutionAwareFonts = _resolutionAwareFonts;
            var textureRegionService = _textureRegionService;

            Popup = new MultiTabPopupControl(resolutionAwareFonts, textureRegionService, Content, showCloseIcon: true, showTabs: true);
            Popup.CloseButtonClicked += OnPopupCloseButtonClicked;
        }

        protected virtual void OnPopupCloseButtonClicked(object sender, EventArgs e)
        {
            AnalyticsHelper.TrackButtonClick(ScreenName, "CancelPopup");

            OnBackButton();
        }
    }
}

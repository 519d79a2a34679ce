/*
 * Base for popups built on a MultiTabPopupControl with a close icon and tabs. LoadContent creates
 * the control, and a click on its close button logs an analytics event and then runs the
 * back-button handling.
 */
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

            Popup = new MultiTabPopupControl(_resolutionAwareFonts, _textureRegionService, Content, showCloseIcon: true, showTabs: true);
            Popup.CloseButtonClicked += OnPopupCloseButtonClicked;
        }

        /// <summary>
        /// Virtual, so subclasses can replace both the tracking and the back behaviour.
        /// </summary>
        protected virtual void OnPopupCloseButtonClicked(object sender, EventArgs e)
        {
            AnalyticsHelper.TrackButtonClick(ScreenName, "CancelPopup");

            OnBackButton();
        }
    }
}

/*
 * Base for popup screens. The constructor marks the screen as a popup with 0.35-second transitions
 * and a custom easing curve, and stores the title, close-button and padding options. LoadContent
 * uses those options to create the themed PopupControl. Popup stays null until base.LoadContent
 * runs, so subclasses call it before touching Popup. The close button records an analytics click
 * and then goes back.
 */
using Yaht3D.SharedGame.UI;
using System;
using MonoGame.Extended;
using Yaht3D.SharedGame.Services.Themes;
using Yaht3D.SharedGame.Utilities;

namespace Yaht3D.SharedGame.Screens.Popups
{
    public abstract class PopupScreen : Yaht3DGameScreen
    {
        protected const int PopupMaxLineWidth = 181;

        private readonly bool _showTitle;
        private readonly bool _showCloseButton;
        private readonly Thickness? _contentPadding;

        protected PopupScreen(bool showTitle = true, bool showCloseButton = true, Thickness? contentPadding = null)
        {
            _showTitle = showTitle;
            _showCloseButton = showCloseButton;
            _contentPadding = contentPadding;

            IsPopup = true;
            TransitionOffTime = TimeSpan.FromSeconds(0.35);
            TransitionOnTime = TimeSpan.FromSeconds(0.35);
            TransitionCurve = TransitionCurveFunc;
            TrackNavigation = false;
        }

        /// <summary>
        /// Returns p³ − 0.4·p·sin(πp), which is 0 at p=0 and 1 at p=1. At p=0.5 it gives 0.125 −
        /// 0.2 = −0.075, so the motion first dips backwards before finishing.
        /// </summary>
        private float TransitionCurveFunc(float progress)
        {
            return (float)Math.Pow(progress, 3) - progress * 0.4f * (float)Math.Sin(progress * Math.PI);
        }

        public PopupControl Popup { get; private set; }

        public override void LoadContent()
        {
            base.LoadContent();

            Popup = new PopupControl(_resolutionAwareFonts, _textureRegionService, Content, _showCloseButton, _showTitle, _contentPadding);
            _themeService.ApplyTheme(Popup, StyleType.Popup);

            Popup.CloseButtonClicked += OnPopupCloseButtonClicked;
        }

        protected virtual void OnPopupCloseButtonClicked(object sender, EventArgs e)
        {
            AnalyticsHelper.TrackButtonClick(ScreenName, "CancelPopup");

            OnBackButton();
        }
    }
}

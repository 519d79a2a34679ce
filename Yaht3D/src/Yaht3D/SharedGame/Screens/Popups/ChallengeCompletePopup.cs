/*
 * Shows the popup for an offline challenge result, with the title, icon, bottom buttons and screen
 * name chosen by whether the challenge succeeded. LoadContent builds the bottom buttons and a
 * ChallengeCompleteControl, and passes their clicks on as the popup's own HomeClicked,
 * RefreshClicked and NextStageClicked events. One deferred particle renderer is created with the
 * popup, handed to the control, advanced in Update and drawn in Draw. Draw renders the UI and the
 * particles into a render target, then copies that target to the back buffer at the transition
 * offset.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Yaht3D.SharedGame.Models.GameSetup;
using Yaht3D.SharedGame.Services;
using Yaht3D.SharedGame.Services.Themes;

namespace Yaht3D.SharedGame.Screens.Popups
{
    public class ChallengeCompletePopup : PopupScreen
    {
        /// <summary>
        /// Shared with the ChallengeCompleteControl built in LoadContent, while the popup itself
        /// advances and draws it each frame.
        /// </summary>
        private IDeferredParticleRenderer _deferredParticleRenderer;

        public event EventHandler RefreshClicked;
        public event EventHandler HomeClicked;
        public event EventHandler NextStageClicked;

        public ChallengeCompletePopup() : base(showCloseButton: false, contentPadding: new MonoGame.Extended.Thickness(0, 23, 0, 41))
        {
            _deferredParticleRenderer = new DeferredParticleRenderer();
        }

        public override string ScreenName => OfflineChallengeResult.DidSucceed ? "ChallengeComplete" : "ChallengeFailed";

        /// <summary>
        /// ScreenName and LoadContent both read this, so it has to be assigned before either is
        /// used.
        /// </summary>
        public OfflineChallengeResult OfflineChallengeResult { get; set; }

        public override void LoadContent()
        {
            base.LoadContent();

            var didSucceed = OfflineChallengeResult.DidSucceed;

            Popup.Title = didSucceed ? "COMPLETE!" : "UNLUCKY!";
            Popup.Icon = _textureRegionService.GetX1TextureRegion(didSucceed ? "Icons/trophy" : "Icons/loser");

            var bottomHomeButton = Popup.AddBottomButton("Icons/home");
            bottomHomeButton.Clicked += (sender, args) =>
            {
                HomeClicked?.Invoke(this, EventArgs.Empty);
            };

            // The refresh button appears only on success, but on failure the control's retry click
            // still raises RefreshClicked.
            if (didSucceed)
            {
                var bottomRefreshButton = Popup.AddBottomButton("Icons/refresh");
                bottomRefreshButton.Clicked += (sender, args) =>
                {
                    RefreshClicked?.Invoke(this, EventArgs.Empty);
                };
            }

            var control = new ChallengeCompleteControl(Content, OfflineChallengeResult, _textureRegionService, _resolutionAwareFonts, _deferredParticleRenderer);

            control.NextStageClicked += (sender, args) =>
            {
                NextStageClicked?.Invoke(this, EventArgs.Empty);
            };

            control.RetryClicked += (sender, args) =>
            {
                RefreshClicked?.Invoke(this, EventArgs.Empty);
            };

            // The theme is applied before the control becomes the popup content, and
            // CreateUiManager is called only once the popup is complete.
            _themeService.ApplyTheme(control, StyleType.ChallengeCompletePopup);

            Popup.Content = control;

            CreateUiManager(Popup);
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // Particles advance only while the screen is active and its transition position is at
            // or below zero.
            if (IsActive && TransitionPosition <= 0f)
            {
                _deferredParticleRenderer.Update((float)gameTime.ElapsedGameTime.TotalSeconds);
            }
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);

            // Darken down any other screens that were drawn beneath the popup.
            if (IsPopup)
            {
                // At a TransitionAlpha of 1 the fade amount is 2/3, about 0.67, so the screens
                // beneath stay partly visible.
                ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2f / 3f);
            }

            var spriteBatch = ScreenManager.SpriteBatch;

            ResolutionIndependence.Resolution.FullViewport();
            var renderTarget = GetRenderTarget();

            ScreenManager.GraphicsDevice.SetRenderTarget(renderTarget);
            // Clearing to transparent keeps the areas the UI doesn't cover see-through when the
            // target is drawn over the faded back buffer.
            ScreenManager.GraphicsDevice.Clear(Color.Transparent);
            spriteBatch.Begin();

            UIManager?.Draw(spriteBatch);
            _deferredParticleRenderer.Draw(spriteBatch);

            spriteBatch.End();

            ScrollView?.Draw(spriteBatch);

            // Blit the render target to the backbuffer.
            ScreenManager.GraphicsDevice.SetRenderTarget(null);
            ResolutionIndependence.Resolution.BeginDraw();

            spriteBatch.Begin(transformMatrix: ResolutionIndependence.Resolution.TransformationMatrix);

            // The target is placed at the transition offset, so changing TransitionOffset moves
            // the whole popup, and it is sized to the scaled virtual resolution under the
            // resolution transform.
            spriteBatch.Draw(renderTarget, new Rectangle((int)TransitionOffset.X, (int)TransitionOffset.Y, ResolutionIndependence.ResolutionHelper.ScaledVirtualResolution.X, ResolutionIndependence.ResolutionHelper.ScaledVirtualResolution.Y), Color.White);

            spriteBatch.End();
        }

        private static float BackEaseOut(float start, float end, float progress)
        {
            float overshoot = 0.5f;
            float p = 1.0f - progress;
            return 1.0f - (float)Math.Pow(p, 3) - p * -overshoot * (float)Math.Sin(p * Math.PI);
        }

        /// <summary>
        /// Empty override, so calling OnBackButton on this popup does nothing.
        /// </summary>
        protected override void OnBackButton()
        {
        }
    }
}

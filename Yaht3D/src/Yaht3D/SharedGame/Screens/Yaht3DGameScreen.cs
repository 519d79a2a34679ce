/*
 * Base screen that draws its UI tree and optional scroll view into an off-screen render target at
 * the scaled virtual resolution. It then draws that target onto the back buffer through the
 * resolution transform, shifted sideways by a transition offset, so screens slide in and out.
 * LoadContent fetches shared services from the game's service container and subscribes to theme
 * changes, and UnloadContent undoes both. Subclasses build their UI with CreateUiManager, which
 * must run after LoadContent because it uses the fonts and textures loaded there. Update reruns
 * layout when the back-buffer size changes, and back presses go to the overridable OnBackButton.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Prism.Events;
using Yaht3D.SharedGame.Events;
using Yaht3D.SharedGame.Framework;
using Yaht3D.SharedGame.InputHandlers;
using Yaht3D.SharedGame.ResolutionIndependence;
using Yaht3D.SharedGame.Resources;
using Yaht3D.SharedGame.Screens.Popups;
using Yaht3D.SharedGame.Services;
using Yaht3D.SharedGame.Services.Themes;
using Yaht3D.SharedGame.UI;
using Yaht3D.SharedGame.Utilities;
using MonoGame.Extended.ViewportAdapters;
using Yaht3D.SharedGame.UI.Core;

namespace Yaht3D.SharedGame.Screens
{
    public abstract class Yaht3DGameScreen : GameScreen
    {
        private BackButtonInputHandler _backButtonInputHandler;
        private Texture2D _debugBackgroundTexture;
        private RenderTarget2D _renderTarget;
        /// <summary>
        /// Starts as an empty rectangle, so the first active Update always sees a change and runs
        /// the layout pass once.
        /// </summary>
        private Rectangle _oldBackBufferRect;

        protected IResolutionAwareFonts _resolutionAwareFonts;
        protected ITextureRegionService _textureRegionService;
        protected INavigationService _navigationService;
        protected IEventAggregator _eventAggregator;
        protected IThemeService _themeService;

        public abstract string ScreenName { get; }

        public virtual string SoundTrack { get; }

        protected ContentManager Content { get; private set; }

        protected UIManager UIManager { get; private set; }
        protected ScrollView ScrollView { get; set; }
        protected Control ScrollViewPlaceholder { get; set; }

        public bool TrackNavigation { get; protected set; } = true;

        public Yaht3DGameScreen()
        {
            TransitionOffTime = TimeSpan.FromSeconds(0.2);
            TransitionOnTime = TimeSpan.FromSeconds(0.2);
            _backButtonInputHandler = new BackButtonInputHandler();
            // The lambda calls the virtual OnBackButton, so subclass overrides receive back
            // presses.
            _backButtonInputHandler.BackButtonEvent += (object sender, EventArgs args) => OnBackButton();
        }

        protected Texture2D BlankTexture { get; private set; }

        /// <summary>
        /// Squares progress to ease the slide: a TransitionPosition of 0.5 gives 0.25.
        /// </summary>
        protected Func<float, float> TransitionCurve { get; set; } = (progress) => (float)Math.Pow(progress, 2);

        /// <summary>
        /// Example at a scaled width of 1280 and position 0.5: offset 0.25 gives x = 320 while
        /// transitioning on (entering from the right) and -320 otherwise. The sign flips when
        /// exiting, and when a non-popup transitions on without being the top screen, so that
        /// screen enters from the left instead.
        /// </summary>
        protected Vector2 TransitionOffset
        {
            get
            {
                float offset = TransitionCurve(TransitionPosition);

                float x = 0f;

                if (ScreenState is ScreenState.TransitionOn)
                {
                    x = offset * ResolutionHelper.ScaledVirtualResolution.X;
                }
                else
                {
                    x = -offset * ResolutionHelper.ScaledVirtualResolution.X;
                }

                var isOnTop = ScreenManager.TopScreen() == this;

                if (IsExiting || (ScreenState == ScreenState.TransitionOn && !isOnTop && !IsPopup))
                {
                    x = -x;
                }

                return new Vector2(x, 0f);
            }
        }

        public override void LoadContent()
        {
            base.LoadContent();

            Content = ScreenManager.Content;

            _themeService = ScreenManager.Game.Services.GetService<IThemeService>();
            _resolutionAwareFonts = ScreenManager.Game.Services.GetService<IResolutionAwareFonts>();
            _textureRegionService = ScreenManager.Game.Services.GetService<ITextureRegionService>();
            _navigationService = ScreenManager.Game.Services.GetService<INavigationService>();
            _eventAggregator = ScreenManager.Game.Services.GetService<IEventAggregator>();

            BlankTexture = Content.Load<Texture2D>("blank");

            // A 1x1 translucent red pixel, stretched by DrawDebugBackground.
            _debugBackgroundTexture = new Texture2D(ScreenManager.GraphicsDevice, 1, 1);
            Color[] data =
            {
                Color.FromNonPremultiplied(255, 0, 0, 195)
            };
            _debugBackgroundTexture.SetData(data);

            // The matching Unsubscribe in UnloadContent keeps an unloaded screen from reacting to
            // later theme changes.
            _eventAggregator.GetEvent<ThemeChangedEvent>().Subscribe(OnThemeChanged);
        }

        /// <summary>
        /// The int payload is ignored. The root panel and the scroll view content are re-themed in
        /// two separate walks.
        /// </summary>
        void OnThemeChanged(int obj)
        {
            var themeService = ScreenManager.Game.Services.GetService<IThemeService>();
            themeService.UpdateThemeRecursively(UIManager.RootLayoutPanel);

            if (ScrollView?.Content != null)
            {
                themeService.UpdateThemeRecursively(ScrollView.Content);
            }
        }

        public override void UnloadContent()
        {
            _eventAggregator.GetEvent<ThemeChangedEvent>().Unsubscribe(OnThemeChanged);
            _debugBackgroundTexture.Dispose();
            // Nulled so that GetRenderTarget builds a fresh target if this screen is drawn again.
            _renderTarget?.Dispose();
            _renderTarget = null;
            base.UnloadContent();
        }

        public override void HandleInput(InputState input, GameTime gameTime)
        {
            base.HandleInput(input, gameTime);

            // The handler receives ControllingPlayer along with the input state.
            _backButtonInputHandler.HandleInput(input, ControllingPlayer);

            UIManager?.HandleInput(input, gameTime);
            ScrollView?.HandleInput(input, gameTime);
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // Only the active screen tracks resize and updates its UI.
            if (IsActive)
            {
                var backBufferRect = ScreenManager.GraphicsDevice.PresentationParameters.Bounds;
                if (backBufferRect != _oldBackBufferRect)
                {
                    _oldBackBufferRect = backBufferRect;
                    // Order matters: resolution values first, then the viewport, then the UI
                    // layout, and finally the subclass hook, which sees the new layout.
                    ResolutionHelper.UpdateResolution(ScreenManager.GraphicsDevice);
                    Resolution.ResetViewport();
                    UIManager?.UpdateLayout();
                    LayoutUpdated();
                }

                UIManager?.Update(gameTime);

                if (ScrollView != null)
                {
                    // The scroll view copies the placeholder's laid-out bounds each frame, so
                    // ScrollViewPlaceholder must be set whenever ScrollView is.
                    ScrollView.Bounds = ScrollViewPlaceholder.BoundingRectangle;
                    ScrollView.Update(gameTime);
                }
            }
        }

        protected virtual void LayoutUpdated()
        {
        }

        /// <summary>
        /// Reuses the cached target until the scaled virtual resolution changes. For example, a
        /// change from 1280x720 to 1920x1080 disposes the old target and allocates a new one of the
        /// new size.
        /// </summary>
        protected RenderTarget2D GetRenderTarget()
        {
            if (_renderTarget == null || _renderTarget.Width != ResolutionHelper.ScaledVirtualResolution.X || _renderTarget.Height != ResolutionHelper.ScaledVirtualResolution.Y)
            {
                var scaledResolution = ResolutionHelper.ScaledVirtualResolution;
                _renderTarget?.Dispose();
                _renderTarget = new RenderTarget2D(ScreenManager.GraphicsDevice, scaledResolution.X, scaledResolution.Y);
            }

            return _renderTarget;
        }

        protected virtual void OnBackButton()
        {
            _navigationService.ExitScreen(this);
        }

        protected void DrawDebugBackground(SpriteBatch spriteBatch)
        {
            // Covers the whole virtual area, tinted down to alpha 55.
            spriteBatch.Draw(_debugBackgroundTexture, new Rectangle(0, 0, Resolution.VirtualWidth, Resolution.VirtualHeight), Color.FromNonPremultiplied(255, 255, 255, 55));
        }

        protected void CreateUiManager(Control mainPanel)
        {
            UIManager = new UIManager(_resolutionAwareFonts, new Yaht3DViewportAdapter(ScreenManager.GraphicsDevice), new GuiRenderer(ScreenManager.SpriteBatch, _resolutionAwareFonts, _textureRegionService));
            UIManager.DefaultFont = _resolutionAwareFonts.LoadFont(StyleGuide.GameFont20);
            UIManager.FocusTexture = BlankTexture;
            UIManager.SetRootLayoutPanel(mainPanel);
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);

            // Popups dim what lies beneath to two thirds of the transition alpha, so a fully shown
            // popup fades the back buffer by about 0.67.
            if (IsPopup)
            {
                const float POPUP_ALPHA_MODIFIER = 2f / 3f;
                ScreenManager.FadeBackBufferToBlack(TransitionAlpha * POPUP_ALPHA_MODIFIER);
            }

            var spriteBatch = ScreenManager.SpriteBatch;

            Resolution.FullViewport();

            var renderTarget = GetRenderTarget();
            ScreenManager.GraphicsDevice.SetRenderTarget(renderTarget);

            // Transparent clear lets the screens underneath show through wherever the UI draws
            // nothing.
            ScreenManager.GraphicsDevice.Clear(Color.Transparent);

            spriteBatch.Begin(
                SpriteSortMode.Deferred
            );

            UIManager?.Draw(spriteBatch);

            spriteBatch.End();

            // Called after End, so anything ScrollView.Draw renders must run inside its own
            // Begin/End.
            ScrollView?.Draw(spriteBatch);

            // Returns drawing to the back buffer for the compositing pass.
            ScreenManager.GraphicsDevice.SetRenderTarget(null);

            Resolution.BeginDraw();

            spriteBatch.Begin(
                SpriteSortMode.Deferred,
                transformMatrix: Resolution.TransformationMatrix
            );

            // The whole screen image is placed at the transition offset, so every element slides
            // together.
            spriteBatch.Draw(renderTarget, new Rectangle((int)TransitionOffset.X, (int)TransitionOffset.Y, ResolutionHelper.ScaledVirtualResolution.X, ResolutionHelper.ScaledVirtualResolution.Y), Color.White);

            spriteBatch.End();
        }

        /// <summary>
        /// Each toolbar handler records the click under ScreenName before pushing the new screen or
        /// popup.
        /// </summary>
        protected void OnSettingsButtonClicked()
        {
            AnalyticsHelper.TrackButtonClick(ScreenName, "Settings");

            _navigationService.AddScreen(new SettingsPopup());
        }

        protected virtual void OnHomeButtonClicked()
        {
            AnalyticsHelper.TrackButtonClick(ScreenName, "Home");
            // Home acts like back unless a subclass overrides it.
            OnBackButton();
        }

        protected void OnProfileButtonClicked()
        {
            AnalyticsHelper.TrackButtonClick(ScreenName, "Profile");

            _navigationService.AddScreen(new ProfileScreen());
        }

        protected void OnFeedbackButtonClicked()
        {
            AnalyticsHelper.TrackButtonClick(ScreenName, "Feedback");

            _navigationService.AddScreen(new FeedbackPopup());
        }

        /// <summary>
        /// Empty hook for subclasses.
        /// </summary>
        public virtual void OnExitingScreen()
        {

        }

        /// <summary>
        /// Empty hook for subclasses.
        /// </summary>
        public virtual void OnNavigatedBackToScreen()
        {

        }
    }

    /// <summary>
    /// Reports the scaled virtual resolution as the virtual size and the back-buffer size as the
    /// viewport size, for the UIManager created in CreateUiManager.
    /// </summary>
    public class Yaht3DViewportAdapter : ViewportAdapter
    {
        public Yaht3DViewportAdapter(GraphicsDevice graphicsDevice) : base(graphicsDevice)
        {
        }

        public override int VirtualWidth => ResolutionHelper.ScaledVirtualResolution.X;

        public override int VirtualHeight => ResolutionHelper.ScaledVirtualResolution.Y;

        public override int ViewportWidth => GraphicsDevice.PresentationParameters.BackBufferWidth;

        public override int ViewportHeight => GraphicsDevice.PresentationParameters.BackBufferHeight;

        public override Matrix GetScaleMatrix()
        {
            // Both axes use the width ratio, so the scale is uniform. For example, a viewport
            // width of 1920 over a virtual width of 1280 gives 1.5 on X and Y.
            return Matrix.CreateScale((float)GraphicsDevice.Viewport.Width / VirtualWidth, (float)GraphicsDevice.Viewport.Width / VirtualWidth, 1f);
        }

        /// <summary>
        /// Maps a point through Resolution.ToVirtual and then divides each coordinate by
        /// ScalingFactor. A virtual 400 with a factor of 2 yields 200.
        /// </summary>
        public override Point PointToScreen(int x, int y)
        {
            Point p = Resolution.ToVirtual(new Point(x, y));
            var screenX = p.X / ResolutionHelper.ScalingFactor;
            var screenY = p.Y / ResolutionHelper.ScalingFactor;
            return new Point(screenX, screenY);
        }
    }
}

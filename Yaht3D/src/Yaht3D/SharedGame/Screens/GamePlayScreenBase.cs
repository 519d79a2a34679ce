/*
 * Shared base for gameplay screens. LoadContent subscribes to advert visibility and calls the
 * subclass's InitialiseNewGame. Update and Draw use _particleRenderer without a null check, so it
 * must be assigned before the first frame. Input reaches the game systems only while the screen is
 * active. Update advances them only once _initialised is set and the loading screen reports
 * finished. Draw renders the UI, particles and game to an off-screen target, then draws that
 * target scaled and shifted by the transition offset. Back, home and refresh open confirmation
 * popups whose clicks close the popup and call subclass hooks.
 */
using System.Threading.Tasks;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using Yaht3D.SharedGame.ChallengeManagers;
using Yaht3D.SharedGame.Events;
using Yaht3D.SharedGame.Framework;
using Yaht3D.SharedGame.Interfaces;
using Yaht3D.SharedGame.ResolutionIndependence;
using Yaht3D.SharedGame.Resources;
using Yaht3D.SharedGame.Screens.Game;
using Yaht3D.SharedGame.Screens.Popups;
using Yaht3D.SharedGame.Services;
using Yaht3D.SharedGame.Utilities;

namespace Yaht3D.SharedGame.Screens
{
    public abstract class GamePlayScreenBase : Yaht3DGameScreen
    {
        protected IChallengeManager _challengeManager;
        protected IDeferredParticleRenderer _particleRenderer;
        protected GameSystems _gameSystems;
        protected bool _initialised;
        protected IShowAds _iShowAds;
        protected IFadeOutLoadingScreen _iFadeOutLoadingScreen;

        public GamePlayScreenBase(IChallengeManager challengeManager)
        {
            _challengeManager = challengeManager;
            // The flags are combined, so both taps and horizontal drags are reported to this
            // screen.
            EnabledGestures = GestureType.Tap | GestureType.HorizontalDrag;
        }
    
        protected abstract void InitialiseNewGame();

        public override string SoundTrack => StyleGuide.GameMusic;

        public override void LoadContent()
        {
            base.LoadContent();
            _eventAggregator.GetEvent<AdvertsVisibilityChangedEvent>().Subscribe(OnAdvertsVisibilityChanged);
            InitialiseNewGame();
        }

        public override void HandleInput(InputState input, GameTime gameTime)
        {
            // _gameSystems can still be null, so input is dropped until it is assigned. Base input
            // handling still runs afterwards.
            if (IsActive && _gameSystems != null)
            {
                _gameSystems.HandleInput(input, gameTime);
            }

            base.HandleInput(input, gameTime);
        }

   
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // Work runs only when the screen is active and TransitionPosition is at or below 0.
            if (IsActive && TransitionPosition <= 0)
            {
                // The loading-screen fade is requested on every frame in which loading is
                // finished, and the game systems advance only in those frames.
                if (_initialised && _iFadeOutLoadingScreen.IsLoadingFinished)
                {
                    _iFadeOutLoadingScreen.FadeOutLoadingScreen();
                    _gameSystems.Update(gameTime);
                }

                // Particles keep updating even before the game is initialised, using the elapsed
                // time in seconds as a float.
                _particleRenderer.Update((float) gameTime.ElapsedGameTime.TotalSeconds);
            }
        }

        public override void Draw(GameTime gameTime)
        {
            var spriteBatch = this.ScreenManager.SpriteBatch;

            // PrepareDraw runs before the off-screen target is bound, so anything it renders goes
            // to whatever target is current at that point.
            if (_gameSystems != null)
            {
                _gameSystems.PrepareDraw(ScreenManager.GraphicsDevice, spriteBatch, gameTime);
            }

            Resolution.FullViewport();

            var renderTarget = GetRenderTarget();
            ScreenManager.GraphicsDevice.SetRenderTarget(renderTarget);
            // Clearing to transparent keeps areas that nothing draws to see-through when the
            // target is composited later.
            ScreenManager.GraphicsDevice.Clear(Color.Transparent);

            spriteBatch.Begin();


            // Draw order sets layering: the UI first, then particles, then the game systems on
            // top.
            UIManager?.Draw(spriteBatch);

            _particleRenderer.Draw(spriteBatch);

            if (_gameSystems != null)
            {
                _gameSystems.Draw(ScreenManager.GraphicsDevice, spriteBatch, gameTime);
            }

            spriteBatch.End();

            // Restores the back buffer before the finished frame is composited onto it.
            ScreenManager.GraphicsDevice.SetRenderTarget(null);

            // The second pass applies the resolution transform and places the whole frame at
            // TransitionOffset, so a transition slides everything together.
            Resolution.BeginDraw();
            spriteBatch.Begin(transformMatrix: Resolution.TransformationMatrix);
            spriteBatch.Draw(renderTarget,
                new Rectangle((int) TransitionOffset.X, (int) TransitionOffset.Y, ResolutionHelper.ScaledVirtualResolution.X,
                    ResolutionHelper.ScaledVirtualResolution.Y),
                Color.White);
            spriteBatch.End();
        }

        private void OnAdvertsVisibilityChanged(int obj)
        {
            // Unlike Draw, this dereferences UIManager directly.
            _iShowAds.UpdateShowAds();
            UIManager.UpdateLayout();
        }

        /// <summary>
        /// Resetting the elapsed time keeps the frame after a long stall from seeing one large time
        /// step.
        /// </summary>
        protected void OnExpectLongFrame(int obj)
        {
            ScreenManager.Game.ResetElapsedTime();
        }

        public override void OnExitingScreen()
        {
            base.OnExitingScreen();
            _eventAggregator.GetEvent<AdvertsVisibilityChangedEvent>().Unsubscribe(OnAdvertsVisibilityChanged);
        }

 
        /// <summary>
        /// Back and Home both go through the same quit confirmation. Home also records an analytics
        /// click.
        /// </summary>
        protected override void OnBackButton()
        {
            HandleQuitGame();
        }

        protected override void OnHomeButtonClicked()
        {
            AnalyticsHelper.TrackButtonClick(ScreenName, "Home");
            HandleQuitGame();
        }

        protected void OnRefreshButtonClicked()
        {
            AnalyticsHelper.TrackButtonClick(ScreenName, "Refresh");
            RestartGamePopup refreshPopup = new RestartGamePopup();

            // The popup is removed before the subclass's forfeit handler runs.
            refreshPopup.ButtonClicked += (sender, args) =>
            {
                _navigationService.ExitScreen(refreshPopup);
                OnRefreshPopupForfeitButtonClicked();
            };

            _navigationService.AddScreen(refreshPopup);
        }

        protected abstract void OnRefreshPopupForfeitButtonClicked();

        protected virtual void HandleQuitGame()
        {
            QuitGamePopup quitPopup = new QuitGamePopup();
            // The async handler closes the popup first, then awaits the subclass's QuitGame.
            quitPopup.ButtonClicked += async (sender, args) =>
            {
                _navigationService.ExitScreen(quitPopup);
                await QuitGame();
            };
            _navigationService.AddScreen(quitPopup);
        }

        protected abstract Task QuitGame();


        public override void OnNavigatedBackToScreen()
        {
            _iShowAds.UpdateShowAds();
            UIManager.UpdateLayout();
        }

        /// <summary>
        /// Declared async void so it can be used directly as a popup click callback. It exits the
        /// popup before quitting.
        /// </summary>
        protected async void OnGameFinishedPopupHomeClicked(Yaht3DGameScreen popup)
        {
            _navigationService.ExitScreen(popup);
            await QuitGame();
        }

        /// <summary>
        /// Loads the roller, die and sound specs one after another from JSON files in the app
        /// package, then initialises a new manager with the graphics device and content manager. It
        /// is static, so every dependency comes in as a parameter.
        /// </summary>
        protected static async Task<global::Galmeren.DiceRoller.DiceRollerManager> InitialiseDiceRollerManager(
            IStorageService storageService,
            Prism.Events.IEventAggregator eventAggregator, Microsoft.Xna.Framework.Content.ContentManager content, GraphicsDevice graphicsDevice)
        {
            var diceRollerManager = new global::Galmeren.DiceRoller.DiceRollerManager(eventAggregator);
            var diceRollerSpec = await storageService.LoadFromAppPackage<global::Galmeren.DiceRoller.Initialisation.DiceRollerSpec>(
                "Assets/DiceRollerSpecs/YachtDiceRollerSpec.json");
            var diceSpecs = await storageService.LoadFromAppPackage<System.Collections.Generic.List<global::Galmeren.DiceRoller.Initialisation.DieSpec>>(
                "Assets/DiceRollerSpecs/YachtDieSpecs.json");
            var soundSpec = await storageService.LoadFromAppPackage<global::Galmeren.DiceRoller.Initialisation.SoundSpec>(
                "Assets/DiceRollerSpecs/YachtSoundSpec.json");

            diceRollerManager.Initialize(diceRollerSpec, diceSpecs, soundSpec, graphicsDevice, content);
            // These flags are set after Initialize, so the returned manager always starts with
            // sound effects and fast rolls switched off.
            diceRollerManager.IsSoundEffectsOn = false;
            diceRollerManager.IsFastDiceRollsOn = false;
            return diceRollerManager;
        }
    }
}

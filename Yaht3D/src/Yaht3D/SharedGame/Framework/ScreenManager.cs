/*
 * Maintains a stack of game screens in one list, bottom first and top last, and drives them from
 * the MonoGame component loop. Each Update walks the list from the top down. The first screen that
 * is transitioning on or active takes input, and every screen is told whether a screen above it
 * has focus or covers it. Draw walks the list the other way, so later screens paint over earlier
 * ones. Screens enter and leave only through AddScreen and RemoveScreen, which load or unload
 * content once the manager is initialized and keep the touch panel's enabled gestures matched to
 * the top screen.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Content;
using System.Linq;
using System.Collections.Generic;
using System.Diagnostics;

namespace Yaht3D.SharedGame.Framework
{
    public class ScreenManager : DrawableGameComponent
    {
        /// <summary>
        /// Master list in stacking order: index 0 is the bottom screen, and the last entry is the
        /// top one, which is offered input first and drawn last.
        /// </summary>
        List<GameScreen> screens = new List<GameScreen>();
        /// <summary>
        /// Working copy rebuilt on every Update and consumed from its end. RemoveScreen also
        /// removes from it, so a screen removed partway through a frame is not updated afterwards.
        /// </summary>
        List<GameScreen> screensToUpdate = new List<GameScreen>();

        InputState input = new InputState();

        SpriteBatch spriteBatch;
        SpriteFont font;
        Texture2D blankTexture;

        /// <summary>
        /// Tells AddScreen and RemoveScreen whether they should load or unload a screen's content
        /// themselves.
        /// </summary>
        bool isInitialized;

        bool traceEnabled;

        #region Properties
        public SpriteBatch SpriteBatch
        {
            get { return spriteBatch; }
        }

        /// <summary>
        /// A default font shared by all the screens. This saves
        /// each screen having to bother loading their own local copy.
        /// </summary>
        public SpriteFont Font
        {
            get { return font; }
        }

        /// <summary>
        /// If true, the manager collects a list of all the screens
        /// each time it is updated, for debugging.
        /// </summary>
        public bool TraceEnabled
        {
            get { return traceEnabled; }
            set { traceEnabled = value; }
        }

        /// <summary>
        /// Expose Game.Content publicly
        /// </summary>
        public ContentManager Content
        {
            get { return Game.Content; }
        }
        #endregion

        #region Initialization

        /// <summary>
        /// Constructs a new screen manager component.
        /// </summary>
        public ScreenManager(Game game)
            : base(game)
        {
            // we must set EnabledGestures before we can query for them, but
            // we don't assume the game wants to read them.
            TouchPanel.EnabledGestures = GestureType.None;
        }

        /// <summary>
        /// Initializes the screen manager component.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            // Set only after base.Initialize, which calls LoadContent for the screens added so
            // far. Those screens are loaded there, and every later screen is loaded by AddScreen,
            // so no screen is loaded twice.
            isInitialized = true;
        }
        #endregion

        #region Content Management

        /// <summary>
        /// Load your graphics content.
        /// </summary>
        protected override void LoadContent()
        {
            var content = Game.Content;

            spriteBatch = new SpriteBatch(GraphicsDevice);
            // Stretched over the whole viewport by FadeBackBufferToBlack, so that method works
            // only after LoadContent has run.
            blankTexture = content.Load<Texture2D>("blank");
            font = content.Load<SpriteFont>("Fonts/DejaVuSans");

            // Tell each of the screens to load their content.
            foreach (GameScreen screen in screens)
            {
                screen.LoadContent();
            }
        }

        /// <summary>
        /// Unload your graphics content.
        /// </summary>
        protected override void UnloadContent()
        {
            // Tell each of the screens to unload their content.
            foreach (GameScreen screen in screens)
            {
                screen.UnloadContent();
            }
        }
        #endregion

        #region Update and Draw

        /// <summary>
        /// Allows each screen to run logic.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            // Read the keyboard and gamepad.
            input.Update();

            // Make a copy of the master screen list, to avoid confusion if
            // the process of updating one screen adds or removes others.
            screensToUpdate.Clear();

            // Copied bottom to top, so popping from the end visits the top screen first.
            foreach (GameScreen screen in screens)
                screensToUpdate.Add(screen);

            // While the game window is not active, every screen is treated as if another had
            // focus, so no screen handles input this frame.
            bool otherScreenHasFocus = !Game.IsActive;
            bool coveredByOtherScreen = false;

            // Loop as long as there are screens waiting to be updated.
            while (screensToUpdate.Count > 0)
            {
                // Pop the topmost screen off the waiting list.
                GameScreen screen = screensToUpdate[screensToUpdate.Count - 1];

                screensToUpdate.RemoveAt(screensToUpdate.Count - 1);

                // The flags are captured before this screen changes them, so each screen hears
                // only about the screens above it. Example with [Background, Gameplay, Pause
                // popup], all active and the window active: Pause gets (false, false) and handles
                // input; Gameplay gets (true, false) because the popup has focus but does not
                // cover it; Background gets (true, true).
                bool otherScreenHasFocusAbove = otherScreenHasFocus;
                bool coveredByScreenAbove = coveredByOtherScreen;

                // Update the screen.
                if (screen.ScreenState == ScreenState.TransitionOn ||
                    screen.ScreenState == ScreenState.Active)
                {
                    // If this is the first active screen we came across,
                    // give it a chance to handle input.
                    if (!otherScreenHasFocus)
                    {
                        screen.HandleInput(input, gameTime);

                        // Set whether or not HandleInput used the input, so at most one screen
                        // handles input per Update.
                        otherScreenHasFocus = true;
                    }

                    // If this is an active non-popup, inform any subsequent
                    // screens that they are covered by it.
                    if (!screen.IsPopup)
                        coveredByOtherScreen = true;
                }

                // pass down the story that there are other screens with focus or covering
                screen.Update(gameTime, otherScreenHasFocusAbove, coveredByScreenAbove);
            }

            // Debug trace?
            if (traceEnabled)
                TraceScreens();
        }


        /// <summary>
        /// Collects the names of all the screens, for debugging.
        /// </summary>
        void TraceScreens()
        {
            List<string> screenNames = new List<string>();

            foreach (GameScreen screen in screens)
                screenNames.Add(screen.GetType().Name);
        }


        /// <summary>
        /// Tells each screen to draw itself.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            foreach (GameScreen screen in screens)
            {
                // Hidden screens are skipped. All others draw from bottom to top, so the most
                // recently added one paints over the rest.
                if (screen.ScreenState == ScreenState.Hidden)
                    continue;

                screen.Draw(gameTime);
            }
        }

        #endregion

        #region Public Methods


        /// <summary>
        /// Adds a new screen to the screen manager.
        /// </summary>
        public void AddScreen(GameScreen screen, PlayerIndex? controllingPlayer)
        {
            // These are assigned before LoadContent, so they are already in place when the screen
            // loads.
            screen.ControllingPlayer = controllingPlayer;
            screen.ScreenManager = this;
            // Cleared so the screen counts as live, for example in TopScreenNotExiting, even if it
            // had been exiting earlier.
            screen.IsExiting = false;

            // If we have a graphics device, tell the screen to load content.
            if (isInitialized)
            {
                // Before initialization this is skipped, and the manager's LoadContent loads the
                // screen later along with the others.
                screen.LoadContent();
            }

            // Appended at the end, so the new screen becomes the top one: it is offered input
            // first and drawn last.
            screens.Add(screen);


            // update the TouchPanel to respond to gestures this screen is interested in
            TouchPanel.EnabledGestures = screen.EnabledGestures;
        }


        /// <summary>
        /// Removes a screen from the screen manager. You should normally
        /// use GameScreen.ExitScreen instead of calling this directly, so
        /// the screen can gradually transition off rather than just being
        /// instantly removed.
        /// </summary>
        public void RemoveScreen(GameScreen screen)
        {
            // If we have a graphics device, tell the screen to unload content.
            if (isInitialized)
            {
                screen.UnloadContent();
            }

            screens.Remove(screen);
            // Taking the screen out of the working copy keeps the current Update loop from
            // updating it after it has gone.
            screensToUpdate.Remove(screen);

            // if there is a screen still in the manager, update TouchPanel
            // to respond to gestures that screen is interested in.
            if (screens.Count > 0)
            {
                // The new top screen's gestures take effect. If no screen remains, EnabledGestures
                // keeps whatever the removed screen had set.
                TouchPanel.EnabledGestures = screens[screens.Count - 1].EnabledGestures;
            }
        }


        /// <summary>
        /// Expose an array holding all the screens. We return a copy rather
        /// than the real master list, because screens should only ever be added
        /// or removed using the AddScreen and RemoveScreen methods.
        /// </summary>
        public GameScreen[] GetScreens()
        {
            return screens.ToArray();
        }

        /// <summary>
        /// Returns the last screen in the list, the one drawn on top and offered input first, or
        /// null when the list is empty.
        /// </summary>
        public GameScreen TopScreen()
        {
            if (screens.Count == 0)
                return null;
            return screens[screens.Count - 1];
        }

        public GameScreen TopScreenNotExiting()
        {
            // Searches back from the top and returns the first screen whose IsExiting is false,
            // skipping any that are transitioning off. Returns null when every screen is exiting
            // or there are none.
            return screens.LastOrDefault(screen => !screen.IsExiting);
        }


        /// <summary>
        /// Helper draws a translucent black fullscreen sprite, used for fading
        /// screens in and out, and for darkening the background behind popups.
        /// </summary>
        public void FadeBackBufferToBlack(float alpha)
        {
            Viewport viewport = GraphicsDevice.Viewport;

            // Begins its own batch, so it must be called while this SpriteBatch is not already
            // between Begin and End.
            spriteBatch.Begin();

            // Color.Black scaled by alpha sets the fade strength: 0 leaves the frame unchanged,
            // 0.5 darkens it halfway, and 1 paints it fully black.
            spriteBatch.Draw(blankTexture,
                             new Rectangle(0, 0, viewport.Width, viewport.Height),
                             Color.Black * alpha);

            spriteBatch.End();
        }

        #endregion
    }
}

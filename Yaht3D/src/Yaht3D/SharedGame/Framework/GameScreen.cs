using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;

namespace Yaht3D.SharedGame.Framework
{
    /// <summary>
    /// A layer of the screen stack kept by ScreenManager. It transitions on when added, transitions off and hides
    /// when a non-popup screen covers it, and transitions off and is removed after ExitScreen.
    /// </summary>
    public abstract class GameScreen
    {
        private bool _otherScreenHasFocus;

        public bool IsPopup { get; protected set; }

        public TimeSpan TransitionOnTime { get; protected set; } = TimeSpan.Zero;

        public TimeSpan TransitionOffTime { get; protected set; } = TimeSpan.Zero;

        /// <summary>
        /// 0 when the screen is fully on, 1 when it is fully off.
        /// </summary>
        public float TransitionPosition { get; protected set; } = 1;

        public float TransitionAlpha => 1f - TransitionPosition;

        public ScreenState ScreenState { get; protected set; } = ScreenState.TransitionOn;

        public bool IsExiting { get; set; }

        public bool IsActive => !_otherScreenHasFocus &&
                                (ScreenState == ScreenState.TransitionOn || ScreenState == ScreenState.Active);

        public ScreenManager ScreenManager { get; set; }

        public PlayerIndex? ControllingPlayer { get; set; }

        public GestureType EnabledGestures { get; protected set; } = GestureType.None;

        public virtual void LoadContent()
        {
        }

        public virtual void UnloadContent()
        {
        }

        public virtual void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            _otherScreenHasFocus = otherScreenHasFocus;

            if (IsExiting)
            {
                ScreenState = ScreenState.TransitionOff;

                if (!UpdateTransition(gameTime, TransitionOffTime, 1))
                {
                    ScreenManager.RemoveScreen(this);
                }
            }
            else if (coveredByOtherScreen)
            {
                ScreenState = UpdateTransition(gameTime, TransitionOffTime, 1)
                    ? ScreenState.TransitionOff
                    : ScreenState.Hidden;
            }
            else
            {
                ScreenState = UpdateTransition(gameTime, TransitionOnTime, -1)
                    ? ScreenState.TransitionOn
                    : ScreenState.Active;
            }
        }

        /// <summary>
        /// Moves the transition position towards the end of the given direction; returns true while it is moving.
        /// </summary>
        private bool UpdateTransition(GameTime gameTime, TimeSpan time, int direction)
        {
            float transitionDelta = time == TimeSpan.Zero
                ? 1
                : (float)(gameTime.ElapsedGameTime.TotalMilliseconds / time.TotalMilliseconds);

            TransitionPosition += transitionDelta * direction;

            if ((direction < 0 && TransitionPosition <= 0) || (direction > 0 && TransitionPosition >= 1))
            {
                TransitionPosition = MathHelper.Clamp(TransitionPosition, 0, 1);
                return false;
            }

            return true;
        }

        public virtual void HandleInput(InputState input, GameTime gameTime)
        {
        }

        public virtual void Draw(GameTime gameTime)
        {
        }

        /// <summary>
        /// Removes the screen at once when it has no off transition, otherwise lets it transition off first.
        /// </summary>
        public void ExitScreen()
        {
            if (TransitionOffTime == TimeSpan.Zero)
            {
                ScreenManager.RemoveScreen(this);
            }
            else
            {
                IsExiting = true;
            }
        }
    }
}

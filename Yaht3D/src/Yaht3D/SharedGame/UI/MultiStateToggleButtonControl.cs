/*
 * A button that cycles through an ordered list of states and draws the texture of the current one.
 * Each state pairs a value with a texture. AddState builds the list, and the first state added
 * becomes current. Click steps to the next state, wrapping to the first, and raises
 * CurrentStateChanged only when the state really changes. SetState jumps to a state by value and
 * never raises that event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Yaht3D.SharedGame.UI.Core;

namespace Yaht3D.SharedGame.UI
{
    public class MultiStateToggleButtonControl<T> : ButtonControl
    {
        private readonly List<MultiStateToggleButtonState<T>> _states =
            new List<MultiStateToggleButtonState<T>>();

        public MultiStateToggleButtonState<T> CurrentState { get; private set; }

        public event EventHandler CurrentStateChanged;
        
        public void AddState(MultiStateToggleButtonState<T> state)
        {
            if (_states.Count == 0)
            {
                CurrentState = state;
            }

            _states.Add(state);
        }

        public void SetState(T stateValue)
        {
            // States are matched by Equals on their value. If no state matches, CurrentState stays
            // as it is.
            var foundState = _states.FirstOrDefault(x => x.Value.Equals(stateValue));
            if (foundState != null)
            {
                CurrentState = foundState;
            }
        }
        /// <summary>
        /// This empty override means none of ButtonControl's update work runs for this control.
        /// </summary>
        protected override void OnUpdate(IGuiContext context, float dt)
        {
        }

        protected override void OnDraw(IGuiContext context, IGuiRenderer renderer, float deltaSeconds)
        {
            base.OnDraw(context, renderer, deltaSeconds);

            var boundingRectangle = BoundingRectangle;

            if (!ActualIsEnabled)
            {
                // When disabled, the texture is stretched over the whole bounds instead of being
                // centred. It is tinted to alpha 125 of 255 (about half) and then scaled by the
                // cached opacity.
                renderer.DrawTexture(CurrentState.DefaultTexture, boundingRectangle, Color.FromNonPremultiplied(255, 255, 255, 125) * CachedActualOpacity);
                return;
            }

            var buttonColor = IsPressed ? Color.LightGray : Color.White;
            var buttonRectangle = new Rectangle(0, 0, CurrentState.DefaultTexture.Width, CurrentState.DefaultTexture.Height);
            // Centres the texture at its own size using integer division. For example, bounds X 10
            // and width 60 with a texture 40 wide give x = 10 + 20/2 = 20.
            var x = boundingRectangle.X + (boundingRectangle.Width - buttonRectangle.Width) / 2;
            var y = boundingRectangle.Y + (boundingRectangle.Height - buttonRectangle.Height)/ 2;
            buttonRectangle = new Rectangle(x, y, buttonRectangle.Width, buttonRectangle.Height);

            renderer.DrawTexture(CurrentState.DefaultTexture, buttonRectangle, buttonColor * CachedActualOpacity);

        }

        public override void Click()
        {
            // Find the index of the current state.
            int currentIndex = _states.IndexOf(CurrentState);

            // Advance to the next index
            currentIndex++;
            // Wraps after the last state. With two states, index 1 becomes 2 and is reset to 0.
            // With a single state, the index comes back to itself, so no event is raised.
            if (currentIndex >= _states.Count)
            {
                currentIndex = 0;
            }
            if (CurrentState != _states[currentIndex])
            {
                CurrentState = _states[currentIndex];
                // This is raised before base.Click runs, so anything the base click triggers
                // already sees the new CurrentState.
                CurrentStateChanged?.Invoke(this, EventArgs.Empty);
            }

            // Call the base implementation of click
            base.Click();
        }

    }
}

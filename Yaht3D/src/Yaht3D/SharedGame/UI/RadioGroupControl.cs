/*
 * A horizontal row of radio buttons that keeps one selected value and draws a highlight texture
 * that slides and resizes toward the selected button. Buttons join through AddRadioButton, which
 * subscribes to their clicks; clicks and SetValue both go through SetSelectedRadioButton. That
 * method starts two trackers, one for the highlight's left edge and one for its width, and raises
 * SelectionChanged. OnUpdate advances both trackers every frame, and OnDraw builds the highlight
 * rectangle from their current values.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using MonoGame.Extended;
using MonoGame.Extended.TextureAtlases;
using Yaht3D.SharedGame.Framework;
using Yaht3D.SharedGame.UI.Core;
using Yaht3D.SharedGame.Utilities;
using Orientation = MonoGame.Extended.Gui.Orientation;

namespace Yaht3D.SharedGame.UI
{
    public class RadioGroupControl : ContentControl
    {
        #region Fields

        private RadioButtonControl _selectedControl;

        /// <summary>
        /// Default slide time, used when SetValue is called with no duration and for every click.
        /// </summary>
        private readonly TimeSpan _transitionTime = TimeSpan.FromSeconds(0.2);
        private readonly TransitionTracker _positionTransitionTracker = new(TransitionTracker.LinearFunc);
        private readonly TransitionTracker _widthTransitionTracker = new(TransitionTracker.LinearFunc);

        #endregion

        #region Events

        /// <summary>
        /// Starts with an empty handler, so raising the event never depends on having subscribers.
        /// </summary>
        public event EventHandler<RadioGroupSelectionChangedArgs> SelectionChanged = (a, b) => { };

        #endregion

        #region Constructors

        public RadioGroupControl(int width, int height, Thickness margin, TextureRegion2D selectedTexture)
        {
            Width = width;
            Height = height;
            Margin = margin;
            SelectedTexture = selectedTexture;

            Content = new StackPanel
            {
                Orientation = Orientation.Horizontal
            };
        }

        #endregion

        #region Properties

        public TextureRegion2D SelectedTexture { get; set; }

        public StackPanel StackPanel => Content as StackPanel;

        #endregion

        #region Methods

        public void AddRadioButton(RadioButtonControl radioButton, bool isSelected = false)
        {
            radioButton.Parent = this;
            radioButton.Clicked += RadioButton_Click;
            // Gives the child this group's UIStateTracker, so the group and its buttons use the
            // same tracker.
            radioButton.UIStateTracker = UIStateTracker;
            StackPanel.Items.Add(radioButton);

            // A button added as selected starts no transition and raises no SelectionChanged. Both
            // trackers' Progress is simply forced to 1.
            if (isSelected)
            {
                _selectedControl = radioButton;
                _positionTransitionTracker.Progress = 1f;
                _widthTransitionTracker.Progress = 1f;
            }
        }

        public object GetValue()
        {
            return _selectedControl?.SelectedValue;
        }

        public void SetValue(object value, TimeSpan? duration = null)
        {
            // Values are compared with object.Equals. If no button's SelectedValue matches,
            // FirstOrDefault returns null and the selection stays as it was.
            var matchingButton = StackPanel.Children.FirstOrDefault(child => Equals(((RadioButtonControl)child).SelectedValue, value));
            SetSelectedRadioButton(matchingButton as RadioButtonControl, duration);
        }

        private void RadioButton_Click(object sender, EventArgs e)
        {
            SetSelectedRadioButton(sender as RadioButtonControl);
        }

        private void SetSelectedRadioButton(RadioButtonControl buttonToSelect, TimeSpan? duration = null)
        {
            // Ignores null and a click on the button that is already selected, so repeated clicks
            // raise no event and don't restart the slide.
            if (buttonToSelect != null && _selectedControl != buttonToSelect)
            {
                // For example, SetValue(v) slides over 0.2 s, while SetValue(v, TimeSpan.Zero)
                // passes a zero duration.
                var useDuration = duration ?? _transitionTime;

                _selectedControl = buttonToSelect;
                _positionTransitionTracker.Duration = useDuration;
                _positionTransitionTracker.StartTransition(_selectedControl.BoundingRectangle.Left);
                _widthTransitionTracker.Duration = useDuration;
                _widthTransitionTracker.StartTransition(_selectedControl.BoundingRectangle.Width);
                // The args carry the duration actually used, so listeners can time their own
                // animation to the slide.
                SelectionChanged?.Invoke(this, new RadioGroupSelectionChangedArgs(useDuration, _selectedControl.SelectedValue));
            }
        }

        #endregion

        #region Control Implementation

        protected override void OnUpdate(IGuiContext context, float dt)
        {
            base.OnUpdate(context, dt);

            if (_selectedControl != null)
            {
                // The target is read again from the button's live bounds every frame. If layout
                // moves or resizes the button after selection, the highlight follows it.
                _positionTransitionTracker.EndValue = _selectedControl.BoundingRectangle.Left;
                _widthTransitionTracker.EndValue = _selectedControl.BoundingRectangle.Width;
            }

            _positionTransitionTracker.UpdateTransition(dt);
            _widthTransitionTracker.UpdateTransition(dt);
        }

        protected override void OnHandleInput(InputState inputState)
        {
            base.OnHandleInput(inputState);

            // The buttons sit inside the StackPanel content, so input is passed to each child
            // here.
            foreach (var control in StackPanel.Children)
            {
                control.HandleInput(inputState);
            }
        }

        protected override void OnDraw(IGuiContext context, IGuiRenderer renderer, float deltaSeconds)
        {
            base.OnDraw(context, renderer, deltaSeconds);

            foreach (var control in StackPanel.Children)
            {
                if (_selectedControl != null)
                {
                    // X and width come from the trackers and are truncated to int, so a position
                    // of 37.8 draws at 37. Top and height come straight from the selected button.
                    var renderRectangle = new Rectangle((int)_positionTransitionTracker.CurrentValue, _selectedControl.BoundingRectangle.Top, (int)_widthTransitionTracker.CurrentValue, _selectedControl.BoundingRectangle.Height);
                    renderer.DrawTexture(SelectedTexture, renderRectangle, Color.White * CachedActualOpacity);
                }
            }
        }

        #endregion
    }
}

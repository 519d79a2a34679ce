/*
 * Immutable pair of a transition duration and the selected value, both set once in the
 * constructor.
 */
using System;

namespace Yaht3D.SharedGame.UI
{
    public class RadioGroupSelectionChangedArgs
    {
        public RadioGroupSelectionChangedArgs(TimeSpan transitionDuration, object selectedValue)
        {
            TransitionDuration = transitionDuration;
            SelectedValue = selectedValue;
        }

        public TimeSpan TransitionDuration { get; }

        public object SelectedValue { get; }
    }
}

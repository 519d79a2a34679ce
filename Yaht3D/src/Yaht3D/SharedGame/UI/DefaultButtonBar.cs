/*
 * Builds a toolbar from a BarButtons flag set, adding one small icon button for each set flag and
 * turning each button's click into a matching bar-level event. Home and Feedback go on the left,
 * Profile in the centre, and Settings, Rules and Refresh on the right. Within each side, buttons
 * are added in code order.
 */
using System;
using Microsoft.Xna.Framework.Content;
using MonoGame.Extended;
using Yaht3D.SharedGame.Screens;

namespace Yaht3D.SharedGame.UI
{
    public class DefaultButtonBar : ButtonBar
    {
        /// <summary>
        /// Raised with the bar itself as sender, not the button, and with EventArgs.Empty; the same
        /// holds for the events below.
        /// </summary>
        public event EventHandler ProfileButtonClicked;
        public event EventHandler SettingsButtonClicked;
        public event EventHandler RulesButtonClicked;
        public event EventHandler HomeButtonClicked;
        public event EventHandler RefreshButtonClicked;
        public event EventHandler FeedbackButtonClicked;

        public DefaultButtonBar(ContentManager content, BarButtons barButtons)
        {
            // A flag that is not set adds nothing, so Home | Refresh yields just a back button on
            // the left and a refresh button on the right.
            if (barButtons.HasFlag(BarButtons.Home))
            {
                var button = UiFactory.MakeLittleButton(content, "Icons/back");
                button.Clicked += (sender, args) => HomeButtonClicked?.Invoke(this, EventArgs.Empty);
                AddButton(button, ButtonBarPlacement.Left);
            }

            if (barButtons.HasFlag(BarButtons.Feedback))
            {
                var button = UiFactory.MakeLittleButton(content, "Icons/feedback");
                button.Clicked += (sender, args) => FeedbackButtonClicked?.Invoke(this, EventArgs.Empty);
                AddButton(button, ButtonBarPlacement.Left);
            }

            if (barButtons.HasFlag(BarButtons.Profile))
            {
                var button = UiFactory.MakeLittleButton(content, "Icons/profile");
                button.Clicked += (sender, args) => ProfileButtonClicked?.Invoke(this, EventArgs.Empty);
                AddButton(button, ButtonBarPlacement.Centre);
            }

            if (barButtons.HasFlag(BarButtons.Settings))
            {
                var button = UiFactory.MakeLittleButton(content, "Icons/settings");
                button.Clicked += (sender, args) => SettingsButtonClicked?.Invoke(this, EventArgs.Empty);
                AddButton(button, ButtonBarPlacement.Right);
            }

            if (barButtons.HasFlag(BarButtons.Rules))
            {
                // The Rules button uses the menu icon.
                var button = UiFactory.MakeLittleButton(content, "Icons/menu");
                button.Clicked += (sender, args) => RulesButtonClicked?.Invoke(this, EventArgs.Empty);
                AddButton(button, ButtonBarPlacement.Right);
            }

            if (barButtons.HasFlag(BarButtons.Refresh))
            {
                var button = UiFactory.MakeLittleButton(content, "Icons/refresh");
                button.Clicked += (sender, args) => RefreshButtonClicked?.Invoke(this, EventArgs.Empty);
                AddButton(button, ButtonBarPlacement.Right);
            }

            // Thickness values are left, top, right and bottom, giving 20 units of padding at each
            // side, 7 above the buttons and 8 below.
            Padding = new Thickness(20, 7, 20, 8);
        }
    }
}

/*
 * A single editable row for an online buddy player: a stretching text box with a 30-wide remove
 * button pinned to its right. The text box keeps a right margin of 40, so the button never covers
 * its text. PlayerInfo reads and writes only the name held in the text box. A click on the remove
 * button is re-raised as RemovePlayerButtonClicked with this row as sender, so the owner can tell
 * which row to drop.
 */
using System;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Yaht3D.SharedGame.Framework;
using Yaht3D.SharedGame.Models.GameSetup;
using Yaht3D.SharedGame.PlatformAbstractions;
using Yaht3D.SharedGame.UI;
using Yaht3D.SharedGame.UI.Core;

namespace Yaht3D.SharedGame.Screens.CreateOnlineGame
{
    internal class OnlineBuddyPlayerControl : ContentControl
    {
        private const string PlayerTextBoxName = "PlayerTextBox";
        private const string PlayerRemoveButtonName = "PlayerRemoveButton";

        private readonly Grid _groupPanel;
        private readonly TextBoxControl _textBoxControl;
        private readonly ButtonControl _removeButtonControl;

        public event EventHandler RemovePlayerButtonClicked;

        public OnlineBuddyPlayerControl(ContentManager content, GraphicsDevice graphicsDevice,
            ITextToTextureService textToTextureService)
        {
            _groupPanel = new Grid();
            _groupPanel.HorizontalAlignment = HorizontalAlignment.Stretch;
            _groupPanel.VerticalAlignment = VerticalAlignment.Stretch;

            _textBoxControl = new TextBoxControl(graphicsDevice, null, textToTextureService);
            _textBoxControl.HorizontalAlignment = HorizontalAlignment.Stretch;
            _textBoxControl.VerticalAlignment = VerticalAlignment.Stretch;
            // A 40-unit right margin against the 30-wide button leaves a 10-unit gap between them.
            _textBoxControl.Margin = new MonoGame.Extended.Thickness()
            {
                Right = 40,
            };
            _textBoxControl.Name = PlayerTextBoxName;

            _removeButtonControl = new ButtonControl();
            _removeButtonControl.HorizontalAlignment = HorizontalAlignment.Right;
            _removeButtonControl.VerticalAlignment = VerticalAlignment.Stretch;
            _removeButtonControl.Width = 30;
            _removeButtonControl.Name = PlayerRemoveButtonName;
            _removeButtonControl.Clicked += OnRemoveButtonControlClick;

            _groupPanel.Items.Add(_textBoxControl);
            _groupPanel.Items.Add(_removeButtonControl);
            // Parent and UIStateTracker are set by hand because the grid is assigned straight to
            // Content. The tracker copied here is whatever this control holds at construction
            // time.
            _groupPanel.Parent = this;
            _groupPanel.UIStateTracker = UIStateTracker;
            Content = _groupPanel;
        }

        public BuddyPlayerInfo PlayerInfo
        {
            get
            {
                // Each get builds a new BuddyPlayerInfo, so changing the returned object does not
                // change the text box.
                return new BuddyPlayerInfo()
                {
                    Name = _textBoxControl.Text,
                };
            }
            set
            {
                // Only Name is copied into the text box, and a null value throws here.
                _textBoxControl.Text = value.Name;
            }
        }

        protected override void OnHandleInput(InputState inputState)
        {
            // need to override this so that children can react to input
            var control = Content as Control;
            // Input goes only to the content grid, which passes it on to the text box and the
            // remove button. If Content is not a Control, the input is dropped.
            control?.HandleInput(inputState);
        }

        private void OnRemoveButtonControlClick(object sender, EventArgs e)
        {
            // Re-raised with this row as sender rather than the inner button, so subscribers can
            // identify the row.
            RemovePlayerButtonClicked?.Invoke(this, EventArgs.Empty);
        }
    }
}

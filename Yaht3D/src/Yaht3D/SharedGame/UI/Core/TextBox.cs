/*
 * A one-line text field: clicking it asks for the text through the platform's text entry prompt,
 * and a new text raises TextChanged. An empty box shows PlaceholderText. The background region is
 * tinted PressedBackgroundColor while pressed, else UnPressedBackgroundColor.
 */
using Microsoft.Xna.Framework;
using Yaht3D.SharedGame.PlatformAbstractions;
using Yaht3D.SharedGame.UI.Core;

namespace Yaht3D.SharedGame.UI
{
    public class TextBox : ButtonControl
    {
        private readonly ITextEntryPromptService _textEntryPromptService;
        private string _text;
        private string _placeholderText;

        /// <param name="textToTextureService">Not needed: the text is drawn with Font.</param>
        public TextBox(ITextEntryPromptService textEntryPromptService, ITextToTextureService textToTextureService)
        {
            _textEntryPromptService = textEntryPromptService;
            HorizontalTextAlignment = HorizontalAlignment.Left;
            TextColor = Color.Black;
        }

        public event EventHandler TextChanged;

        public Color PressedBackgroundColor { get; set; } = Color.LightGray;
        public Color UnPressedBackgroundColor { get; set; } = Color.White;

        public string Text
        {
            get => _text;
            set
            {
                if (_text == value)
                    return;

                _text = value;
                UpdateContent();
                TextChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public string PlaceholderText
        {
            get => _placeholderText;
            set
            {
                _placeholderText = value;
                UpdateContent();
            }
        }

        protected override Color BackgroundTint => IsPressed ? PressedBackgroundColor : UnPressedBackgroundColor;

        public override async void Click()
        {
            base.Click();
            Text = await _textEntryPromptService.ShowTextEntryPrompt(PlaceholderText, Text);
        }

        private void UpdateContent() => Content = string.IsNullOrEmpty(_text) ? _placeholderText : _text;
    }
}

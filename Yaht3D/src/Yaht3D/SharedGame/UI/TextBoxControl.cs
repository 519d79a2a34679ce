/*
 * A bordered, semi-transparent white box that tracks presses like a button. A release inside it
 * raises Click and, when a prompt service is present, asks for new text seeded with the current
 * text. Each assignment to Text requests a texture of the text at font size 12 from the
 * text-to-texture service. Hovering draws a 2-pixel black border, and leaving restores the 1-pixel
 * translucent one. A disabled box draws its background at reduced alpha; while it is pressed and
 * hovered, the background is tinted light gray.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using MonoGame.Extended;
using MonoGame.Extended.Gui;
using MonoGame.Extended.TextureAtlases;
using Yaht3D.SharedGame.PlatformAbstractions;
using Yaht3D.SharedGame.UI.Core;

namespace Yaht3D.SharedGame.UI
{
    public class TextBoxControl : Control
    {
        private readonly GraphicsDevice _graphicsDevice;
        private readonly ITextEntryPromptService _textEntryPromptService;
        private readonly ITextToTextureService _textToTextureService;

        /// <summary>
        /// Black at alpha 200. The border returns to this color when hover ends.
        /// </summary>
        private readonly Color _borderColor = Color.FromNonPremultiplied(0, 0, 0, 200);

        private TextureRegion2D textTexture;

        private string _text;
        /// <summary>
        /// Remembers that a press began on this control, so re-entering while still held marks it
        /// pressed again.
        /// </summary>
        private bool _isPointerDown;

        /// <summary>
        /// Starts with an empty handler, so raising Click needs no null check.
        /// </summary>
        public event EventHandler Click = (a, b) => { };

        public override IList<Control> Children { get; } = EmptyList;

        public TextBoxControl(GraphicsDevice graphicsDevice, ITextEntryPromptService textEntryPromptService, ITextToTextureService textToTextureService)
        {
            _graphicsDevice = graphicsDevice;
            _textEntryPromptService = textEntryPromptService;
            _textToTextureService = textToTextureService;
            BorderThickness = 1;
            BorderColor = _borderColor;
            BackgroundColor = Color.FromNonPremultiplied(255, 255, 255, 200);
        }

        public string Text
        {
            get => _text;
            set
            {
                _text = value;
                // Runs on every assignment, including the one made by the prompt result.
                OnTextChanged();
            }
        }

        public bool IsPressed { get; private set; }

        protected override void OnDraw(IGuiContext context, IGuiRenderer renderer, float deltaSeconds)
        {
            base.OnDraw(context, renderer, deltaSeconds);

            var rect = BoundingRectangle;
            
            if (!ActualIsEnabled)
            {
                renderer.DrawTexture(BackgroundRegion, rect,
                    Color.FromNonPremultiplied(255, 255, 255, 125));
                return;
            }

            // Light gray only while the press started on this control and the pointer is still
            // over it.
            var color = (UIStateTracker.MouseDownOnControl == this && UIStateTracker.HoveredControl == this)
                ? Color.LightGray
                : Color.White;

            renderer.DrawTexture(BackgroundRegion, rect, color * CachedActualOpacity);
        }

        /// <summary>
        /// async void, so the setter returns without waiting for the texture.
        /// </summary>
        private async void OnTextChanged()
        {
            var resultingTexture = await _textToTextureService.GetTexture(_graphicsDevice, fontSize:12, text:Text);
        }

        private async void OnClick()
        {
            // Without a prompt service, a click only raises the Click event.
            if (_textEntryPromptService != null)
                Text = await _textEntryPromptService.ShowTextEntryPrompt("Please enter some text", Text);
        }

        protected override void OnApplyHoverStyle()
        {
            base.OnApplyHoverStyle();

            BorderColor = Color.Black;
            BorderThickness = 2;
        }

        protected override void OnRemoveHoverStyle()
        {
            base.OnRemoveHoverStyle();
            
            BorderColor = _borderColor;
            BorderThickness = 1;            
        }

        public override Size GetContentSize(IGuiContext context)
        {
            return new Size(Width, Height);
        }

        public override bool OnPointerDown(IGuiContext context, PointerEventArgs args)
        {
            if (ActualIsEnabled)
            {
                _isPointerDown = true;
                IsPressed = true;
            }

            return base.OnPointerDown(context, args);
        }

        /// <summary>
        /// A click needs a press still active, a release inside the bounds, the control enabled,
        /// and an opacity above zero. Click is raised before the prompt opens.
        /// </summary>
        public override bool OnPointerUp(IGuiContext context, PointerEventArgs args)
        {
            _isPointerDown = false;

            if (IsPressed)
            {
                IsPressed = false;

                if (BoundingRectangle.Contains(args.Position) && IsEnabled &&
                    CachedActualOpacity > 0)
                {
                    Click(this, EventArgs.Empty);
                    OnClick();
                }
            }

            return base.OnPointerUp(context, args);
        }

        /// <summary>
        /// Together with leave, dragging off the box un-presses it and dragging back while held
        /// re-presses it, so releasing outside cancels the click.
        /// </summary>
        public override bool OnPointerEnter(IGuiContext context, PointerEventArgs args)
        {
            if (IsEnabled && _isPointerDown)
            {
                IsPressed = true;
            }

            return base.OnPointerEnter(context, args);
        }

        public override bool OnPointerLeave(IGuiContext context, PointerEventArgs args)
        {
            if (IsEnabled)
            {
                IsPressed = false;
            }

            return base.OnPointerLeave(context, args);
        }
    }
}

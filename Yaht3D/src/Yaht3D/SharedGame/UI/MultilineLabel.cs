/*
 * A text label that word-wraps its string to a maximum pixel width and draws one line per wrapped
 * segment. Wrapping is cached. Changing MaxLineWidth or LineHeightModifier sets a flag, and the
 * next GetContentSize splits the text into _lines again, as it does when the text or font differs
 * from the one last wrapped. Drawing only reads the cached lines, so no text appears until the
 * label has been measured at least once. Line height is the font's LineHeight plus the modifier,
 * both when measuring and when stepping down between drawn lines.
 * When Content is a Control, that control is measured and drawn directly instead.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using MonoGame.Extended;
using MonoGame.Extended.BitmapFonts;
using MonoGame.Extended.Collections;
using System;
using System.Collections.Generic;
using System.Text;
using Yaht3D.SharedGame.Extensions;
using Yaht3D.SharedGame.UI.Core;

namespace Yaht3D.SharedGame.UI
{
    public class MultilineLabel : ContentControl
    {
        /// <summary>
        /// The cached wrapped lines; null until the first GetContentSize call wraps the text.
        /// </summary>
        private string[] _lines;
        private int _maxLineWidth;
        private int _lineHeightModifier;
        /// <summary>
        /// Starts true so the first measurement always wraps the text.
        /// </summary>
        private bool _needRemeasure = true;
        private string _wrappedText;
        private BitmapFont _wrappedFont;

        public MultilineLabel(int maxLineWidth, string text = null)
        {
            HorizontalAlignment = HorizontalAlignment.Stretch;
            VerticalTextAlignment = VerticalAlignment.Top;
            VerticalAlignment = VerticalAlignment.Stretch;

            Content = text ?? string.Empty;

            // need to wrap after setting text
            MaxLineWidth = maxLineWidth;
        }

        /// <summary>
        /// The number of pixels each line of multi-line text should be modified by. For instance, at default 0 the height will be the font height, at -2 the height will be 2 pixels smaller, at +5 the height will be 5 pixels taller.
        /// </summary>
        public int LineHeightModifier
        {
            get => _lineHeightModifier;
            set
            {
                // Setting the same value again does not force a re-wrap.
                if (_lineHeightModifier != value)
                {
                    _lineHeightModifier = value;
                    _needRemeasure = true;
                }
            }
        }

        /// <summary>
        /// The maximum line width before a line needs to be wrapped.
        /// </summary>
        public int MaxLineWidth
        {
            get => _maxLineWidth;
            set
            {
                if (_maxLineWidth != value)
                {
                    _maxLineWidth = value;
                    _needRemeasure = true;
                }
            }
        }

        /// <summary>
        /// Takes the supplied string of text and splits it into multiple lines based on the defined <see cref="MaxLineWidth"/>. The wrapped text result is stored in <see cref="_lines"/>.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="text"></param>
        private string[] WrapText(IGuiContext context, string text)
        {
            // Splits on single spaces and wraps greedily, giving each word a trailing space. For
            // example, with MaxLineWidth 100 and words that measure 40 each: "aa " and "aa bb "
            // fit. "aa bb cc " measures 120, so "aa bb " becomes a line and "cc " starts the next.
            string[] words = text.Split(' ');

            List<string> lines = new List<string>();

            BitmapFont bitmapFont = Font ?? context.DefaultFont;

            StringBuilder candidateLine = new StringBuilder();

            StringBuilder lineBuilder = new StringBuilder();

            foreach (string word in words)
            {
                candidateLine.Append(word + " ");

                // The test is strictly less-than, so a line that measures exactly MaxLineWidth
                // wraps its last word.
                if (bitmapFont.MeasureStringAccountForScaling(candidateLine.ToString()).Width < MaxLineWidth)
                {
                    lineBuilder.Append(word + " ");
                }
                else
                {
                    // The finished line keeps only the words that fit (a first word too wide for
                    // any line makes none), and both builders restart with the word that overflowed.
                    if (lineBuilder.Length > 0)
                        lines.Add(lineBuilder.ToString());
                    lineBuilder.Clear();
                    lineBuilder.Append(word + " ");

                    candidateLine.Clear();
                    candidateLine.Append(word + " ");
                }
            }

            // At the end both builders hold the same text, so the last line is taken from candidateLine.
            lines.Add(candidateLine.ToString());

            return lines.ToArray();
        }

        public override Size GetContentSize(IGuiContext context)
        {
            // Null Content measures as empty, and no wrapping takes place.
            if (Content == null)
                return Size.Empty;

            if (Content is Control control)
                return control.CalculateActualSize(context);

            // Content that is not a Control is wrapped through its ToString text.
            var text = Content?.ToString();

            var font = Font ?? context.DefaultFont;

            // Text is wrapped only when flagged or changed; later measurements reuse the cached lines.
            if (_needRemeasure || text != _wrappedText || font != _wrappedFont)
            {
                _needRemeasure = false;
                _wrappedText = text;
                _wrappedFont = font;
                _lines = WrapText(context, text);
            }

            var width = 0;
            foreach (var line in _lines)
            {
                // The width is that of the widest wrapped line, rounded to the nearest pixel.
                width = Math.Max(width, (int)(font.MeasureString(line).Width + 0.5f));
            }

            // For example, a LineHeight of 20 with a modifier of -2 over 3 lines gives a height of
            // 54.
            var height = (font.LineHeight + LineHeightModifier) * _lines.Length;

            return new Size(width, height);
        }

        protected override void OnDraw(IGuiContext context, IGuiRenderer renderer, float deltaSeconds)
        {
            if (Content is Control control)
            {
                control.Draw(context, renderer, deltaSeconds);
            }
            else
            {
                var font = Font ?? context.DefaultFont;

                Vector2 offset = Vector2.Zero;

                // Until the label has been measured, _lines is null and nothing is drawn.
                if (_lines != null)
                {
                    foreach (var line in _lines)
                    {
                        // Each line is positioned by GetTextInfo within ContentRectangle using the
                        // text alignments. The offset then pushes it down below the lines already
                        // drawn.
                        GetTextInfo(context, line, ContentRectangle, HorizontalTextAlignment, VerticalTextAlignment, out var info);

                        // Blank lines are not drawn, but the offset below still moves down past
                        // them.
                        if (!string.IsNullOrWhiteSpace(info.Text))
                            renderer.DrawText(info.Font, info.Text, info.Position + TextOffset + offset, info.Color, info.ClippingRectangle);

                        offset.Y += (info.Font.LineHeight + LineHeightModifier);
                    }
                }
            }
        }
    }
}

// Stands in for Mono.Android's Android.Text and Android.Text.Method: only the members the game calls.
// Stand-in text carries no spans, so there are none to copy.
using Java.Lang;

namespace Android.Text
{
    public interface IInputFilter
    {
        ICharSequence FilterFormatted(ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend);
    }

    public interface ISpanned : ICharSequence
    {
    }

    public interface ISpannable : ISpanned
    {
    }

    public class SpannableString : Java.Lang.Object, ISpannable
    {
        private readonly string _text;

        public SpannableString(ICharSequence source) : this(source.ToString())
        {
        }

        internal SpannableString(string text) => _text = text;

        public char CharAt(int index) => _text[index];

        public int Length() => _text.Length;

        public override string ToString() => _text;
    }

    public static class TextUtils
    {
        public static void CopySpansFrom(ISpanned source, int start, int end, Class kind, ISpannable dest, int destoff)
        {
        }
    }

    public sealed class InputFilterAllCaps : Java.Lang.Object, IInputFilter
    {
        public ICharSequence FilterFormatted(ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend)
        {
            var part = source.ToString().Substring(start, end - start);
            var upper = part.ToUpperInvariant();
            return upper == part ? null : new SpannableString(upper);
        }
    }

    public sealed class InputFilterLengthFilter : Java.Lang.Object, IInputFilter
    {
        private readonly int _max;

        public InputFilterLengthFilter(int max) => _max = max;

        public ICharSequence FilterFormatted(ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend)
        {
            var keep = _max - (dest.Length() - (dend - dstart));
            // An empty source with no room left gives null here, where Android's LengthFilter
            // checks for no room first and returns an empty string; either way the text is left
            // unchanged.
            if (keep >= end - start) return null;
            if (keep > 0 && char.IsHighSurrogate(source.CharAt(start + keep - 1))) keep--;
            return new SpannableString(keep <= 0 ? "" : source.ToString().Substring(start, keep));
        }
    }

    public class TextChangedEventArgs : EventArgs
    {
        internal TextChangedEventArgs(string text) => Text = text;

        public IEnumerable<char> Text { get; }
    }
}

namespace Android.Text.Method
{
    // The game only imports this namespace; a type makes it exist.
    public interface IKeyListener
    {
    }
}

/*
 * An Android input filter that removes every character that is not a letter, digit or space from
 * typed or pasted text.
 */
using Android.Text;
using Java.Lang;

namespace Yaht3D.Droid
{
    public class LetterDigitSpaceInputFilter : Java.Lang.Object, IInputFilter
    {
        public ICharSequence FilterFormatted(ICharSequence source, int start, int end, global::Android.Text.ISpanned dest, int dstart, int dend)
        {
            bool keepOriginal = true;
            // Builds the kept characters and notes whether any were dropped. For example, "ab!c"
            // gives "abc".
            var sb = new StringBuilder(end - start);
            for (var i = start; i < end; i++)
            {
                var c = source.CharAt(i);
                if (isCharAllowed(c))
                {
                    sb.Append(c);
                }
                else
                {
                    keepOriginal = false;
                }
            }

            // Returning null tells Android to accept the source text unchanged.
            if (keepOriginal)
            {
                return null;
            }

            if (source is ISpanned)
            {
                var sp = new SpannableString(sb);
                TextUtils.CopySpansFrom((ISpanned)source, start, sb.Length(), null, sp, 0);
                return sp;
            }

            return sb;
        }

        private bool isCharAllowed(char c)
        {
            return Character.IsLetterOrDigit(c) || Character.IsSpaceChar(c);
        }
    }
}

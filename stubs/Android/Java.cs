// Stands in for the Java.Lang and Java.Nio bindings of Mono.Android (Xamarin.Android): only the
// members the game calls. Java.Lang stays small on purpose: the game imports it next to System.
namespace Java.Lang
{
    public class Object
    {
    }

    public sealed class Class : Object
    {
        private Class()
        {
        }
    }

    public interface ICharSequence
    {
        char CharAt(int index);
        int Length();
    }

    public sealed class StringBuilder : Object, ICharSequence
    {
        private readonly System.Text.StringBuilder _text;

        public StringBuilder() => _text = new System.Text.StringBuilder();

        public StringBuilder(int capacity) => _text = new System.Text.StringBuilder(capacity);

        public StringBuilder Append(string str)
        {
            _text.Append(str ?? "null");
            return this;
        }

        public StringBuilder Append(char c)
        {
            _text.Append(c);
            return this;
        }

        public void SetLength(int newLength)
        {
            // A negative length throws .NET's IndexOutOfRangeException here, where Java's
            // setLength throws IndexOutOfBoundsException.
            if (newLength < 0) throw new IndexOutOfRangeException(nameof(newLength));
            if (newLength < _text.Length) _text.Length = newLength;
            else _text.Append('\0', newLength - _text.Length);
        }

        public int Length() => _text.Length;

        public char CharAt(int index) => _text[index];

        public override string ToString() => _text.ToString();
    }

    public static class Character
    {
        public static bool IsLetterOrDigit(char ch) => char.IsLetterOrDigit(ch);

        // Java's isSpaceChar: the Unicode space, line and paragraph separators.
        public static bool IsSpaceChar(char ch) => char.GetUnicodeCategory(ch) is
            System.Globalization.UnicodeCategory.SpaceSeparator or
            System.Globalization.UnicodeCategory.LineSeparator or
            System.Globalization.UnicodeCategory.ParagraphSeparator;
    }
}

namespace Java.Nio
{
    public abstract class Buffer : Java.Lang.Object
    {
        protected int Position;
        protected int Limit;

        public int Remaining() => Limit - Position;

        public Buffer Rewind()
        {
            Position = 0;
            return this;
        }
    }

    public sealed class ByteBuffer : Buffer
    {
        private readonly byte[] _bytes;

        private ByteBuffer(int capacity)
        {
            _bytes = new byte[capacity];
            Limit = capacity;
        }

        public static ByteBuffer Allocate(int capacity) => new ByteBuffer(capacity);

        public ByteBuffer Get(byte[] dst)
        {
            // Reading more than remains throws InvalidOperationException here, where Java throws
            // BufferUnderflowException.
            if (dst.Length > Remaining()) throw new InvalidOperationException("Buffer underflow");
            Array.Copy(_bytes, Position, dst, 0, dst.Length);
            Position += dst.Length;
            return this;
        }

        internal void Put(byte[] src)
        {
            // Writing more than remains throws InvalidOperationException here, where Java throws
            // BufferOverflowException; this put is also internal, unlike Java's public one.
            if (src.Length > Remaining()) throw new InvalidOperationException("Buffer overflow");
            Array.Copy(src, 0, _bytes, Position, src.Length);
            Position += src.Length;
        }
    }
}

// Stands in for Mono.Android's Android.Widget (TextView, EditText, Button): only the members the game
// calls. Views hold their values. Setting Text runs the input filters (as Android's setText does),
// raises TextChanged, and then lays the view out at once, raising LayoutChange every time with a size
// from the text: CharWidth pixels a character (at least one) by LineHeight.
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;

namespace Android.Widget
{
    public class TextView : View
    {
        private const int CharWidth = 8;
        private const int LineHeight = 16;
        private static readonly ISpanned NoText = new SpannableString("");

        private string _text = "";
        private IInputFilter[] _filters = [];

        public TextView(Context context) : base(context)
        {
        }

        public event EventHandler<TextChangedEventArgs> TextChanged;

        public string Text
        {
            get => _text;
            set
            {
                var text = value ?? "";
                foreach (var filter in _filters)
                    text = filter.FilterFormatted(new SpannableString(text), 0, text.Length, NoText, 0, 0)?.ToString() ?? text;
                _text = text;
                TextChanged?.Invoke(this, new TextChangedEventArgs(text));
                Layout(Math.Max(1, text.Length) * CharWidth, LineHeight);
            }
        }

        public Typeface Typeface { get; set; }

        public int Length() => _text.Length;

        public void SetSelectAllOnFocus(bool selectAllOnFocus)
        {
        }

        public void SetFilters(IInputFilter[] filters) => _filters = filters ?? [];

        public void SetOnEditorActionListener(IOnEditorActionListener listener)
        {
        }

        public void SetError(string error, Drawable icon)
        {
        }

        public interface IOnEditorActionListener
        {
            bool OnEditorAction(TextView v, [GeneratedEnum] ImeAction actionId, KeyEvent e);
        }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context)
        {
        }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context)
        {
        }
    }
}

using System;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Text.Method;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;

namespace Yaht3D.Droid
{
    public class TextInputDialogFragment : DialogFragment, TextView.IOnEditorActionListener
    {
        // regular expression to verify user input
        // ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789!\"#$%&'()*+,-./:;=?@[]`{}¡¢£¥¦¨©«¬®¯°±´¶·¸»¿ÀÁÂÃÄÅÆÇÈÉÊËÌÍÎÏÐÑÒÓÔÕÖØÙÚÛÜÝðýþÿ 
        private static readonly Regex Validator = new Regex("^[ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789!\"#$%&'()*+,-./:;=?@[\\]`{}¡¢£¥¦¨©«¬®¯°±´¶·¸»¿ÀÁÂÃÄÅÆÇÈÉÊËÌÍÎÏÐÑÒÓÔÕÖØÙÚÛÜÝðýþÿ ]+$");

        // valid and displayed character text
        private const string validCharactersDisplay = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789!\"#$%&'()*+,-./:;=?@[\\]`{}»";

        // all valid characters
        private const string validCharacters = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789!\"#$%&'()*+,-./:;=?@[\\]`{}¡¢£¥¦¨©«¬®¯°±´¶·¸»¿ÀÁÂÃÄÅÆÇÈÉÊËÌÍÎÏÐÑÒÓÔÕÖØÙÚÛÜÝðýþÿ ";

        // EditText that represents the text the user edits
        private EditText _editText;

        // TextInputDialogFragment listener; MainActivity in this app
        // MainActivity implements this interface
        public ITextInputDialogListener DialogListener { get; set; }

        // completes the task of displaying the dialo to the user
        // and getting its returned value before returning that
        // value to the caller
        public TaskCompletionSource<string> TaskCompletionSource { get; set; }

        // text to edit
        public string Text { get; set; }

        // prompt
        public string Prompt { get; set; }

        // reference to the app's AssetManager for setting the 
        // EditText's Typeface to one of the app's custom fonts
        public AssetManager AssetManager { get; set; }

        // inflate the DialogFragment's user interface
        public override View OnCreateView(LayoutInflater inflater,
           ViewGroup container, Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.textinputdialog, container);
        }

        // customize the DialogFragment's characteristics
        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            Dialog dialog = base.OnCreateDialog(savedInstanceState);
            dialog.Window.RequestFeature(WindowFeatures.NoTitle);

            dialog.Window.SetBackgroundDrawable(new ColorDrawable(Color.Transparent));
            return dialog;
        }

        // set up the DialogFragment's GUI
        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // load the font from assets
            Typeface font = Typeface.CreateFromAsset(AssetManager, "fonts/AlegreyaSansSC-Black.ttf");

            // reference the prompt TextView
            var promptTextView = view.FindViewById<TextView>(Resource.Id.textViewDisplayPrompt);
            promptTextView.Typeface = font;
            promptTextView.Text = Prompt;

            // reference the okButton
            var okButton = view.FindViewById<Button>(Resource.Id.buttonOk);
            okButton.Typeface = font;
            okButton.Click += OkButton_Click;

            // reference the cancelButton
            var cancelButton = view.FindViewById<Button>(Resource.Id.buttonCancel);
            cancelButton.Typeface = font;
            cancelButton.Click += CancelButton_Click;

            // reference the EditText
            _editText = view.FindViewById<EditText>(Resource.Id.editTextUserInput);
            _editText.Typeface = font;
            _editText.Text = Text;
            _editText.SetSelectAllOnFocus(true);
            _editText.SetFilters(new IInputFilter[] { new InputFilterAllCaps(), new InputFilterLengthFilter(12) });

            // set up editTextUserInput's OnEditorAction event handler
            _editText.SetOnEditorActionListener(this);

            // set up editTextUserInput's TextChanged event handler
            _editText.TextChanged += _editText_TextChanged;

            // get focus and give it to the editTextUserInput
            _editText.RequestFocus();

            // show the virtual keyboard
            Dialog.Window.SetSoftInputMode(SoftInput.StateAlwaysVisible);
        }

        // return the entered name to the main activity
        private void OkButton_Click(object sender, EventArgs e)
        {
            if (_editText.Length() > 0)
            {
                Text = _editText.Text;
                DialogListener.OnDialogPositiveClick(this);
                Dismiss(); // close the dialog
            }
        }

        // cancel the Dialog
        private void CancelButton_Click(object sender, EventArgs e)
        {
            DialogListener.OnDialogCancel(this);
            Dismiss(); // close the dialog
        }

        // handle the back button key being pressed
        public override void OnCancel(IDialogInterface dialog)
        {
            DialogListener.OnDialogCancel(this);
            base.OnCancel(dialog);
        }

        // perform an action when the user presses the Done key on the keypad
        public bool OnEditorAction(TextView v, [GeneratedEnum] ImeAction actionId, KeyEvent e)
        {
            bool handled = false;

            // if user pressed the Done key
            if (actionId == ImeAction.Done)
            {
                handled = true;
                OkButton_Click(this, EventArgs.Empty);
            }

            return handled;
        }

        // check _editText entries for valid value
        private void _editText_TextChanged(object sender, global::Android.Text.TextChangedEventArgs e)
        {
            // show an error if invalid entry
            if (string.IsNullOrEmpty(e.Text.ToString()) || IsValid(e.Text.ToString()))
            {
                _editText.SetError(null, null);
            }
            else
            {
                _editText.SetError($"Invalid character. Choose from:\n{validCharactersDisplay}", null);
            }
        }

        // if passed value is valid, return true; otherwise, return false
        public static bool IsValid(string str)
        {
            return Validator.IsMatch(str);
        }

        // interface methods implemented by MainActivity that 
        // DialogFragment subclasses can invoke on click of 
        // Ok or Cancel buttons
        public interface ITextInputDialogListener
        {
            void OnDialogPositiveClick(TextInputDialogFragment dialogFragment);
            void OnDialogCancel(TextInputDialogFragment dialogFragment);
        }
    }
}

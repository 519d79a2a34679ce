// Stands in for Mono.Android's Android.App: Activity (with the [Activity] attribute of the launcher),
// Dialog and DialogFragment. Only the members the game calls, plus Activity.PerformCreate, the create
// step the desktop host runs (as Android does when the app icon is tapped).
//
// The text-entry dialog and its stand-in keyboard: DialogFragment.Show returns at once (the caller
// still sets fields on the fragment right after it) and starts a background thread, which builds the
// dialog as Android would (OnCreateDialog, OnCreateView with a LayoutInflater of the fragment's
// assembly, OnViewCreated) and then acts as the keyboard on the console: it prints the text of the
// layout's plain TextViews (the prompt) with the EditText's current text in brackets, reads a line
// from standard input, sets it into the EditText and presses the layout's first Button (the OK
// button) with PerformClick. While the dialog is not dismissed (e.g. OK refused an empty text) it
// asks again. At the end of input (no line) it cancels the dialog: OnCancel, as the back key does.
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    public class Activity : Context
    {
        public FragmentManager FragmentManager { get; } = new FragmentManager();

        public void PerformCreate(Bundle savedInstanceState) => OnCreate(savedInstanceState);

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        // There is no screen to put the view on: the game draws in its own window.
        public void SetContentView(View view)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class ActivityAttribute : Attribute
    {
        public bool MainLauncher { get; set; }

        public string Label { get; set; }

        public ScreenOrientation ScreenOrientation { get; set; }

        public ConfigChanges ConfigurationChanges { get; set; }
    }

    public sealed class FragmentManager : Java.Lang.Object
    {
        internal FragmentManager()
        {
        }
    }

    public class Dialog : Java.Lang.Object, IDialogInterface
    {
        internal Dialog()
        {
        }

        public Window Window { get; } = new Window();
    }

    public class DialogFragment : Java.Lang.Object
    {
        private volatile bool _dismissed;

        public Dialog Dialog { get; private set; }

        public virtual Dialog OnCreateDialog(Bundle savedInstanceState) => new Dialog();

        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;

        public virtual void OnViewCreated(View view, Bundle savedInstanceState)
        {
        }

        public virtual void OnCancel(IDialogInterface dialog)
        {
        }

        public void Dismiss() => _dismissed = true;

        public void Show(FragmentManager manager, string tag)
        {
            _dismissed = false;
            new Thread(RunWithConsoleKeyboard) { IsBackground = true, Name = "stand-in keyboard" }.Start();
        }

        private void RunWithConsoleKeyboard()
        {
            Dialog = OnCreateDialog(null);
            var view = OnCreateView(new LayoutInflater(GetType().Assembly), null, null);
            if (view != null) OnViewCreated(view, null);

            var views = view?.SelfAndDescendants().ToList() ?? [];
            var prompt = string.Join(" ", views.Where(v => v.GetType() == typeof(TextView)).Select(v => ((TextView)v).Text));
            var input = views.OfType<EditText>().FirstOrDefault();
            var ok = views.OfType<Button>().FirstOrDefault();

            while (!_dismissed)
            {
                Console.WriteLine($"{prompt} [{input?.Text}]");
                var line = input != null && ok != null ? Console.In.ReadLine() : null;
                if (line == null)
                {
                    OnCancel(Dialog);
                    Dismiss();
                }
                else
                {
                    input.Text = line;
                    ok.PerformClick();
                }
            }
        }
    }
}

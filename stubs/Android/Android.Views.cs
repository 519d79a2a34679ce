// Stands in for Mono.Android's Android.Views and Android.Views.InputMethods: only the members the game
// calls, plus PerformClick and ViewGroup.AddView for the desktop host.
//
// Layout inflation (LayoutInflater.Inflate), without aapt: the app keeps its layouts as Android layout
// XML, Resources/layout/<name>.xml, shipped in the app assembly as an embedded resource (default name
// "<RootNamespace>.Resources.layout.<name>.xml") or copied next to the program. The layout id handed to
// Inflate and the ids of the views are the constants of the app's own `Resource` class (nested classes
// `Layout` and `Id`, as aapt would generate them), which the inflater reads by reflection from the
// assembly of the fragment that inflates (the "package"): `Resource.Layout.<name>` names the XML file,
// and a view's android:id="@+id/<name>" takes the value of `Resource.Id.<name>`. Each element becomes
// the Android.Widget or Android.Views type of the same name (an unknown one a ViewGroup or a View);
// android:text is set on text views. Nothing is registered by hand.
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Widget;

namespace Android.Views
{
    public class View : Java.Lang.Object
    {
        public const int NoId = -1;

        public View(Context context)
        {
        }

        public int Id { get; set; } = NoId;

        public int Width { get; private set; }

        public int Height { get; private set; }

        public ViewStates Visibility { get; set; }

        public event EventHandler<LayoutChangeEventArgs> LayoutChange;

        public event EventHandler Click;

        // The stand-in lays a view out at once: it takes the new size and raises LayoutChange.
        protected void Layout(int width, int height)
        {
            Width = width;
            Height = height;
            LayoutChange?.Invoke(this, new LayoutChangeEventArgs());
        }

        // Nothing is painted: the canvas's bitmap stays transparent.
        public void Draw(Canvas canvas)
        {
        }

        public T FindViewById<T>(int id) where T : View => (T)FindView(id);

        internal virtual View FindView(int id) => id == Id ? this : null;

        internal virtual IEnumerable<View> SelfAndDescendants() => [this];

        public bool RequestFocus() => true;

        public bool PerformClick()
        {
            var click = Click;
            click?.Invoke(this, EventArgs.Empty);
            return click != null;
        }

        public class LayoutChangeEventArgs : EventArgs
        {
            internal LayoutChangeEventArgs()
            {
            }
        }
    }

    public class ViewGroup : View
    {
        private readonly List<View> _children = new List<View>();

        public ViewGroup(Context context) : base(context)
        {
        }

        public void AddView(View child) => _children.Add(child);

        internal override View FindView(int id) =>
            base.FindView(id) ?? _children.Select(c => c.FindView(id)).FirstOrDefault(v => v != null);

        internal override IEnumerable<View> SelfAndDescendants() =>
            base.SelfAndDescendants().Concat(_children.SelectMany(c => c.SelfAndDescendants()));
    }

    public class LayoutInflater : Java.Lang.Object
    {
        private static readonly XNamespace AndroidXml = "http://schemas.android.com/apk/res/android";
        private readonly Assembly _app;

        internal LayoutInflater(Assembly app) => _app = app;

        public View Inflate(int resource, ViewGroup root)
        {
            var resourceClass = _app.GetTypes().First(t => t.Name == "Resource" && t.GetNestedType("Layout") != null);
            var layout = resourceClass.GetNestedType("Layout").GetFields()
                .First(f => f.FieldType == typeof(int) && (int)f.GetValue(null) == resource).Name;

            XElement xml;
            using (var stream = OpenLayout(layout)) xml = XElement.Load(stream);

            return Build(xml, resourceClass.GetNestedType("Id"));
        }

        private Stream OpenLayout(string name)
        {
            var embedded = _app.GetManifestResourceNames().FirstOrDefault(n => n.EndsWith($".layout.{name}.xml"));
            return embedded != null
                ? _app.GetManifestResourceStream(embedded)
                : File.OpenRead(System.IO.Path.Combine(AppContext.BaseDirectory, "Resources", "layout", name + ".xml"));
        }

        private static View Build(XElement element, Type ids)
        {
            var name = element.Name.LocalName;
            var type = typeof(View).Assembly.GetType("Android.Widget." + name)
                ?? typeof(View).Assembly.GetType("Android.Views." + name)
                ?? (element.HasElements ? typeof(ViewGroup) : typeof(View));
            var view = (View)Activator.CreateInstance(type, (Context)null);

            var id = element.Attribute(AndroidXml + "id")?.Value;
            if (id != null && ids?.GetField(id.Substring(id.IndexOf('/') + 1))?.GetValue(null) is int value)
                view.Id = value;

            if (view is TextView textView && element.Attribute(AndroidXml + "text") is { } text)
                textView.Text = text.Value;

            if (view is ViewGroup group)
                foreach (var child in element.Elements())
                    group.AddView(Build(child, ids));

            return view;
        }
    }

    public sealed class Window : Java.Lang.Object
    {
        internal Window()
        {
        }

        public bool RequestFeature(WindowFeatures featureId) => true;

        public void SetBackgroundDrawable(Drawable drawable)
        {
        }

        public void SetSoftInputMode(SoftInput mode)
        {
        }
    }

    public enum ViewStates
    {
        Visible = 0,
        Gone = 8
    }

    public enum WindowFeatures
    {
        NoTitle = 1
    }

    public enum SoftInput
    {
        StateAlwaysVisible = 5
    }

    public sealed class KeyEvent : Java.Lang.Object
    {
        private KeyEvent()
        {
        }
    }
}

namespace Android.Views.InputMethods
{
    public enum ImeAction
    {
        Done = 6
    }
}

/*
 * The base of every control of the game's UI core (declared in namespace UI, where all its users
 * look for it). Controls form a tree and work in virtual units: a parent places each child with
 * LayoutHelper (Position relative to the parent's top-left, ActualSize), measuring it with
 * CalculateActualSize (content size plus padding, or the fixed Width/Height, within Min/Max, plus
 * margin). Update caches the opacity (own × parent's) and runs OnUpdate, then the children; Draw runs
 * OnDraw (background region tinted, or a fill, and a border), then the children. A control is drawn
 * at most once per UIManager draw pass, so controls that draw a child themselves (CompositeControl's
 * template, MultilineLabel's content) do not draw it twice. Pointer hooks are called by UIManager.
 */
using Microsoft.Xna.Framework;
using MonoGame.Extended;
using MonoGame.Extended.BitmapFonts;
using MonoGame.Extended.Gui;
using MonoGame.Extended.TextureAtlases;
using Yaht3D.SharedGame.Extensions;
using Yaht3D.SharedGame.Framework;
using Yaht3D.SharedGame.UI.Core;

namespace Yaht3D.SharedGame.UI
{
    public abstract class Control
    {
        public struct TextInfo
        {
            public string Text;
            public BitmapFont Font;
            public Vector2 Position;
            public Color Color;
            public Rectangle? ClippingRectangle;
        }

        private static int _drawPass;
        private int _drawnInPass = -1;
        private readonly Dictionary<string, object> _attachedProperties = new();
        private IUIStateTracker _uiStateTracker;

        public static IList<Control> EmptyList { get; } = Array.Empty<Control>();

        public Control Parent { get; set; }
        public abstract IList<Control> Children { get; }
        public string Name { get; set; }

        /// <summary>0 sizes the control to its content.</summary>
        public int Width { get; set; }
        public int Height { get; set; }
        public int MinWidth { get; set; }
        public int MinHeight { get; set; }
        public int MaxWidth { get; set; } = int.MaxValue;
        public int MaxHeight { get; set; } = int.MaxValue;
        public Size ActualSize { get; set; }
        public Point Position { get; set; }
        public Thickness Margin { get; set; }
        public Thickness Padding { get; set; }
        public HorizontalAlignment HorizontalAlignment { get; set; } = HorizontalAlignment.Left;
        public VerticalAlignment VerticalAlignment { get; set; } = VerticalAlignment.Top;
        public HorizontalAlignment HorizontalTextAlignment { get; set; } = HorizontalAlignment.Centre;
        public VerticalAlignment VerticalTextAlignment { get; set; } = VerticalAlignment.Centre;

        public TextureRegion2D BackgroundRegion { get; set; }
        /// <summary>Tints BackgroundRegion (left transparent: untinted), or fills the bounds when there is no region.</summary>
        public Color BackgroundColor { get; set; } = Color.Transparent;
        public Color BorderColor { get; set; }
        public int BorderThickness { get; set; }
        /// <summary>Null uses the context's DefaultFont.</summary>
        public BitmapFont Font { get; set; }
        public Color TextColor { get; set; } = Color.White;
        public Vector2 TextOffset { get; set; }
        public float Opacity { get; set; } = 1f;
        public float CachedActualOpacity { get; private set; } = 1f;
        /// <summary>Scales the background about the control's centre.</summary>
        public float Scale { get; set; } = 1f;
        public bool IsVisible { get; set; } = true;
        public bool IsEnabled { get; set; } = true;
        public bool ActualIsEnabled => IsEnabled && (Parent?.ActualIsEnabled ?? true);

        /// <summary>Scaled placement written by ScrollStackPanel's own layout; nothing else reads it.</summary>
        public Thickness ActualMargin;
        public int ActualWidth, ActualHeight, ActualXPos, ActualYPos;
        public Point ActualSizeIncludingMargins;
        public Rectangle DrawingRectangle;

        /// <summary>Falls back to the parent's tracker.</summary>
        public virtual IUIStateTracker UIStateTracker
        {
            get => _uiStateTracker ?? Parent?.UIStateTracker;
            set => _uiStateTracker = value;
        }

        public Rectangle BoundingRectangle
        {
            get
            {
                var location = Parent == null ? Position : Parent.BoundingRectangle.Location + Position;
                return new Rectangle(location.X, location.Y, ActualSize.Width, ActualSize.Height);
            }
        }

        public Rectangle ContentRectangle
        {
            get
            {
                var bounds = BoundingRectangle;
                return new Rectangle(bounds.X + Padding.Left, bounds.Y + Padding.Top,
                    bounds.Width - Padding.Width, bounds.Height - Padding.Height);
            }
        }

        protected virtual Color BackgroundTint => BackgroundColor == Color.Transparent ? Color.White : BackgroundColor;

        public abstract Size GetContentSize(IGuiContext context);

        public Size CalculateActualSize(IGuiContext context)
        {
            var contentSize = Width == 0 || Height == 0 ? GetContentSize(context) : Size.Empty;
            var width = Width != 0 ? Width : Math.Min(Math.Max(contentSize.Width + Padding.Width, MinWidth), MaxWidth);
            var height = Height != 0 ? Height : Math.Min(Math.Max(contentSize.Height + Padding.Height, MinHeight), MaxHeight);
            return new Size(width + Margin.Width, height + Margin.Height);
        }

        public virtual void InvalidateMeasure()
        {
        }

        public virtual void Refresh()
        {
        }

        public void SetAttachedProperty(string name, object value) => _attachedProperties[name] = value;

        public object GetAttachedProperty(string name) => _attachedProperties.GetValueOrDefault(name);

        public virtual Type GetAttachedPropertyType(string propertyName) => typeof(object);

        public void Update(IGuiContext context, float deltaSeconds)
        {
            CachedActualOpacity = Opacity * (Parent?.CachedActualOpacity ?? 1f);
            OnUpdate(context, deltaSeconds);
            for (var i = 0; i < Children.Count; i++)
                Children[i].Update(context, deltaSeconds);
        }

        protected virtual void OnUpdate(IGuiContext context, float deltaSeconds)
        {
        }

        /// <summary>Starts a new draw pass: each control draws once per pass.</summary>
        internal static void BeginDrawPass() => _drawPass++;

        public virtual void Draw(IGuiContext context, IGuiRenderer renderer, float deltaSeconds)
        {
            if (!IsVisible || _drawnInPass == _drawPass)
                return;

            _drawnInPass = _drawPass;
            OnDraw(context, renderer, deltaSeconds);
            for (var i = 0; i < Children.Count; i++)
                Children[i].Draw(context, renderer, deltaSeconds);
        }

        protected virtual void OnDraw(IGuiContext context, IGuiRenderer renderer, float deltaSeconds)
        {
            var bounds = BoundingRectangle;
            if (Scale != 1f)
            {
                var size = new Point((int)(bounds.Width * Scale), (int)(bounds.Height * Scale));
                bounds = new Rectangle(bounds.Center - new Point(size.X / 2, size.Y / 2), size);
            }

            if (BackgroundRegion != null)
                renderer.DrawTexture(BackgroundRegion, bounds, BackgroundTint * CachedActualOpacity);
            else if (BackgroundColor != Color.Transparent)
                renderer.FillRectangle(bounds, BackgroundColor * CachedActualOpacity);

            if (BorderThickness > 0)
                renderer.DrawRectangle(bounds, BorderColor * CachedActualOpacity, BorderThickness);
        }

        public void HandleInput(InputState inputState) => OnHandleInput(inputState);

        protected virtual void OnHandleInput(InputState inputState)
        {
        }

        /// <summary>Pointer hooks: returning true passes the event on to the parent.</summary>
        public virtual bool OnPointerDown(IGuiContext context, PointerEventArgs args) => true;

        public virtual bool OnPointerUp(IGuiContext context, PointerEventArgs args) => true;

        public virtual bool OnPointerEnter(IGuiContext context, PointerEventArgs args)
        {
            OnApplyHoverStyle();
            return true;
        }

        public virtual bool OnPointerLeave(IGuiContext context, PointerEventArgs args)
        {
            OnRemoveHoverStyle();
            return true;
        }

        protected virtual void OnApplyHoverStyle()
        {
        }

        protected virtual void OnRemoveHoverStyle()
        {
        }

        /// <summary>Lays out one line of text in the target by the alignments (Stretch centres).</summary>
        protected void GetTextInfo(IGuiContext context, string text, Rectangle targetRectangle,
            HorizontalAlignment horizontalAlignment, VerticalAlignment verticalAlignment, out TextInfo textInfo)
        {
            var font = Font ?? context.DefaultFont;
            var size = font.MeasureStringAccountForScaling(text);
            var x = horizontalAlignment switch
            {
                HorizontalAlignment.Left => targetRectangle.X,
                HorizontalAlignment.Right => targetRectangle.Right - size.Width,
                _ => targetRectangle.X + (targetRectangle.Width - size.Width) / 2f
            };
            var y = verticalAlignment switch
            {
                VerticalAlignment.Top => targetRectangle.Y,
                VerticalAlignment.Bottom => targetRectangle.Bottom - size.Height,
                _ => targetRectangle.Y + (targetRectangle.Height - size.Height) / 2f
            };

            textInfo = new TextInfo
            {
                Text = text,
                Font = font,
                Position = new Vector2(x, y),
                Color = TextColor * CachedActualOpacity
            };
        }
    }
}

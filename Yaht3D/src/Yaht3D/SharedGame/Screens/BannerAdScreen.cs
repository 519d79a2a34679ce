/*
 * Base class for screens that reserve a top strip for a banner advert. LoadContent builds a
 * two-row root grid, with a zero-height pixel row for the advert, a star row for content, and a
 * stretched black box added to the grid. Subclasses then call SetContent, which puts their control
 * in row 1 and creates the UI manager. When layout changes, the advert-visibility event fires, or
 * the user navigates back, UpdateAdLayout sizes the advert row. It subscribes to the event on load
 * and unsubscribes on exit.
 */
using Microsoft.Xna.Framework;
using Yaht3D.SharedGame.Events;
using Yaht3D.SharedGame.ResolutionIndependence;
using Yaht3D.SharedGame.Services;
using Yaht3D.SharedGame.UI;
using Yaht3D.SharedGame.UI.Core;

namespace Yaht3D.SharedGame.Screens
{
    public abstract class BannerAdScreen : Yaht3DGameScreen
    {
        private Grid _rootGrid;
        private RowDefinition _advertRow;
        private Control _content;
        private IAdvertManagerService _advertManagerService;
        private int _minContentHeight;
        private Box _advertBackground;

        protected Color AdvertBackgroundColor
        {
            // Usable only after LoadContent, because _advertBackground is created there.
            get => _advertBackground.FillColor;
            set => _advertBackground.FillColor = value;
        }

        public override void LoadContent()
        {
            base.LoadContent();
            _eventAggregator.GetEvent<AdvertsVisibilityChangedEvent>().Subscribe(OnAdvertsVisibilityChanged);
            _advertManagerService = ScreenManager.Game.Services.GetService<IAdvertManagerService>();
            _advertRow = new RowDefinition(GridUnitType.Pixel, 0);
            var contentRow = new RowDefinition(GridUnitType.Star, 1);
            _rootGrid = new Grid();
            _rootGrid.RowDefinitions.Add(_advertRow);
            _rootGrid.RowDefinitions.Add(contentRow);

            _advertBackground = new Box();
            _advertBackground.FillColor = Color.Black;
            _advertBackground.HorizontalAlignment = HorizontalAlignment.Stretch;
            _advertBackground.VerticalAlignment = VerticalAlignment.Stretch;
            _rootGrid.Items.Add(_advertBackground);
        }

        /// <summary>
        /// Must be called after LoadContent, because _rootGrid is created there and the UI manager
        /// is built from it.
        /// </summary>
        protected void SetContent(Control content, int minContentHeight = 400)
        {
            _minContentHeight = minContentHeight;
            _content = content;
            _content.SetAttachedProperty(Grid.RowProperty, 1);
            _rootGrid.Items.Add(_content);
            CreateUiManager(_rootGrid);
        }

        protected override void LayoutUpdated()
        { 
            UpdateAdLayout();
        }

        private void UpdateAdLayout()
        {
            // Converts the banner's pixel size to virtual units, divides by the UI scale of 1 to
            // remove scaling, and adds half a unit. For example, a 50-unit virtual height at scale
            // 1 gives 50.5.
            float adHeight = Resolution.ToVirtual(new Rectangle(0, 0, _advertManagerService.GetBannerAdWidthInPixels(),
                    _advertManagerService.GetBannerAdHeightInPixels())).Height / ResolutionHelper.GetScaledValue(1f)
                + 0.5f;

            // With a minimum of 400 and an ad of 50.5, the banner shows if the virtual height is
            // above 450.5, such as 800. On a 440-unit screen it hides and the row collapses to 0.
            if (_minContentHeight + adHeight < ResolutionHelper.VirtualResolution.Y)
            {
                _advertManagerService.ShowBanner();
                _advertRow.Height = new GridLength() {GridUnitType = GridUnitType.Pixel, Value = adHeight};
            }
            else
            {
                _advertManagerService.HideBanner();
                _advertRow.Height = new GridLength() {GridUnitType = GridUnitType.Pixel, Value = 0};
            }

            // UIManager stays null until SetContent runs, so layout calls that arrive earlier only
            // resize the row.
            UIManager?.UpdateLayout();
        }

        private void OnAdvertsVisibilityChanged(int obj)
        {
            // The event's integer payload is ignored. Any visibility change just reruns the ad
            // layout.
            LayoutUpdated();
        }

        public override void OnExitingScreen()
        {
            base.OnExitingScreen();
            _eventAggregator.GetEvent<AdvertsVisibilityChangedEvent>().Unsubscribe(OnAdvertsVisibilityChanged);
        }

        public override void OnNavigatedBackToScreen()
        {
            LayoutUpdated();
        }
    }
}

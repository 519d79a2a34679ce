/*
 * Shows a loading screen laid out in a four-row grid: a top bar, a "LOADING" label above a
 * progress bar, a dice tray strip and a bottom strip. A tinted overlay covers all four rows. Two
 * transition trackers drive it. The bar fills from 0 to 1 over two seconds of update time, and
 * after FadeOut is called, opacity falls from 1 to 0 over 0.2 seconds. IsFinished reports when the
 * fill completes. After FadeOut the fill stops advancing, and once the fade completes the control
 * hides itself. The colour, font, texture and label properties pass straight through to the inner
 * controls.
 */
using Microsoft.Xna.Framework;
using MonoGame.Extended;
using MonoGame.Extended.BitmapFonts;
using MonoGame.Extended.Collections;
using MonoGame.Extended.Gui;
using MonoGame.Extended.Gui.Controls;
using MonoGame.Extended.TextureAtlases;
using System;
using System.Collections.Generic;
using Yaht3D.SharedGame.UI.Core;
using Yaht3D.SharedGame.Utilities;

namespace Yaht3D.SharedGame.UI
{
    public class LoadingScreenControl : ContentControl
    {
        /// <summary>
        /// The progress label, bar and two trackers are created once in the constructor, and
        /// OnUpdate drives them every frame.
        /// </summary>
        private Label _progressLabel;
        private ProgressBar _progressBar;
        private TransitionTracker _loadingProgress;
        private TransitionTracker _fadeProgress;
        readonly Box _topBar;
        readonly Box _diceTrayArea;
        readonly Grid _loadingGrid;
        readonly Box _overlay;
        private bool _fadeOut;

        public LoadingScreenControl()
        {
            //
            // SET UP LAYOUT
            //

            // top bar
            _topBar = new Box()
            {
                HorizontalAlignment = HorizontalAlignment.Stretch,
                Height = 50,
            };
            // Row 0 is Auto-sized, so its height is the largest measured height among children
            // whose Row is 0. Those children include the overlay as well as this bar.
            _topBar.SetAttachedProperty(Grid.RowProperty, 0);

            // progress label
            _progressLabel = new Label("LOADING")
            {
                Margin = new Thickness(0, 0, 0, 7),
                HorizontalAlignment = HorizontalAlignment.Centre,
            };
            _progressLabel.Font = Font;

            // progress bar
            _progressBar = new ProgressBar()
            {
                Progress = 0,
                VerticalAlignment = VerticalAlignment.Centre,
                HorizontalAlignment = HorizontalAlignment.Centre,
                Width = 101,
                Height = 21,
            };
            _progressBar.SetAttachedProperty(Grid.RowProperty, 1);

            var loadingStack = new StackPanel()
            {
                VerticalAlignment = VerticalAlignment.Centre,
                HorizontalAlignment = HorizontalAlignment.Centre,
            };

            // The label and bar stack sits in the single Star row, so it receives all leftover
            // height and is centred within it.
            loadingStack.SetAttachedProperty(Grid.RowProperty, 1);
            loadingStack.Items.Add(_progressLabel);
            loadingStack.Items.Add(_progressBar);

            // empty bit in the middle

            _diceTrayArea = new Box()
            {
                HorizontalAlignment = HorizontalAlignment.Stretch,
                Height = 51,
            };
            // The dice tray strip goes in Auto row 2, between the loading area and the bottom bar.
            _diceTrayArea.SetAttachedProperty(Grid.RowProperty, 2);

            // tinted overlay
            _overlay = new Box()
            {
                HorizontalAlignment = HorizontalAlignment.Stretch,
                VerticalAlignment = VerticalAlignment.Stretch,
            };
            _overlay.SetAttachedProperty(Grid.RowProperty, 0);
            // A span of 4 matches the four row definitions, so the overlay covers the whole grid
            // without being clamped.
            _overlay.SetAttachedProperty(Grid.RowSpanProperty, 4);

            // empty bar at the bottom
            var loadingBottomBar = new Box()
            {
                Height = 57,
                HorizontalAlignment = HorizontalAlignment.Stretch,
            };
            loadingBottomBar.SetAttachedProperty(Grid.RowProperty, 3);

            // loading grid overall layout
            _loadingGrid = new Grid();

            var topBarRow = RowDefinition.CreateAutoRow();
            var loadingRow = new RowDefinition(GridUnitType.Star, 1);
            var diceTrayRow = RowDefinition.CreateAutoRow();
            var bottomBarRow = RowDefinition.CreateAutoRow();
            // Row order is: 0 for the top bar, 1 for the stretching loading area, 2 for the dice
            // tray and 3 for the bottom bar.
            _loadingGrid.RowDefinitions.AddRange(new[] { topBarRow, loadingRow, diceTrayRow, bottomBarRow });

            _loadingGrid.Items.Add(_topBar);
            _loadingGrid.Items.Add(_diceTrayArea);
            _loadingGrid.Items.Add(loadingBottomBar);
            _loadingGrid.Items.Add(_overlay);
            _loadingGrid.Items.Add(loadingStack);

            // animate progress bar as 2 second linear delay with transition tracker
            _loadingProgress = new TransitionTracker(TransitionTracker.LinearFunc);
            // The fill starts at construction, but it only advances through UpdateTransition calls
            // in OnUpdate. The two seconds therefore count update time, not wall-clock time.
            _loadingProgress.StartTransition(0, 1, TimeSpan.FromSeconds(2));

            // set up fade progress tracker (used to fade out the splash screen loading layout from alpha 1 to 0 over 0.2seconds)
            _fadeProgress = new TransitionTracker(TransitionTracker.LinearFunc);
            // The fade tracker is started here but only advanced once FadeOut sets _fadeOut. Until
            // then the opacity value written each update stays where the tracker starts.
            _fadeProgress.StartTransition(1, 0, TimeSpan.FromSeconds(0.2));

            Content = _loadingGrid;
        }

        public Microsoft.Xna.Framework.Color OverlayFillColor
        {
            get => _overlay.FillColor;
            set => _overlay.FillColor = value;
        }

        public Microsoft.Xna.Framework.Color TopBarFillColor
        {
            get => _topBar.FillColor;
            set => _topBar.FillColor = value;
        }

        public Microsoft.Xna.Framework.Color LoadingControlBackgroundColor
        {
            get => _loadingGrid.BackgroundColor;
            set => _loadingGrid.BackgroundColor = value;
        }

        public Microsoft.Xna.Framework.Color DiceAreaColor
        {
            get => _diceTrayArea.FillColor;
            set => _diceTrayArea.FillColor = value;
        }

        public BitmapFont Font
        {
            get => _progressLabel.Font;
            set => _progressLabel.Font = value;
        }

        /// <summary>
        /// Gets or sets the bar region of the progress bar
        /// </summary>
        public TextureRegion2D ProgressBarRegion
        {
            get => _progressBar.BarRegion;
            set => _progressBar.BarRegion = value;
        }

        /// <summary>
        /// Gets or sets the background region of the progress bar
        /// </summary>
        public TextureRegion2D ProgressBarBackgroundRegion
        {
            get => _progressBar.BackgroundRegion;
            set => _progressBar.BackgroundRegion = value;
        }

        /// <summary>
        /// Returns null when the label's Content is not a string.
        /// </summary>
        public string ProgressLabel
        {
            get => _progressLabel.Content as string;
            set => _progressLabel.Content = value;
        }

        /// <summary>
        /// Gets or sets the text color of the progress label
        /// </summary>
        public Microsoft.Xna.Framework.Color ProgressLabelTextColor
        {
            get => _progressLabel.TextColor;
            set => _progressLabel.TextColor = value;
        }

        /// <summary>
        /// Set from the fill tracker on every update until FadeOut is called, after which it keeps
        /// its last value.
        /// </summary>
        public bool IsFinished
        {
            get;
            private set;
        }

        /// <summary>
        /// Becomes true once the fade tracker reaches the end of its transition and is never reset.
        /// </summary>
        public bool IsFadeOutComplete { get; private set; }

        /// <summary>
        /// Only raises a flag. The fade begins on the next OnUpdate, and from then on the progress
        /// bar stops advancing.
        /// </summary>
        public void FadeOut()
        {
            _fadeOut = true;
        }

        protected override void OnUpdate(IGuiContext context, float dt)
        {
            base.OnUpdate(context, dt);

            if (_fadeOut)
            {
                // Progress is checked before the tracker is advanced. Completion is therefore
                // reported one update after the tracker reaches its end.
                if (_fadeProgress.Progress >= 1)
                {
                    IsFadeOutComplete = true;
                }
                else
                {
                    _fadeProgress.UpdateTransition(dt);
                }
            }
            else
            {
                _loadingProgress.UpdateTransition(dt);

                IsFinished = _loadingProgress.Progress >= 1;
            }

            // The bar value and opacity are written on every update, whether or not a transition
            // is running.
            _progressBar.Progress = _loadingProgress.CurrentValue;
            // Visibility is switched off on the same update that IsFadeOutComplete becomes true.
            Opacity = _fadeProgress.CurrentValue;

            // hide the loading screen control once fade out has completed
            IsVisible = IsFadeOutComplete == false;
        }
    }
}

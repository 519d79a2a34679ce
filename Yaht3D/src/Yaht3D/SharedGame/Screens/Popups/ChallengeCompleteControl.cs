/*
 * Builds the end-of-stage panel from an offline challenge result: a row of stage and score text
 * laid over three star slots, plus one action button chosen by whether the stage was won. The
 * constructor assembles the layout, starts three 0-to-1 transitions and registers a particle
 * burst. OnUpdate then counts elapsed seconds and advances each star's transition only once its
 * delay has passed and the result earned that star. While the large star is nearly full size the
 * burst is fired at its centre, and clicks are passed on through NextStageClicked or RetryClicked.
 */
using System;
using System.Collections.Generic;
using MonoGame.Extended.Particles;
using MonoGame.Extended.Particles.Modifiers;
using MonoGame.Extended.Particles.Modifiers.Interpolators;
using MonoGame.Extended.Particles.Profiles;
using Yaht3D.SharedGame.Models.GameSetup;
using Yaht3D.SharedGame.ResolutionIndependence;
using Yaht3D.SharedGame.Services;
using Yaht3D.SharedGame.UI;
using Yaht3D.SharedGame.UI.Core;
using Yaht3D.SharedGame.Utilities;
using ContentManager = Microsoft.Xna.Framework.Content.ContentManager;

namespace Yaht3D.SharedGame.Screens.Popups
{
    public class ChallengeCompleteControl : ContentControl
    {
        /// <summary>
        /// Seconds summed from dt across OnUpdate calls; the star delays in OnUpdate compare
        /// against it, and it starts at zero when the control is built.
        /// </summary>
        private float _elapsedTimeSinceScreenTransitionedOn;
        /// <summary>
        /// Passed to MakeParticleEffect, which registers the burst with it.
        /// </summary>
        private readonly IDeferredParticleRenderer _deferredParticleRenderer;
        /// <summary>
        /// Created in MakeParticleEffect; OnUpdate calls Trigger on it near the end of the large
        /// star's growth.
        /// </summary>
        private ResolutionAwareParticleEffect _particleEffect;
        private bool _particlesReleased;
        private readonly Label _stageLabel;
        private readonly Label _stageNumberLabel;
        private readonly Label _totalScoreLabel;

        private readonly Label _totalScoreNumberLabel;
        private ImageControl _star1;
        private ImageControl _star2;
        private ImageControl _star3;
        private Grid _resultGrid;
        /// <summary>
        /// Source of the stage number, score, win flag and NumOfStars; NumOfStars decides how many
        /// stars OnUpdate animates.
        /// </summary>
        private readonly OfflineChallengeResult _offlineChallengeResult;
        /// <summary>
        /// Captions load LabelFont and numbers load ResultFont, so changing one field restyles only
        /// that group of labels.
        /// </summary>
        private static readonly string LabelFont = Resources.StyleGuide.GameFont14;
        private static readonly string ResultFont = Resources.StyleGuide.GameFont14;

        /// <summary>
        /// One tracker per star, each linear from 0 to 1 over 500 ms once started in the
        /// constructor; its CurrentValue becomes that star's Scale.
        /// </summary>
        private readonly TransitionTracker _starTransitionTracker1 =
            new TransitionTracker(TransitionTracker.LinearFunc);

        private readonly TransitionTracker _starTransitionTracker2 =
            new TransitionTracker(TransitionTracker.LinearFunc);

        private readonly TransitionTracker _starTransitionTracker3 =
            new TransitionTracker(TransitionTracker.LinearFunc);

        /// <summary>
        /// Everything is built here: the button, labels, star slots and particle effect.
        /// MakeParticleEffect must run after the stars exist because it reads _star3's texture.
        /// </summary>
        public ChallengeCompleteControl(ContentManager content, OfflineChallengeResult offlineChallengeResult,
            ITextureRegionService textureRegionService, IResolutionAwareFonts resolutionAwareFonts,
            IDeferredParticleRenderer deferredParticleRenderer)
        {
            _deferredParticleRenderer = deferredParticleRenderer;
            _offlineChallengeResult = offlineChallengeResult;
            HorizontalAlignment = HorizontalAlignment.Stretch;
            VerticalAlignment = VerticalAlignment.Stretch;

            ButtonControl actionButton;

            // Only one button is created. A won stage gets NEXT STAGE, which raises
            // NextStageClicked; a lost one gets RETRY, which raises RetryClicked. Both go to grid
            // row 2 with 33-pixel side margins.
            if (offlineChallengeResult.DidSucceed)
            {
                actionButton = UiFactory.MakeMainButton(content, "NEXT STAGE");
                actionButton.HorizontalAlignment = HorizontalAlignment.Stretch;
                actionButton.Margin = new MonoGame.Extended.Thickness(33, 0, 33, 0);
                actionButton.SetAttachedProperty("Row", 2);
                actionButton.Clicked += (sender, args) => { NextStageClicked?.Invoke(this, EventArgs.Empty); };
            }
            else
            {
                actionButton = UiFactory.MakeMainButton(content, "RETRY");
                actionButton.HorizontalAlignment = HorizontalAlignment.Stretch;
                actionButton.Margin = new MonoGame.Extended.Thickness(33, 0, 33, 0);
                actionButton.SetAttachedProperty("Row", 2);
                actionButton.Clicked += (sender, args) => { RetryClicked?.Invoke(this, EventArgs.Empty); };
            }

            _stageLabel = MakeLabel("STAGE ", resolutionAwareFonts);
            // D2 pads the stage number to two digits, so ChallengeNumber 3 shows as 03 and 12
            // shows as 12; the score is shown unpadded.
            _stageNumberLabel = MakeResultLabel($"{offlineChallengeResult.ChallengeNumber:D2}", resolutionAwareFonts);
            _totalScoreLabel = MakeLabel(" - TOTAL SCORE ", resolutionAwareFonts);
            _totalScoreNumberLabel = MakeResultLabel(offlineChallengeResult.Score.ToString(), resolutionAwareFonts);

            // Caption and number labels alternate in one horizontal line, e.g. STAGE 03 - TOTAL
            // SCORE 1250, pinned to the top of the result grid.
            var resultText = new StackPanel
            {
                Margin = new MonoGame.Extended.Thickness(0, 4, 0, 0),
                Orientation = MonoGame.Extended.Gui.Orientation.Horizontal,
                Spacing = 2,
                HorizontalAlignment = HorizontalAlignment.Centre,
                VerticalAlignment = VerticalAlignment.Top,
                Items =
                {
                    _stageLabel,
                    _stageNumberLabel,
                    _totalScoreLabel,
                    _totalScoreNumberLabel
                }
            };

            // Slots 1 and 2 are small and slot 3 is large. The stars panel places the large one in
            // the middle, so the animation order is left, right, then centre: it follows the field
            // numbers, not the on-screen order.
            var backgroundStar1 = CreateSmallStarBackground(textureRegionService);
            var backgroundStar2 = CreateSmallStarBackground(textureRegionService);
            var backgroundStar3 = CreateLargeStarBackground(textureRegionService);

            // Bottom-aligned in the 50-pixel result grid. The +15 top and -15 bottom margins shift
            // the 40-pixel row down by 15 pixels, below the text, and let it reach past the grid's
            // bottom edge.
            var stars = new StackPanel
            {
                Margin = new MonoGame.Extended.Thickness(0, 15, 0, -15),
                Orientation = MonoGame.Extended.Gui.Orientation.Horizontal,
                HorizontalAlignment = HorizontalAlignment.Centre,
                VerticalAlignment = VerticalAlignment.Bottom,
                Height = 40,
                Items =
                {
                    backgroundStar1,
                    backgroundStar3,
                    backgroundStar2
                }
            };

            // Foreground stars start at Scale 0, so they are invisible until OnUpdate grows them;
            // a star the result did not earn stays at 0 and only its background shows.
            _star1 = CreateSmallStar(textureRegionService);
            _star2 = CreateSmallStar(textureRegionService);
            _star3 = CreateLargeStar(textureRegionService);

            // Each star becomes a child of its background's 40x40 grid, where both are centred, so
            // the star draws over its background image.
            backgroundStar1.Items.Add(_star1);
            backgroundStar2.Items.Add(_star2);
            backgroundStar3.Items.Add(_star3);

            // Text and stars share one 50-pixel cell and overlap, with the text aligned to the top
            // and the stars to the bottom. It is kept as a field so ResultGridBackgroundColor can
            // reach it.
            _resultGrid = new Grid
            {
                Height = 50,
                Items =
                {
                    resultText,
                    stars
                }
            };

            // Row 0 is auto-sized and holds the result grid, which sets no Row. Row 1 is a fixed
            // 34-pixel gap, and row 2 is auto-sized and holds the action button.
            var grid = new Grid
            {
                RowDefinitions =
                {
                    RowDefinition.CreateAutoRow(),
                    new RowDefinition(GridUnitType.Pixel, 34),
                    RowDefinition.CreateAutoRow()
                },
                Items =
                {
                    _resultGrid,
                    actionButton
                }
            };
            Content = grid;

            // The transitions are started now but only advance when OnUpdate calls
            // UpdateTransition. That happens for each star only after its delay, so each 500 ms
            // growth begins at the delay, not at construction.
            _starTransitionTracker1.StartTransition(0, 1, TimeSpan.FromMilliseconds(500));
            _starTransitionTracker2.StartTransition(0, 1, TimeSpan.FromMilliseconds(500));
            _starTransitionTracker3.StartTransition(0, 1, TimeSpan.FromMilliseconds(500));

            // Must come after _star3 is created, because the emitter takes its texture from
            // _star3.BackgroundRegion.
            MakeParticleEffect(textureRegionService, _deferredParticleRenderer);
        }

        public event EventHandler NextStageClicked;
        public event EventHandler RetryClicked;

        /// <summary>
        /// Colours only the text-and-stars area, not the button row.
        /// </summary>
        public Microsoft.Xna.Framework.Color ResultGridBackgroundColor
        {
            get { return _resultGrid.BackgroundColor; }
            set { _resultGrid.BackgroundColor = value; }
        }

        /// <summary>
        /// The setter colours both caption labels, but the getter reads back only the STAGE label;
        /// the two match as long as colours are set through this property.
        /// </summary>
        public Microsoft.Xna.Framework.Color ResultTextColor
        {
            get { return _stageLabel.TextColor; }
            set
            {
                _stageLabel.TextColor = value;
                _totalScoreLabel.TextColor = value;
            }
        }

        /// <summary>
        /// Same pattern for the two number labels: both are set, and only the stage number is read
        /// back.
        /// </summary>
        public Microsoft.Xna.Framework.Color ResultNumbersColor
        {
            get { return _stageNumberLabel.TextColor; }
            set
            {
                _stageNumberLabel.TextColor = value;
                _totalScoreNumberLabel.TextColor = value;
            }
        }

        protected override void OnUpdate(IGuiContext context, float dt)
        {
            base.OnUpdate(context, dt);

            _elapsedTimeSinceScreenTransitionedOn += dt;

            // Delays are in seconds: star 1 starts at 0.3, star 2 at 0.7 and star 3 at 1.1. With
            // 500 ms of growth each, star 1 is full size at 0.8 s, star 2 at 1.2 s and star 3 at
            // 1.6 s, so neighbouring animations overlap by 0.1 s.
            const float transitionStart1 = 0.3f;
            const float transitionStart2 = transitionStart1 + 0.4f;
            const float transitionStart3 = transitionStart2 + 0.4f;


            // NumOfStars gates each star: 1 earns only the left small star, 2 adds the right small
            // star, and 3 adds the large centre star. With 0 nothing animates and no tracker ever
            // advances.
            if (_elapsedTimeSinceScreenTransitionedOn > transitionStart1 && _offlineChallengeResult.NumOfStars > 0)
            {
                _starTransitionTracker1.UpdateTransition(dt);
                _star1.Scale = _starTransitionTracker1.CurrentValue;
            }

            if (_elapsedTimeSinceScreenTransitionedOn > transitionStart2 && _offlineChallengeResult.NumOfStars > 1)
            {
                _starTransitionTracker2.UpdateTransition(dt);
                _star2.Scale = _starTransitionTracker2.CurrentValue;
            }

            if (_elapsedTimeSinceScreenTransitionedOn > transitionStart3 && _offlineChallengeResult.NumOfStars > 2)
            {
                _starTransitionTracker3.UpdateTransition(dt);
                _star3.Scale = _starTransitionTracker3.CurrentValue;
                // Progress between 0.7 and 1 covers roughly the last 150 ms of the large star's
                // growth, about 1.45 to 1.6 s in. Trigger is called on every update in that
                // window, so several two-particle bursts go out, and none once Progress reaches 1.
                if (_starTransitionTracker3.Progress > 0.7 && _starTransitionTracker3.Progress < 1f)
                {
                    // The origin is the centre of the large star's bounding rectangle, read at
                    // trigger time, so it matches the current layout.
                    _particleEffect.Trigger(_star3.BoundingRectangle.Center.ToVector2());
                }
            }
        }

        /// <summary>
        /// Bottom alignment lines the captions up with the result numbers in the horizontal row.
        /// </summary>
        private Label MakeLabel(string text, IResolutionAwareFonts resolutionAwareFonts)
        {
            return new Label(text)
            {
                VerticalAlignment = VerticalAlignment.Bottom,
                Font = resolutionAwareFonts.LoadFont(LabelFont)
            };
        }

        private Label MakeResultLabel(string text, IResolutionAwareFonts resolutionAwareFonts)
        {
            return new Label(text)
            {
                VerticalAlignment = VerticalAlignment.Bottom,
                Font = resolutionAwareFonts.LoadFont(ResultFont),
            };
        }

        /// <summary>
        /// Small and large backgrounds differ only in texture. Both are fixed 40x40 cells with the
        /// image centred, so each slot keeps the same size whatever the texture size.
        /// </summary>
        private Grid CreateSmallStarBackground(ITextureRegionService textureRegionService)
        {
            var image = new ImageControl
            {
                BackgroundRegion = textureRegionService.GetX1TextureRegion("UI/star_background_small"),
                VerticalAlignment = VerticalAlignment.Centre,
                HorizontalAlignment = HorizontalAlignment.Centre
            };

            var starGrid = new Grid
            {
                Width = 40,
                Height = 40,
                Items = { image }
            };

            return starGrid;
        }

        private Grid CreateLargeStarBackground(ITextureRegionService textureRegionService)
        {
            var image = new ImageControl
            {
                BackgroundRegion = textureRegionService.GetX1TextureRegion("UI/star_background_large"),
                VerticalAlignment = VerticalAlignment.Centre,
                HorizontalAlignment = HorizontalAlignment.Centre
            };

            var starGrid = new Grid
            {
                Width = 40,
                Height = 40,
                Items = { image }
            };

            return starGrid;
        }

        private ImageControl CreateSmallStar(ITextureRegionService textureRegionService)
        {
            return new ImageControl
            {
                BackgroundRegion = textureRegionService.GetX1TextureRegion("UI/star_small"),
                VerticalAlignment = VerticalAlignment.Centre,
                HorizontalAlignment = HorizontalAlignment.Centre,
                Scale = 0
            };
        }

        private ImageControl CreateLargeStar(ITextureRegionService textureRegionService)
        {
            return new ImageControl
            {
                BackgroundRegion = textureRegionService.GetX1TextureRegion("UI/star_large"),
                VerticalAlignment = VerticalAlignment.Centre,
                HorizontalAlignment = HorizontalAlignment.Centre,
                Scale = 0
            };
        }

        /// <summary>
        /// Builds one emitter that uses the large star's own texture, wraps the effect for
        /// resolution handling and registers the wrapper with the renderer passed in.
        /// </summary>
        private void MakeParticleEffect(ITextureRegionService textureRegionService,
            IDeferredParticleRenderer particleRenderer)
        {
            var particleEffect = new ParticleEffect(autoTrigger: false)
            {
                Position = new Microsoft.Xna.Framework.Vector2(50, 50),
                Emitters = new List<ParticleEmitter>
                {
                    new ParticleEmitter(_star3.BackgroundRegion, 20, TimeSpan.FromMilliseconds(2500), Profile.Spray(-Microsoft.Xna.Framework.Vector2.UnitY, 1))
                    {
                        // Each Trigger releases 2 white particles at speeds from 100 to 400 with
                        // rotation from 1 to 2, so the 20-particle pool covers about ten triggers
                        // before particles expire.
                        Parameters = new ParticleReleaseParameters
                        {
                            Speed = new MonoGame.Extended.Range<float>(100f, 400f),
                            Color = new MonoGame.Extended.Range<MonoGame.Extended.HslColor>(MonoGame.Extended.HslColor.FromRgb(Microsoft.Xna.Framework.Color.White), MonoGame.Extended.HslColor.FromRgb(Microsoft.Xna.Framework.Color.White)),
                            Rotation = new MonoGame.Extended.Range<float>(1f, 2f),
                            Quantity = 2
                        },
                        Modifiers =
                        {
                            new LinearGravityModifier
                            {
                                // A downward pull of 325 makes particles launched upward slow,
                                // peak and fall back during their 2.5-second life.
                                Direction = new Microsoft.Xna.Framework.Vector2(0f, 1f),
                                Strength = 325f
                            },
                            new AgeModifier
                            {
                                Interpolators = new List<Interpolator>
                                {
                                    new OpacityInterpolator
                                    {
                                        // Over each particle's life it fades from opaque to clear,
                                        // grows from 0.4 to 0.7 scale and rotates from 0 to 5.
                                        StartValue = 1,
                                        EndValue = 0
                                    },
                                    new ScaleInterpolator
                                    {
                                        StartValue = new Microsoft.Xna.Framework.Vector2(0.4f, 0.4f),
                                        EndValue = new Microsoft.Xna.Framework.Vector2(0.7f, 0.7f),
                                    },
                                    new RotationInterpolator
                                    {
                                        StartValue = 0,
                                        EndValue = 5
                                    }
                                }
                            }
                        },
                        AutoTrigger = false
                    }
                }
            };
            
            // Only the wrapper is stored and registered; OnUpdate triggers the burst through it.
            _particleEffect =
                new ResolutionAwareParticleEffect(textureRegionService, particleEffect);

            particleRenderer.RegisterParticleEffect(_particleEffect);
        }
    }
}

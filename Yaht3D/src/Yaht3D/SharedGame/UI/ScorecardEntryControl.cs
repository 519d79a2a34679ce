/*
 * Builds one scorecard row: an icon button followed by one score button per player column, each
 * score button holding a single-cell grid with a possible-score image, a selected glow image and
 * an animated number label. The constructor picks a font by player count and calls Make, which
 * fills the per-column arrays that SetScore later reads by column index, then hands the icon and
 * buttons to a ScorecardEntryLayout as Content. When animation is on and a particle renderer is
 * supplied, OnUpdate fires a star burst at each label that is still animating. Clicks on the icon
 * or any score button raise events carrying the row's ScorecardEntry, not the column.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using MonoGame.Extended;
using MonoGame.Extended.Particles;
using MonoGame.Extended.Particles.Modifiers;
using MonoGame.Extended.Particles.Modifiers.Interpolators;
using MonoGame.Extended.Particles.Profiles;
using Yaht3D.SharedGame.ResolutionIndependence;
using Yaht3D.SharedGame.Screens;
using Yaht3D.SharedGame.UI.Core;
using Yaht3D.SharedGame.Resources;
using Yaht3D.SharedGame.Services;
using Yaht3D.SharedGame.Services.Themes;

namespace Yaht3D.SharedGame.UI
{
	public class ScorecardEntryControl : ContentControl
	{
		/// <summary>
		/// The four per-column arrays are indexed from 0 by player column, all sized by Make to the
		/// column count, and SetScore reads the same index from each of them.
		/// </summary>
		protected AnimatedNumberLabel[] _labels;
		protected ButtonControl[] _buttons;
		protected ImageControl[] _selectedImages;
		protected ImageControl[] _possibleScoreImages;
		/// <summary>
		/// Stays null unless Make was called with isAnimated true and a non-null renderer, which is
		/// why OnUpdate uses a null-conditional Trigger.
		/// </summary>
		private ResolutionAwareParticleEffect _particleEffect;
		/// <summary>
		/// Make picks one of these by column count: 1 or 2 columns use 36, exactly 3 use 34, and 4
		/// or more use 32.
		/// </summary>
		const int LargeIconButtonMaxHeight = 36;
		const int MediumIconButtonMaxHeight = 34;
		const int SmallIconButtonMaxHeight = 32;

		public event EventHandler<ScorecardEntry> ScorecardEntryIconClicked;
		public event EventHandler<ScorecardEntry> ScoreClicked;

		public ScorecardEntry ScorecardEntry { get; protected set; }

		public Color PossibleScoreColor { get; set; }

		public Color CurrentPlayerSelectedScoreColor { get; set; }

		public Color CurrentPlayerUsedScoreColor { get; set; }

		public Color UsedScoreColor { get; set; }

		public Color PossibleScoreImageColor
		{
			// With zero columns the array is empty and reading index 0 throws
			// IndexOutOfRangeException.
			get
			{
				// We can assume that all the image controls has the same values since they're
				// styled the same.

				return _possibleScoreImages[0].BackgroundColor;
			}

			set
			{
				// The setter applies the colour to every column, which keeps the getter's index-0
				// read representative.
				for (var i = 0; i < _possibleScoreImages.Length; i++)
				{
					_possibleScoreImages[i].BackgroundColor = value;
				}
			}
		}

		public Color SelectedImageColor
		{
			get
			{
				// We can assume that all the image controls has the same values since they're
				// styled the same.
	
				return _selectedImages[0].BackgroundColor;
			}

			set
			{
				for (var i = 0; i < _selectedImages.Length; i++)
				{
					_selectedImages[i].BackgroundColor = value;
				}
			}
		}

		/// <summary>
		/// ScorecardEntry must be assigned before Make, since Make reads ScorecardEntry.Icon;
		/// numOfPlayers doubles as the column count, and more than 2 players switch to the smaller
		/// GameFont14.
		/// </summary>
		public ScorecardEntryControl(
			ScorecardEntry scorecardEntry,
			int numOfPlayers,
			IResolutionAwareFonts resolutionAwareFonts,
			ITextureRegionService textureRegionService,
			bool isAnimated,
			IDeferredParticleRenderer deferredParticleRenderer)
		{
			ScorecardEntry = scorecardEntry;

			Make(
				numOfPlayers > 2 ? StyleGuide.GameFont14 : StyleGuide.ScorecardFont,
				numOfPlayers,
				resolutionAwareFonts,
				textureRegionService,
				isAnimated,
				deferredParticleRenderer);
		}

		/// <summary>
		/// Column is a 0-based player index into the per-column arrays, so an out-of-range column
		/// throws; a score of -1 hides the label, and the button is enabled only for a possible
		/// score, so only those cells can raise ScoreClicked.
		/// </summary>
		public void SetScore(int score, bool isPossibleScore, bool isSelectedScore, bool isCurrentPlayer, int column)
		{
			var label = _labels[column];
			var button = _buttons[column];
			var selectedImage = _selectedImages[column];
			var possibleScoreImage = _possibleScoreImages[column];

			label.IsVisible = score != -1;
			label.Number = score;

			label.TextColor = GetScoreColor(isPossibleScore, isSelectedScore, isCurrentPlayer);

			button.IsEnabled = isPossibleScore;

			possibleScoreImage.IsVisible = isPossibleScore;
			selectedImage.IsVisible = isSelectedScore;
		}

		/// <summary>
		/// Runs every frame, so a label that animates for several frames triggers one burst per
		/// frame at its centre for as long as IsAnimating stays true.
		/// </summary>
		protected override void OnUpdate(IGuiContext context, float dt)
		{
			base.OnUpdate(context, dt);

			foreach (var label in _labels)
			{
				if (label.IsAnimating)
				{
					_particleEffect?.Trigger(label.BoundingRectangle.Center.ToVector2());
				}
			}
		}

		protected void Make(
			string fontName,
			int numOfColumns,
			IResolutionAwareFonts resolutionAwareFonts,
			ITextureRegionService textureRegionService,
			bool isAnimated,
			IDeferredParticleRenderer deferredParticleRenderer)
		{
			// Both conditions are needed; without a renderer the effect would never be drawn, so
			// no effect is built and _particleEffect stays null.
			if (isAnimated && deferredParticleRenderer != null)
			{
				MakeParticleEffect(textureRegionService, deferredParticleRenderer);
			}

			var iconButton = new ButtonControl
			{
				BackgroundRegion = ScorecardEntry.Icon,
				NormalColor = Color.White,
				Width = ScorecardEntry.Icon.Width,
				Height = ScorecardEntry.Icon.Height,
				VerticalAlignment = VerticalAlignment.Centre,
			};
			// The icon sits in layout column 0, which is why the score buttons are given columns i
			// + 1 below.
			iconButton.Clicked += (s, e) => OnScorecardEntryIconClicked();
			iconButton.SetAttachedProperty("Column", 0);
			iconButton.SetAttachedProperty("Row", 1);

			_labels = new AnimatedNumberLabel[numOfColumns];
			_possibleScoreImages = new ImageControl[numOfColumns];
			_selectedImages = new ImageControl[numOfColumns];
			_buttons = new ButtonControl[numOfColumns];

			for (var i = 0; i < numOfColumns; i++)
			{
				var label = new AnimatedNumberLabel(isAnimated ? 20 : 0);
				// Labels start hidden until SetScore gives them a score other than -1.
				label.IsVisible = false;
				_labels[i] = label;
				_possibleScoreImages[i] = new ImageControl();
				_selectedImages[i] = new ImageControl();
				// The initial button height is the icon height minus 2;
				// ScorecardEntryLayout.Layout later overwrites it with the laid-out icon height
				// minus 2.
				_buttons[i] = MakeButton(fontName, ScorecardEntry.Icon.Height - 2, _labels[i], _selectedImages[i], _possibleScoreImages[i], i + 1, resolutionAwareFonts, textureRegionService);
			}

			var scoreCardEntryLayout = new ScorecardEntryLayout();

			// For example, a four-player card has 4 columns and falls through to the 32 pixel cap.
			if (numOfColumns <= 2)
			{
				scoreCardEntryLayout.MaxButtonHeight = LargeIconButtonMaxHeight;
			}
			else if (numOfColumns == 3)
			{
				scoreCardEntryLayout.MaxButtonHeight = MediumIconButtonMaxHeight; //34
			}
			else
			{
				scoreCardEntryLayout.MaxButtonHeight = SmallIconButtonMaxHeight; // 32
			}

			scoreCardEntryLayout.SetContent(iconButton, _buttons);
			Content = scoreCardEntryLayout;
		}

		/// <summary>
		/// Checks run in precedence order, selected over possible over current player: a cell that
		/// is both possible and the current player's gets PossibleScoreColor, and a cell with all
		/// three flags false gets UsedScoreColor.
		/// </summary>
		Color GetScoreColor(bool isPossibleScore, bool isSelectedScore, bool isCurrentPlayer)
		{
			Color color = UsedScoreColor;

			if (isSelectedScore)
			{
				color = CurrentPlayerSelectedScoreColor;
			}
			else if (isPossibleScore)
			{
				color = PossibleScoreColor;
			}
			else if (isCurrentPlayer)
			{
				color = CurrentPlayerUsedScoreColor;
			}

			return color;
		}

		/// <summary>
		/// Configures the two images and the label that are passed in, so the caller's arrays and
		/// the grid share the same controls; the button starts disabled until SetScore enables it
		/// for a possible score.
		/// </summary>
		protected ButtonControl MakeButton(string fontName, int height, Label label, ImageControl selectedImage, ImageControl possibleScoreImage, int column, IResolutionAwareFonts resolutionAwareFonts, ITextureRegionService textureRegionService)
		{
			possibleScoreImage.BackgroundRegion = textureRegionService.GetX1TextureRegion("UI/ScorecardTurnIndicator-FIXED");
			possibleScoreImage.IsVisible = false;
			possibleScoreImage.HorizontalAlignment = HorizontalAlignment.Stretch;
			possibleScoreImage.VerticalAlignment = VerticalAlignment.Stretch;

			selectedImage.BackgroundRegion = textureRegionService.GetX1TextureRegion("UI/glow");
			selectedImage.HorizontalAlignment = HorizontalAlignment.Centre;
			selectedImage.VerticalAlignment = VerticalAlignment.Centre;
			selectedImage.IsVisible = false;

			label.HorizontalAlignment = HorizontalAlignment.Stretch;
			label.HorizontalTextAlignment = HorizontalAlignment.Centre;
			label.VerticalAlignment = VerticalAlignment.Stretch;
			label.VerticalTextAlignment = VerticalAlignment.Centre;

			label.Font = resolutionAwareFonts.LoadFont(fontName);

			// One star-sized row and column, so all three children overlap in the same cell, added
			// as possible-score image, glow, then label.
			var grid = new Grid();
			grid.RowDefinitions.Add(new RowDefinition(GridUnitType.Star, 1.0));
			grid.ColumnDefinitions.Add(new ColumnDefinition(GridUnitType.Star, value: 1));
			grid.Items.Add(possibleScoreImage);
			grid.Items.Add(selectedImage);
			grid.Items.Add(label);

			var button = new ButtonControl
			{
				Height = height,
				VerticalAlignment = VerticalAlignment.Centre,
				HorizontalAlignment = HorizontalAlignment.Stretch,
				Content = grid,
			};
			button.SetAttachedProperty("Column", column);
			button.SetAttachedProperty("Row", 1);
			// The handler ignores the column, so listeners learn only which row was clicked.
			button.Clicked += (s, e) => OnScoreClicked();
			button.IsEnabled = false;

			return button;
		}

		void MakeParticleEffect(ITextureRegionService textureRegionService, IDeferredParticleRenderer particleRenderer)
		{
			// Each particle is a star that lives 700 ms, with at most 200 alive at once.
			var particleEffect = new ParticleEffect
			{
				Position = new Vector2(50f, 50f),
				Emitters = new List<ParticleEmitter>
				{
					new ParticleEmitter(textureRegionService.GetX1TextureRegion("Icons/star"), 200, TimeSpan.FromMilliseconds(700), Profile.Point())
					{
						// Colour range has equal ends, so every particle takes the theme's
						// PrimaryColor1 as it was when the effect was built; each trigger releases
						// one particle moving at 55 to 65.
						Parameters = new ParticleReleaseParameters
						{
							Speed = new Range<float>(55f, 65f),
                            Color = new Range<HslColor>(HslColor.FromRgb(Theme.Current.PrimaryColor1),
                                HslColor.FromRgb(Theme.Current.PrimaryColor1)),
							Rotation = new Range<float>(1f, 2f),
							Quantity = 1
						},
						Modifiers =
						{
							new AgeModifier
							{
								// Over its age each particle fades in from 0 to 0.8 opacity, grows
								// from 0.1 to 1.1 scale and rotates from 0 to 4.
								Interpolators = new List<Interpolator>
								{
									new OpacityInterpolator { StartValue = 0, EndValue = 0.8f },
									new ScaleInterpolator { StartValue = new Vector2(0.1f), EndValue = new Vector2(1.1f) },
									new RotationInterpolator { StartValue = 0, EndValue = 4 }
								}
							}
						},
						AutoTrigger = false
					}
				}
			};

			// AutoTrigger is off, so the effect only emits when OnUpdate calls Trigger;
			// registering it lets the deferred renderer update and draw it.
			_particleEffect = new ResolutionAwareParticleEffect(textureRegionService, particleEffect);
			particleRenderer.RegisterParticleEffect(_particleEffect);
		}

		/// <summary>
		/// Passes the row's entry rather than a column, since the icon belongs to the whole row.
		/// </summary>
		protected void OnScorecardEntryIconClicked()
		{
			ScorecardEntryIconClicked?.Invoke(this, ScorecardEntry);
		}

		protected void OnScoreClicked()
		{
			ScoreClicked?.Invoke(this, ScorecardEntry);
		}
	}
}

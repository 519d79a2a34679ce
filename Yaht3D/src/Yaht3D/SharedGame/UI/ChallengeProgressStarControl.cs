/*
 * Draws a challenge star as two stacked copies of the same icon. When the star becomes awarded, it
 * animates them and fires a one-shot burst of star particles from the plain star's centre. The
 * IsStarAwarded setter starts a 500 ms transition toward 1 or 0 and triggers particles only on a
 * false-to-true change. OnUpdate then advances the transition each frame and maps its value onto
 * the two images' scales. The particle effect is built once in the constructor, wrapped for
 * resolution awareness and handed to the deferred renderer that is passed in.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using MonoGame.Extended;
using MonoGame.Extended.Particles;
using MonoGame.Extended.Particles.Modifiers;
using MonoGame.Extended.Particles.Modifiers.Interpolators;
using MonoGame.Extended.Particles.Profiles;
using Yaht3D.SharedGame.Extensions;
using Yaht3D.SharedGame.ResolutionIndependence;
using Yaht3D.SharedGame.Screens;
using Yaht3D.SharedGame.Services;
using Yaht3D.SharedGame.UI.Core;
using Yaht3D.SharedGame.Utilities;

namespace Yaht3D.SharedGame.UI
{
    public class ChallengeProgressStarControl : ContentControl
    {
        /// <summary>
        /// Its CurrentValue drives both image scales: 0 means unawarded and 1 means fully awarded.
        /// </summary>
        readonly TransitionTracker _awardedStarTransitionTracker = new TransitionTracker(TransitionTracker.BackEaseOutFunc);
        bool _isStarAwarded;
        ResolutionAwareParticleEffect _particleEffect;
        readonly ImageControl _starImage;
        readonly ImageControl _awardedStarImage;
        /// <summary>
        /// Used both as the emitter's capacity and as the number of particles released per trigger,
        /// so it must be set before MakeParticleEffect runs.
        /// </summary>
        readonly int _starsToRelease;

        public ChallengeProgressStarControl(ITextureRegionService textureRegionService, IDeferredParticleRenderer deferredParticleRenderer, int starsToRelease)
        {
            _starsToRelease = starsToRelease;
            _starImage = new ImageControl
            {
                BackgroundRegion = textureRegionService.GetX1TextureRegion("Icons/challenge-progress-star"),
            };
            _starImage.Width = _starImage.BackgroundRegion.Width;
            _starImage.Height = _starImage.BackgroundRegion.Height;

            _awardedStarImage = new ImageControl
            {
                BackgroundRegion = textureRegionService.GetX1TextureRegion("Icons/challenge-progress-star"),
            };
            // Both images use the same texture region, so copying the plain star's size keeps the
            // two exactly overlaid.
            _awardedStarImage.Width = _starImage.BackgroundRegion.Width;
            _awardedStarImage.Height = _starImage.BackgroundRegion.Height;

            Width = 8;
            Height = 8;
            Content = new Grid {
                Items = 
                {
                    _starImage,
                    _awardedStarImage
                }
            };

            // Called last because the emitter reads _starsToRelease, which is assigned at the top
            // of the constructor.
            MakeParticleEffect(textureRegionService, deferredParticleRenderer);
        }
        
        protected override void OnUpdate(IGuiContext context, float dt)
        {
            base.OnUpdate(context, dt);

            _awardedStarTransitionTracker.UpdateTransition(dt);

            // At value 1 the awarded star is drawn at full size while the plain star shrinks to 1
            // - 0.2 = 0.8; at 0.5 the scales are 0.5 and 0.9.
            _awardedStarImage.Scale = _awardedStarTransitionTracker.CurrentValue;
            _starImage.Scale = 1.0f - (_awardedStarTransitionTracker.CurrentValue * 0.2f);
        }

        public Color StarColor
        {
            get => _starImage.BackgroundColor;
            set => _starImage.BackgroundColor = value;
        }
        public Color AwardedStarColor
        {
            get => _awardedStarImage.BackgroundColor;
            set => _awardedStarImage.BackgroundColor = value;
        }

        public bool IsStarAwarded
        {
            get => _isStarAwarded;
            set
            {
                if (_isStarAwarded != value)
                {
                    _isStarAwarded = value;
                    // Starting from CurrentValue rather than a fixed endpoint means a toggle in
                    // mid-animation reverses from where the star is now instead of jumping.
                    _awardedStarTransitionTracker.StartTransition(_awardedStarTransitionTracker.CurrentValue, _isStarAwarded ? 1 : 0, System.TimeSpan.FromMilliseconds(500));
                    if (_isStarAwarded)
                    {
                        // Only awarding fires particles; taking the award away just reverses the
                        // scale animation.
                        _particleEffect?.Trigger(_starImage.BoundingRectangle.Center.ToVector2());
                    }
                }
            }
        }

        void MakeParticleEffect(ITextureRegionService textureRegionService, IDeferredParticleRenderer particleRenderer)
        {
            ParticleEffect particleEffect;
            // The effect and the emitter below set AutoTrigger to false, so stars are released only
            // when IsStarAwarded calls Trigger.
            particleEffect = new ParticleEffect(autoTrigger: false)
            {
                Position = new Vector2(50f, 50f),
                Emitters = new List<ParticleEmitter>
                {
                    new ParticleEmitter(textureRegionService.GetX1TextureRegion("Icons/star"), _starsToRelease, System.TimeSpan.FromMilliseconds(1500),
                        Profile.Point())
                    {
                        // Each particle gets a random speed between 35 and 65 and a colour picked
                        // from the black-to-white HSL range.
                        Parameters = new ParticleReleaseParameters
                        {
                            Speed = new Range<float>(35f, 65f),
                            Color = new Range<HslColor>(HslColor.FromRgb(Color.Black), HslColor.FromRgb(Color.White)),
                            Rotation = new Range<float>(1f, 2f),
                            Quantity = _starsToRelease
                        },
                        Modifiers =
                        {
                            new AgeModifier
                            {
                                // Over each particle's 1500 ms life it fades from 0.8 opacity to
                                // invisible, grows from 0.8 to 1.5 scale and turns from 0 to 4
                                // radians.
                                Interpolators = new List<Interpolator>
                                {
                                    new OpacityInterpolator { StartValue = 0.8f, EndValue = 0 },
                                    new ScaleInterpolator { StartValue = new Vector2(0.8f), EndValue = new Vector2(1.5f) },
                                    new RotationInterpolator{ StartValue = 0.0f, EndValue = 4.0f }
                                }
                            }
                        },
                        AutoTrigger = false
                    }
                }
            };

             _particleEffect = new ResolutionAwareParticleEffect(textureRegionService, particleEffect);
            // The wrapped effect is registered with the renderer passed in; this control keeps it
            // only so it can call Trigger.
            particleRenderer.RegisterParticleEffect(_particleEffect);
        }
    }
}

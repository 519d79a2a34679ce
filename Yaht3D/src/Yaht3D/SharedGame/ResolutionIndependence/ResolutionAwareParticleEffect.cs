/*
 * Wraps a particle effect so its emitters draw with texture regions that match the current scale.
 * The constructor records each emitter's original region. After a scale change, whichever Draw
 * overload runs first gives every emitter the service's scaled version of its original region,
 * then draws. Trigger and Update pass straight through to the effect.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using MonoGame.Extended.Particles;
using MonoGame.Extended.TextureAtlases;
using Yaht3D.SharedGame.Screens;
using Yaht3D.SharedGame.UI.Core;

namespace Yaht3D.SharedGame.ResolutionIndependence
{
    public class ResolutionAwareParticleEffect
    {
        /// <summary>
        /// Indexed in step with Emitters, so each rescale starts from the unscaled region and not
        /// from a region already swapped. The emitter count must not change after construction.
        /// </summary>
        private readonly List<TextureRegion2D> _particleTextureRegions;
        private readonly ITextureRegionService _textureRegionService;
        private readonly ParticleEffect _particleEffect;
        /// <summary>
        /// Shared by both Draw overloads. It starts at the enum's default, so if the current factor
        /// equals that default, the first Draw keeps the original regions.
        /// </summary>
        private GameScalingFactor _gameScalingFactor;

        public ResolutionAwareParticleEffect(ITextureRegionService textureRegionService, ParticleEffect particleEffect)
        {
            _textureRegionService = textureRegionService;
            _particleEffect = particleEffect;
            _particleTextureRegions = _particleEffect.Emitters.Select(e => e.TextureRegion).ToList();
        }

        public void Trigger(Vector2 position)
        {
            _particleEffect.Trigger(position);
        }

        public void Update(float dt)
        {
            _particleEffect.Update(dt);
        }

        public void Draw(IGuiContext context, IGuiRenderer renderer, float deltaSeconds)
        {
            if (_gameScalingFactor != ResolutionHelper.GameScalingFactor)
            {
                _gameScalingFactor = ResolutionHelper.GameScalingFactor;
                for (var i = 0; i < _particleEffect.Emitters.Count; i++)
                {
                    var emitter = _particleEffect.Emitters[i];
                    emitter.TextureRegion = _textureRegionService.GetTextureRegionForCurrentScaling(_particleTextureRegions[i]);
                }
            }

            renderer.DrawParticleEffect(_particleEffect);
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            if (_gameScalingFactor != ResolutionHelper.GameScalingFactor)
            {
                _gameScalingFactor = ResolutionHelper.GameScalingFactor;
                for (var i = 0; i < _particleEffect.Emitters.Count; i++)
                {
                    var emitter = _particleEffect.Emitters[i];
                    emitter.TextureRegion = _textureRegionService.GetTextureRegionForCurrentScaling(_particleTextureRegions[i]);
                }
            }

            // The second argument is the integer scale as a float: 1, 2 or 4.
            spriteBatch.Draw(_particleEffect, ResolutionHelper.GetScaledValue(1f));
        }
    }
}

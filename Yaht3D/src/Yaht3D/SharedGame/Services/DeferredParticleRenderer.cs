/*
 * Keeps a list of resolution-aware particle effects and forwards each frame's Update and Draw
 * calls to them in the order they were registered, so callers register an effect once and then
 * drive the whole set through this renderer.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Yaht3D.SharedGame.ResolutionIndependence;

namespace Yaht3D.SharedGame.Services
{
    public class DeferredParticleRenderer : IDeferredParticleRenderer
    {
        private readonly List<ResolutionAwareParticleEffect> _resolutionAwareParticleEffects = new List<ResolutionAwareParticleEffect>();

        public void Update(float dt)
        {
            foreach (var resolutionAwareParticleEffect in _resolutionAwareParticleEffects)
            {
                resolutionAwareParticleEffect.Update(dt);
            }
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            foreach (var resolutionAwareParticleEffect in _resolutionAwareParticleEffects)
            {
                resolutionAwareParticleEffect.Draw(spriteBatch);
            }
        }

        /// <summary>
        /// Effects are never removed and duplicates are not checked, so registering one twice makes
        /// it update and draw twice per frame; registering from inside Update or Draw while the
        /// list is being enumerated throws InvalidOperationException.
        /// </summary>
        public void RegisterParticleEffect(ResolutionAwareParticleEffect particleEffect)
        {
            _resolutionAwareParticleEffects.Add(particleEffect);
        }
    }
}

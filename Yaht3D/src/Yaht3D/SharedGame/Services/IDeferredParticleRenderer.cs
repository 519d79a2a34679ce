/*
 * Contract for a renderer that takes registered resolution-aware particle effects, advances them
 * by a time step and draws them through a SpriteBatch.
 */
using Microsoft.Xna.Framework.Graphics;
using Yaht3D.SharedGame.ResolutionIndependence;

namespace Yaht3D.SharedGame.Services
{
    public interface IDeferredParticleRenderer
    {
        void Update(float dt);
        void Draw(SpriteBatch spriteBatch);
        void RegisterParticleEffect(ResolutionAwareParticleEffect particleEffect);
    }
}

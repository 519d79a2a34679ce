// Stand-in for MonoGame.Extended.Particles (+ .Profiles, .Modifiers, .Modifiers.Interpolators): effects whose emitters
// release particles on Trigger, age, move and fade them with modifiers, and draw them with a SpriteBatch.
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using MonoGame.Extended.Particles.Modifiers;
using MonoGame.Extended.Particles.Profiles;
using MonoGame.Extended.TextureAtlases;

namespace MonoGame.Extended.Particles
{
    internal class Particle
    {
        public Vector2 Position;
        public Vector2 Velocity;
        public float TimeAlive;
        /// <summary>0 at release, 1 at the end of the emitter's life span.</summary>
        public float Age;
        public Color Color;
        public float Opacity;
        public Vector2 Scale;
        public float Rotation;
    }

    /// <summary>
    /// Only quantity, speed, colour and rotation vary per release, and particles start at opacity 1
    /// and scale 1, whereas MonoGame.Extended's release parameters also set opacity, scale and
    /// mass.
    /// </summary>
    public class ParticleReleaseParameters
    {
        public Range<int> Quantity { get; set; } = 1;
        public Range<float> Speed { get; set; }
        public Range<HslColor> Color { get; set; } = new HslColor(0, 0, 1);
        public Range<float> Rotation { get; set; }
    }

    public class ParticleEmitter
    {
        private readonly int _capacity;
        private readonly float _lifeSpanSeconds;
        private readonly Profile _profile;
        internal readonly List<Particle> Particles = new();

        public ParticleEmitter(TextureRegion2D textureRegion, int capacity, TimeSpan lifeSpan, Profile profile)
        {
            TextureRegion = textureRegion;
            _capacity = capacity;
            _lifeSpanSeconds = (float)lifeSpan.TotalSeconds;
            _profile = profile;
        }

        public TextureRegion2D TextureRegion { get; set; }
        public ParticleReleaseParameters Parameters { get; set; } = new();
        public List<Modifier> Modifiers { get; } = new();
        /// <summary>When true the emitter releases at its effect's Position on every effect update.</summary>
        public bool AutoTrigger { get; set; } = true;

        public void Trigger(Vector2 position)
        {
            var p = Parameters;
            var quantity = Random.Shared.Next(p.Quantity.Min, p.Quantity.Max + 1);
            for (var i = 0; i < quantity && Particles.Count < _capacity; i++)
            {
                _profile.GetOffsetAndHeading(out var offset, out var heading);
                // A single random fraction blends hue, saturation and lightness together, and the
                // colour is fixed as RGB at release. MonoGame.Extended picks each HSL component
                // separately, wrapping hue past 360, and keeps the colour as HSL until drawing.
                var hue = Next(0f, 1f);
                Particles.Add(new Particle
                {
                    Position = position + offset,
                    Velocity = heading * Next(p.Speed.Min, p.Speed.Max),
                    Color = new HslColor(
                        MathHelper.Lerp(p.Color.Min.H, p.Color.Max.H, hue),
                        MathHelper.Lerp(p.Color.Min.S, p.Color.Max.S, hue),
                        MathHelper.Lerp(p.Color.Min.L, p.Color.Max.L, hue)).ToRgb(),
                    Opacity = 1f,
                    Scale = Vector2.One,
                    Rotation = Next(p.Rotation.Min, p.Rotation.Max)
                });
            }
        }

        public void Update(float elapsedSeconds)
        {
            var kept = 0;
            for (var i = 0; i < Particles.Count; i++)
            {
                var particle = Particles[i];
                particle.TimeAlive += elapsedSeconds;
                particle.Age = particle.TimeAlive / _lifeSpanSeconds;
                if (particle.Age >= 1f)
                    continue;

                foreach (var modifier in Modifiers)
                    modifier.Update(elapsedSeconds, particle);
                particle.Position += particle.Velocity * elapsedSeconds;
                Particles[kept++] = particle;
            }
            Particles.RemoveRange(kept, Particles.Count - kept);
        }

        private static float Next(float min, float max) => min + (float)Random.Shared.NextDouble() * (max - min);
    }

    public class ParticleEffect
    {
        private readonly bool _autoTrigger;

        public ParticleEffect(bool autoTrigger = true) => _autoTrigger = autoTrigger;

        public Vector2 Position { get; set; }
        public List<ParticleEmitter> Emitters { get; set; } = new();

        public void Trigger(Vector2 position)
        {
            foreach (var emitter in Emitters)
                emitter.Trigger(position);
        }

        public void Update(float elapsedSeconds)
        {
            foreach (var emitter in Emitters)
            {
                if (_autoTrigger && emitter.AutoTrigger)
                    emitter.Trigger(Position);
                emitter.Update(elapsedSeconds);
            }
        }
    }

    public static class ParticleEffectSpriteBatchExtensions
    {
        /// <summary>
        /// Draws every live particle inside the caller's batch, centred on its position times scale (effect units to
        /// pixels); the size is the emitter's region, which the caller picks for that scale.
        /// </summary>
        public static void Draw(this SpriteBatch spriteBatch, ParticleEffect effect, float scale)
        {
            foreach (var emitter in effect.Emitters)
            {
                var region = emitter.TextureRegion;
                if (region == null)
                    continue;

                var origin = new Vector2(region.Width / 2f, region.Height / 2f);
                foreach (var particle in emitter.Particles)
                    spriteBatch.Draw(region.Texture, particle.Position * scale, region.Bounds, particle.Color * particle.Opacity,
                        particle.Rotation, origin, particle.Scale, SpriteEffects.None, 0f);
            }
        }
    }
}

namespace MonoGame.Extended.Particles.Profiles
{
    /// <summary>Where a released particle starts (offset from the trigger point) and which way it heads (unit vector).</summary>
    public abstract class Profile
    {
        public abstract void GetOffsetAndHeading(out Vector2 offset, out Vector2 heading);

        public static Profile Point() => new PointProfile();

        public static Profile Spray(Vector2 direction, float spread) => new SprayProfile(direction, spread);

        private class PointProfile : Profile
        {
            public override void GetOffsetAndHeading(out Vector2 offset, out Vector2 heading)
            {
                var angle = (float)(Random.Shared.NextDouble() * MathHelper.TwoPi);
                offset = Vector2.Zero;
                heading = new Vector2(MathF.Cos(angle), MathF.Sin(angle));
            }
        }

        /// <summary>Headings within spread radians around direction.</summary>
        private class SprayProfile(Vector2 direction, float spread) : Profile
        {
            public override void GetOffsetAndHeading(out Vector2 offset, out Vector2 heading)
            {
                var angle = MathF.Atan2(direction.Y, direction.X) + ((float)Random.Shared.NextDouble() - 0.5f) * spread;
                offset = Vector2.Zero;
                heading = new Vector2(MathF.Cos(angle), MathF.Sin(angle));
            }
        }
    }
}

namespace MonoGame.Extended.Particles.Modifiers
{
    using MonoGame.Extended.Particles.Modifiers.Interpolators;

    /// <summary>
    /// Modifiers here run on every emitter update, while MonoGame.Extended's modifiers run at their
    /// own Frequency, which defaults to 60 updates per second.
    /// </summary>
    public abstract class Modifier
    {
        internal abstract void Update(float elapsedSeconds, Particle particle);
    }

    /// <summary>Runs its interpolators with each particle's age (0..1).</summary>
    public class AgeModifier : Modifier
    {
        public List<Interpolator> Interpolators { get; set; } = new();

        internal override void Update(float elapsedSeconds, Particle particle)
        {
            foreach (var interpolator in Interpolators)
                interpolator.Update(particle.Age, particle);
        }
    }

    /// <summary>Accelerates particles along Direction by Strength units per second squared.</summary>
    public class LinearGravityModifier : Modifier
    {
        public Vector2 Direction { get; set; }
        public float Strength { get; set; }

        internal override void Update(float elapsedSeconds, Particle particle)
        {
            particle.Velocity += Direction * Strength * elapsedSeconds;
        }
    }
}

namespace MonoGame.Extended.Particles.Modifiers.Interpolators
{
    public abstract class Interpolator
    {
        internal abstract void Update(float amount, Particle particle);
    }

    public abstract class Interpolator<T> : Interpolator
    {
        public T StartValue { get; set; }
        public T EndValue { get; set; }
    }

    public class OpacityInterpolator : Interpolator<float>
    {
        internal override void Update(float amount, Particle particle) => particle.Opacity = MathHelper.Lerp(StartValue, EndValue, amount);
    }

    public class ScaleInterpolator : Interpolator<Vector2>
    {
        internal override void Update(float amount, Particle particle) => particle.Scale = Vector2.Lerp(StartValue, EndValue, amount);
    }

    public class RotationInterpolator : Interpolator<float>
    {
        internal override void Update(float amount, Particle particle) => particle.Rotation = MathHelper.Lerp(StartValue, EndValue, amount);
    }
}

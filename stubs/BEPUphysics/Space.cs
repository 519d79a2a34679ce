// Stand-in for BEPUphysics v1's Space as the dice roller uses it: fixed time steps, gravity, ray casts and the
// initial-collision events, with the simulation handed to Jitter2. Dice that rest tilted are tipped onto a face.
using BEPUphysics.BroadPhaseEntries;
using BEPUphysics.Entities;
using BEPUphysics.NarrowPhaseSystems.Pairs;
using System.Collections.ObjectModel;
using BEPUutilities;
using Jitter2;
using Jitter2.Collision.Shapes;
using Jitter2.Dynamics;
using Jitter2.LinearMath;

namespace BEPUphysics
{
    public class Space
    {
        /// <summary>A hull lies flat when its lowest face normal points down within this cosine (about 5.7°).</summary>
        private const float FlatCosine = 0.995f;

        /// <summary>Drag per time step on top of the entity's AngularDamping (in the range of Jitter2's defaults).</summary>
        private const float LinearDrag = 0.003f, AngularDrag = 0.01f;

        private readonly World world = new();
        private readonly List<Entity> entities = new();
        private readonly List<(Entity Sender, Entity Other, float Impulse)> collisions = new();
        private HashSet<Entity> touching = new();
        private float accumulated;

        public Space()
        {
            world.NarrowPhaseFilter = new ContactFilter();
            world.PostSubStep += _ =>
            {
                foreach (var e in entities.Where(e => e.IsDynamic)) FindNewContacts(e);
            };
            Entities = entities.AsReadOnly();
            Solver = new Solver(world, TimeStepSettings);
            ForceUpdater = new ForceUpdater(world, TimeStepSettings);
        }

        internal TimeStepSettings TimeStepSettings { get; } = new();
        public Solver Solver { get; }
        public ForceUpdater ForceUpdater { get; }
        public ReadOnlyCollection<Entity> Entities { get; }

        /// <summary>Adds the entity; adding one that is already here does nothing.</summary>
        public void Add(Entity entity)
        {
            if (entity.Body != null) return;
            entities.Add(entity);
            entity.CreateBody(world);
        }

        /// <summary>Removes the entity; removing one that is not here does nothing.</summary>
        public void Remove(Entity entity)
        {
            if (!entities.Remove(entity)) return;
            entity.DestroyBody(world);
        }

        /// <summary>Runs as many whole time steps as dt (plus the time left over before) holds, at most MaximumTimeStepsPerFrame.</summary>
        public void Update(float dt)
        {
            float step = TimeStepSettings.TimeStepDuration;
            accumulated += dt;
            for (int i = 0; i < TimeStepSettings.MaximumTimeStepsPerFrame && accumulated >= step * 0.999f; i++)
            {
                accumulated -= step;
                Step(step);
            }
            accumulated = Math.Min(accumulated, step);
        }

        public bool RayCast(Ray ray, Func<BroadPhaseEntry, bool> filter, out RayCastResult result)
        {
            result = default;
            bool hit = world.DynamicTree.RayCast(ray.Position.ToJ(), ray.Direction.ToJ(),
                proxy => proxy is RigidBodyShape { RigidBody.Tag: Entity e } && filter(e.CollisionInformation), null,
                out var proxy, out _, out _);
            if (hit) result.HitObject = ((Entity)((RigidBodyShape)proxy).RigidBody.Tag).CollisionInformation;
            return hit;
        }

        private void Step(float dt)
        {
            foreach (var e in entities.Where(e => e.IsDynamic))
            {
                float angular = 1 - MathF.Pow(1 - Math.Clamp(e.AngularDamping, 0, 1), dt);
                e.Body.Damping = (LinearDrag, AngularDrag + angular);
            }

            world.Step(dt, false);

            foreach (var e in entities.Where(e => e.IsDynamic))
            {
                e.WakePending = false;
                if (e.AwakeTime >= ActivityInformation.MaximumAwakeTime) continue;
                if (e.Body.IsActive) e.AwakeTime += dt;
                if (e.AwakeTime >= ActivityInformation.MaximumAwakeTime)
                {
                    LayFlat(e);
                    e.Body.MotionType = MotionType.Kinematic;
                    e.Body.Velocity = e.Body.AngularVelocity = JVector.Zero;
                    continue;
                }
                UpdateRest(e, dt);
            }

            foreach (var (sender, other, impulse) in collisions)
            {
                var pair = new CollidablePairHandler();
                pair.Contacts.Add(new ContactInformation { NormalImpulse = impulse });
                sender.CollisionInformation.Events.RaiseInitialCollisionDetected(sender.CollisionInformation, other.CollisionInformation, pair);
            }
            collisions.Clear();
        }

        private static JVector LowestFaceNormal(Entity e)
        {
            var q = e.Body.Orientation;
            return e.FaceNormals?.Select(n => JVector.Transform(n, q)).MinBy(n => n.Y) ?? -JVector.UnitY;
        }

        /// <summary>
        /// Counts how long the body has been still (a hull: still and flat on a face). A hull that stays slow, or goes
        /// to sleep, without a face flat below it is turned towards its nearest face-down pose, lifted and pushed away
        /// from what it leans on, harder each time, so that every die ends on a face.
        /// </summary>
        private static void UpdateRest(Entity e, float dt)
        {
            var body = e.Body;
            float v2 = body.Velocity.LengthSquared(), w2 = body.AngularVelocity.LengthSquared();
            bool still = !body.IsActive || (v2 < 0.02f && w2 < 0.1f);
            bool slow = !body.IsActive || (v2 < 0.1f && w2 < 1f);
            var down = LowestFaceNormal(e);
            bool flat = -down.Y > FlatCosine;
            e.RestTime = still && flat ? e.RestTime + dt : 0;
            if (e.RestTime >= ActivityInformation.DeactivationTime) e.Nudges = 0;
            e.TiltedTime = slow && !flat ? e.TiltedTime + dt : 0;
            if (e.TiltedTime < 0.3f) return;
            e.TiltedTime = 0;
            var away = JVector.Zero;
            foreach (var arbiter in body.Contacts)
            {
                var n = arbiter.Handle.Data.Contact0.Normal;
                away += arbiter.Body1 == body ? n : -n;
            }
            away.Y = 0;
            if (away.LengthSquared() < 1e-4f) away = new JVector(MathF.Cos(e.AwakeTime * 97), 0, MathF.Sin(e.AwakeTime * 97));
            var axis = JVector.Cross(down, -JVector.UnitY);
            if (axis.LengthSquared() < 1e-6f) axis = JVector.Cross(away, JVector.UnitY);
            float strength = Math.Min(1 + 0.5f * e.Nudges, 3);
            e.Nudges++;
            body.AngularVelocity += JVector.Normalize(axis) * (2.5f * strength);
            body.Velocity += (JVector.Normalize(away) * 0.7f + JVector.UnitY) * strength;
            body.SetActivationState(true);
        }

        /// <summary>
        /// At the time cap a tilted hull is turned onto its nearest face, keeping its lowest point's height; the caller
        /// then holds it still until it is activated again.
        /// </summary>
        private static void LayFlat(Entity e)
        {
            var down = LowestFaceNormal(e);
            if (-down.Y > FlatCosine) return;
            var shape = e.Body.Shapes[0];
            float bottom = shape.WorldBoundingBox.Min.Y;
            e.Body.Orientation = JQuaternion.CreateFromToRotation(down, -JVector.UnitY) * e.Body.Orientation;
            e.Body.Position += JVector.UnitY * (bottom - shape.WorldBoundingBox.Min.Y);
        }

        /// <summary>
        /// Run after the solver, before broken contacts are dropped: finds the bodies the entity started pushing
        /// against in this step (a pair whose contacts carry a normal impulse now and did not in the step before) and
        /// queues their events with that impulse (m·Δv along the normal).
        /// </summary>
        private void FindNewContacts(Entity e)
        {
            touching.Clear();
            foreach (var arbiter in e.Body.Contacts)
            {
                ref var data = ref arbiter.Handle.Data;
                float impulse = 0;
                if ((data.UsageMask & ContactData.MaskContact0) != 0) impulse += data.Contact0.Impulse;
                if ((data.UsageMask & ContactData.MaskContact1) != 0) impulse += data.Contact1.Impulse;
                if ((data.UsageMask & ContactData.MaskContact2) != 0) impulse += data.Contact2.Impulse;
                if ((data.UsageMask & ContactData.MaskContact3) != 0) impulse += data.Contact3.Impulse;
                var other = (arbiter.Body1 == e.Body ? arbiter.Body2 : arbiter.Body1).Tag as Entity;
                if (impulse <= 0 || other == null) continue;
                touching.Add(other);
                if (!e.Touching.Contains(other)) collisions.Add((e, other, impulse));
            }
            (e.Touching, touching) = (touching, e.Touching);
        }
    }

    /// <summary>
    /// Runs on each contact before Jitter2 registers it. Gives the pair's bodies the pair's material values (bounciness
    /// multiplied, friction averaged), which a new contact takes over, and treats overlaps deeper than a few
    /// centimetres as shallow ones, so that bodies created or teleported into each other separate gently.
    /// </summary>
    internal sealed class ContactFilter : Jitter2.Collision.INarrowPhaseFilter
    {
        private const float MaximumDepth = 0.05f;

        public bool Filter(RigidBodyShape shapeA, RigidBodyShape shapeB, ref JVector pointA, ref JVector pointB, ref JVector normal, ref float penetration)
        {
            RigidBody a = shapeA.RigidBody, b = shapeB.RigidBody;
            if (a.Tag is Entity ea && b.Tag is Entity eb)
            {
                a.Restitution = b.Restitution = ea.Material.Bounciness * eb.Material.Bounciness;
                a.Friction = b.Friction = (ea.Material.KineticFriction + eb.Material.KineticFriction) / 2;
            }
            if (penetration <= MaximumDepth) return true;
            var excess = normal * ((penetration - MaximumDepth) / 2);
            pointA -= excess;
            pointB += excess;
            penetration = MaximumDepth;
            return true;
        }
    }

    public class TimeStepSettings
    {
        public float TimeStepDuration { get; set; } = 1 / 60f;
        public int MaximumTimeStepsPerFrame { get; set; } = 3;
    }

    public class Solver
    {
        private readonly World world;

        internal Solver(World world, TimeStepSettings settings)
        {
            this.world = world;
            TimeStepSettings = settings;
        }

        public TimeStepSettings TimeStepSettings { get; }

        public int IterationLimit
        {
            set => world.SolverIterations = (Math.Max(1, value), world.SolverIterations.Item2);
        }
    }

    public class ForceUpdater
    {
        private readonly World world;

        internal ForceUpdater(World world, TimeStepSettings settings)
        {
            this.world = world;
            TimeStepSettings = settings;
        }

        public TimeStepSettings TimeStepSettings { get; }

        public Vector3 Gravity
        {
            set => world.Gravity = value.ToJ();
        }
    }

    public struct RayCastResult
    {
        public BroadPhaseEntry HitObject;
    }

    internal static class Conversions
    {
        public static JVector ToJ(this Vector3 v) => new(v.X, v.Y, v.Z);
        public static Vector3 ToB(this JVector v) => new(v.X, v.Y, v.Z);
        public static JQuaternion ToJ(this Quaternion q) => new(q.X, q.Y, q.Z, q.W);
        public static Quaternion ToB(this JQuaternion q) => new() { X = q.X, Y = q.Y, Z = q.Z, W = q.W };
    }

    /// <summary>Convex hull of points, rounded outwards by the collision margin; centred on the body's origin.</summary>
    internal sealed class HullShape : RigidBodyShape
    {
        private readonly JVector[] points;
        private readonly float margin;

        public HullShape(JVector[] points, float margin)
        {
            this.points = points;
            this.margin = margin;
        }

        public override void SupportMap(in JVector direction, out JVector result)
        {
            var best = points[0];
            foreach (var p in points)
            {
                if (JVector.Dot(p, direction) > JVector.Dot(best, direction)) best = p;
            }
            float length = direction.Length();
            result = length > 1e-9f ? best + direction * (margin / length) : best;
        }

        public override void GetCenter(out JVector point) => point = JVector.Zero;

        /// <summary>The distinct outward normals of the hull's faces.</summary>
        public static JVector[] FaceNormals(JVector[] p)
        {
            float tolerance = 1e-3f * p.Max(v => v.Length());
            var normals = new List<JVector>();
            for (int i = 0; i < p.Length; i++)
            for (int j = i + 1; j < p.Length; j++)
            for (int k = j + 1; k < p.Length; k++)
            {
                var n = JVector.Cross(p[j] - p[i], p[k] - p[i]);
                if (n.LengthSquared() < 1e-12f) continue;
                n = JVector.Normalize(n);
                float d = JVector.Dot(n, p[i]);
                if (p.All(v => JVector.Dot(n, v) >= d - tolerance)) n = -n;
                else if (!p.All(v => JVector.Dot(n, v) <= d + tolerance)) continue;
                if (!normals.Any(m => JVector.Dot(m, n) > 0.9999f)) normals.Add(n);
            }
            return normals.ToArray();
        }
    }
}

// Stand-in for the BEPUphysics v1 entity types the dice roller uses (Entity, Box, ConvexHull, MotionState, collidables,
// contact events). An Entity keeps its own state while outside a Space; inside one it is a Jitter2 rigid body.
using BEPUphysics.BroadPhaseEntries.Events;
using BEPUphysics.BroadPhaseEntries.MobileCollidables;
using BEPUphysics.CollisionShapes;
using BEPUphysics.EntityStateManagement;
using BEPUphysics.Materials;
using BEPUutilities;
using Jitter2.Collision.Shapes;
using Jitter2.Dynamics;
using Jitter2.LinearMath;

namespace BEPUphysics.Entities
{
    public abstract class Entity
    {
        internal RigidBody Body;
        internal float AwakeTime, RestTime, TiltedTime;
        internal int Nudges;
        internal bool WakePending;
        internal JVector[] FaceNormals;
        internal HashSet<Entity> Touching = new();
        private JVector position, linearVelocity, angularVelocity;
        private JQuaternion orientation;

        protected Entity(Vector3 position, Quaternion orientation, float mass)
        {
            this.position = position.ToJ();
            this.orientation = orientation.ToJ();
            Mass = mass;
            IsDynamic = mass > 0;
            CollisionInformation = new EntityCollidable(this);
            ActivityInformation = new ActivityInformation(this);
        }

        public object Tag { get; set; }
        public Material Material { get; } = new();
        public EntityCollidable CollisionInformation { get; }
        public ActivityInformation ActivityInformation { get; }

        /// <summary>Fraction of angular velocity lost per second.</summary>
        public float AngularDamping { get; set; } = 0.15f;

        public bool IsDynamic { get; private set; }
        public float Mass { get; private set; }

        public Vector3 Position
        {
            get => (Body?.Position ?? position).ToB();
            set
            {
                position = value.ToJ();
                if (Body != null) Body.Position = position;
            }
        }

        /// <summary>
        /// Orientation is read-only here, so it can be set only through MotionState or a
        /// constructor. BEPUphysics' Entity.Orientation also has a setter.
        /// </summary>
        public Quaternion Orientation => (Body?.Orientation ?? orientation).ToB();

        public Matrix WorldTransform
        {
            get
            {
                var q = Orientation;
                var p = Position;
                float xx = q.X * q.X, yy = q.Y * q.Y, zz = q.Z * q.Z, xy = q.X * q.Y, xz = q.X * q.Z, yz = q.Y * q.Z;
                float xw = q.X * q.W, yw = q.Y * q.W, zw = q.Z * q.W;
                return new Matrix
                {
                    M11 = 1 - 2 * (yy + zz), M12 = 2 * (xy + zw), M13 = 2 * (xz - yw),
                    M21 = 2 * (xy - zw), M22 = 1 - 2 * (xx + zz), M23 = 2 * (yz + xw),
                    M31 = 2 * (xz + yw), M32 = 2 * (yz - xw), M33 = 1 - 2 * (xx + yy),
                    M41 = p.X, M42 = p.Y, M43 = p.Z, M44 = 1
                };
            }
        }

        public Vector3 LinearVelocity
        {
            get => (IsSimulated ? Body.Velocity : linearVelocity).ToB();
            set
            {
                linearVelocity = value.ToJ();
                if (IsSimulated) Body.Velocity = linearVelocity;
            }
        }

        public Vector3 AngularVelocity
        {
            get => (IsSimulated ? Body.AngularVelocity : angularVelocity).ToB();
            set
            {
                angularVelocity = value.ToJ();
                if (IsSimulated) Body.AngularVelocity = angularVelocity;
            }
        }

        public MotionState MotionState
        {
            set
            {
                Position = value.Position;
                orientation = value.Orientation.ToJ();
                if (Body != null) Body.Orientation = orientation;
                LinearVelocity = value.LinearVelocity;
                AngularVelocity = value.AngularVelocity;
            }
        }

        /// <summary>
        /// A kinematic entity only stores the velocities it is given and never passes them to its
        /// body, which is static. So unlike a kinematic entity in BEPUphysics, it does not move
        /// with its velocity.
        /// </summary>
        private bool IsSimulated => Body != null && IsDynamic;

        public void BecomeKinematic()
        {
            IsDynamic = false;
            linearVelocity = angularVelocity = JVector.Zero;
            if (Body != null) Body.MotionType = MotionType.Static;
        }

        public void BecomeDynamic(float mass)
        {
            Mass = mass;
            IsDynamic = true;
            AwakeTime = RestTime = 0;
            if (Body == null) return;
            Body.MotionType = MotionType.Dynamic;
            Body.SetMassInertia(mass);
        }

        /// <summary>v += J/m.</summary>
        public void ApplyLinearImpulse(ref Vector3 impulse)
        {
            // This stub drops the impulse for an entity outside a Space, where BEPUphysics would
            // still change the entity's velocity.
            if (!IsSimulated) return;
            ActivityInformation.Activate();
            Body.Velocity += impulse.ToJ() * (1 / Mass);
        }

        /// <summary>ω += I⁻¹J with the world-space inverse inertia.</summary>
        public void ApplyAngularImpulse(ref Vector3 impulse)
        {
            if (!IsSimulated) return;
            ActivityInformation.Activate();
            var q = Body.Orientation;
            var inverseInertia = Body.InverseInertia;
            var local = JVector.ConjugatedTransform(impulse.ToJ(), q);
            Body.AngularVelocity += JVector.Transform(JVector.Transform(local, inverseInertia), q);
        }

        internal abstract RigidBodyShape CreateShape();

        /// <summary>Creates this entity's body in the world (Space.Add).</summary>
        internal void CreateBody(Jitter2.World world)
        {
            Body = world.CreateRigidBody();
            Body.Tag = this;
            Body.DeactivationTime = TimeSpan.FromSeconds(ActivityInformation.DeactivationTime);
            Touching.Clear();
            Body.AddShape(CreateShape(), MassInertiaUpdateMode.Preserve);
            Body.Position = position;
            Body.Orientation = orientation;
            if (!IsDynamic)
            {
                Body.MotionType = MotionType.Static;
                return;
            }
            Body.SetMassInertia(Mass);
            Body.Velocity = linearVelocity;
            Body.AngularVelocity = angularVelocity;
            AwakeTime = RestTime = 0;
        }

        /// <summary>Keeps the body's state and deletes the body (Space.Remove).</summary>
        internal void DestroyBody(Jitter2.World world)
        {
            position = Body.Position;
            orientation = Body.Orientation;
            linearVelocity = IsDynamic ? Body.Velocity : JVector.Zero;
            angularVelocity = IsDynamic ? Body.AngularVelocity : JVector.Zero;
            world.Remove(Body);
            Body = null;
        }
    }

    public class ActivityInformation
    {
        /// <summary>Simulated seconds a body must stay still (and, for a hull, flat on a face) to become inactive.</summary>
        internal const float DeactivationTime = 0.5f;

        /// <summary>Simulated seconds after the last Activate/impulse at which a body is put to sleep regardless.</summary>
        internal const float MaximumAwakeTime = 8f;
        private readonly Entity entity;

        internal ActivityInformation(Entity entity) => this.entity = entity;

        /// <summary>False for a body outside a Space, a kinematic body, a resting or sleeping body and one past the time cap.</summary>
        public bool IsActive => entity.Body != null && entity.IsDynamic && entity.AwakeTime < MaximumAwakeTime &&
                                (entity.WakePending || (entity.Body.IsActive && entity.RestTime < DeactivationTime));

        public void Activate()
        {
            entity.AwakeTime = entity.RestTime = entity.Nudges = 0;
            if (entity.Body == null || !entity.IsDynamic) return;
            entity.WakePending = true;
            if (entity.Body.MotionType != MotionType.Dynamic) entity.Body.MotionType = MotionType.Dynamic;
            entity.Body.SetActivationState(true);
        }
    }
}

namespace BEPUphysics.Entities.Prefabs
{
    /// <summary>A box without mass: kinematic (immovable).</summary>
    public class Box : Entities.Entity
    {
        private readonly JVector size;

        public Box(Vector3 position, float width, float height, float length)
            : base(position, new Quaternion { W = 1 }, 0) => size = new JVector(width, height, length);

        internal override RigidBodyShape CreateShape() => new BoxShape(size);
    }

    /// <summary>A dynamic convex hull of the given points, centred on the motion state's position.</summary>
    public class ConvexHull : Entities.Entity
    {
        private readonly JVector[] points;

        /// <summary>
        /// The points are kept as given, around the entity's position. BEPUphysics' ConvexHull
        /// recentres its vertices on the hull's centre instead.
        /// </summary>
        public ConvexHull(MotionState motionState, IList<Vector3> vertices, float mass)
            : base(motionState.Position, motionState.Orientation, mass)
        {
            points = vertices.Select(v => v.ToJ()).ToArray();
            FaceNormals = HullShape.FaceNormals(points);
            LinearVelocity = motionState.LinearVelocity;
            AngularVelocity = motionState.AngularVelocity;
        }

        internal override RigidBodyShape CreateShape() => new HullShape(points, CollisionInformation.Shape.CollisionMargin);
    }
}

namespace BEPUphysics.EntityStateManagement
{
    public struct MotionState
    {
        public Vector3 Position;
        public Quaternion Orientation;
        public Vector3 LinearVelocity;
        public Vector3 AngularVelocity;
    }
}

namespace BEPUphysics.Materials
{
    public class Material
    {
        public float Bounciness { get; set; }
        public float KineticFriction { get; set; } = 0.3f;
        /// <summary>
        /// StaticFriction is only stored: the stub's Space blends Bounciness and KineticFriction
        /// alone, so static friction has no effect here, unlike in BEPUphysics.
        /// </summary>
        public float StaticFriction { get; set; } = 0.6f;
    }
}

namespace BEPUphysics.CollisionShapes
{
    public class EntityShape
    {
        /// <summary>Distance by which the shape is rounded outwards; read when the entity enters a Space.</summary>
        public float CollisionMargin { get; set; } = 0.04f;
    }
}

namespace BEPUphysics.BroadPhaseEntries
{
    public abstract class BroadPhaseEntry
    {
    }

    public abstract class Collidable : BroadPhaseEntry
    {
    }
}

namespace BEPUphysics.BroadPhaseEntries.MobileCollidables
{
    public class EntityCollidable : Collidable
    {
        internal EntityCollidable(Entities.Entity entity) => Entity = entity;

        public Entities.Entity Entity { get; }
        public EntityShape Shape { get; } = new();
        public ContactEventManager<EntityCollidable> Events { get; } = new();
    }
}

namespace BEPUphysics.BroadPhaseEntries.Events
{
    public delegate void InitialCollisionDetectedEventHandler<T>(T sender, Collidable other,
        NarrowPhaseSystems.Pairs.CollidablePairHandler pair);

    public class ContactEventManager<T>
    {
        /// <summary>
        /// This is the only contact event offered, where BEPUphysics' manager has many more. Space
        /// raises it with a pair that holds a single contact, whose NormalImpulse is the impulse
        /// summed over the pair's contacts.
        /// </summary>
        public event InitialCollisionDetectedEventHandler<T> InitialCollisionDetected;

        internal void RaiseInitialCollisionDetected(T sender, Collidable other, NarrowPhaseSystems.Pairs.CollidablePairHandler pair) =>
            InitialCollisionDetected?.Invoke(sender, other, pair);
    }
}

namespace BEPUphysics.NarrowPhaseSystems.Pairs
{
    public class CollidablePairHandler
    {
        public List<ContactInformation> Contacts { get; } = new();
    }

    public struct ContactInformation
    {
        public float NormalImpulse;
    }
}

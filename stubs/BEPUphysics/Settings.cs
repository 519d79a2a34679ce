// Stand-in for the BEPUphysics v1 settings statics the dice roller sets. The Jitter2-backed Space has its own
// tuning, so these only hold their values.
namespace BEPUphysics.Settings
{
    public static class MotionSettings
    {
        public static PositionUpdating.PositionUpdateMode DefaultPositionUpdateMode;
    }

    public static class CollisionDetectionSettings
    {
        public static float AllowedPenetration = 0.01f;
    }

    public static class CollisionResponseSettings
    {
        public static float Softness;
    }
}

namespace BEPUphysics.PositionUpdating
{
    public enum PositionUpdateMode
    {
        Discrete,
        Continuous,
        Passive
    }
}

namespace BEPUphysics.Constraints
{
    public static class SolverSettings
    {
        public static float DefaultMinimumImpulse;
    }
}

namespace BEPUphysics.CollisionShapes.ConvexShapes
{
    public static class InertiaHelper
    {
        public static float InertiaTensorScale = 1f;
    }
}

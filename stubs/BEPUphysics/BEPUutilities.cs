// Stand-in for BEPUutilities (the math library of BEPUphysics v1): only the types and members the dice roller uses.
namespace BEPUutilities
{
    public struct Vector3
    {
        public float X, Y, Z;

        public Vector3(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public static Vector3 Zero => new();

        public static Vector3 operator /(Vector3 v, float f) => new(v.X / f, v.Y / f, v.Z / f);
    }

    /// <summary>Rotation quaternion, Hamilton convention (same as XNA's).</summary>
    public struct Quaternion
    {
        public float X, Y, Z, W;

        /// <summary>Yaw about Y, then pitch about X, then roll about Z (q = qYaw * qPitch * qRoll).</summary>
        public static Quaternion CreateFromYawPitchRoll(float yaw, float pitch, float roll)
        {
            float sy = MathF.Sin(yaw * 0.5f), cy = MathF.Cos(yaw * 0.5f);
            float sp = MathF.Sin(pitch * 0.5f), cp = MathF.Cos(pitch * 0.5f);
            float sr = MathF.Sin(roll * 0.5f), cr = MathF.Cos(roll * 0.5f);
            return new Quaternion
            {
                X = cy * sp * cr + sy * cp * sr,
                Y = sy * cp * cr - cy * sp * sr,
                Z = cy * cp * sr - sy * sp * cr,
                W = cy * cp * cr + sy * sp * sr
            };
        }
    }

    /// <summary>4x4 matrix for row vectors (translation in M41..M43), like XNA's.</summary>
    public struct Matrix
    {
        public float M11, M12, M13, M14, M21, M22, M23, M24, M31, M32, M33, M34, M41, M42, M43, M44;
    }

    public struct Ray
    {
        public Vector3 Position, Direction;

        public Ray(Vector3 position, Vector3 direction)
        {
            Position = position;
            Direction = direction;
        }
    }

    public static class MathHelper
    {
        public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
    }

    public static class Toolbox
    {
        public static float BigEpsilon = 1e-5f;
        public static float Epsilon = 1e-7f;
    }
}

namespace BEPUutilities.Threading
{
    /// <summary>The dice roller only imports this namespace.</summary>
    public interface IParallelLooper
    {
    }
}

namespace Galmeren.BepuExtensions;

/// <summary>
/// Conversions between the physics engine's (BEPU) math types and XNA's. Both use the same conventions
/// (row vectors, Hamilton quaternions), so the values are copied field by field.
/// </summary>
public static class BepuConversionExtensions
{
    public static BEPUutilities.Vector3 ToBepuVector3(this Microsoft.Xna.Framework.Vector3 vector)
    {
        return new BEPUutilities.Vector3(vector.X, vector.Y, vector.Z);
    }

    public static Microsoft.Xna.Framework.Vector3 ToXnaVector3(this BEPUutilities.Vector3 vector)
    {
        return new Microsoft.Xna.Framework.Vector3(vector.X, vector.Y, vector.Z);
    }

    public static void ToXnaVector3(this BEPUutilities.Vector3 vector, out Microsoft.Xna.Framework.Vector3 result)
    {
        result = new Microsoft.Xna.Framework.Vector3(vector.X, vector.Y, vector.Z);
    }

    public static void ToXnaQuaternion(this BEPUutilities.Quaternion quaternion, out Microsoft.Xna.Framework.Quaternion result)
    {
        result = new Microsoft.Xna.Framework.Quaternion(quaternion.X, quaternion.Y, quaternion.Z, quaternion.W);
    }

    public static void ToXnaMatrix(this BEPUutilities.Matrix matrix, out Microsoft.Xna.Framework.Matrix result)
    {
        result = new Microsoft.Xna.Framework.Matrix(
            matrix.M11, matrix.M12, matrix.M13, matrix.M14,
            matrix.M21, matrix.M22, matrix.M23, matrix.M24,
            matrix.M31, matrix.M32, matrix.M33, matrix.M34,
            matrix.M41, matrix.M42, matrix.M43, matrix.M44);
    }
}

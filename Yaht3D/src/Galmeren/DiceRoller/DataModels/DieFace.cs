using Microsoft.Xna.Framework;

namespace Galmeren.DiceRoller.DataModels;

/// <summary>
/// Models a die face.
/// </summary>
public class DieFace
{
    private Vector3 faceNormal;
    private readonly float rotateYAngleForDiceTray;

    /// <summary>
    /// Constructor for a dice face.
    /// </summary>
    /// <param name="faceNormal">The normal of the face.</param>
    /// <param name="value">The value of the die face.</param>
    /// <param name="rotateYAngleForDiceTray">The degrees representing how much the face has to be turned around the
    /// Y axis form the current point it is ',so that external box is perpendicular to itself</param>
    public DieFace(Vector3 faceNormal, string value, float rotateYAngleForDiceTray)
    {
        this.faceNormal = faceNormal;
        Value = value;
        this.rotateYAngleForDiceTray = MathHelper.ToRadians(rotateYAngleForDiceTray);
    }

    /// <summary>
    /// The value of the die face.
    /// </summary>
    public string Value { get; set; }

    /// <summary>
    /// Gets the current normal of the die face.
    /// </summary>
    /// <param name="orientationMatrix">The current entity world orientation.</param>
    /// <param name="normal">The resulting current face normal.</param>
    public void GetCurrentNormal(ref Matrix orientationMatrix, out Vector3 normal)
    {
        Vector3.TransformNormal(ref faceNormal, ref orientationMatrix, out normal);
    }

    /// <summary>
    /// Gets the orientation matrix that would orient the die face towards the scoring axis.
    /// </summary>
    /// <param name="scoringFace">Specifies whether the scoring face is up or down.</param>
    /// <returns>A matrix that orients the face towards the scoring face.</returns>
    public Matrix GetFaceUpOrientationMatrix(ScoringFace scoringFace)
    {
        var scoringFaceVector = scoringFace == ScoringFace.Upwards ? Vector3.Up : Vector3.Down;
        return GetRotation(faceNormal, scoringFaceVector, Vector3.Forward) * Matrix.CreateRotationY(rotateYAngleForDiceTray);
    }

    private Matrix GetRotation(Vector3 source, Vector3 dest, Vector3 up)
    {
        var costheta = Vector3.Dot(source, dest);

        if (Math.Abs(costheta - (-1)) < float.Epsilon) // source and dest point in opposite directions
        {
            return Matrix.CreateFromAxisAngle(up,
                MathHelper.ToRadians(180)); // 180 degree rotation around any orthogonal vector
        }

        if (Math.Abs(costheta - 1.0f) < float.Epsilon) // source and dest point in the same direction
        {
            return Matrix.Identity;
        }

        var theta = (float)Math.Acos(costheta);
        return Matrix.CreateFromAxisAngle(Vector3.Normalize(Vector3.Cross(source, dest)), theta);
    }
}

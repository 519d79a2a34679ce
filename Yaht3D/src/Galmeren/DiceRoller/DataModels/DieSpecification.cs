using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Galmeren.DiceRoller.DataModels;

/// <summary>
/// Models a die specification.
/// </summary>
public class DieSpecification
{
    public DieSpecification(string name, Model physicsModel, Model renderModel, Texture2D texture,
        ScoringFace scoringFace, string[] faceValues, float[] rotateYAngleForDiceTray)
    {
        Name = name;
        PhysicsModel = physicsModel;
        RenderModel = renderModel;
        Texture = texture;
        ScoringFace = scoringFace;

        SetVerticesAndFaceNormalsFromModel(PhysicsModel, faceValues, rotateYAngleForDiceTray);
    }
    
    /// <summary>
    /// The name of the die specification.
    /// </summary>
    public string Name { get; set; }
    /// <summary>
    /// The die mesh model used for collision physics.
    ///
    /// The model triangles describe the vertices (points in space with x,y,z coordinates) and faces (three points joined up to make a triangle).
    /// The model also comes with normals (a vector that represents the direction that a triangle is facing),
    /// it is possible to have more normals than there are vertices. This is because some graphics model exporters
    /// (e.g. 3DsMax) will, by convention, store face normals instead of single vertex normals.
    /// </summary>
    public Model PhysicsModel { get; set; }
    /// <summary>
    /// The die render model used for rendering.
    /// </summary>
    public Model RenderModel { get; set; }
    /// <summary>
    /// Represents the faces of a die obtained from the physics model.
    /// </summary>
    public DieFace[] Faces { get; set; }
    /// <summary>
    /// The model mesh vertices representing the corners of a die.
    /// </summary>
    public Vector3[] Vertices { get; private set; }
    public Texture2D Texture { get; set; }
    public ScoringFace ScoringFace { get; set; }

    private void SetVerticesAndFaceNormalsFromModel(Model model, string[] faceValues, float[] rotateYAngleForDiceTray)
    {
        var vertices = (VertexPositionNormalTexture[]) model.Tag;
        var uniqueFaceNormals = GetDistinct(vertices.Select(vn => vn.Normal));
        var rootTransform = GetRotationMatrixPart(model.Root.Transform);
        var faceNormals = uniqueFaceNormals.Select(normal => Vector3.TransformNormal(normal, rootTransform)).ToArray();

        if (faceNormals.Length != faceValues.Length)
        {
            throw new ArgumentException("Number of face values must equal number of face normals.");
        }

        Faces = new DieFace[faceNormals.Length];
        for (var index = 0; index < faceNormals.Length; index++)
        {
            Faces[index] = new DieFace(faceNormals[index], faceValues[index], rotateYAngleForDiceTray[index]);
        }

        Vertices = vertices.Select(v => Vector3.Transform(v.Position, model.Root.Transform)).Distinct().ToArray();
    }
    
    /// <summary>
    /// Gets a collection of distinct vectors from the vector collection supplied.
    /// </summary>
    /// <param name="vectors">The vector collection.</param>
    /// <returns>A collection of unique vectors.</returns>
    private static IEnumerable<Vector3> GetDistinct(IEnumerable<Vector3> vectors)
    {
        const double tolerance = 0.0001;
        var list = new List<Vector3>();
        foreach (var vector in vectors)
        {
            if (list.All(v => (v - vector).LengthSquared() > tolerance))
            {
                list.Add(vector);
            }
        }

        return list;
    }

    private static Matrix GetRotationMatrixPart(Matrix transform)
    { 
        transform.Decompose(out var scale, out var rotationQuaternion, out var translation);
        return Matrix.CreateFromQuaternion(rotationQuaternion);
    }
}

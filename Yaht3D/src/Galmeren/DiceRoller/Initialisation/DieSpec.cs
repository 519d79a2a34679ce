/*
 * Describes one die type: render model, physics model and texture paths, scoring face, face values
 * and Y rotation angles for trays, registered through RegisterDieType.
 */
using Galmeren.DiceRoller.DataModels;

namespace Galmeren.DiceRoller.Initialisation;

public class DieSpec
{
    public string Name { get; set; }
    public string RenderModelPath { get; set; }
    public string PhysicsModelPath { get; set; }
    public string TexturePath { get; set; }
    public ScoringFace ScoringFace { get; set; }
    public string[] FaceValues { get; set; }
    public float[] RotateYAngleForDiceTray { get; set; }
}

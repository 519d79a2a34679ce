/*
 * Component giving a die entity a fixed id, its type name, its faces, the direction that scores,
 * and whether it is rolling.
 */
using Galmeren.DiceRoller.DataModels;
using Galmeren.EntityComponentSystem;

namespace Galmeren.DiceRoller.Components;

public class DieComponent : Component
{
    public DieComponent(string id)
    {
        Id = id;
    }

    public string Id { get; }
    public string DiceTypeName { get; set; }
    public List<DieFace> DieFaces { get; set; }
    public ScoringFace ScoringFace { get; set; }
    public bool IsRolling { get; set; }
}

using Galmeren.EntityComponentSystem;

namespace Galmeren.DiceRoller.Components;

/// <summary>
/// Component to identify entity scene.
/// </summary>
public class SceneIdComponent : Component
{
    public string SceneIdentifier { get; set; }
}

/*
 * Component with a model and texture to draw, plus flags for whether it is drawn and whether it
 * casts a shadow.
 */
using Galmeren.EntityComponentSystem;
using Microsoft.Xna.Framework.Graphics;

namespace Galmeren.DiceRoller.Components;

public class MeshComponent : Component
{
    public Texture2D Texture { get; set; }
    public Model Model { get; set; }

    public bool IsVisible { get; set; }
    public bool DrawShadow { get; set; }
}

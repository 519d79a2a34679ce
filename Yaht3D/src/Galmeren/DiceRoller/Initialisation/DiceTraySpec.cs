/*
 * Describes one dice tray: name, slot count, slot scaling factors and viewport; DiceTrayFactory
 * receives the list.
 */
namespace Galmeren.DiceRoller.Initialisation;

public class DiceTraySpec
{
    public string Name { get; set; }

    public int NumOfSlots { get; set; }

    public float SlotTransitioningScalingFactor { get; set; }
    public float SlotScalingFactor { get; set; }

    public ViewportSpec ViewportSpec { get; set; }
}

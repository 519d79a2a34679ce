/*
 * Box dimensions handed to ContainingBoxFactory when the dice roller is created.
 */
namespace Galmeren.DiceRoller.Initialisation;

public class ContainingBoxSpec
{
    public float Width { get; set; }
    public float Height { get; set; }
    public float Length { get; set; }
}

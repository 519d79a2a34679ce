/*
 * Top-level roller setup; DiceRollerManager passes each part to its own factory.
 */
using System.Collections.Generic;

namespace Galmeren.DiceRoller.Initialisation;

public class DiceRollerSpec
{
    public ContainingBoxSpec ContainingBox { get; set; }
    public CameraSpec Camera { get; set; }
    public List<DiceTraySpec> DiceTraySpecs { get; set;}
}

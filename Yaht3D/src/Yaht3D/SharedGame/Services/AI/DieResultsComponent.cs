/*
 * Component holding one roll's die results alongside sorted, ordered and tallied value arrays for
 * all dice and for the dice in the tray, plus whether dice are still rolling.
 */
using System.Collections.Generic;
using Galmeren.DiceRoller.DataModels;
using Galmeren.EntityComponentSystem;

namespace Yaht3D.SharedGame.Services.AI;

public class DieResultsComponent : Component
{
    public List<DieResult> DieResults { get; set; }
    
    public byte[] SortedDiceValues { get; set; }

    public byte[] SortedDiceValuesInTray { get; set; }
    
    public byte[] OrderedDiceValues { get; set; }
    
    public int[] Tallies { get; set; }
    
    public int[] TalliesInTray { get; set; }
    
    public bool IsDiceRolling { get; set; }
}

/*
 * An entity component holding the current game's data, the player due next, whether play waits for
 * the dice to stop, and the turns taken since the last update. That list starts empty rather than
 * null.
 */
using System.Collections.Generic;
using Galmeren.EntityComponentSystem;
using Yaht3D.SharedGame.Models.InGame;

namespace Yaht3D.SharedGame.Components
{
    public class GameStateComponent : Component
    {
        public GameData GameData { get; set; }
        public PlayerDetails NextPlayer { get; set; }
        public bool IsWaitingForDiceToStopRolling { get; set; }
        public List<TurnTakenType> TurnsTakenSinceLastUpdate { get; set; } = new List<TurnTakenType>();
    }
}

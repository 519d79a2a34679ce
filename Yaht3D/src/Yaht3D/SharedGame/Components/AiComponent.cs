/*
 * Holds the dice an AI player wants held (true) or left to roll (false) on its current turn.
 */
using System;
using System.Collections.Generic;
using Galmeren.DiceRoller.DataModels;
using Galmeren.EntityComponentSystem;

namespace Yaht3D.SharedGame.Components
{
    public class AiComponent : Component
    {
        public List<Tuple<DieResult, bool>> DieRefsToHold { get; set; }
    }
}

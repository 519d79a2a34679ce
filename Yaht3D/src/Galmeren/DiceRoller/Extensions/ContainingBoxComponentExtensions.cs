/*
 * Tests whether a point lies within the bounds stored on a ContainingBoxComponent.
 */
using Galmeren.DiceRoller.Components;
using Microsoft.Xna.Framework;

namespace Galmeren.DiceRoller.Extensions
{
    public static class ContainingBoxComponentExtensions
    {
        /// <summary>
        /// The comparisons are strict, so a point exactly on a bound counts as inside. The position
        /// is passed by ref but only read.
        /// </summary>
        public static bool IsInsideBox(this ContainingBoxComponent containingBox, ref Vector3 position)
        {

            if (position.X < containingBox.Left 
                || position.X > containingBox.Right
                || position.Y < containingBox.Bottom
                || position.Y > containingBox.Top
                || position.Z < containingBox.Back
                || position.Z > containingBox.Front)
                return false;
            else
                return true;
        }
    }
}

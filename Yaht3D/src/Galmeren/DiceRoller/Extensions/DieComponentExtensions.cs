/*
 * Picks the scoring face of a die for a given orientation matrix. It chooses the face whose
 * rotated normal has the largest Y when ScoringFace is Upwards, and the smallest Y otherwise.
 */
using Galmeren.DiceRoller.Components;
using Galmeren.DiceRoller.DataModels;
using Microsoft.Xna.Framework;

namespace Galmeren.DiceRoller.Extensions
{
    public static class DieComponentExtensions
    {
        /// <summary>
        /// Performs a linear scan that starts from face 0 and needs at least one face to exist. The
        /// comparison is strict, so on a tie the earlier face is kept. For an upright cube, the top
        /// normal's Y of 1 beats the side faces' Y of 0.
        /// </summary>
        public static DieFace GetScoringDieFace(this DieComponent dieComponent, Matrix dieOrientation)
        {
            DieFace scoringDieFace = null;

            if (dieComponent.ScoringFace == ScoringFace.Upwards)
            {
                scoringDieFace = dieComponent.DieFaces[0];

                for (int i = 1; i < dieComponent.DieFaces.Count; i++)
                {
                    dieComponent.DieFaces[i].GetCurrentNormal(ref dieOrientation, out var faceNormalI);
                    // The current best face's normal is recomputed from dieOrientation on every
                    // iteration rather than kept from the previous one.
                    scoringDieFace.GetCurrentNormal(ref dieOrientation, out var maxFaceNormal);

                    if (faceNormalI.Y > maxFaceNormal.Y)
                    {
                        scoringDieFace = dieComponent.DieFaces[i];
                    }
                }
            }
            else
            {
                scoringDieFace = dieComponent.DieFaces[0];
                for (int i = 1; i < dieComponent.DieFaces.Count; i++)
                {
                    dieComponent.DieFaces[i].GetCurrentNormal(ref dieOrientation, out var faceNormalI);
                    scoringDieFace.GetCurrentNormal(ref dieOrientation, out var maxFaceNormal);

                    if (faceNormalI.Y < maxFaceNormal.Y)
                    {
                        scoringDieFace = dieComponent.DieFaces[i];
                    }
                }
            }

            return scoringDieFace;
        }
    }
}

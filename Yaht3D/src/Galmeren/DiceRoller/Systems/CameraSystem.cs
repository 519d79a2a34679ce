/*
 * Recomputes the view matrix of every camera component each frame from its position, look-at
 * target and up vector.
 */
using Galmeren.EntityComponentSystem;
using Microsoft.Xna.Framework;
using Galmeren.DiceRoller.Systems;
using Microsoft.Xna.Framework.Graphics;

namespace Galmeren.DiceRoller.Systems {
    public class CameraSystem : DiceRollerESystem {
        public CameraSystem(DiceRollerEntityManager entityManager) : base(entityManager) {
        }

        public override void Initialize() {
        }

        public override void Update(GameTime gameTime) {
            foreach (Components.CameraComponent camera in EntityManager.CameraComponents) {
                // The ref and out arguments read the camera's fields and write the result straight
                // into its ViewMatrix field.
                Matrix.CreateLookAt(ref camera.Position, ref camera.LookingAt, ref camera.Up, out camera.ViewMatrix);
            }
        }
    }
}

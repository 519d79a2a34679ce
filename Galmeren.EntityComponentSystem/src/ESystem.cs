/*
 * Base for systems that keep the EntityManager given at construction and are driven through
 * Initialize, per-frame Update with a GameTime, and an optional UnInitialize.
 */
using Microsoft.Xna.Framework;

namespace Galmeren.EntityComponentSystem
{
    public abstract class ESystem
    {
        private readonly EntityManager entityManager;
        protected EntityManager EntityManager { get { return entityManager; } }

        public abstract void Initialize();

        public virtual void UnInitialize()
        {
            
        }

        public abstract void Update(GameTime gameTime);

        protected ESystem(EntityManager entityManager)
        {
            this.entityManager = entityManager;
        }
    }
}

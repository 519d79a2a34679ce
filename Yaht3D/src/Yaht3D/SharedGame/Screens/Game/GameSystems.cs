/*
 * Holds the entity systems, input handlers and renderers of one game and fans each per-frame call
 * out to the matching list, in the order items were added. Update and the two lifecycle calls
 * reach only the systems, input reaches only the input handlers, and drawing reaches only the
 * renderers. An object added to several lists receives each kind of call once per list.
 * PrepareDraw and Draw are two separate passes over the same renderers.
 */
using System.Collections.Generic;
using Galmeren.EntityComponentSystem;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Yaht3D.SharedGame.Framework;
using Yaht3D.SharedGame.Interfaces;

namespace Yaht3D.SharedGame.Screens.Game
{
    public class GameSystems
    {
        private readonly EntityManager _entityManager;
        private readonly List<ESystem> _systems = new List<ESystem>();
        private readonly List<IHandleInput> _inputHandlers = new List<IHandleInput>();
        private readonly List<IDraw> _renderers = new List<IDraw>();

        public GameSystems(EntityManager entityManager)
        {
            _entityManager = entityManager;
        }

        /// <summary>
        /// Appends without checking for duplicates, so an object added twice is called twice on
        /// every pass.
        /// </summary>
        public void AddSystems(params ESystem[] systems)
        {
            _systems.AddRange(systems);
        }

        public void AddInputHandlers(params IHandleInput[] inputHandlers)
        {
            _inputHandlers.AddRange(inputHandlers);
        }

        public void AddRenderers(params IDraw[] renderers)
        {
            _renderers.AddRange(renderers);
        }

        public void Initialise()
        {
            // Calls each system's Initialize in insertion order. UnInitialise walks the same list
            // in the same order.
            _systems.ForEach(s => s.Initialize());
        }

        public void UnInitialise()
        {
            _systems.ForEach(s => s.UnInitialize());
        }

        public void HandleInput(InputState input, GameTime gameTime)
        {
            _inputHandlers.ForEach(h => h.HandleInput(input, gameTime));
        }

        public void Update(GameTime gameTime)
        {
            _systems.ForEach(s => s.Update(gameTime));
        }

        public void PrepareDraw(GraphicsDevice graphicsDevice, SpriteBatch spriteBatch, GameTime gameTime)
        {
            _renderers.ForEach(r => r.PrepareDraw(graphicsDevice, spriteBatch, gameTime));
        }

        public void Draw(GraphicsDevice graphicsDevice, SpriteBatch spriteBatch, GameTime gameTime)
        {
            _renderers.ForEach(r => r.Draw(graphicsDevice, spriteBatch, gameTime));
        }
    }
}

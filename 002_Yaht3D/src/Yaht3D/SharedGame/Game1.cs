using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Prism.Events;
using Yaht3D.SharedGame.Framework;
using Yaht3D.SharedGame.PlatformAbstractions;
using Yaht3D.SharedGame.ResolutionIndependence;

namespace Yaht3D.SharedGame
{
    /// <summary>
    /// The game and its composition root: it creates and registers the services, then adds the first screens.
    /// </summary>
    public class Game1 : Game
    {
        private readonly GraphicsDeviceManager _graphics;

        public Game1()
        {
            _graphics = new GraphicsDeviceManager(this)
            {
                PreferredBackBufferWidth = 480,
                PreferredBackBufferHeight = 720,
                PreferredDepthStencilFormat = DepthFormat.Depth24Stencil8,
                SupportedOrientations = DisplayOrientation.Portrait
            };

            Content.RootDirectory = "Content";
            IsMouseVisible = true;
        }

        public IPlatformDependencies PlatformDependencies { get; set; }

        protected override void Initialize()
        {
            ResolutionHelper.UpdateResolution(GraphicsDevice);

            var screenManager = new ScreenManager(this);
            Components.Add(screenManager);

            var eventAggregator = new EventAggregator();
            Services.AddService<IEventAggregator>(eventAggregator);

            base.Initialize();
        }

        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);
            base.Draw(gameTime);
        }
    }
}

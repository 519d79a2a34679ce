/*
 * Draws a full-screen paper texture behind the other screens. On load it sets up the shared
 * Resolution helper with the portrait virtual size. Each frame it resets to the full viewport and
 * draws the background in an untransformed sprite batch.
 */
using Microsoft.Xna.Framework.Graphics;
using Yaht3D.SharedGame.ResolutionIndependence;
using Yaht3D.SharedGame.Utilities;

namespace Yaht3D.SharedGame.Screens
{
    internal class BackgroundScreen : Yaht3DGameScreen
    {
        private FullScreenBackgroundRenderer _fullScreenBackgroundRenderer;

        public override string ScreenName => "BackgroundScreen";

        public override void LoadContent()
        {
            base.LoadContent();
            Resolution.Init(ScreenManager.GraphicsDevice, ResolutionHelper.PortraitVirtualWidth, ResolutionHelper.PortraitVirtualHeight);
            _fullScreenBackgroundRenderer = new FullScreenBackgroundRenderer(Content, _textureRegionService, "dirty_old_paper");
        }

        public override void Update(Microsoft.Xna.Framework.GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Passes false for coveredByOtherScreen, so the base class never treats this
            // background as covered.
            base.Update(gameTime, otherScreenHasFocus, false);
        }

        public override void Draw(Microsoft.Xna.Framework.GameTime gameTime)
        {
            var spriteBatch = this.ScreenManager.SpriteBatch;
            Resolution.FullViewport();
            spriteBatch.Begin();
            _fullScreenBackgroundRenderer.Draw(spriteBatch);
            spriteBatch.End();
        }
    }
}

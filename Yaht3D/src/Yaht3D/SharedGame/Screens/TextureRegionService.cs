/*
 * Serves UI texture regions from one atlas stored under x1, x2 and x4 folders. Initialise must run
 * before any lookup: it builds the three paths, drops any atlases already held and loads only the
 * x1 atlas. The x2 and x4 atlases load lazily, the first time GetTextureRegionForCurrentScaling
 * needs them. Each load adds nine-patch regions from the fixed list built in the constructor, with
 * padding scaled to that atlas. Callers look a region up by name at x1, then map it to the current
 * scale by that name.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Content;
using MonoGame.Extended;
using MonoGame.Extended.TextureAtlases;
using Yaht3D.SharedGame.ResolutionIndependence;

namespace Yaht3D.SharedGame.Screens
{
    public class TextureRegionService:ITextureRegionService, ITextureRegionServiceInitializer
    {
        private readonly ContentManager _content;
        private TextureAtlas _x1TextureAtlas;
        private TextureAtlas _x2TextureAtlas;
        private TextureAtlas _x4TextureAtlas;

        /// <summary>
        /// Each entry holds a source region name, the name for the nine-patch built from it, and
        /// its padding in x1 pixels. The list is filled once and reused for every atlas load.
        /// </summary>
        private readonly List<NinePatchInfo> _ninePatchInfos=new List<NinePatchInfo>();

        private string _x1TextureAtlasFilename;
        private string _x2TextureAtlasFilename;
        private string _x4TextureAtlasFilename;

        public TextureRegionService(ContentManager content)
        {
            _content = content;
            InitialiseNinePatchList();
        }


        /// <summary>
        /// Calling this again with another name switches atlases. The x2 and x4 atlases are then
        /// reloaded on the next scaled lookup that needs them.
        /// </summary>
        public void Initialise(string textureAtlasFilename)
        {
            _x1TextureAtlasFilename = "x1/" + textureAtlasFilename;
            _x2TextureAtlasFilename = "x2/" + textureAtlasFilename;
            _x4TextureAtlasFilename = "x4/" + textureAtlasFilename;
            _x1TextureAtlas = null;
            _x2TextureAtlas = null;
            _x4TextureAtlas = null;
            LoadX1TextureAtlas();
        }

        private void InitialiseNinePatchList()
        {
            //BUTTONS 
            _ninePatchInfos.Add(new NinePatchInfo("Buttons/9patch-challenge-complete", "Buttons/9patch-challenge-complete-FIXED", new Thickness(18, 12, 18, 72)));
            _ninePatchInfos.Add(new NinePatchInfo("Buttons/9patch-challenge-incomplete", "Buttons/9patch-challenge-incomplete-FIXED", new Thickness(12)));
            _ninePatchInfos.Add(new NinePatchInfo("Buttons/9patch-main-button", "Buttons/9patch-main-button-FIXED", new Thickness(10, 10, 10, 17)));

            //UI
            _ninePatchInfos.Add(new NinePatchInfo("UI/9patch-textbox", "UI/9patch-textbox-FIXED", new Thickness(6)));
            _ninePatchInfos.Add(new NinePatchInfo("UI/9patch-background-popup", "UI/9patch-background-popup-FIXED", new Thickness(12)));
            _ninePatchInfos.Add(new NinePatchInfo("UI/9patch-loading-bar-1", "UI/9patch-loading-bar-1-FIXED", new Thickness(8)));
            _ninePatchInfos.Add(new NinePatchInfo("UI/9patch-loading-bar-2", "UI/9patch-loading-bar-2-FIXED", new Thickness(8)));
            _ninePatchInfos.Add(new NinePatchInfo("UI/9patch-loading-bar-challenge-1", "UI/9patch-loading-bar-challenge-1-FIXED", new Thickness(2)));
            _ninePatchInfos.Add(new NinePatchInfo("UI/9patch-loading-bar-challenge-2", "UI/9patch-loading-bar-challenge-2-FIXED", new Thickness(2)));
            _ninePatchInfos.Add(new NinePatchInfo("UI/9patch-popup-title", "UI/9patch-popup-title-FIXED", new Thickness(12, 12, 12, 1)));
            _ninePatchInfos.Add(new NinePatchInfo("UI/9patch-winner", "UI/9patch-winner-FIXED", new Thickness(12, 12, 12, 15)));
            _ninePatchInfos.Add(new NinePatchInfo("UI/9patch-loser", "UI/9patch-loser-FIXED", new Thickness(12, 12, 12, 15)));

            _ninePatchInfos.Add(new NinePatchInfo("Buttons/9patch-left-toggle", "Buttons/9patch-left-toggle-FIXED", new Thickness(12)));
            _ninePatchInfos.Add(new NinePatchInfo("Buttons/9patch-middle-toggle", "Buttons/9patch-middle-toggle-FIXED", new Thickness(12)));
            _ninePatchInfos.Add(new NinePatchInfo("Buttons/9patch-right-toggle", "Buttons/9patch-right-toggle-FIXED", new Thickness(12)));
            _ninePatchInfos.Add(new NinePatchInfo("UI/ScorecardTurnIndicator", "UI/ScorecardTurnIndicator-FIXED", new Thickness(5)));
            _ninePatchInfos.Add(new NinePatchInfo("Rules Mini Dice/total box", "Rules Mini Dice/total box-FIXED", new Thickness(8)));
        }



        /// <summary>
        /// Before Initialise, _x1TextureAtlas is null and this call throws NullReferenceException.
        /// </summary>
        public TextureRegion2D GetX1TextureRegion(string name)
        {
            return _x1TextureAtlas.GetRegion(name);
        }


        public TextureRegion2D GetTextureRegionForCurrentScaling(TextureRegion2D x1TextureRegion)
        {
            // The lookup goes by the x1 region's name. At x2, a region named "UI/9patch-textbox"
            // is fetched from the x2 atlas, and the x1 region is returned if that lookup yields
            // null.
            switch (ResolutionHelper.GameScalingFactor)
            {
                case GameScalingFactor.x1:
                    return x1TextureRegion;
                case GameScalingFactor.x2:
                    return (_x2TextureAtlas ?? LoadX2TextureAtlas()).GetRegion(x1TextureRegion.Name) ?? x1TextureRegion;
                case GameScalingFactor.x4:
                    return (_x4TextureAtlas ?? LoadX4TextureAtlas()).GetRegion(x1TextureRegion.Name) ?? x1TextureRegion;
            }
            // Any scaling value not handled above gets the unscaled x1 region.
            return x1TextureRegion;
        }

        private TextureAtlas LoadX1TextureAtlas()
        {
            // The field is assigned before the nine-patch loop, so the x1 atlas is in place before
            // any nine-patch is added to it.
            _x1TextureAtlas = _content.Load<TextureAtlas>(_x1TextureAtlasFilename);
            foreach (var ninePatchInfo in _ninePatchInfos)
            {
                CreateNinePatchFromTextureRegion(_x1TextureAtlas, ninePatchInfo, 1);
            }
            return _x1TextureAtlas;
        }

        private TextureAtlas LoadX2TextureAtlas()
        {
            // The field is assigned here, so the ?? in GetTextureRegionForCurrentScaling loads
            // this atlas only once per Initialise.
            _x2TextureAtlas = _content.Load<TextureAtlas>(_x2TextureAtlasFilename);
            foreach (var ninePatchInfo in _ninePatchInfos)
            {
                CreateNinePatchFromTextureRegion(_x2TextureAtlas, ninePatchInfo, 2);
            }
            return _x2TextureAtlas;
        }

        private TextureAtlas LoadX4TextureAtlas()
        {
            _x4TextureAtlas = _content.Load<TextureAtlas>(_x4TextureAtlasFilename);
            foreach (var ninePatchInfo in _ninePatchInfos)
            {
                CreateNinePatchFromTextureRegion(_x4TextureAtlas, ninePatchInfo, 4);
            }
            return _x4TextureAtlas;
        }


        /// <summary>
        /// Adds a nine-patch under a new name covering the same rectangle as the source region,
        /// with padding multiplied by the scale. For example, Thickness(10, 10, 10, 17) becomes
        /// (20, 20, 20, 34) at x2.
        /// </summary>
        private void CreateNinePatchFromTextureRegion(TextureAtlas textureAtlas, NinePatchInfo ninePatchInfo, int scalingFactor)
        {
            // ContentManager caches loaded assets by name, so loading the same file again returns
            // the same atlas. This check keeps the nine-patch from being added twice.
            if (!textureAtlas.ContainsRegion(ninePatchInfo.NinePatchRegionName))
            {

                var textureRegion = textureAtlas.GetRegion(ninePatchInfo.SourceRegionName);

                var scaledPadding = new Thickness(
                    ninePatchInfo.Padding.Left * scalingFactor,
                    ninePatchInfo.Padding.Top * scalingFactor,
                    ninePatchInfo.Padding.Right * scalingFactor,
                    ninePatchInfo.Padding.Bottom * scalingFactor
                    );

                textureAtlas.CreateNinePatchRegion(ninePatchInfo.NinePatchRegionName, textureRegion.X, textureRegion.Y, textureRegion.Width, textureRegion.Height, scaledPadding);
            }
        }
    }
}

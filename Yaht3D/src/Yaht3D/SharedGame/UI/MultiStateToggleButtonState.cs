/*
 * One state of a multi-state toggle button, pairing a value of type T with the texture region
 * shown for that state.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using MonoGame.Extended;
using MonoGame.Extended.TextureAtlases;
using Yaht3D.SharedGame.UI.Core;

namespace Yaht3D.SharedGame.UI
{
    public class MultiStateToggleButtonState<T>
    {
        public MultiStateToggleButtonState(T value, TextureRegion2D texture)
        {
            Value = value;
            DefaultTexture = texture;
        }

        public TextureRegion2D DefaultTexture { get; set; }
        public T Value { get; set; }
    }
}

/*
 * Renders text to an XNA texture by setting it on a supplied TextView, waiting for that view's
 * next layout change, drawing the view into an ARGB bitmap and copying its pixels into a
 * Texture2D. A semaphore admits one GetTexture call at a time, because every call shares the one
 * TextView and its layout handler. Null or empty text yields null without touching the view.
 */
using Android.Graphics;
using Android.Views;
using Android.Widget;
using System.Threading;
using System.Threading.Tasks;
using Yaht3D.SharedGame.PlatformAbstractions;

namespace Yaht3D.Android.Platform
{
    class TextToTextureService : ITextToTextureService
    {
        private readonly View _parentView;
        private readonly TextView _textView;

        private readonly SemaphoreSlim semaphoreSlim = new SemaphoreSlim(1);

        public TextToTextureService(View parentView, TextView textView)
        {
            _parentView = parentView;
            _textView = textView;
        }

        public async Task<Microsoft.Xna.Framework.Graphics.Texture2D> GetTexture(
            Microsoft.Xna.Framework.Graphics.GraphicsDevice graphicsDevice, double fontSize, string text)
        {
            // The semaphore stays held until the awaited layout completes, so a second request
            // waits until the first texture exists; if no layout change fires, the task never
            // completes and the semaphore is not released.
            await semaphoreSlim.WaitAsync();
            try
            {
                TaskCompletionSource<Microsoft.Xna.Framework.Graphics.Texture2D> tcs = new TaskCompletionSource<Microsoft.Xna.Framework.Graphics.Texture2D>();
                if (!string.IsNullOrEmpty(text))
                {
                    // Removing before adding keeps the handler attached at most once.
                    _textView.LayoutChange -= TextView_LayoutChange;
                    _textView.LayoutChange += TextView_LayoutChange;

                    // The texture is produced only when this text change leads to a LayoutChange
                    // event.
                    _textView.Text = text;
                }
                else
                {
                    tcs.SetResult(null);
                }

                return await tcs.Task;

                void TextView_LayoutChange(object sender, View.LayoutChangeEventArgs e)
                {
                    // Detaches first so a later layout cannot call SetResult again on the
                    // completed source, which would throw.
                    _textView.LayoutChange -= TextView_LayoutChange;
                    var bitmap = GetBitmapFromView(_textView);
                    var texture = GetTexture2DFromBitmap(bitmap, graphicsDevice);

                    tcs.SetResult(texture);
                }
            }
            finally
            {
                semaphoreSlim.Release();
            }
        }

        private Bitmap GetBitmapFromView(View view)
        {
            // The bitmap takes the view's current laid-out size; ARGB_8888 uses 4 bytes per pixel,
            // matching the 4-byte Color surface format.
            Bitmap returnedBitmap = Bitmap.CreateBitmap(view.Width, view.Height, Bitmap.Config.Argb8888);
            Canvas canvas = new Canvas(returnedBitmap);
            view.Draw(canvas);
            return returnedBitmap;
        }

        private Microsoft.Xna.Framework.Graphics.Texture2D GetTexture2DFromBitmap(Bitmap bitmap, Microsoft.Xna.Framework.Graphics.GraphicsDevice graphicsDevice)
        {
            var texture = new Microsoft.Xna.Framework.Graphics.Texture2D(graphicsDevice, bitmap.Width, bitmap.Height, false, Microsoft.Xna.Framework.Graphics.SurfaceFormat.Color);

            // Sized as rows times bytes per row: a 100x20 view with 400 row bytes needs 8000
            // bytes.
            var byteBuffer = Java.Nio.ByteBuffer.Allocate(bitmap.Height * bitmap.RowBytes);
            bitmap.CopyPixelsToBuffer(byteBuffer);
            // Rewind resets the position the copy advanced, so Remaining is the full buffer
            // length.
            var bitmapData = new byte[byteBuffer.Rewind().Remaining()];
            byteBuffer.Get(bitmapData);

            texture.SetData(bitmapData);

            return texture;
        }
    }
}

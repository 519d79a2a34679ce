/*
 * Contract to add a Yaht3DGameScreen and to exit one.
 */
using Yaht3D.SharedGame.Screens;

namespace Yaht3D.SharedGame.Services
{
    public interface INavigationService
    {
        void AddScreen(Yaht3DGameScreen screen);
        void ExitScreen(Yaht3DGameScreen screen);
    }
}

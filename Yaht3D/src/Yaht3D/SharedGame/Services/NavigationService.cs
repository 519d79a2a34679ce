/*
 * Opens and closes game screens and keeps the side effects of navigation together: analytics
 * tracking, the transition sound and the soundtrack change. The music is always set from whichever
 * screen ends up on top, so going back restores the previous screen's track. A null soundtrack is
 * ignored by the music service, so that screen keeps whatever is already playing.
 */
using Microsoft.Xna.Framework;
using Yaht3D.SharedGame.Framework;
using Yaht3D.SharedGame.Screens;
using Yaht3D.SharedGame.Utilities;

namespace Yaht3D.SharedGame.Services
{
    public class NavigationService : INavigationService
    {
        private readonly ISoundEffectsService _soundEffectsService;
        private readonly ScreenManager _screenManager;
        private readonly IMusicService _musicService;

        public NavigationService(ISoundEffectsService soundEffectsService, IMusicService musicService, ScreenManager screenManager)
        {
            _soundEffectsService = soundEffectsService;
            _screenManager = screenManager;
            _musicService = musicService;
        }

        public void AddScreen(Yaht3DGameScreen screen)
        {
            if (screen.TrackNavigation)
            {
                AnalyticsHelper.TrackPageNavigation(screen.ScreenName);
            }

            _screenManager.AddScreen(screen, null);
            // Called after the screen is added, so any time spent building it is not counted as
            // game time on the next update.
            _screenManager.Game.ResetElapsedTime();
            _soundEffectsService.PlaySoundEffect(SoundEffectName.ScreenTransition);
            _musicService.PlaySong(screen.SoundTrack);
        }

        public void ExitScreen(Yaht3DGameScreen screen)
        {
            _soundEffectsService.PlaySoundEffect(SoundEffectName.ScreenTransition);
            screen.OnExitingScreen();
            // Marks the screen as exiting before the top screen is looked up, so the screen being
            // closed is skipped and the one under it is found.
            screen.ExitScreen();
            
            // Only a Yaht3DGameScreen carries a soundtrack and a navigated-back hook; any other
            // kind of top screen gets neither.
            if (_screenManager.TopScreenNotExiting() is Yaht3DGameScreen topScreen)
            {
                topScreen.OnNavigatedBackToScreen();
                _musicService.PlaySong(topScreen.SoundTrack);
            }
        }
    }
}

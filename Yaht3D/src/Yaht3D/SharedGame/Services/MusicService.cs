/*
 * Plays background music requested by screens, crossfading through silence and resuming each song
 * where it last stopped. PlaySong only queues a name, and a worker loop started in the constructor
 * takes from that queue and runs ChangeSong one request at a time. ChangeSong fades the current
 * song out, loads and starts the next one, then fades it in, or leaves it paused when music is
 * turned off in settings. Both fades share one 25 ms timer and step MediaPlayer.Volume by 0.02
 * until it reaches 0 or 0.5. Initialise must run before any song is queued, because ChangeSong
 * loads songs through the content manager it stores.
 */
using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using System.Timers;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Media;
using Prism.Events;
using Yaht3D.SharedGame.Events;

namespace Yaht3D.SharedGame.Services
{
    public class MusicService : IMusicService
    {
        private readonly ISettingsService _settingService;
        private readonly IEventAggregator _eventAggregator;
        /// <summary>
        /// Holds the worker loop started in the constructor; the loop only ends once the song queue
        /// is marked complete and empty.
        /// </summary>
        private readonly Task _processQueueTask;
        private Song _song;
        private ContentManager _content;
        /// <summary>
        /// Completed by the fade-out tick handler once the volume reaches zero, which lets
        /// ChangeSong await the end of the fade.
        /// </summary>
        private TaskCompletionSource<bool> _fadeOutTcs;
        private TaskCompletionSource<bool> _fadeInTcs;
        /// <summary>
        /// One timer drives both fades; ChangeSong awaits the fade-out before starting the fade-in,
        /// so the two handlers are not attached at the same time.
        /// </summary>
        private readonly System.Timers.Timer _timer = new System.Timers.Timer();
        private readonly BlockingCollection<string> _songQueue = new BlockingCollection<string>();
        /// <summary>
        /// Remembers each song's last play position by song name, so returning to a song continues
        /// it instead of restarting it.
        /// </summary>
        private readonly ConcurrentDictionary<string, TimeSpan> _playPositionsBySong = new ConcurrentDictionary<string, TimeSpan>();

        public MusicService(ISettingsService settingsService, IEventAggregator eventAggregator)
        {
            // A 25 ms tick with a 0.02 volume step means a full fade between 0 and 0.5 takes 25
            // ticks, about 625 ms.
            _timer.Interval = 25;
            _settingService = settingsService;
            _eventAggregator = eventAggregator;

            // Runs the queue loop off the calling thread, because BlockingCollection.Take blocks
            // until a request arrives.
            _processQueueTask = Task.Run(async () =>
            {
                await ProcessQueue();
            });
        }

        public void Initialise(ContentManager content)
        {
            _content = content;

            // Starting silent lets the first song fade in from zero.
            MediaPlayer.Volume = 0;
            MediaPlayer.IsRepeating = true;
            
            _eventAggregator.GetEvent<IsMusicOnChangedEvent>().Subscribe(OnIsMusicOnChanged);
            // Applies the current setting straight away, since the subscription only reacts to
            // later changes.
            OnIsMusicOnChanged(_settingService.IsMusicOn);
        }

        private async Task ProcessQueue()
        {
            string previousQueueItem = string.Empty;
            
            // IsCompleted only becomes true after CompleteAdding is called and the queue is empty.
            while (!_songQueue.IsCompleted)
            {
                // Take throws InvalidOperationException when the collection is completed while
                // waiting, and that is caught here so the loop can recheck IsCompleted.
                try
                {
                    var songName = string.Empty;
                    // Takes at least one request, blocking if needed, then drains any backlog so
                    // only the newest survives; for queued A, B, C only C is played.
                    do
                    {
                        songName = _songQueue.Take();
                    } while (_songQueue.Count > 0);

                    // Asking again for the song that was last handled does nothing, so a screen
                    // with the same track as the one before keeps the music playing without a
                    // fade.
                    if (!previousQueueItem.Equals(songName))
                    {
                        previousQueueItem = songName;
                        await ChangeSong(songName);
                    }
                }
                catch (InvalidOperationException )
                {
                    
                }
            }
        }

        /// <summary>
        /// The previous song's position is saved and faded out only when music is on; with music
        /// off the player is already paused.
        /// </summary>
        public async Task ChangeSong(string songAssetName)
        {
            if (_song != null && _settingService.IsMusicOn)
            {
                // Saved before the fade, because the fade ends with MediaPlayer.Stop.
                _playPositionsBySong[_song.Name] = MediaPlayer.PlayPosition;
                await FadeOutCurrentSong();
            }

            // An empty name stops the music: the old song has already faded out and _song is
            // cleared, so OnIsMusicOnChanged has nothing to resume.
            if (songAssetName == string.Empty)
            {
                _song = null;
            }
            else
            {
                _song = _content.Load<Song>(songAssetName);
                
                // When the song has no saved position, TryGetValue leaves startingPosition at
                // TimeSpan.Zero, so the song starts from the beginning.
                _playPositionsBySong.TryGetValue(_song.Name, out var startingPosition);
                // Playing starts even when music is off, so the song is loaded at its position and
                // only paused; turning music back on then resumes it.
                MediaPlayer.Play(_song, startingPosition);
                
                if (_settingService.IsMusicOn)
                {
                    await FadeInCurrentSong();
                }
                else
                {
                    MediaPlayer.Pause();
                }
            }
        }
        
        public void PlaySong(string songAssetName)
        {
            if (songAssetName != null)
            {
                _songQueue.Add(songAssetName);
            }
        }

        /// <summary>
        /// Turning music on sets the volume straight to 0.5 with no fade, then resumes a paused
        /// song or restarts a stopped one; with no current song nothing happens.
        /// </summary>
        private void OnIsMusicOnChanged(bool isOn)
        {
            if (isOn)
            {
                if (MediaPlayer.State == MediaState.Paused && _song != null)
                {
                    MediaPlayer.Volume = 0.5f;
                    MediaPlayer.Resume();
                }
                else if(MediaPlayer.State == MediaState.Stopped && _song != null)
                {
                    MediaPlayer.Volume = 0.5f;
                    // Restarting a stopped song passes no position, so it plays from the
                    // beginning.
                    MediaPlayer.Play(_song);
                }
            }
            else
            {
                MediaPlayer.Pause();
            }
        }

        private Task<bool> FadeOutCurrentSong()
        {
            _fadeOutTcs = new TaskCompletionSource<bool>();

            // Removing before adding keeps the handler attached only once even if a fade is
            // started twice.
            _timer.Elapsed -= OnFadeOutTimerElapsed;
            _timer.Elapsed += OnFadeOutTimerElapsed;
            
            _timer.Start();

            return _fadeOutTcs.Task;
        }

        private void OnFadeOutTimerElapsed(object sender, ElapsedEventArgs e)
        {
            // Volume is changed in steps, and the comparisons below use <= and >= because repeated
            // float subtraction may not land exactly on the target.
            MediaPlayer.Volume -= 0.02f;

            if (MediaPlayer.Volume <= 0)
            {
                _timer.Elapsed -= OnFadeOutTimerElapsed;
                MediaPlayer.Stop();
                // Completing the task resumes ChangeSong, which then loads the next song.
                _fadeOutTcs.SetResult(true);
            }
        }

        private Task<bool> FadeInCurrentSong()
        {
            _fadeInTcs = new TaskCompletionSource<bool>();

            _timer.Elapsed -= OnFadeInTimerElapsed;
            _timer.Elapsed += OnFadeInTimerElapsed;
            
            _timer.Start();

            return _fadeInTcs.Task;
        }

        private void OnFadeInTimerElapsed(object sender, ElapsedEventArgs e)
        {
            MediaPlayer.Volume += 0.02f;

            // 0.5 is the playing volume, the same value OnIsMusicOnChanged uses.
            if (MediaPlayer.Volume >= 0.5f)
            {
                _timer.Elapsed -= OnFadeInTimerElapsed;
                _fadeInTcs.TrySetResult(true);
            }
        }
    }
}

/*
 * Stores user settings and counters in MAUI Preferences under fixed keys. Only the sound-effects
 * flag is cached in memory, so after its first read this instance ignores outside changes to that
 * key.
 */
using Microsoft.Maui.Storage;

namespace Yaht3D.SharedGame.Services
{
    public class SettingsService : ISettingsService
    {
        private bool? _isSoundEffectOn;
        public bool IsSoundEffectsOn
        {
            // When a key is absent the defaults apply: sound effects on here, and below, music
            // off, both counters zero and rated false.
            get => _isSoundEffectOn ??= Preferences.Get("IsSoundEffectsOn", true);
            set
            {
                _isSoundEffectOn = value;
                Preferences.Set("IsSoundEffectsOn", value);
            }
        }

        public bool IsMusicOn
        {
            get => Preferences.Get("IsMusicOn", false);
            set => Preferences.Set("IsMusicOn", value);
        }

        public int LaunchCount
        {
            get => Preferences.Get("LaunchCount", 0);
            set => Preferences.Set("LaunchCount", value);
        }

        public bool HasUserRatedApp
        {
            get => Preferences.Get("HasUserRatedApp", false);
            set => Preferences.Set("HasUserRatedApp", value);
        }

        public int InterstitialRequestCount
        {
            get => Preferences.Get("InterstitialRequestCount", 0);
            set => Preferences.Set("InterstitialRequestCount", value);
        }
    }
}

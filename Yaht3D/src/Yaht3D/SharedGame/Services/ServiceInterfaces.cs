/*
 * Declares the contracts for the game's supporting services: file storage with optional
 * encryption, string encryption, settings, sound and music, scoring and AI choices over a
 * Scorecard, and saving offline games by type. It also covers game configuration, adverts,
 * consent, rating and feedback. Each is only an interface, so the behaviour comes from whichever
 * implementation is supplied.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Galmeren.DiceRoller.DataModels;
using Newtonsoft.Json;
using Yaht3D.SharedGame.Models.GameSetup;
using Yaht3D.SharedGame.Models.InGame;

namespace Yaht3D.SharedGame.Services
{
    /// <summary>
    /// Every storage location is a string array of path parts; only LoadFromAppPackage takes a
    /// single filePath.
    /// </summary>
    public interface IStorageService
    {
        Task DeleteFileFromLocalStorage(string[] paths);
        Task DeleteFolderFromLocalStorage(string[] paths);
        /// <summary>
        /// useEncryption defaults to true on both save and load, so callers that pass nothing on
        /// either side get matching settings.
        /// </summary>
        Task SaveToLocalStorage<T>(string[] paths, T data, bool useEncryption = true);
        /// <summary>
        /// The params array of Json.NET converters can be left empty.
        /// </summary>
        Task<T> LoadFromLocalStorage<T>(string[] paths, bool useEncryption = true, params JsonConverter[] converters);
        Task<T> LoadFromAppPackage<T>(string filePath);
        Task<List<string>> ListFoldersInFolder(string[] folderPath);
    }

    public interface IEncryptionService
    {
        /// <summary>
        /// Both directions take a pass phrase, and both cipher text and plain text are strings.
        /// </summary>
        string Encrypt(string plainText, string passPhrase);
        string Decrypt(string cipherText, string passPhrase);
    }

    /// <summary>
    /// LaunchCount and InterstitialRequestCount are plain settable counters, so any incrementing is
    /// left to callers.
    /// </summary>
    public interface ISettingsService
    {
        bool IsSoundEffectsOn { get; set; }
        bool IsMusicOn { get; set; }
        int LaunchCount { get; set; }
        bool HasUserRatedApp { get; set; }
        int InterstitialRequestCount { get; set; }
    }

    /// <summary>
    /// Sound effects are chosen by this enum, whereas IMusicService.PlaySong takes an asset name
    /// string.
    /// </summary>
    public enum SoundEffectName
    {
        ScreenTransition,
        Selector,
        GameComplete,
        Achievement,
        Forfeit,
    }

    public interface ISoundEffectsService
    {
        void PlaySoundEffect(SoundEffectName soundEffectName);
    }

    public interface IMusicService
    {
        void PlaySong(string songAssetName);
    }

    public interface IScoringService
    {
        /// <summary>
        /// Scorecard entries are identified by string names throughout this interface.
        /// </summary>
        string[] ScorecardEntries { get; }
        /// <summary>
        /// dice and selectedEntry are optional and default to null, so a score can be asked for
        /// with only an entry and a scorecard.
        /// </summary>
        int CalculateScoreForEntry(string scorecardEntry, Scorecard scorecard, Dictionary<string, Die> dice = null, string selectedEntry = null);
        int GetScoreForEntry(string scorecardEntry, Scorecard scorecard);
        bool CanSelectEntry(string scorecardEntry, Scorecard scorecard, Dictionary<string, Die> dice);
        int GetTotalScore(Scorecard scorecard);
        bool IsScorecardEntryAlreadyUsed(string scorecardEntry, Scorecard scorecard);
    }

    public interface IAiService
    {
        /// <summary>
        /// Pairs die results with a bool; round and rollsUsed let the choice depend on how far the
        /// game has gone.
        /// </summary>
        List<Tuple<DieResult, bool>> GetDiceToHold(GameData gameData, List<DieResult> dieResults, Scorecard scorecard, int round, int rollsUsed);
        /// <summary>
        /// The chosen scorecard entry comes back as its string name.
        /// </summary>
        string SelectScore(GameData gameData, Scorecard scorecard, int round);
    }

    /// <summary>
    /// Chooses which set of saved offline games a persistence method acts on; every method of
    /// IOfflineGamePersistenceService takes it first.
    /// </summary>
    public enum OfflineGameType
    {
        PassNPlay,
        Challenge,
    }

    public interface IOfflineGamePersistenceService
    {
        Task<List<string>> GetAllGameIds(OfflineGameType offlineGameType);
        Task<List<GameData>> GetAllGames(OfflineGameType offlineGameType);
        Task<GameSpec> LoadGameSpec(OfflineGameType offlineGameType, string challengeId);
        Task SaveGameSpec(OfflineGameType offlineGameType, GameSpec gameSpec, string challengeId);
        Task<GameData> LoadGame(OfflineGameType offlineGameType, string challengeId);
        Task SaveGame(OfflineGameType offlineGameType, GameData gameData);
        Task DeleteGame(OfflineGameType offlineGameType, string challengeId);
        Task DeleteAllGames(OfflineGameType offlineGameType);
    }

    /// <summary>
    /// The properties expose the loaded configurations, and the load methods return them
    /// asynchronously. Only the offline configuration has a save method.
    /// </summary>
    public interface IGameConfigurationService
    {
        OfflineGameConfiguration OfflineConfiguration { get; }
        OnlineGameConfiguration OnlineConfiguration { get; }
        Task<OfflineGameConfiguration> LoadOfflineConfigurationAsync();
        Task<OnlineGameConfiguration> LoadOnlineConfigurationAsync();
        Task SaveOfflineConfigurationAsync();
    }

    /// <summary>
    /// Unlike IAdvertService, Initialise and Reset are asynchronous here, and interstitials are
    /// requested per offline game kind rather than by a string key.
    /// </summary>
    public interface IAdvertManagerService
    {
        Task Initialise();
        Task Reset();
        int GetBannerAdHeightInPixels();
        int GetBannerAdWidthInPixels();
        void ShowBanner();
        void HideBanner();
        void ShowOfflineGameInterstitialAd();
        void ShowOfflineChallengeInterstitialAd();
    }

    public interface IAdvertService
    {
        void Initialise();
        void DisableAds();
        void ShowInterstitialAd(string key);
        int GetBannerAdHeightInPixels();
        int GetBannerAdWidthInPixels();
        void ShowBanner();
        void HideBanner();
    }

    public interface IGdprConsentService
    {
        bool IsConsentFormAvailable { get; }
        Task GetConsent();
        void ChangeConsent();
    }

    public interface IRateMyAppService
    {
        void ShowPrompt();
        void RateAppInStore();
    }

    public interface ISendFeedbackService
    {
        void SendFeedback();
    }
}

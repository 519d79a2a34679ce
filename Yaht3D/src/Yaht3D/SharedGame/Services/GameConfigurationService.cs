/*
 * Loads the offline and online game configurations from local storage on first request, falls back
 * to built-in defaults when nothing is stored, and caches the result in the public properties. The
 * Save methods write whatever those properties hold, so callers change the object returned by Load
 * and then save it. Until the matching Load has run, the property is null, and that null is what
 * gets passed to storage.
 */
using System.Threading.Tasks;
using Yaht3D.SharedGame.Models.GameSetup;

namespace Yaht3D.SharedGame.Services
{
    public class GameConfigurationService : IGameConfigurationService
    {
        private readonly IStorageService _storageService;
        /// <summary>
        /// Each file name is a one-element array passed to the storage service as the path.
        /// </summary>
        private static readonly string[] OfflineConfigFilename = {"OfflineConfig"};
        private static readonly string[] OnlineConfigFilename = { "OnlineConfig" };

        public OfflineGameConfiguration OfflineConfiguration { get; private set; }
        public OnlineGameConfiguration OnlineConfiguration { get; private set; }

        public GameConfigurationService(IStorageService storageService)
        {
            _storageService = storageService;
        }

        public async Task<OfflineGameConfiguration> LoadOfflineConfigurationAsync()
        {
            // Storage is read only while the property is null, so later calls return the cached
            // instance and do not see later changes to the stored file; a null result from storage
            // falls through to the defaults on the next line.
            OfflineConfiguration ??= await _storageService.LoadFromLocalStorage<OfflineGameConfiguration>(OfflineConfigFilename);
            OfflineConfiguration ??= CreateOfflineDefaultData();

            return OfflineConfiguration;
        }

        public async Task<OnlineGameConfiguration> LoadOnlineConfigurationAsync()
        {
            OnlineConfiguration ??= await _storageService.LoadFromLocalStorage<OnlineGameConfiguration>(OnlineConfigFilename);
            OnlineConfiguration ??= CreateOnlineDefaultData();

            return OnlineConfiguration;
        }

        public async Task SaveOfflineConfigurationAsync()
        {
            await _storageService.SaveToLocalStorage(OfflineConfigFilename, OfflineConfiguration);
        }

        public async Task SaveOnlineConfigurationAsync()
        {
            await _storageService.SaveToLocalStorage(OnlineConfigFilename, OnlineConfiguration);
        }

        private OfflineGameConfiguration CreateOfflineDefaultData()
        {
            // Player3 and Player4 are filled in even though NumOfPlayers is Two, so all four
            // player slots hold valid data if the player count is raised.
            return new OfflineGameConfiguration
            {
                GameRules = GameRules.Yahtzee,
                NumOfSidesOnDice = NumOfSidesOnDice.Six,
                NumOfPlayers = NumOfPlayers.Two,
                Player1 = new PlayerInfo { Name = "PLAYER 1", PlayerType = PlayerType.Human, ComputerDifficulty = Difficulty.Medium },
                Player2 = new PlayerInfo { Name = "PLAYER 2", PlayerType = PlayerType.Computer, ComputerDifficulty = Difficulty.Medium },
                Player3 = new PlayerInfo { Name = "PLAYER 3", PlayerType = PlayerType.Computer, ComputerDifficulty = Difficulty.Medium },
                Player4 = new PlayerInfo { Name = "PLAYER 4", PlayerType = PlayerType.Computer, ComputerDifficulty = Difficulty.Medium }
            };
        }

        private OnlineGameConfiguration CreateOnlineDefaultData()
        {
            return new OnlineGameConfiguration
            {
                GameRules = GameRules.Yahtzee,
                NumOfSidesOnDice = NumOfSidesOnDice.Six,
                OpponentType = OpponentType.Random
            };
        }
    }
}

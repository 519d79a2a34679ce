/*
 * Assembles the running systems for an online game. CreateGame first awaits a dice roller set up
 * from three JSON specs loaded from the app package. It then builds the game, dice-roll,
 * human-player and AI-player systems over one shared EntityManager and event aggregator, and
 * registers them with a GameSystems. The dice-roll system is also the only input handler and the
 * only renderer, so it receives input and draw calls as well as updates. Storage and settings come
 * in through the constructor, while everything tied to a single game is passed to CreateGame.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Galmeren.DiceRoller;
using Galmeren.DiceRoller.Initialisation;
using Galmeren.EntityComponentSystem;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Prism.Events;
using Yaht3D.SharedGame.ChallengeManagers;
using Yaht3D.SharedGame.Interfaces;
using Yaht3D.SharedGame.PlatformAbstractions;
using Yaht3D.SharedGame.ResolutionIndependence;
using Yaht3D.SharedGame.Screens.OfflineGame;
using Yaht3D.SharedGame.Services;
using Yaht3D.SharedGame.Systems;
using Yaht3D.SharedGame.UI.Core;

namespace Yaht3D.SharedGame.Screens.Game
{
    public class OnlineGameSystemsFactory : IGameSystemsFactory
    {
        private readonly IStorageService _storageService;
        private readonly ISettingsService _settingsService;

        public OnlineGameSystemsFactory(IStorageService storageService, ISettingsService settingsService)
        {
            _storageService = storageService;
            _settingsService = settingsService;
        }

        public async Task<GameSystems> CreateGame(IResolutionAwareFonts resolutionAwareFonts, IGuiRenderer guiRenderer,
            IChallengeManager challengeManager, IEventAggregator eventAggregator, ContentManager content, 
            GraphicsDevice graphicsDevice, OfflineGameUi ui, INavigationService navigationService, 
            ISoundEffectsService soundEffectsService)
        {
            // A fresh entity manager for each game. Every system below receives this same
            // instance, so they all work on one set of entities.
            var entityManager = new EntityManager();

            var diceRollerManager = await InitialiseDiceRollerManager(
                _storageService, eventAggregator, content, graphicsDevice);

            var gameSystem = new GameSystem(entityManager, challengeManager, eventAggregator);
            // The dice definition is taken from the challenge's game spec, so the challenge must
            // be loaded before this factory is used.
            var diceRollSystem = new DiceRollSystem(
                challengeManager.GameSpec.DiceDefinition,
                entityManager, diceRollerManager, eventAggregator, _settingsService);
            var humanPlayerSystem = new HumanPlayerSystem(entityManager, eventAggregator);
            var aiPlayerSystem = new AiPlayerSystem(eventAggregator, null, diceRollerManager, entityManager);

            var systems = new GameSystems(entityManager);
            // On each Update the systems run in this order: game, dice roll, human player, then AI
            // player.
            systems.AddSystems(new ESystem[]
            {
                gameSystem, 
                diceRollSystem, 
                humanPlayerSystem, 
                aiPlayerSystem,
            });
            systems.AddInputHandlers(new IHandleInput[]
            {
                diceRollSystem
            });
            systems.AddRenderers(new IDraw[]
            {
                diceRollSystem,
            });

            return systems;
        }

        private static async Task<DiceRollerManager> InitialiseDiceRollerManager(
            IStorageService storageService, IEventAggregator eventAggregator, 
            ContentManager content, GraphicsDevice graphicsDevice)
        {
            var diceRollerManager = new DiceRollerManager(eventAggregator);

            // The files are loaded one after another, each awaited before the next is read.
            // Initialize runs only once all three have been loaded.
            var diceRollerSpec = await storageService.LoadFromAppPackage<DiceRollerSpec>(
                "Assets/DiceRollerSpecs/YachtDiceRollerSpec.json");
            var dieSpecs = await storageService.LoadFromAppPackage<List<DieSpec>>(
                "Assets/DiceRollerSpecs/YachtDieSpecs.json");
            var soundSpec = await storageService.LoadFromAppPackage<SoundSpec>(
                "Assets/DiceRollerSpecs/YachtSoundSpec.json");
            diceRollerManager.Initialize(diceRollerSpec, dieSpecs, soundSpec, graphicsDevice, content);

            // Set after Initialize, so false is the value in force when the roller is returned.
            diceRollerManager.IsSoundEffectsOn = false;

            // Adds five dice after initialisation. Each gets d6 as its first argument and d1
            // through d5 as its second.
            diceRollerManager.AddDie("d6", "d1");
            diceRollerManager.AddDie("d6", "d2");
            diceRollerManager.AddDie("d6", "d3");
            diceRollerManager.AddDie("d6", "d4");
            diceRollerManager.AddDie("d6", "d5");

            return diceRollerManager;
        }
    }
}

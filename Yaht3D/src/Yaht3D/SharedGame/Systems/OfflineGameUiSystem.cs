/*
 * Drives the offline-game UI from the game-state entity on each frame and forwards UI clicks as
 * Prism events. Initialize caches the single GameStateComponent and the first DiceRollComponent,
 * then adds each player to the UI; Update and the handlers depend on those cached references. Each
 * frame, Update detects when a roll has settled, sounds an achievement for five equal dice, and,
 * when a roll finished or turns were reported, refreshes the scorecard, totals, current player and
 * reveal button. Button enabled states and the roll counter display are refreshed on every frame.
 */
using System;
using System.Linq;
using Galmeren.EntityComponentSystem;
using Microsoft.Xna.Framework;
using Prism.Events;
using Yaht3D.SharedGame.Components;
using Yaht3D.SharedGame.Events;
using Yaht3D.SharedGame.Models.GameSetup;
using Yaht3D.SharedGame.Models.InGame;
using Yaht3D.SharedGame.Screens.OfflineGame;
using Yaht3D.SharedGame.Services;
using Yaht3D.SharedGame.UI;

namespace Yaht3D.SharedGame.Systems
{
    public class OfflineGameUiSystem : ESystem
    {
        private readonly IScoringService _scoringService;
        private readonly IEventAggregator _eventAggregator;
        private readonly INavigationService _navigationService;
        private readonly ISoundEffectsService _soundEffectsService;
        private readonly IScorecardHelpPopupService _scorecardHelpPopupService;

        private readonly OfflineGameUi _gameUi;
        /// <summary>
        /// Set in Initialize and null before it. Every per-frame method reads it.
        /// </summary>
        private GameStateComponent _gameStateComponent;
        /// <summary>
        /// Cached once in Initialize. Unlike the challenge UI system, this class does not look it
        /// up again on each frame.
        /// </summary>
        private DiceRollComponent _diceRollComponent;
        /// <summary>
        /// True from the frame a roll starts or is reported until the first frame the dice are
        /// still, which is then treated as roll-finished.
        /// </summary>
        private bool _waitForRollToFinish;

        public OfflineGameUiSystem(EntityManager entityManager, OfflineGameUi gameUi, IScoringService scoringService,
            IEventAggregator eventAggregator, INavigationService navigationService,
            ISoundEffectsService soundEffectsService,
            IScorecardHelpPopupService scorecardHelpPopupService) : base(entityManager)
        {
            _scoringService = scoringService;
            _eventAggregator = eventAggregator;
            _navigationService = navigationService;
            _soundEffectsService = soundEffectsService;
            _scorecardHelpPopupService = scorecardHelpPopupService;

            _gameUi = gameUi;
            // The handlers attached here read _gameStateComponent, which Initialize assigns.
            _gameUi.RollButtonClicked += OnRollButtonClicked;
            _gameUi.ScoreClicked += OnScoreClicked;
            _gameUi.ScorecardEntryIconClicked += OnScorecardEntryIconClicked;
            _gameUi.ScoreButtonClicked += OnScoreButtonClicked;
        }

        public override void Initialize()
        {
            // SingleOrDefault throws on more than one GameStateComponent and returns null on none.
            // The player loop below then needs a non-null component.
            _gameStateComponent =
                EntityManager.GetAllComponentsOfType<GameStateComponent>().SingleOrDefault();
            // First() throws if no DiceRollComponent exists yet, so dice entities must be created
            // before this system is initialised.
            _diceRollComponent = EntityManager.GetAllComponentsOfType<DiceRollComponent>().First();
            foreach (PlayerDetails playerDetails in _gameStateComponent.GameData.Players)
            {
                _gameUi.AddPlayer(playerDetails.Id, playerDetails.Name);
            }
        }

        public override void Update(GameTime gameTime)
        {
            bool isDiceRolling = _diceRollComponent.IsDiceRolling;
            // A reported RollDice turn alone is enough to start waiting. If the dice are already
            // still in that same frame, the roll is treated as finished immediately.
            if (isDiceRolling || (_gameStateComponent.TurnsTakenSinceLastUpdate.Count > 0 &&
                                  _gameStateComponent.TurnsTakenSinceLastUpdate.Any(x =>
                                      x == TurnTakenType.RollDice)))
            {
                _waitForRollToFinish = true;
            }

            bool hasRollFinished = false;
            if (_waitForRollToFinish)
            {
                // The flag tracks isDiceRolling while set. A roll seen over frames 1 to 3 keeps it
                // raised, and on frame 4, the first still frame, hasRollFinished is true once.
                _waitForRollToFinish = isDiceRolling;
                hasRollFinished = !isDiceRolling;

                if (hasRollFinished)
                {
                    // The achievement sound needs exactly 5 dice whose Value strings all equal the
                    // first die's. First() throws on an empty Dice collection.
                    string firstDiceValue = _gameStateComponent.GameData.Dice.First().Value.Value;
                    if (_gameStateComponent.GameData.Dice.All(x => string.Equals(x.Value.Value, firstDiceValue)) &&
                        _gameStateComponent.GameData.Dice.Count == 5)
                    {
                        _soundEffectsService.PlaySoundEffect(SoundEffectName.Achievement);
                    }
                }
            }


            if (hasRollFinished || _gameStateComponent.TurnsTakenSinceLastUpdate.Count > 0)
            {
                UpdateScorecard();
                UpdateTotals();
                UpdateCurrentPlayer();
                // Reveal is enabled only when at least one die is not held and a roll has been
                // used this turn. Because it sits inside this block, it changes only on refresh
                // frames.
                _gameUi.IsRevealButtonEnabled = _gameStateComponent.GameData.Dice.Values.Any(die => !die.IsHeld) &&
                                                _gameStateComponent.GameData.RollsUsed != 0;
            }

            UpdateButtons();
        }

        /// <summary>
        /// Builds each player's column entry by entry. Entries are locked at their stored score
        /// unless it is the current player's turn, at least one roll is used, the dice are still
        /// and the entry is unused; in that case the score for the current dice is shown and
        /// selectability comes from CanSelectEntry.
        /// </summary>
        private void UpdateScorecard()
        {
            var isDiceRolling = _diceRollComponent.IsDiceRolling;
            var gameData = _gameStateComponent.GameData;

            var playerIds = gameData.Players.Select(p => p.Id).ToList();

            for (var i = 0; i < playerIds.Count; i++)
            {
                var playerId = playerIds[i];
                var column = MapPlayerToColumn(i, playerIds.Count);
                var scorecard = _gameStateComponent.GameData.ScorecardByPlayer[playerId];

                foreach (var scorecardEntry in _scoringService.ScorecardEntries)
                {
                    int scoreForEntry;
                    bool isSelectable;
                    // If any one of these is true, the stored score is shown and the entry cannot
                    // be picked. For example, before the first roll (RollsUsed 0) every entry for
                    // every player is locked.
                    if (isDiceRolling || gameData.RollsUsed == 0 || playerId != gameData.NextPlayer ||
                        _scoringService.IsScorecardEntryAlreadyUsed(scorecardEntry, scorecard))
                    {
                        scoreForEntry = _scoringService.GetScoreForEntry(scorecardEntry, scorecard);
                        isSelectable = false;
                    }
                    else
                    {
                        // Within this branch the ternary's condition always holds, so ChosenScore
                        // is what gets passed.
                        scoreForEntry = _scoringService.CalculateScoreForEntry(scorecardEntry, scorecard,
                            gameData.Dice, gameData.NextPlayer == playerId && !isDiceRolling
                                ? gameData.ChosenScore
                                : "none");

                        isSelectable = _scoringService.CanSelectEntry(scorecardEntry, scorecard,
                            gameData.Dice);
                    }

                    // Highlighting requires the current player, an entry equal to ChosenScore, and
                    // dice that are not rolling.
                    var isSelected = playerId == gameData.NextPlayer && gameData.ChosenScore == scorecardEntry &&
                                     !isDiceRolling;
                    
                    _gameUi.SetScorecardEntry(scorecardEntry, scoreForEntry, column, isSelectable, isSelected,
                        playerId == gameData.NextPlayer);
                }
            }
        }

        /// <summary>
        /// Totals use only each player's stored scorecard, so the preview scores for the current
        /// dice are left out.
        /// </summary>
        private void UpdateTotals()
        {
            foreach (PlayerDetails playerDetails in _gameStateComponent.GameData.Players)
            {
                var scoreCard = _gameStateComponent.GameData.ScorecardByPlayer[playerDetails.Id];
                var totalScore = _scoringService.GetTotalScore(scoreCard);
                
                _gameUi.UpdatePlayerScore(playerDetails.Id, totalScore);
            }
        }

        private void UpdateCurrentPlayer()
        {
            _gameUi.SetCurrentPlayer(_gameStateComponent.GameData.NextPlayer);
        }

        /// <summary>
        /// For a non-human next player (string comparison with the Human enum name), both buttons
        /// are disabled. Otherwise Roll follows the dice being still, and Score also needs a
        /// ChosenScore other than null, empty or "none".
        /// </summary>
        private void UpdateButtons()
        {
            if (_gameStateComponent.NextPlayer.PlayerType != PlayerType.Human.ToString())
            {
                _gameUi.IsScoreButtonEnabled = false;
                _gameUi.IsRollButtonEnabled = false;
            }
            else
            {
                _gameUi.IsRollButtonEnabled = !_diceRollComponent.IsDiceRolling;
                _gameUi.IsScoreButtonEnabled = _gameStateComponent.GameData.ChosenScore != "none" &&
                                               !string.IsNullOrEmpty(_gameStateComponent.GameData.ChosenScore) &&
                                               !_diceRollComponent.IsDiceRolling;
            }

            // Cast from rolls remaining, taking three per turn: RollsUsed 1 gives 2, and 3 gives
            // 0. It is set regardless of player type.
            _gameUi.RollButtonState = (RollButtonState) (3 - _gameStateComponent.GameData.RollsUsed);
        }

        /// <summary>
        /// No event is published while the game state is waiting for dice to stop, so extra roll
        /// taps during a roll are ignored.
        /// </summary>
        private void OnRollButtonClicked(object sender, EventArgs e)
        {
            if (!_gameStateComponent.IsWaitingForDiceToStopRolling)
            {
                _eventAggregator.GetEvent<RollButtonPressedEvent>().Publish(0);
            }
        }

        /// <summary>
        /// Only a human's taps reach the game logic, published as the tapped entry's name.
        /// </summary>
        private void OnScoreClicked(object sender, ScorecardEntry e)
        {
            if (_gameStateComponent.NextPlayer.PlayerType == PlayerType.Human.ToString())
            {
                _eventAggregator.GetEvent<ScorecardEntryTappedEvent>()
                    .Publish(new ScorecardEntryTappedEventArgs { ScorecardEntry = e.EntryName});
            }
        }

        private void OnScorecardEntryIconClicked(object sender, ScorecardEntry e)
        {
            _scorecardHelpPopupService.ShowHelpPopup(e);
        }

        /// <summary>
        /// This handler publishes without checking state, in contrast to the roll and scorecard-tap
        /// handlers.
        /// </summary>
        private void OnScoreButtonClicked(object sender, EventArgs e)
        {
            _eventAggregator.GetEvent<ScoreButtonPressedEvent>().Publish(0);
        }

        /// <summary>
        /// Player index and column coincide for 1 to 4 players: with 4 players, index 3 gives
        /// column 3. Any other player count throws IndexOutOfRangeException from inside
        /// UpdateScorecard.
        /// </summary>
        private int MapPlayerToColumn(int playerIndex, int numOfPlayers)
        {
            switch (numOfPlayers)
            {
                case 1:
                case 2:
                    return playerIndex;
                case 3:
                case 4:
                    return playerIndex;
                default:
                    throw new IndexOutOfRangeException($"Number of players out of range (1-4): {numOfPlayers}");
            }
        }
    }
}

/*
 * Drives the 3D dice shown in a game from the shared game state. Each Update pushes the sound
 * setting, box size, fade and tray viewport to the DiceRollerManager, then turns rolls recorded in
 * the GameStateComponent into fixed-outcome rolls so the dice land on the values the game already
 * holds. Once rolling stops, it moves dice into or out of the tray to match their held flags. Die
 * taps from the manager are republished as events only on a human player's turn, and holding the
 * reveal button fades the dice almost out. Initialize must run before Update, and DiceArea must be
 * set by then.
 */
using System;
using System.Linq;
using Galmeren.DiceRoller;
using Galmeren.DiceRoller.DataModels;
using Galmeren.EntityComponentSystem;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Prism.Events;
using Yaht3D.SharedGame.Components;
using Yaht3D.SharedGame.Events;
using Yaht3D.SharedGame.Framework;
using Yaht3D.SharedGame.Interfaces;
using Yaht3D.SharedGame.Models.GameSetup;
using Yaht3D.SharedGame.Models.InGame;
using Yaht3D.SharedGame.ResolutionIndependence;
using Yaht3D.SharedGame.Services;

namespace Yaht3D.SharedGame.Systems
{
    /// <summary>
    /// Rolling state is reported in two places: IsWaitingForDiceToStopRolling on the game state and
    /// IsDiceRolling on this system's own DiceRollComponent.
    /// </summary>
    public class DiceRollSystem : ESystem, IDraw, IHandleInput
    {
        private readonly DiceRollerManager _diceRollerManager;
        private readonly IEventAggregator _eventAggregator;
        private readonly ISettingsService _settingsService;

        /// <summary>
        /// True while the reveal button is held; it picks the fade direction and duration in
        /// UpdateAlphaTransition.
        /// </summary>
        private bool _hideDice;

        /// <summary>
        /// Starts false while _isDiceVisible starts true, so the first UpdateAlphaTransition always
        /// sends an alpha to the manager.
        /// </summary>
        private bool _previousIsDiceVisible;
        private DiceRollComponent _diceRollComponent;
        private GameStateComponent _gameStateComponent;
        /// <summary>
        /// Set once the dice are created in the manager and never cleared, so the creation branch
        /// in Update runs at most once per instance.
        /// </summary>
        private bool _diceAdded;
        private Rectangle _diceAreaRect;
        /// <summary>
        /// Starts as (0,0), so the first Update sets the tray viewport unless the virtual
        /// resolution is also (0,0).
        /// </summary>
        private Point _virtualResolution;
        /// <summary>
        /// Fade position runs from 0 (alpha 0.05) to 1 (full alpha). Both values start at 1, so the
        /// dice begin unfaded.
        /// </summary>
        private float _previousTransitionPosition = 1;
        private float _transitionPosition = 1;
        private readonly DiceDefinition _diceDefinition;
        /// <summary>
        /// A hide fade takes 0.2 s and showing again takes 0.4 s, which is about 12 and 24 frames
        /// at 60 frames a second.
        /// </summary>
        private TimeSpan _transitionHideTime = TimeSpan.FromSeconds(0.2f);
        private TimeSpan _transitionShowTime = TimeSpan.FromSeconds(0.4f);

        /// <summary>
        /// Set to false whenever turns have been taken, so that once the dice stop rolling
        /// the tray is made to match the held dice of the game state, after which it is true again.
        /// </summary>
        private bool _diceTrayReflectsGameState;
        private bool _isDiceVisible = true;

        public DiceRollSystem(
            DiceDefinition diceDefinition,
            EntityManager entityManager,
            DiceRollerManager diceRollerManager,
            IEventAggregator eventAggregator,
            ISettingsService settingsService)
            : base(entityManager)
        {
            _diceDefinition = diceDefinition;
            _diceRollerManager = diceRollerManager;
            _eventAggregator = eventAggregator;
            _settingsService = settingsService;
        }

        /// <summary>
        /// UpdateContainingBoxDimensions reads this every Update without a null check, so it must
        /// be assigned before the first Update.
        /// </summary>
        public IDiceArea DiceArea { get; set; }

        public override void Initialize()
        {
            // SingleOrDefault throws if more than one GameStateComponent exists and yields null if
            // there is none. Update and the die handlers dereference the result.
            _gameStateComponent =
                EntityManager.GetAllComponentsOfType<GameStateComponent>().SingleOrDefault();
            _diceRollerManager.DieSelected += OnDieSelected;
            _diceRollerManager.DieInTraySelected += OnDieInTraySelected;

            _eventAggregator.GetEvent<RevealButtonPressedEvent>().Subscribe(OnRevealButtonPressed);
            _eventAggregator.GetEvent<RevealButtonReleasedEvent>().Subscribe(OnRevealButtonReleased);

            // A fresh entity carries the DiceRollComponent that Update keeps current.
            var entity = EntityManager.CreateEntity();

            _diceRollComponent = new DiceRollComponent { IsDiceRolling = false };
            EntityManager.AddComponentToEntity(_diceRollComponent, entity);
        }

        private void OnRevealButtonPressed(int dummy)
        {
            _hideDice = true;
        }
        private void OnRevealButtonReleased(int dummy)
        {
            _hideDice = false;
        }

        /// <summary>
        /// Forwards a die tap as DieTappedEvent with the die id only when a next player exists and
        /// its PlayerType string equals Human. Taps on other turns are dropped.
        /// </summary>
        private void OnDieSelected(object sender, DieResult dieResult)
        {
            var nextPlayer = _gameStateComponent.NextPlayer;
            if (nextPlayer != null)
            {
                if (string.Equals(nextPlayer.PlayerType, PlayerType.Human.ToString()))
                {
                    _eventAggregator.GetEvent<DieTappedEvent>().Publish(dieResult.Id);
                }
            }
        }

        /// <summary>
        /// Follows the same rule as OnDieSelected for a die already in the tray, publishing
        /// DieInTrayTappedEvent instead.
        /// </summary>
        private void OnDieInTraySelected(object sender, DieInTray dieInTray)
        {
            var nextPlayer = _gameStateComponent.NextPlayer;
            if (nextPlayer != null)
            {
                if (string.Equals(nextPlayer.PlayerType, PlayerType.Human.ToString()))
                {
                    _eventAggregator.GetEvent<DieInTrayTappedEvent>().Publish(dieInTray.DieResult.Id);
                }
            }
        }

        public void HandleInput(InputState input, GameTime gameTime)
        {
            _diceRollerManager.HandleInput(input);
        }

        public void SetDiceAreaRect(Rectangle rect)
        {
            _diceAreaRect = rect;
        }

        /// <summary>
        /// Maps the game's side count to the dice roller's die type string; for example, Eight
        /// gives "d8". Any other value throws.
        /// </summary>
        private string ConvertNumOfSidesOnDice(NumOfSidesOnDice numOfSidesOnDice)
        {
            switch (numOfSidesOnDice)
            {
                case NumOfSidesOnDice.Six:
                    return "d6";
                case NumOfSidesOnDice.Eight:
                    return "d8";
                case NumOfSidesOnDice.Ten:
                    return "d10";
                case NumOfSidesOnDice.Twelve:
                    return "d12";
                default:
                    throw new ArgumentOutOfRangeException(nameof(numOfSidesOnDice), numOfSidesOnDice, null);
            }
        }

        public override void Update(GameTime gameTime)
        {
            // Copied every frame so a settings change reaches the manager while the game runs.
            _diceRollerManager.IsSoundEffectsOn = _settingsService.IsSoundEffectsOn;
            UpdateContainingBoxDimensions();
            UpdateAlphaTransition(gameTime);
            UpdateDiceTrayViewport();

            // Any turn taken this frame may leave the tray out of date;
            // EnsureDiceTrayReflectsGameState resyncs it once the dice stop.
            if (_gameStateComponent.TurnsTakenSinceLastUpdate.Count > 0)
                _diceTrayReflectsGameState = false;

            // With no rolls used, visibility is off and the alpha becomes 0. UpdateAlphaTransition
            // has already run this frame, so the change shows on the next frame.
            _isDiceVisible = _gameStateComponent.GameData.RollsUsed > 0;

            // Creates the dice the first time rolls have been used and rolls every die, held or
            // not, with animation to its stored value. Turns recorded in this same frame are not
            // handled separately, since that roll already lands on the current values.
            if (!_diceAdded && _gameStateComponent.GameData.RollsUsed > 0)
            {
                // we are loading screen after player has started a game without playing a turn, 
                // initialise the dice with newly rolled dice
                _diceAdded = true;

                foreach (var dieDefinition in _diceDefinition)
                {
                    _diceRollerManager.AddDie(ConvertNumOfSidesOnDice(dieDefinition.NumOfSidesOnDice), dieDefinition.Name);
                }

                var diceToRoll = _gameStateComponent.GameData.Dice.Select(d => d.Value.Value).ToList();
                _diceRollerManager.RollDiceFixedOutcome(diceToRoll, animate:true);
                _gameStateComponent.IsWaitingForDiceToStopRolling = _diceRollerManager.IsDiceRolling;
            }
            else
            {
                _gameStateComponent.IsWaitingForDiceToStopRolling = _diceRollerManager.IsDiceRolling;
                foreach (var turnTaken in _gameStateComponent.TurnsTakenSinceLastUpdate)
                {
                    if (turnTaken == TurnTakenType.RollDice)
                    {
                        // the non-held dice need to be rolled to new values
                        var diceToRoll = _gameStateComponent.GameData.Dice.Where(d => !d.Value.IsHeld).
                            Select(d => d.Value.Value).ToList();

                        // Only the first roll of a turn is animated, and later rolls snap the
                        // non-held dice to their new values. For example, RollsUsed 1 animates,
                        // while 2 and 3 do not.
                        if (_gameStateComponent.GameData.RollsUsed == 1)
                        {
                            // then we need to play a roll animation since this is the initial roll
                            _diceRollerManager.RollDiceFixedOutcome(diceToRoll, animate: true);
                            _gameStateComponent.IsWaitingForDiceToStopRolling = _diceRollerManager.IsDiceRolling;
                        }
                        else
                        {
                            _diceRollerManager.RollDiceFixedOutcome(diceToRoll, animate: false);
                            _gameStateComponent.IsWaitingForDiceToStopRolling = _diceRollerManager.IsDiceRolling;
                        }
                    }
                }
            }

            EnsureDiceTrayReflectsGameState();

            // Runs after this frame's roll commands and tray moves, so they are included in this
            // update.
            _diceRollerManager.Update(gameTime);

            // Mirrors the manager's state into the component created in Initialize.
            _diceRollComponent.IsDiceRolling = _diceRollerManager.IsDiceRolling;
        }

        private void UpdateContainingBoxDimensions()
        {
            // The box is resent only when the rectangle changes.
            if (_diceAreaRect != DiceArea.DiceArea)
            {
                _diceAreaRect = DiceArea.DiceArea;

                _diceRollerManager.SetContainingBoxInVirtualCoords(DiceArea.DiceArea);
            }
        }

        private void EnsureDiceTrayReflectsGameState()
        {
            // Tray moves wait until the dice stop rolling.
            if (!_diceRollerManager.IsDiceRolling)
            {
                if (!_diceTrayReflectsGameState)
                {
                    foreach (var gameDie in _gameStateComponent.GameData.Dice)
                    {
                        // Dice are matched by id, and a game die with no matching die result is
                        // skipped.
                        var dieResult = _diceRollerManager.DieResults.FirstOrDefault(d => d.Id == gameDie.Key);
                        if (dieResult != null)
                        {
                            if (gameDie.Value.IsHeld)
                            {
                                // Held dice go to the tray named "DiceTray1", the same tray whose
                                // viewport UpdateDiceTrayViewport sets.
                                _diceRollerManager.SendItemToTray("DiceTray1", dieResult.Entity);
                            }
                            else
                            {
                                _diceRollerManager.RemoveItemFromTray(dieResult.Entity);
                            }
                        }
                    }

                    // The tray counts as in sync only when every die result's tray state equals
                    // its held flag. Otherwise the moves are tried again on the next frame without
                    // rolling.
                    _diceTrayReflectsGameState = _diceRollerManager.DieResults.All(d => d.IsInTray == _gameStateComponent.GameData.Dice[d.Id].IsHeld);
                }
            }
        }

        private void UpdateAlphaTransition(GameTime gameTime)
        {
            // when hidden we reduce the alpha just enough to still see something so user knows its still present.
            var time = _hideDice ? _transitionHideTime : _transitionShowTime;
            // Hiding drives the position down towards 0, and showing drives it up towards 1.
            var direction = _hideDice ? -1 : 1;
            UpdateTransition(gameTime, time, direction);
            if (_transitionPosition != _previousTransitionPosition || _previousIsDiceVisible != _isDiceVisible)
            {
                _previousIsDiceVisible = _isDiceVisible;
                // Alpha runs from 0.05 at position 0 to 1.0 at position 1; for example, position
                // 0.5 gives 0.05 + 0.475 = 0.525. It is forced to 0 while the dice are not
                // visible.
                var alpha = (0.05f + _transitionPosition*0.95f) *
                            (_isDiceVisible ? 1 : 0);
                _diceRollerManager.SetMainDiceAlpha(alpha);
                _previousTransitionPosition = _transitionPosition;
            }
        }

        private bool UpdateTransition(GameTime gameTime, TimeSpan time, int direction)
        {
            float transitionDelta;

            // A zero duration makes the fade finish in a single step.
            if (time == TimeSpan.Zero)
                transitionDelta = 1;
            else
                transitionDelta = (float)(gameTime.ElapsedGameTime.TotalMilliseconds / time.TotalMilliseconds);

            _transitionPosition += transitionDelta * direction;

            // Did we reach the end of the transition?
            if (((direction < 0) && (_transitionPosition <= 0)) ||
                ((direction > 0) && (_transitionPosition >= 1)))
            {
                // Clamping happens only at the end reached in the current direction. When the
                // position is already 1 and showing continues, the overshoot is clamped back to 1,
                // so the position stays unchanged and no alpha is resent.
                _transitionPosition = MathHelper.Clamp(_transitionPosition, 0, 1);

                return false;
            }

            // Otherwise we are still busy transitioning.
            return true;
        }

        private void UpdateDiceTrayViewport()
        {
            if (_virtualResolution != ResolutionHelper.VirtualResolution)
            {
                _virtualResolution = ResolutionHelper.VirtualResolution;
                // This is a full-width strip 52 units high whose top is 108 above the bottom; for
                // an 800-high virtual resolution it covers y 692 to 744.
                Viewport viewport = new Viewport(0, _virtualResolution.Y - 108, _virtualResolution.X, 52);
                _diceRollerManager.SetDiceTrayViewport("DiceTray1", viewport);
            }
        }

        public void Draw(GraphicsDevice graphicsDevice, SpriteBatch spriteBatch, GameTime gameTime)
        {
            _diceRollerManager.Draw(graphicsDevice, spriteBatch);
        }

        /// <summary>
        /// Both PrepareDraw and Draw only forward to the manager, which does the rendering.
        /// </summary>
        public void PrepareDraw(GraphicsDevice graphicsDevice, SpriteBatch spriteBatch, GameTime gameTime)
        {
            _diceRollerManager.PrepareDraw(graphicsDevice, spriteBatch);
        }
    }
}

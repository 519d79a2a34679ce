/*
 * Provides a standalone screen for trying out the dice roller. The constructor creates the
 * screen's own event aggregator, dice roller manager and storage service. LoadContent loads three
 * Yacht spec files, initialises the manager, adds ten d6 dice and builds a bottom button bar;
 * because it is async void, _isInitialised keeps Update, HandleInput and Draw from touching the
 * manager before loading completes. The SIM button starts a fixed-outcome roll. Half a second
 * later, Update sets every die in _dice to the value in the text box. Selecting a die sends it to
 * "DiceTray1", and selecting a die in a tray removes it from the tray.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galmeren.DiceRoller;
using Galmeren.DiceRoller.DataModels;
using Galmeren.DiceRoller.Events;
using Galmeren.DiceRoller.Initialisation;
using Galmeren.EntityComponentSystem;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using MonoGame.Extended.BitmapFonts;
using MonoGame.Extended.Gui;
using Prism.Events;
using Yaht3D.SharedGame.ResolutionIndependence;
using Yaht3D.SharedGame.Resources;
using Yaht3D.SharedGame.Services;
using Yaht3D.SharedGame.UI;
using Yaht3D.SharedGame.UI.Core;
using Yaht3D.SharedGame.Framework;
using Thickness = MonoGame.Extended.Thickness;
using VerticalAlignment = Yaht3D.SharedGame.UI.Core.VerticalAlignment;

namespace Yaht3D.SharedGame.Screens.TestDiceRoller
{
    public class TestDiceRollerGameScreen : Yaht3DGameScreen
    {
        /// <summary>
        /// Die name used for the ten dice added at load time.
        /// </summary>
        const string dieName = "d6";
        
        
        private const string YachtDiceRollerSpecFilename = "Assets/DiceRollerSpecs/YachtDiceRollerSpec.json";
        private const string YachtDieSpecsFilename = "Assets/DiceRollerSpecs/YachtDieSpecs.json";
        private const string YachtSoundSpecFilename = "Assets/DiceRollerSpecs/YachtSoundSpec.json";

        private readonly IEventAggregator _diceEventAggregator;
        private readonly DiceRollerManager _diceRollerManager;
        private readonly IStorageService _storageService;

        private bool _isInitialised;

        /// <summary>
        /// Tracks every die added through this screen, so clearing can remove them and the fixed
        /// outcome can build one result per die.
        /// </summary>
        private readonly List<Entity> _dice = new List<Entity>();

        private TextBoxControl _fixResultTextBox;

        /// <summary>
        /// Seconds since the last successful SIM click, accumulated in Update until the outcome is
        /// applied.
        /// </summary>
        private double _timeSinceSimulateClick;
        /// <summary>
        /// Starts false, so about half a second after loading Update applies the text box value
        /// once even if SIM was never pressed.
        /// </summary>
        private bool _hasSetDiceOutcome;

        private LayoutPanel _rootPanel;
        private float dt;

        public TestDiceRollerGameScreen()
        {
            _diceEventAggregator = new EventAggregator();
            _diceRollerManager = new DiceRollerManager(_diceEventAggregator);
            _storageService = new StorageService(new EncryptionService());
            // Resetting the game's elapsed time on this event keeps a slow operation from
            // producing one large frame delta.
            _diceEventAggregator.GetEvent<ExpectLongFrameEvent>().Subscribe(OnExpectLongFrame);

            EnabledGestures = GestureType.Tap;
        }
        
        public override string ScreenName => "TestDiceRoller";

        private void OnExpectLongFrame(int obj)
        {
            ScreenManager.Game.ResetElapsedTime();
        }

        public override async void LoadContent()
        {
            base.LoadContent();
            
            // Sets up the portrait virtual resolution that the UI and the dice containing box are
            // measured in.
            Yaht3D.SharedGame.ResolutionIndependence.Resolution.Init(ScreenManager.GraphicsDevice, ResolutionHelper.PortraitVirtualWidth, ResolutionHelper.PortraitVirtualHeight);

            var textToTextureService = ScreenManager.Game.Services.GetService<Yaht3D.SharedGame.PlatformAbstractions.ITextToTextureService>();
            var textEntryPromptService = ScreenManager.Game.Services.GetService<Yaht3D.SharedGame.PlatformAbstractions.ITextEntryPromptService>();

            // The three spec files must all load before Initialize; each await lets frames run
            // meanwhile, and _isInitialised is still false during that time.
            DiceRollerSpec diceRollerSpec = await _storageService.LoadFromAppPackage<DiceRollerSpec>(YachtDiceRollerSpecFilename);
            List<DieSpec> dieSpecs = await _storageService.LoadFromAppPackage<List<DieSpec>>(YachtDieSpecsFilename);
            SoundSpec soundSpec = await _storageService.LoadFromAppPackage<SoundSpec>(YachtSoundSpecFilename);
            
            _diceRollerManager.Initialize(diceRollerSpec, dieSpecs, soundSpec, ScreenManager.GraphicsDevice, Content);
    
            
            _diceRollerManager.IsSoundEffectsOn = true;
            
            // Ten d6 dice are present before any button is pressed.
            AddDie(dieName);
            AddDie(dieName);
            AddDie(dieName);
            AddDie(dieName);
            AddDie(dieName);
            AddDie(dieName);
            AddDie(dieName);
            AddDie(dieName);
            AddDie(dieName);
            AddDie(dieName);

            var buttonFont = _resolutionAwareFonts.LoadFont(StyleGuide.GameFont20);

            
            var addDieButtonPanel = new StackPanel
            {
                Orientation = Orientation.Horizontal,
                VerticalAlignment = VerticalAlignment.Bottom,
                Height = 40, //The height of the panel containing the buttons.
                Margin = new Thickness   //The distance between the bottom of the screen and the bottom of the buttons.
                {
                    Bottom = 40
                }
            };
            // The button labels double as die names: AddDieButton_Click lowercases Content, so
            // "D10" adds a "d10".
            var d6Button = CreateTextButton("D6", buttonFont, AddDieButton_Click);
            var d8Button = CreateTextButton("D8", buttonFont, AddDieButton_Click);
            var d10Button = CreateTextButton("D10", buttonFont, AddDieButton_Click);
            var d12Button = CreateTextButton("D12", buttonFont, AddDieButton_Click);
            var clearDiceButton = CreateTextButton("X", buttonFont, ClearDiceButton_Click);
            addDieButtonPanel.Items.Add(d6Button);
            addDieButtonPanel.Items.Add(d8Button);
            addDieButtonPanel.Items.Add(d10Button);
            addDieButtonPanel.Items.Add(d12Button);
            addDieButtonPanel.Items.Add(clearDiceButton);

            
            
            var bottomRowPanel = new StackPanel
            {
                Orientation = Orientation.Horizontal,
                VerticalAlignment = VerticalAlignment.Bottom,
                Height = 40
            };

            // Its text starts as "1" and is passed unchanged as the result for every die in both
            // SimulateDiceButton_Click and Update.
            _fixResultTextBox = new TextBoxControl(ScreenManager.GraphicsDevice, textEntryPromptService, textToTextureService)
            {
                BackgroundRegion = _textureRegionService.GetX1TextureRegion($"UI/9patch-textbox-FIXED"),
                Text = "1",
                Width = 120,
                VerticalAlignment = VerticalAlignment.Stretch
            };

            var simulateButton = CreateTextButton("SIM", buttonFont, SimulateDiceButton_Click);
            simulateButton.Width = 60;
            simulateButton.Margin = new Thickness { Left = 10 };

            var rollButton = CreateTextButton("ROLL",buttonFont, RollDiceButton_Click);
            rollButton.Width = 60;
            rollButton.Margin = new Thickness { Left = 10 };

            // Items appear left to right in this order: back button, result text box, SIM, ROLL.
            bottomRowPanel.Items.Add(CreateUiBackButton());
            bottomRowPanel.Items.Add(_fixResultTextBox);
            bottomRowPanel.Items.Add(simulateButton);
            bottomRowPanel.Items.Add(rollButton);

            // The root panel holds the die-type row first and the bottom row second, and is
            // aligned to the bottom of the screen.
            _rootPanel = new StackPanel();
            _rootPanel.VerticalAlignment = VerticalAlignment.Bottom;
            _rootPanel.Items.Add(addDieButtonPanel);
            _rootPanel.Items.Add(bottomRowPanel);

            CreateUiManager(_rootPanel);

            // The dice handlers are attached only after the manager is initialised and the dice
            // exist.
            _diceRollerManager.DieSelected += _diceRollerManager_DieSelected;
            _diceRollerManager.DieInTraySelected += _diceRollerManager_DieInTraySelected;

            _isInitialised = true;
        }

        /// <summary>
        /// Selecting a die that is in a tray takes it back out of the tray by its entity.
        /// </summary>
        private void _diceRollerManager_DieInTraySelected(object sender, DieInTray e)
        {
            _diceRollerManager.RemoveItemFromTray(e.DieResult.Entity);
        }

        private void _diceRollerManager_DieSelected(object sender, DieResult e)
        {
            _diceRollerManager.SendItemToTray("DiceTray1", e.Entity);
        }

        /// <summary>
        /// Relies on the sender being a ButtonControl whose Content is the label string set in
        /// CreateTextButton.
        /// </summary>
        private void AddDieButton_Click(object? sender, EventArgs e)
        {
            AddDie(((ButtonControl)sender).Content as string);
        }

        /// <summary>
        /// The name is lowercased before being passed to the manager, and the returned entity is
        /// kept for later removal and outcome setting.
        /// </summary>
        private void AddDie(string dieName)
        {
            var die = _diceRollerManager.AddDie(dieName.ToLowerInvariant(), null);
            _dice.Add(die);
        }

        /// <summary>
        /// Each tracked die is removed from the manager before the list is emptied, so later
        /// outcomes build zero results until dice are added again.
        /// </summary>
        private void ClearDiceButton_Click(object? sender, EventArgs e)
        {
            foreach (var die in _dice)
            {
                _diceRollerManager.RemoveDie(die);
            }

            _dice.Clear();
        }
        /// <summary>
        /// Builds one copy of the text box value per die: with ten dice and "3" the list holds ten
        /// "3" strings. Only a successful roll restarts the half-second timer that makes Update
        /// apply the outcome.
        /// </summary>
        private void SimulateDiceButton_Click(object? sender, EventArgs e)
        {
            string fixedResult = _fixResultTextBox.Text;

            var simulateResult = _diceRollerManager.RollDiceFixedOutcome(_dice.Select(entity => fixedResult).ToList(), false);

            if (simulateResult)
            {
                _timeSinceSimulateClick = 0;
                _hasSetDiceOutcome = false;
            }
        }

        private void RollDiceButton_Click(object? sender, EventArgs e)
        {
            _diceRollerManager.RollDice();   
        }

        /// <summary>
        /// A null clickHandler adds no handler, which leaves the button inert.
        /// </summary>
        private ButtonControl CreateTextButton(string label, BitmapFont font, EventHandler clickHandler = null)
        {
            var button = new ButtonControl
            {
                Content = label,
                Height = 40, 
                Width = 64, 
                Font = font,
            };
            button.Clicked += clickHandler;
            return button;
        }
        
        /// <summary>
        /// The back button closes this screen through the navigation service.
        /// </summary>
        private ButtonControl CreateUiBackButton()
        {
            var backButton = UiFactory.CreateBackButton(Content);
 
            //Return to main game screen.
            backButton.Clicked += (sender, args) => _navigationService.ExitScreen(this);
 
            return backButton;
        }

        

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Frame delta in seconds, used to advance the simulate timer.
            dt = (float)gameTime.ElapsedGameTime.TotalSeconds;

            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            if (_isInitialised)
            {
                if (!_hasSetDiceOutcome)
                {
                    _timeSinceSimulateClick += dt;
                    // The outcome is applied once, when more than 0.5 s has accumulated since the
                    // last successful SIM. For example, at 60 fps that is the 31st frame, at about
                    // 0.517 s.
                    if (_timeSinceSimulateClick > 0.5)
                    {
                        string fixedResult = _fixResultTextBox.Text;
                        var diceResults = _dice.Select(entity => fixedResult).ToList();
                        _diceRollerManager.SetOutcome(diceResults);
                        _hasSetDiceOutcome = true;
                    }
                }
                
                // The box is reset every frame. It spans the full virtual width but stops 100
                // units short of the bottom, keeping that strip out of the box where the buttons
                // sit.
                _diceRollerManager.SetContainingBoxInVirtualCoords( new
                    Rectangle(0,0, ResolutionHelper.VirtualResolution.X, ResolutionHelper.VirtualResolution.Y - 100)
                    );
                _diceRollerManager.Update(gameTime);
            }


        }

        

        public override void HandleInput(InputState input, GameTime gameTime)
        {
            base.HandleInput(input, gameTime);
            // Dice input is forwarded only after loading finishes, with the viewport reset first.
            if (_isInitialised)
            {
                Resolution.ResetViewport();
                _diceRollerManager.HandleInput(input);
            }
        }

        /// <summary>
        /// The UI is drawn into an offscreen target cleared to transparent. That target is then
        /// drawn scaled to the virtual resolution, offset and faded by the screen transition, and
        /// the dice are drawn last in the same batch, so they sit above the UI.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);

            if (_isInitialised)
            {
                var spriteBatch = ScreenManager.SpriteBatch;
                // Called before the render target is switched, as the manager's own preparation
                // step for the frame.
                _diceRollerManager.PrepareDraw(ScreenManager.GraphicsDevice, spriteBatch);
                
                Resolution.FullViewport();
                var offscreenRenderTarget = GetRenderTarget();
                ScreenManager.GraphicsDevice.SetRenderTarget(offscreenRenderTarget);
                ScreenManager.GraphicsDevice.Clear(Color.Transparent);
                spriteBatch.Begin();
                UIManager.Draw(spriteBatch);
                spriteBatch.End();
                ScreenManager.GraphicsDevice.SetRenderTarget(null);
                
                // After drawing returns to the back buffer, this batch uses the resolution
                // transform, so the UI target and the dice are placed in virtual coordinates.
                Resolution.BeginDraw();
                spriteBatch.Begin(transformMatrix: Resolution.TransformationMatrix);
                DrawDebugBackground(spriteBatch);
                //Draw render targets
                spriteBatch.Draw(offscreenRenderTarget,
                    new Rectangle((int)TransitionOffset.X, (int)TransitionOffset.Y, ResolutionHelper.ScaledVirtualResolution.X, ResolutionHelper.ScaledVirtualResolution.Y),
                    Color.White * TransitionAlpha);
      
                _diceRollerManager.Draw(ScreenManager.GraphicsDevice, spriteBatch);
                spriteBatch.End();
            }
        }
    }
}

/*
 * Runs the dice roller's roll state machine and keeps the registered die types. RollDice and
 * RollGhostDice only set flags while the roller is ReadyToRoll. The next Update turns a set flag
 * into a RollDiceEvent or RollGhostDiceEvent for the dice outside any dice tray, then enters
 * Rolling. Rolling lasts until the recording component reports its last frame. Initialize must run
 * before anything that reads the roller's state component. Pointer and touch handlers pick dice by
 * ray-casting from the dice-area camera, and Save and Restore copy each die's physics and mesh
 * state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BEPUphysics.EntityStateManagement;
using BEPUutilities;
using Galmeren.DiceRoller.Components;
using Galmeren.DiceRoller.DataModels;
using Galmeren.DiceRoller.DataModels.SaveState;
using Galmeren.DiceRoller.Events;
using Galmeren.DiceRoller.Extensions;
using Galmeren.DiceRoller.Initialisation;
using Galmeren.DiceRoller.InputHandlers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Prism.Events;
using Yaht3D.SharedGame.Framework;
using Yaht3D.SharedGame.Galmeren.DiceRoller.Events;
using Yaht3D.SharedGame.ResolutionIndependence;

namespace Galmeren.DiceRoller.Systems;

public class DiceRollSystem : DiceRollerESystem
{
    private readonly IEventAggregator eventAggregator;
    private readonly GameInputHandler inputHandler;

    /// <summary>
    /// Keyed by die type name. Registering a name twice throws from Add, and AddDie throws for a
    /// name that was never registered.
    /// </summary>
    private readonly IDictionary<string, DieSpecification>
        dieSpecs = new Dictionary<string, DieSpecification>();

    /// <summary>
    /// Both are assigned in Initialize, so IsDiceRolling, Save, Restore, Update and the input
    /// handlers all rely on Initialize having run first.
    /// </summary>
    private DiceRollerStateComponent _diceRollerStateComponent;
    private DiceRollRecordingComponent _diceRollRecordingComponent;
    /// <summary>
    /// Holds the entity picked on mouse-down. A release only selects a die when it picks this same
    /// entity, so the press and the release must both land on one die.
    /// </summary>
    private Galmeren.EntityComponentSystem.Entity mouseLeftButtonDownEntity;

    public DiceRollSystem(IEventAggregator eventAggregator, DiceRollerEntityManager entityManager)
        : base(entityManager)
    {
        this.eventAggregator = eventAggregator;

        // The handlers are attached here, and they fire only from inside HandleInput.
        inputHandler = new GameInputHandler();
        inputHandler.NewTouchEvent += InputHandler_NewTouchEvent;
        inputHandler.TapEvent += InputHandler_TapEvent;
        inputHandler.MouseLeftButtonDownEvent += InputHandler_MouseLeftButtonDownEvent;
        inputHandler.MouseLeftButtonUpEvent += InputHandler_MouseLeftButtonUpEvent;
    }

    /// <summary>
    /// True while a roll has been requested but Update has not yet started it (a flag is still
    /// set), or while the state is anything other than ReadyToRoll.
    /// </summary>
    public bool IsDiceRolling => _diceRollerStateComponent.RollDiceFlag ||
                                 _diceRollerStateComponent.RollGhostDiceFlag ||
                                 _diceRollerStateComponent.State != DiceRollerState.ReadyToRoll;

    public void RegisterDieType(DieSpec dieSpec, ContentManager content)
    {
        var physicsModel = content.Load<Model>(dieSpec.PhysicsModelPath);
        var renderModel = content.Load<Model>(dieSpec.RenderModelPath);
        var texture = content.Load<Texture2D>(dieSpec.TexturePath);

        dieSpecs.Add(dieSpec.Name,
            new DieSpecification(dieSpec.Name, physicsModel, renderModel, texture, dieSpec.ScoringFace,
                dieSpec.FaceValues, dieSpec.RotateYAngleForDiceTray));
    }

    public Galmeren.EntityComponentSystem.Entity AddDie(string name, string id = null)
    {
        // Restore passes a saved Id here. New dice can pass null.
        var newDieEntity = EntityFactories.DieFactory.CreateDie(dieSpecs[name], EntityManager, id);
        eventAggregator.GetEvent<DieAddedEvent>().Publish(newDieEntity);
        return newDieEntity;
    }

    public void RemoveDie(Galmeren.EntityComponentSystem.Entity entity)
    {
        // The removal event is published before the entity is removed, so subscribers can still
        // read its components.
        eventAggregator.GetEvent<DieRemovedEvent>().Publish(entity);
        EntityManager.RemoveEntity(entity);
    }

    public DiceRollerSavedState Save()
    {
        var result = new DiceRollerSavedState();

        var savedDieStates = new List<DieSavedState>();

        // Only entities with a DieComponent are saved. Each one must also have Physics, Mesh and
        // SceneId components, or the reads below get nothing to copy from.
        var dieEntities = EntityManager.GetAllEntitiesPossessingComponentOfType<DieComponent>();
        foreach (var dieEntity in dieEntities)
        {
            var dieComponent = EntityManager.GetComponentForEntity<DieComponent>(dieEntity);
            var physicsComponent = EntityManager.GetComponentForEntity<PhysicsComponent>(dieEntity);
            var meshComponent = EntityManager.GetComponentForEntity<MeshComponent>(dieEntity);
            var sceneIdComponent = EntityManager.GetComponentForEntity<SceneIdComponent>(dieEntity);

            var dieSavedState = new DieSavedState();
            dieSavedState.Id = dieComponent.Id;
            dieSavedState.DieTypeName = dieComponent.DiceTypeName;
            dieSavedState.Position = physicsComponent.RigidBody.Position;
            dieSavedState.AngularVelocity = physicsComponent.RigidBody.AngularVelocity;
            dieSavedState.LinearVelocity = physicsComponent.RigidBody.LinearVelocity;
            dieSavedState.Orientation = physicsComponent.RigidBody.Orientation;
            dieSavedState.IsActive = physicsComponent.RigidBody.ActivityInformation.IsActive;
            dieSavedState.Mass = physicsComponent.DynamicMass;
            dieSavedState.SceneId = sceneIdComponent.SceneIdentifier;
            dieSavedState.IsVisible = meshComponent.IsVisible;
            dieSavedState.DrawShadow = meshComponent.DrawShadow;

            savedDieStates.Add(dieSavedState);
        }

        result.DieSavedStates = savedDieStates;
        // Only RollDiceFlag and State are kept from the roller. The ghost flag, first-roll flag
        // and mode are not saved.
        result.RollDiceFlag = _diceRollerStateComponent.RollDiceFlag;
        result.State = _diceRollerStateComponent.State;

        return result;
    }

    public void Restore(DiceRollerSavedState savedState)
    {
        // Every current die is removed, publishing DieRemovedEvent for each, before the saved dice
        // are recreated.
        foreach (var dieEntity in EntityManager.GetAllEntitiesPossessingComponentOfType<DieComponent>())
        {
            RemoveDie(dieEntity);
        }

        foreach (var dieSavedState in savedState.DieSavedStates)
        {
            // DieAddedEvent is published inside AddDie, so at that point the die's motion, scene
            // and visibility are still the factory's, not the saved ones applied below.
            var dieEntity = AddDie(dieSavedState.DieTypeName, dieSavedState.Id);

            var dieComponent = EntityManager.GetComponentForEntity<DieComponent>(dieEntity);
            var physicsComponent = EntityManager.GetComponentForEntity<PhysicsComponent>(dieEntity);
            var meshComponent = EntityManager.GetComponentForEntity<MeshComponent>(dieEntity);
            var sceneIdComponent = EntityManager.GetComponentForEntity<SceneIdComponent>(dieEntity);

            var initialMotionState = new MotionState();
            initialMotionState.Orientation = dieSavedState.Orientation;
            initialMotionState.AngularVelocity = dieSavedState.AngularVelocity;
            initialMotionState.LinearVelocity = dieSavedState.LinearVelocity;
            initialMotionState.Position = dieSavedState.Position;
            physicsComponent.RigidBody.MotionState = initialMotionState;

            var physicsInitialisationComponent = new PhysicsInitialisationComponent();
            physicsInitialisationComponent.IsPhysicsObjectActive = dieSavedState.IsActive;
            
            sceneIdComponent.SceneIdentifier = dieSavedState.SceneId;
            meshComponent.IsVisible = dieSavedState.IsVisible;
            meshComponent.DrawShadow = dieSavedState.DrawShadow;
        }

        // The roller state is restored only after all dice exist. A saved pending realtime roll
        // then starts on the next Update.
        _diceRollerStateComponent.RollDiceFlag = savedState.RollDiceFlag;
        _diceRollerStateComponent.State = savedState.State;
    }

    public void HandleInput(InputState input)
    {
        inputHandler.HandleInput(input);
    }

    /// <summary>
    /// Requires exactly one entity with a DiceRollerStateComponent and exactly one
    /// DiceRollRecordingComponent. Single throws when there are none or several.
    /// </summary>
    public override void Initialize()
    {
        var diceRollerEntity =
            EntityManager.GetAllEntitiesPossessingComponentOfType<DiceRollerStateComponent>().Single();
        _diceRollerStateComponent = EntityManager.GetComponentForEntity<DiceRollerStateComponent>(diceRollerEntity);

        _diceRollRecordingComponent =
            EntityManager.GetAllComponentsOfType<DiceRollRecordingComponent>().Single();
    }

    public override void Update(GameTime gameTime)
    {
        // Only ReadyToRoll and Rolling do anything here. Any other state leaves the roller
        // untouched.
        switch (_diceRollerStateComponent.State)
        {
            case DiceRollerState.ReadyToRoll:
                DoReadyToRollState();
                break;

            case DiceRollerState.Rolling:
                // FixOutcome sets this flag. Clearing it right after publishing makes the event go
                // out once per fixed outcome instead of on every Rolling frame.
                if (_diceRollerStateComponent.RollOutcomeIsSet)
                {
                    eventAggregator.GetEvent<RollOutcomeSetEvent>().Publish(0);
                    _diceRollerStateComponent.RollOutcomeIsSet = false;
                }

                WaitForRollingStopped();
                break;
        }
    }

    /// <summary>
    /// Only requests a roll and returns false outside ReadyToRoll. Update starts the roll on its
    /// next ReadyToRoll pass.
    /// </summary>
    public bool RollDice()
    {
        var rollStarted = false;
        if (_diceRollerStateComponent.State == DiceRollerState.ReadyToRoll)
        {
            _diceRollerStateComponent.RollDiceFlag = true;
            _diceRollerStateComponent.Mode = DiceRollerMode.Realtime;
            rollStarted = true;
        }

        return rollStarted;
    }

    public bool RollGhostDice(List<string> outcomes, bool isFirstRoll)
    {
        var diceToRoll = EntityManager.GetAllEntitiesPossessingComponentOfType<DieComponent>()
            .Where(x => !EntityManager.IsEntityInAnyDiceTray(x)).ToList();

        // Start the roll
        var rollStarted = false;
        // Outside ReadyToRoll nothing changes and the outcomes are not applied.
        if (_diceRollerStateComponent.State == DiceRollerState.ReadyToRoll)
        {
            _diceRollerStateComponent.RollGhostDiceFlag = true;
            _diceRollerStateComponent.IsFirstRollFlag = isFirstRoll;
            _diceRollerStateComponent.Mode = DiceRollerMode.RecordAndReplay;

            // Dice not in a dice tray will be rolled
            rollStarted = true;

            // Fix the outcome
            _diceRollerStateComponent.RollOutcomeIsSet = false;
            // FixOutcome sets RollOutcomeIsSet back to true. The Rolling state then publishes
            // RollOutcomeSetEvent once.
            FixOutcome(outcomes);
        }

        return rollStarted;
    }

    /// <summary>
    /// Pairs outcomes with the dice outside any tray by index, in enumeration order. With 5 dice
    /// and 3 outcomes, the first three dice get one each and the other two keep whatever Outcome
    /// they already had. RollOutcomeIsSet becomes true even when either list is empty.
    /// </summary>
    public void FixOutcome(List<string> outcomes)
    {
        var diceToRoll = EntityManager.GetAllEntitiesPossessingComponentOfType<DieComponent>()
            .Where(x => !EntityManager.IsEntityInAnyDiceTray(x)).ToList();

        for (var i = 0; i < Math.Min(diceToRoll.Count, outcomes.Count); i++)
        {
            EntityManager.GetComponentForEntity<FixOutcomeComponent>(diceToRoll[i]).Outcome = outcomes[i];
        }

        _diceRollerStateComponent.RollOutcomeIsSet = true;
    }

    /// <summary>
    /// The realtime flag is checked first. If both flags are set, the ghost flag is left set and
    /// the ghost roll starts on a later ReadyToRoll pass.
    /// </summary>
    private void DoReadyToRollState()
    {
        if (_diceRollerStateComponent.RollDiceFlag)
        {
            _diceRollerStateComponent.RollDiceFlag = false;

            // Dice in a dice tray are excluded, and the list is fixed at the moment the roll
            // starts.
            var diceEntities = EntityManager.GetAllEntitiesPossessingComponentOfType<DieComponent>()
                .Where(x => !EntityManager.IsEntityInAnyDiceTray(x)).ToList();

            eventAggregator.GetEvent<RollDiceEvent>().Publish(diceEntities);
            _diceRollerStateComponent.State = DiceRollerState.Rolling;
        }
        else if (_diceRollerStateComponent.RollGhostDiceFlag)
        {
            _diceRollerStateComponent.RollGhostDiceFlag = false;

            var diceEntities = EntityManager.GetAllEntitiesPossessingComponentOfType<DieComponent>()
                .Where(x => !EntityManager.IsEntityInAnyDiceTray(x)).ToList();

            var eventArgs = new RollGhostDiceEventArgs
            {
                DieEntities = diceEntities,
                IsFirstRoll = _diceRollerStateComponent.IsFirstRollFlag
            };

            eventAggregator.GetEvent<RollGhostDiceEvent>().Publish(eventArgs);
            _diceRollerStateComponent.State = DiceRollerState.Rolling;
        }
    }

    /// <summary>
    /// A roll ends when the recording component is on its last frame, not when the physics bodies
    /// come to rest.
    /// </summary>
    private void WaitForRollingStopped()
    {
        if (_diceRollRecordingComponent.IsOnLastFrame)
        {
            _diceRollerStateComponent.State = DiceRollerState.ReadyToRoll;
        }
    }

    /// <summary>
    /// Uses the camera whose scene is DiceArea; First throws if there is none. The screen position
    /// is converted to virtual resolution before building the ray, and the result is the hit entity
    /// or null.
    /// </summary>
    private Galmeren.EntityComponentSystem.Entity TryRayTest(Vector2 screenCoord)
    {
        var diceRollerCameraEntity =
            EntityManager.GetAllEntitiesPossessingComponentOfType<CameraComponent>().First(x =>
                EntityManager.GetComponentForEntity<SceneIdComponent>(x).SceneIdentifier ==
                SceneIdentifier.DiceArea);
        var diceRollerCameraComponent = EntityManager.GetComponentForEntity<CameraComponent>(diceRollerCameraEntity);

        var virtualCoord = screenCoord.ToVirtual();
        var rayOrigin = diceRollerCameraComponent.GetRayOrigin(virtualCoord.X, virtualCoord.Y);
        var rayDirection = diceRollerCameraComponent.GetRayDirection(virtualCoord.X, virtualCoord.Y);

        var physicsEntity = EntityManager.GetAllEntitiesPossessingComponentOfType<PhysicsWorldComponent>().Single();

        return EntityManager.GetComponentForEntity<PhysicsWorldComponent>(physicsEntity).RayCast(rayOrigin,
            rayDirection, IsDie);
    }

    /// <summary>
    /// Accepts any hit whose tag is an Entity, so any entity-tagged physics body can be picked this
    /// way, not only a die.
    /// </summary>
    private bool IsDie(object tag)
    {
        return tag is Galmeren.EntityComponentSystem.Entity;
    }

    #region Input event handlers

    /// <summary>
    /// Completes a click. It selects only in ReadyToRoll, and only when the release picks the same
    /// entity as the preceding press.
    /// </summary>
    private void InputHandler_MouseLeftButtonUpEvent(object sender, GestureEventArgs e)
    {
        if (_diceRollerStateComponent.State == DiceRollerState.ReadyToRoll)
        {
            var pickedEntity = TryRayTest(e.Gesture.Position);
            if (pickedEntity != null && pickedEntity.Equals(mouseLeftButtonDownEntity))
            {
                mouseLeftButtonDownEntity = null;
                e.IsHandled = true;
                e.IsAllInputHandled = true;
                eventAggregator.GetEvent<DieSelectedEvent>().Publish(pickedEntity);
            }
        }
    }

    private void InputHandler_MouseLeftButtonDownEvent(object sender, GestureEventArgs e)
    {
        // Cleared on every press, so a press that misses or comes while dice are rolling cannot
        // pair with a later release.
        mouseLeftButtonDownEntity = null;

        if (_diceRollerStateComponent.State == DiceRollerState.ReadyToRoll)
        {
            var pickedEntity = TryRayTest(e.Gesture.Position);
            if (pickedEntity != null)
            {
                mouseLeftButtonDownEntity = pickedEntity;
                e.IsHandled = true;
                e.IsAllInputHandled = true;
            }
        }
    }

    /// <summary>
    /// A tap selects the picked entity straight away, with no press-and-release pairing.
    /// </summary>
    private void InputHandler_TapEvent(object sender, GestureEventArgs e)
    {
        if (_diceRollerStateComponent.State == DiceRollerState.ReadyToRoll)
        {
            var pickedEntity = TryRayTest(e.Gesture.Position);
            if (pickedEntity != null)
            {
                e.IsHandled = true;
                e.IsAllInputHandled = true;
                eventAggregator.GetEvent<DieSelectedEvent>().Publish(pickedEntity);
            }
        }
    }

    /// <summary>
    /// Claims all input for a touch that lands on a pickable entity, in any roller state. It does
    /// not mark the event handled or select anything.
    /// </summary>
    private void InputHandler_NewTouchEvent(object sender, TouchEventArgs e)
    {
        if (TryRayTest(e.Touch.Position) is not null)
        {
            e.IsAllInputHandled = true;
        }
    }

    #endregion
}

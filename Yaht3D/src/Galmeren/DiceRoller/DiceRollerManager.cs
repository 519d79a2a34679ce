/*
 * Wraps an entity-component dice simulation behind one facade. Initialize builds eleven systems
 * (camera, containing box, physics, tray, roll, results, replay, fixer, transform, render, sound)
 * over one shared entity manager, then registers die types and loads sounds. After that the host
 * game calls HandleInput, Update, PrepareDraw and Draw each frame. The systems share state through
 * the event aggregator and the common entities. The manager forwards die-selection events from the
 * aggregator to its own .NET events, attaching the matching roll result. Most other public members
 * delegate to the roll or tray system, so they need Initialize to have run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galmeren.DiceRoller.Components;
using Galmeren.DiceRoller.DataModels;
using Galmeren.DiceRoller.DataModels.SaveState;
using Galmeren.DiceRoller.EntityFactories;
using Galmeren.DiceRoller.Events;
using Galmeren.DiceRoller.Extensions;
using Galmeren.DiceRoller.Initialisation;
using Galmeren.DiceRoller.Systems;
using Galmeren.EntityComponentSystem;
using Prism.Events;
using Yaht3D.SharedGame.Framework;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Galmeren.DiceRoller;

public class DiceRollerManager
{
    private readonly IEventAggregator eventAggregator;

    /// <summary>
    /// Update and Initialize walk this list in order; CreateSystems fills it once.
    /// </summary>
    private readonly List<ESystem> systems = new List<ESystem>();
    private DieRenderSystem dieRenderSystem;
    private PhysicsSystem physicsSystem;
    private DiceTraySystem diceTraySystem;
    private DiceRollSystem diceRollSystem;
    private RollResultSystem rollResultSystem;
    private SoundSystem soundSystem;
    private DiceRollReplaySystem diceRollReplaySystem;
    private DiceRollResultFixerSystem diceRollResultFixerSystem;
    private DieTransformSystem dieTransformSystem;
    private ContainingBoxSystem containingBoxSystem;
    /// <summary>
    /// A single entity and component store is passed to every system and factory, so they all see
    /// the same dice, trays, cameras, containing box and state entity.
    /// </summary>
    private readonly DiceRollerEntityManager entityManager = new DiceRollerEntityManager();

    public DiceRollerManager(IEventAggregator eventAggregator)
    {
        this.eventAggregator = eventAggregator;
        // The subscriptions are made before any system exists, but both handlers read DieResults,
        // which needs the result system that Initialize creates.
        this.eventAggregator.GetEvent<DieSelectedEvent>().Subscribe(OnDieSelected);
        this.eventAggregator.GetEvent<DieInTraySelectedEvent>().Subscribe(OnDieInTraySelected);
    }

    /// <summary>
    /// Each event starts with an empty handler, so Invoke can be called without a null check even
    /// when nobody has subscribed.
    /// </summary>
    public event EventHandler<DieResult> DieSelected = (_,_) => { };
    public event EventHandler<DieInTray> DieInTraySelected = (_, _) => { };

    /// <summary>
    /// This and the other forwarding members dereference a system field, so they throw
    /// NullReferenceException until Initialize has created the systems.
    /// </summary>
    public List<DieResult> DieResults => rollResultSystem.Results;
    public bool IsDiceRolling => diceRollSystem.IsDiceRolling;

    public bool IsSoundEffectsOn
    {
        get => soundSystem.IsSoundEffectsOn;
        set => soundSystem.IsSoundEffectsOn = value;
    }

    public bool IsFastDiceRollsOn
    {
        get => physicsSystem.IsFastDiceRollsOn;
        set => physicsSystem.IsFastDiceRollsOn = value;
    }

    public DiceSystemSavedState Save()
    {
        // Only roll and tray state is captured; the other systems and the camera, box and tray
        // entities come from the specs given to Initialize.
        return new DiceSystemSavedState
        {
            DiceRollerSavedState = diceRollSystem.Save(),
            DiceTraySavedStates = diceTraySystem.Save()
        };
    }

    public void SetContainingBoxInVirtualCoords(Rectangle rect)
    {
        // First throws InvalidOperationException when no camera entity is tagged with the DiceArea
        // scene.
        var mainCamera = entityManager.GetAllEntitiesPossessingComponentOfType<CameraComponent>()
            .First(x => entityManager.GetComponentForEntity<SceneIdComponent>(x).SceneIdentifier == Galmeren.DiceRoller.DataModels.SceneIdentifier.DiceArea);
        var cameraComponent = entityManager.GetComponentForEntity<CameraComponent>(mainCamera);

        // Single requires exactly one containing-box entity, which ContainingBoxFactory creates in
        // CreateSystems; zero or several throw.
        var containingBoxEntity = entityManager.GetAllEntitiesPossessingComponentOfType<ContainingBoxComponent>().Single();
        var containingBoxComponent = entityManager.GetComponentForEntity<ContainingBoxComponent>(containingBoxEntity);
        containingBoxComponent.ScreenSpaceInVirtualCoordinates = rect;
    }

    public void Restore(DiceSystemSavedState state)
    {
        diceRollSystem.Restore(state.DiceRollerSavedState);
        diceTraySystem.Restore(state.DiceTraySavedStates);
    }

    public void SetMainDiceAlpha(float drawingAlpha)
    {
        // FirstOrDefault, unlike the lookup in SetContainingBoxInVirtualCoords, does not throw
        // when no DiceArea camera exists.
        var mainCamera = entityManager.GetAllEntitiesPossessingComponentOfType<CameraComponent>()
            .FirstOrDefault(x => entityManager.GetComponentForEntity<SceneIdComponent>(x).SceneIdentifier == Galmeren.DiceRoller.DataModels.SceneIdentifier.DiceArea);
        
        var cameraComponent = entityManager.GetComponentForEntity<CameraComponent>(mainCamera);

        // Alpha is written only when a camera component came back.
        if (cameraComponent != null)
        {
            cameraComponent.Alpha = drawingAlpha;
        }
    }

    public void UpdateViewportDrawingPosition(Vector2 position)
    {
        // The same offset goes to every camera component in the entity manager, whatever its
        // scene.
        var cameraComponents = entityManager.GetAllComponentsOfType<CameraComponent>();

        foreach (var cameraComponent in cameraComponents)
        {
            cameraComponent.ViewportPositionOffset = position;
        }
    }

    public void RegisterDieType(DieSpec dieSpec, ContentManager content)
    {
        // InitializeSystems also calls this for each DieSpec; calling it before Initialize throws
        // because the roll system does not exist yet.
        diceRollSystem.RegisterDieType(dieSpec, content);
    }

    public Entity AddDie(string name, string id = null) => diceRollSystem.AddDie(name, id);
    public void RemoveDie(Entity entity) => diceRollSystem.RemoveDie(entity);

    public bool RollDice() => diceRollSystem.RollDice();
    public bool RollDiceFixedOutcome(List<string> fixedResults, bool animate = false) => diceRollSystem.RollGhostDice(fixedResults, animate);
    public void SetOutcome(List<string> fixedResults) => diceRollSystem.FixOutcome(fixedResults);

    public void FixOutcome(List<string> fixedResults)
    {
        // Only dice outside every tray are eligible, taken in the order the entity manager returns
        // them.
        var dice = entityManager
            .GetAllEntitiesPossessingComponentOfType<DieComponent>()
            .Where(x => !entityManager.IsEntityInAnyDiceTray(x))
            .ToList();

        // Results pair with dice by index and stop at the shorter list. With 5 free dice and 3
        // results, the first three dice get outcomes and the other two keep theirs; with 2 dice
        // and 3 results, the third result is ignored.
        for (var i = 0; i < Math.Min(dice.Count, fixedResults.Count); i++)
        {
            // Overwrites any outcome already stored on that die's FixOutcomeComponent.
            entityManager.GetComponentForEntity<FixOutcomeComponent>(dice[i]).Outcome = fixedResults[i];
        }
    }

    public void SendItemToTray(string trayId, Entity entity) => diceTraySystem.Add(trayId, entity);
    public void RemoveAllFromTray() => diceTraySystem.RemoveAll();
    public void RemoveItemFromTray(Entity entity) => diceTraySystem.Remove(entity);

    public void SetDiceTrayViewport(string trayId, Viewport viewport) => diceTraySystem.SetDiceTrayViewport(trayId, viewport);

    /// <summary>
    /// The order matters: CreateSystems builds the roll and sound systems that die-type
    /// registration and sound loading then call into.
    /// </summary>
    public void Initialize(DiceRollerSpec diceRollerSpec, List<DieSpec> dieSpecs, SoundSpec soundSpec, GraphicsDevice graphicsDevice, ContentManager content)
    {
        CreateSystems(diceRollerSpec, graphicsDevice, content);
        InitializeSystems(dieSpecs, content);
        RegisterSoundEffects(soundSpec, content);
    }

    public void HandleInput(InputState input)
    {
        // The null checks let input arrive before Initialize without throwing; only the tray and
        // roll systems take input, tray first.
        if (diceTraySystem is not null)
        {
            diceTraySystem.HandleInput(input);
        }

        if (diceRollSystem is not null)
        {
            diceRollSystem.HandleInput(input);
        }
    }

    public void Update(GameTime gameTime)
    {
        // Each frame camera, containing box and physics update before the tray, roll and result
        // logic, with transform, render and sound last; the render system updates here as well as
        // drawing below.
        foreach (var system in systems)
        {
            system.Update(gameTime);
        }
    }

    public void PrepareDraw(GraphicsDevice graphicsDevice, SpriteBatch spriteBatch)
    {
        // The preparation pass and the draw pass are both skipped until Initialize has created the
        // render system.
        if (dieRenderSystem is not null)
        {
            dieRenderSystem.PrepareDraw(graphicsDevice, spriteBatch);
        }
    }

    public void Draw(GraphicsDevice graphicsDevice, SpriteBatch spriteBatch)
    {
        if (dieRenderSystem is not null)
        {
            dieRenderSystem.Draw(graphicsDevice, spriteBatch);
        }
    }

    private void InitializeSystems(List<DieSpec> dieSpecs, ContentManager content)
    {
        // Die types are registered before any system's Initialize runs, so every system sees all
        // die types when it initialises.
        foreach (var dieSpec in dieSpecs)
            RegisterDieType(dieSpec, content);

        foreach (var system in systems)
        {
            system.Initialize();
        }
    }

    private void CreateSystems(DiceRollerSpec diceRollerSpec, GraphicsDevice graphicsDevice, ContentManager content)
    {
        // The render system receives this plane as its ground plane, with normal Vector3.Down and
        // distance 0.02.
        var groundPlane = new Plane(Vector3.Down, 0.02f);
        dieRenderSystem = new DieRenderSystem(graphicsDevice, groundPlane, entityManager);
        // The camera system lives only in the systems list, because no member here calls it
        // directly.
        var cameraSystem = new CameraSystem(entityManager);
        physicsSystem = new PhysicsSystem(eventAggregator, entityManager);
        containingBoxSystem = new ContainingBoxSystem(eventAggregator, entityManager);
        diceTraySystem = new DiceTraySystem(eventAggregator, entityManager);
        diceRollSystem = new DiceRollSystem(eventAggregator, entityManager);
        rollResultSystem = new RollResultSystem(eventAggregator, entityManager);
        soundSystem = new SoundSystem(eventAggregator, entityManager);
        diceRollReplaySystem = new DiceRollReplaySystem(eventAggregator, entityManager);
        diceRollResultFixerSystem = new DiceRollResultFixerSystem(eventAggregator, entityManager);
        dieTransformSystem = new DieTransformSystem(entityManager);

        systems.AddRange(new ESystem[]
        {
            cameraSystem,
            containingBoxSystem,
            physicsSystem,
            diceTraySystem,
            diceRollSystem,
            rollResultSystem,
            diceRollReplaySystem,
            diceRollResultFixerSystem,
            dieTransformSystem,
            dieRenderSystem,
            soundSystem,
        });
        // Tray, camera and containing-box entities are created after the systems exist but before
        // InitializeSystems runs, so each system can find them when it initialises.
        DiceTrayFactory.CreateDiceTray(diceRollerSpec.DiceTraySpecs, entityManager);
        CameraFactory.Create(diceRollerSpec.Camera, graphicsDevice, entityManager);
        ContainingBoxFactory.Create(diceRollerSpec.ContainingBox, entityManager);

        // One entity holds the roller's shared state. It starts ReadyToRoll with no roll
        // requested.
        var entity = entityManager.CreateEntity();
        var diceRollerStateComponent = new DiceRollerStateComponent
        {
            State = DiceRollerState.ReadyToRoll,
            RollDiceFlag = false
        };

        entityManager.AddComponentToEntity(diceRollerStateComponent, entity);
    }

    private void OnDieInTraySelected(DieInTraySelectedEventArgs args)
    {
        var dieInTray = new DieInTray
        {
            TrayId = args.TrayId,
            DieResult = DieResults.Single(x => x.Entity.Equals(args.Entity))
        };

        DieInTraySelected.Invoke(this, dieInTray);
    }


    private void OnDieSelected(Entity dieEntity)
    {
        // This uses the same one-match lookup as OnDieInTraySelected, but no tray id is involved.
        var dieResult = DieResults.Single(x => x.Entity.Equals(dieEntity));
        DieSelected.Invoke(this, dieResult);
    }

    private void RegisterSoundEffects(SoundSpec soundSpec, ContentManager content)
    {
        // All three sounds are loaded through the given ContentManager, then handed to the sound
        // system in one call.
        var diceCollision = content.Load<SoundEffect>(soundSpec.DiceCollisionSoundEffectPath);
        var floorCollision = content.Load<SoundEffect>(soundSpec.FloorCollisionSoundEffectPath);
        var diceTrayTransition = content.Load<SoundEffect>(soundSpec.DiceTrayTransitionSoundEffectPath);

        soundSystem.RegisterSoundEffects(diceCollision, floorCollision, diceTrayTransition);
    }
}

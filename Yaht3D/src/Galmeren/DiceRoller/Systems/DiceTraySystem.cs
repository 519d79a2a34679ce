/*
 * Moves dice between the dice area scene and trays of slots, and hit-tests those slots for input.
 * Add picks a tray's first free slot, copies the die's mesh and transform onto the slot entity,
 * hides the die from the world and queues SendToTray. Remove queues RemoveFromTray. Each Update
 * turns a queued action into a timed transition and advances each slot's transition state. From
 * that state it blends the slot's world transform between the die's old pose and the slot pose,
 * and switches the slot's scene between the dice area and the tray. SetDiceTrayViewport must run
 * before hit testing, because it builds the rectangles that touch and mouse input are tested
 * against. Save and Restore carry slot state by slot order, and refer to dice by their
 * DieComponent Id.
 */
namespace Galmeren.DiceRoller.Systems;

using System;
using System.Collections.Generic;
using System.Linq;
using DataModels;
using DataModels.SaveState;
using Events;
using Extensions;
using InputHandlers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Prism.Events;
using Yaht3D.SharedGame.Framework;
using Yaht3D.SharedGame.ResolutionIndependence;

using Galmeren.DiceRoller.Components;
using Galmeren.EntityComponentSystem;

/// <summary>
/// Provides functionality to manage the state of dice trays.
/// </summary>
/// <inheritdoc cref="DiceRollerESystem" />
public class DiceTraySystem : DiceRollerESystem {
    #region Public Delegates

    /// <summary>
    /// Signature of ItemFinishedTransitioningToTable. The sender is the slot entity and the args
    /// carry the die that left the slot.
    /// </summary>
    public delegate void ItemOnTableEventHandler(object sender, ItemOnTableEventArgs e);

    #endregion

    #region Data members

    /// <summary>
    /// World units per slot along the tray axis. CreateCamera sizes its orthographic view to one
    /// unit per slot, so the slots fill the tray camera exactly.
    /// </summary>
    private const float SlotHeightInWorldCoords = 1.0f;

    /// <summary>
    /// Duration passed to UpdateTransition for both the move into a tray and the move back out.
    /// </summary>
    private static readonly TimeSpan DiceTrayTransitionTime = TimeSpan.FromMilliseconds(200);

    /// <summary>
    /// Used to publish RemoveItemFromSpaceEvent, AddItemToSpaceEvent, DiceTrayTransitionEvent and
    /// DieInTraySelectedEvent.
    /// </summary>
    private readonly IEventAggregator eventAggregator;

    /// <summary>
    /// Owned by this system and fed only through HandleInput. Mouse and touch events lead to the
    /// same two handlers, so both inputs behave alike.
    /// </summary>
    private readonly GameInputHandler inputHandler;

    #endregion

    #region Constructor

    /// <summary>
    /// Creates a new instance of <see cref="DiceTraySystem" />.
    /// </summary>
    /// <inheritdoc cref="DiceRollerESystem(DiceRollerEntityManager)" />
    public DiceTraySystem(IEventAggregator eventAggregator, DiceRollerEntityManager entityManager) :
            base(entityManager) {
        // Stored for publishing events from Add, Remove, Restore, UpdateSlot and the input
        // handlers.
        this.eventAggregator = eventAggregator;

        // Touch-down and mouse-down start a selection. Touch drags and left-button drags continue
        // it.
        this.inputHandler = new GameInputHandler();
        this.inputHandler.NewTouchEvent += this.InputHandler_NewTouchEvent;
        this.inputHandler.FreeDragEvent += this.InputHandler_FreeDragEvent;
        this.inputHandler.MouseLeftButtonDownEvent += this.InputHandler_MouseLeftButtonDownEvent;
        this.inputHandler.MouseLeftButtonFreeDragEvent += this.InputHandler_MouseLeftButtonFreeDragEvent;
    }

    #endregion

    #region Properties

    /// <summary>
    /// Starts with an empty handler, so UpdateSlot can raise it without a null check. It is raised
    /// once per die, on the frame its return from a slot finishes.
    /// </summary>
    public event ItemOnTableEventHandler ItemFinishedTransitioningToTable = (a, b) => { };

    #endregion

    #region Public methods

    /// <summary>
    /// Builds one DiceTraySavedState per tray, with one slot record per entry in Slots, in array
    /// order. Restore matches records back to slots by that same index.
    /// </summary>
    public List<DiceTraySavedState> Save() {
        List<DiceTraySavedState> savedState = new List<DiceTraySavedState>();

        var diceTrayEntities = this.EntityManager.GetAllEntitiesPossessingComponentOfType<DiceTrayComponent>();
        foreach (var diceTrayEntity in diceTrayEntities) {
            var diceTrayComponent = this.EntityManager.GetComponentForEntity<DiceTrayComponent>(diceTrayEntity);
            // Trays are identified by DiceTrayComponent.Id, which Restore uses to find the tray
            // again.
            var diceTraySavedState = new DiceTraySavedState {
                Id = diceTrayComponent.Id
            };

            foreach (var slot in diceTrayComponent.Slots) {
                var slotSavedState = new DiceTraySlotSavedState();
                var slotComponent = this.EntityManager.GetComponentForEntity<DiceTraySlotComponent>(slot);
                var sceneIdComponent = this.EntityManager.GetComponentForEntity<SceneIdComponent>(slot);
                var transformComponent = this.EntityManager.GetComponentForEntity<TransformComponent>(slot);

                // Dice are saved by DieComponent.Id rather than by entity reference. Slots without
                // a die leave UserData and OldUserData at their default.
                if (slotComponent.UserData is Entity userDataEntity) {
                    var dieComponent = this.EntityManager.GetComponentForEntity<DieComponent>(userDataEntity);
                    slotSavedState.UserData = dieComponent.Id;
                }

                if (slotComponent.OldUserData is Entity oldUserDataEntity) {
                    var dieComponent = this.EntityManager.GetComponentForEntity<DieComponent>(oldUserDataEntity);
                    slotSavedState.OldUserData = dieComponent.Id;
                }

                // Transition state, tracker and pending action are saved too, so a die caught
                // mid-transition resumes from the same point after Restore.
                slotSavedState.DiceTrayTransitionState = slotComponent.DiceTrayTransitionState;
                slotSavedState.IsHeld = slotComponent.IsHeld;
                slotSavedState.NextAction = slotComponent.NextAction;
                slotSavedState.SlotIndex = slotComponent.SlotIndex;
                slotSavedState.SourceOrientation = slotComponent.SourceOrientation;
                slotSavedState.SourcePosition = slotComponent.SourcePosition;
                slotSavedState.TargetOrientation = slotComponent.TargetOrientation;
                slotSavedState.TargetPosition = slotComponent.TargetPosition;
                slotSavedState.TransitionTracker = slotComponent.TransitionTracker;

                slotSavedState.SceneId = sceneIdComponent.SceneIdentifier;

                // The slot's current transform is saved along with the source and target poses, so
                // the slot can be drawn before the next Update recomputes it.
                slotSavedState.CurrentOrientation = transformComponent.Orientation;
                slotSavedState.CurrentPosition = transformComponent.Position;
                slotSavedState.CurrentScaleMatrix = transformComponent.ScaleMatrix;
                slotSavedState.CurrentWorldTransform = transformComponent.WorldTransform;

                diceTraySavedState.DiceTraySlotSavedStates.Add(slotSavedState);
            }

            savedState.Add(diceTraySavedState);
        }

        return savedState;
    }

    /// <summary>
    /// Clears every tray first, so any slot not listed in the saved state ends up empty. Trays
    /// whose Id no longer exists are skipped. A tray must have at least as many slots as its saved
    /// record lists, or Slots[i] throws.
    /// </summary>
    public void Restore(List<DiceTraySavedState> savedState) {
        this.ResetAllDiceTrays();

        foreach (var diceTraySavedState in savedState) {
            var diceTrayComponent = this.GetDiceTrayComponentForDiceTray(diceTraySavedState.Id);
            if (diceTrayComponent == null) {
                continue;
            }

            for (int i = 0; i < diceTraySavedState.DiceTraySlotSavedStates.Count; i++) {
                var slotEntity = diceTrayComponent.Slots[i];

                var slotComponent = this.EntityManager.GetComponentForEntity<DiceTraySlotComponent>(slotEntity);
                var sceneIdComponent = this.EntityManager.GetComponentForEntity<SceneIdComponent>(slotEntity);
                var meshComponent = this.EntityManager.GetComponentForEntity<MeshComponent>(slotEntity);
                var transformComponent = this.EntityManager.GetComponentForEntity<TransformComponent>(slotEntity);

                slotComponent.DiceTrayTransitionState = diceTraySavedState.DiceTraySlotSavedStates[i].DiceTrayTransitionState;
                slotComponent.NextAction = diceTraySavedState.DiceTraySlotSavedStates[i].NextAction;
                slotComponent.SourceOrientation = diceTraySavedState.DiceTraySlotSavedStates[i].SourceOrientation;
                slotComponent.SourcePosition = diceTraySavedState.DiceTraySlotSavedStates[i].SourcePosition;
                slotComponent.TargetOrientation = diceTraySavedState.DiceTraySlotSavedStates[i].TargetOrientation;
                slotComponent.TargetPosition = diceTraySavedState.DiceTraySlotSavedStates[i].TargetPosition;
                slotComponent.TransitionTracker = diceTraySavedState.DiceTraySlotSavedStates[i].TransitionTracker;

                sceneIdComponent.SceneIdentifier = diceTraySavedState.DiceTraySlotSavedStates[i].SceneId;

                transformComponent.Position = diceTraySavedState.DiceTraySlotSavedStates[i].CurrentPosition;
                transformComponent.Orientation = diceTraySavedState.DiceTraySlotSavedStates[i].CurrentOrientation;
                transformComponent.ScaleMatrix = diceTraySavedState.DiceTraySlotSavedStates[i].CurrentScaleMatrix;
                transformComponent.WorldTransform = diceTraySavedState.DiceTraySlotSavedStates[i].CurrentWorldTransform;

                // Single throws unless exactly one die has the saved Id. Saved state must
                // therefore refer only to dice that still exist, each with a unique Id.
                if (diceTraySavedState.DiceTraySlotSavedStates[i].UserData != null) {
                    Entity die = this.EntityManager.GetAllEntitiesPossessingComponentOfType<DieComponent>(component => {
                        return component.Id == diceTraySavedState.DiceTraySlotSavedStates[i].UserData;
                    }).Single();

                    slotComponent.UserData = die;
                }

                // OldUserData is set while a die is in a slot or returning from it. The slot again
                // stands in for that die, so the die's mesh is copied onto the slot and the die is
                // taken out of the world.
                if (diceTraySavedState.DiceTraySlotSavedStates[i].OldUserData != null) {
                    Entity die = this.EntityManager.GetAllEntitiesPossessingComponentOfType<DieComponent>(component => {
                        return component.Id == diceTraySavedState.DiceTraySlotSavedStates[i].OldUserData;
                    }).Single();

                    slotComponent.OldUserData = die;

                    // Make sure the old user data is ready to be displaced from the slot
                    var oldDieMeshComponent = this.EntityManager.GetComponentForEntity<MeshComponent>(die);
                    // The slot mesh is made visible here, even for InTray slots. While
                    // transitioning into the tray, UpdateSlot only hides the die itself when it
                    // runs a pending SendToTray.
                    meshComponent.IsVisible = true;
                    meshComponent.Model = oldDieMeshComponent.Model;
                    meshComponent.Texture = oldDieMeshComponent.Texture;
                    meshComponent.DrawShadow = false;

                    this.eventAggregator.GetEvent<RemoveItemFromSpaceEvent>().Publish(die);
                }

                slotComponent.IsHeld = diceTraySavedState.DiceTraySlotSavedStates[i].IsHeld;
            }
        }
    }

    /// <summary>
    /// Finds the tray's camera by looking for an entity whose SceneIdentifier equals the tray Id
    /// and that also has a CameraComponent. Nothing changes if there is none. UpdateSlot later
    /// gives slots in a tray that same scene id, so this camera draws them.
    /// </summary>
    internal void SetDiceTrayViewport(string trayId, Viewport viewport) {
        CameraComponent? diceTrayCamera = null;
        var cameraEntity = this.EntityManager.GetAllEntitiesPossessingComponentOfType<SceneIdComponent>(s => {
            return s.SceneIdentifier == trayId;
        }).FirstOrDefault(e => this.EntityManager.GetComponentForEntity<CameraComponent>(e) != null);

        if (cameraEntity != null) {
            diceTrayCamera = this.EntityManager.GetComponentForEntity<CameraComponent>(cameraEntity);

            var diceTrayEntity = this.EntityManager.GetAllEntitiesPossessingComponentOfType<DiceTrayComponent>(dt => {
                return dt.Id == trayId;
            }).SingleOrDefault();

            // If no tray has this Id, diceTrayEntity is null here.
            var diceTrayComponent = this.EntityManager.GetComponentForEntity<DiceTrayComponent>(diceTrayEntity);

            // Always builds a horizontal camera, sized to the tray's slot count and the given
            // viewport's aspect ratio.
            var tempCamera = CreateCamera(viewport, DiceTrayOrientation.Horizontal, diceTrayComponent.Slots.Length);

            diceTrayCamera.LookingAt = tempCamera.LookingAt;
            diceTrayCamera.Position = tempCamera.Position;
            diceTrayCamera.ProjectionMatrix = tempCamera.ProjectionMatrix;
            diceTrayCamera.Up = tempCamera.Up;
            diceTrayCamera.ViewMatrix = tempCamera.ViewMatrix;
            // Viewport is the scaled, on-screen rectangle. VirtualViewport keeps the unscaled one,
            // and the hit rectangles are built from that. HitTest scales touch points down to
            // match.
            diceTrayCamera.Viewport = new Viewport(
                ResolutionHelper.GetScaledValue(tempCamera.Viewport.X),
                ResolutionHelper.GetScaledValue(tempCamera.Viewport.Y),
                ResolutionHelper.GetScaledValue(tempCamera.Viewport.Width),
                ResolutionHelper.GetScaledValue(tempCamera.Viewport.Height));
            diceTrayCamera.VirtualViewport = tempCamera.Viewport;

            this.UpdateDiceTraySlotsForViewport(diceTrayCamera.VirtualViewport, diceTrayComponent.Slots);
        }
    }

    /// <summary>
    /// Update the locations of the dice tray slots after a viewport change.
    /// </summary>
    /// <param name="viewport">The new viewport.</param>
    /// <param name="slots">The slots to update.</param>
    private void UpdateDiceTraySlotsForViewport(Viewport viewport, Entity[] slots) {
        // Splits the viewport into equal-width columns, one per slot, each the full viewport
        // height. Example: a 500-wide viewport at X = 20 with 5 slots gives slotWidth 100, and
        // slot 2 covers X 220 to 320. Fractional widths are truncated to whole pixels.
        float slotWidth = viewport.Width / (float)slots.Length;
        for (int i = 0; i < slots.Length; i++) {
            var hitTestRect = new Rectangle(
                    viewport.X + (int)(i * slotWidth),
                    viewport.Y,
                    (int)slotWidth,
                    viewport.Height);

            var diceTraySlotComponent = this.EntityManager.GetComponentForEntity<DiceTraySlotComponent>(slots[i]);
            diceTraySlotComponent.HitTestRect = hitTestRect;
        }
    }

    /// <summary>
    /// Builds an orthographic camera above the tray at (0,4,0), looking down, with Up = Forward.
    /// World X becomes view X, and world Z becomes negative view Y.
    /// </summary>
    private static CameraComponent CreateCamera(Viewport diceTrayViewport, DiceTrayOrientation orientation,
            int numOfSlots) {
        float orthoWidth, orthoHeight;
        Matrix projectionMatrix;

        // Horizontal trays are numOfSlots units wide. The translation of minus half the width
        // centres the world range 0..numOfSlots, where GetWorldPositionOfSlot places the slots.
        // Example: 5 slots in a 500x100 viewport give a 5 by 1 view, and slot 0's centre at x =
        // 0.5 lands at -2.0, the middle of the leftmost fifth.
        if (orientation == DiceTrayOrientation.Horizontal) {
            orthoWidth = numOfSlots;
            orthoHeight = orthoWidth / diceTrayViewport.AspectRatio;

            projectionMatrix = Matrix.CreateTranslation(-orthoWidth / 2, 0, 0) *
                    Matrix.CreateOrthographic(orthoWidth, orthoHeight, 0, 10);
        }
        else {
            // Vertical trays place slots along +Z, which shows up as negative view Y. Shifting up
            // by half the height centres the range -numOfSlots..0 in the view.
            orthoHeight = numOfSlots;
            orthoWidth = diceTrayViewport.AspectRatio * numOfSlots;

            projectionMatrix = Matrix.CreateTranslation(0, orthoHeight / 2, 0) *
                    Matrix.CreateOrthographic(orthoWidth, orthoHeight, 0, 10);
        }

        return new CameraComponent {
            Position = new Vector3(0, 4, 0),
            LookingAt = Vector3.Zero,
            Up = Vector3.Forward,
            ProjectionMatrix = projectionMatrix,
            Viewport = diceTrayViewport
        };
    }

    /// <summary>
    /// Wipes the mesh, transform and die references of every slot in every tray.
    /// </summary>
    public void ResetAllDiceTrays() {
        foreach (var diceTray in this.EntityManager.GetAllComponentsOfType<DiceTrayComponent>()) {
            foreach (var slot in diceTray.Slots) {
                this.ClearSlotData(slot);
            }
        }
    }

    /// <summary>
    /// Forwards raw input to the internal GameInputHandler, which raises the gesture events wired
    /// in the constructor.
    /// </summary>
    public void HandleInput(InputState input) {
        this.inputHandler.HandleInput(input);
    }

    /// <summary>
    /// True when any slot of the named tray holds userData in UserData. A die that is returning
    /// from the tray has had UserData cleared, so it no longer counts. An unknown tray gives false.
    /// </summary>
    public bool IsInTray(string trayId, Entity userData) {
        bool isInTray = false;
        var diceTrayComponent = this.GetDiceTrayComponentForDiceTray(trayId);
        if (diceTrayComponent != null) {
            isInTray = diceTrayComponent.Slots.Select(x => this.EntityManager.GetComponentForEntity<DiceTraySlotComponent>(x)).Any(x => x.UserData != null && x.UserData.Equals(userData));
        }

        return isInTray;
    }

    /// <summary>
    /// Returns the slot index the die was placed in, or -1 in three cases: the die is already
    /// associated with a slot of any tray, the tray Id is unknown, or the tray is full. The move
    /// itself starts on the next Update, when the queued SendToTray is processed.
    /// </summary>
    public int Add(string trayId, Entity userData) {
        int slotIndex = -1;

        if (!this.EntityManager.IsEntityAssociatedWithAnyDiceTraySlot(userData)) {
            var diceTrayComponent = this.GetDiceTrayComponentForDiceTray(trayId);
            if (diceTrayComponent != null) {
                slotIndex = this.GetNextFreeSlot(diceTrayComponent);
                if (slotIndex != -1) {
                    this.SetSlotItem(diceTrayComponent, slotIndex, userData);

                    // We want the item removed from in-world space as soon as we start the transition into the slot
                    this.eventAggregator.GetEvent<RemoveItemFromSpaceEvent>().Publish(userData);

                    // Announces that the die has entered a tray transition. Remove publishes the
                    // same event when a die starts to leave.
                    this.eventAggregator.GetEvent<DiceTrayTransitionEvent>().Publish(userData);
                }
            }
        }

        return slotIndex;
    }

    /// <summary>
    /// Calls Remove for every die. Dice that are not fully settled in a slot are ignored by
    /// Remove's guard.
    /// </summary>
    public void RemoveAll() {
        foreach (var die in this.EntityManager.GetAllEntitiesPossessingComponentOfType<DieComponent>()) {
            this.Remove(die);
        }
    }

    /// <summary>
    /// Only acts on a die that is fully in a slot and not transitioning, so a die moving in or out
    /// cannot be removed twice. It searches every tray, acts on the first slot holding the die, and
    /// queues RemoveFromTray for the next Update.
    /// </summary>
    public void Remove(Entity userData) {
        if (!this.EntityManager.IsEntityFullyInDiceTraySlotAndNotTransitioning(userData)) {
            return;
        }

        foreach (var diceTray in this.EntityManager.GetAllComponentsOfType<DiceTrayComponent>()) {
            var userDataSlot = diceTray.Slots.FirstOrDefault(x => {
                var slotComponent = this.EntityManager.GetComponentForEntity<DiceTraySlotComponent>(x);
                return slotComponent.UserData != null && slotComponent.UserData.Equals(userData);
            });

            if (userDataSlot != null) {
                this.StartClearSlot(userDataSlot);

                this.eventAggregator.GetEvent<DiceTrayTransitionEvent>().Publish(userData);

                return;
            }
        }
    }

    #endregion

    #region DiceRollerSystem implementation

    public override void Initialize() {
    }

    /// <summary>
    /// Advances every slot of every tray by the frame's elapsed seconds.
    /// </summary>
    public override void Update(GameTime gameTime) {
        float dt = (float)gameTime.ElapsedGameTime.TotalSeconds;
        foreach (var diceTrayComponent in this.EntityManager.DiceTrayComponents) {
            for (int i = 0; i < diceTrayComponent.Slots.Length; i++) {
                this.UpdateSlot(diceTrayComponent, diceTrayComponent.Slots[i], dt);
            }
        }
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Returns null when no tray has this Id. SingleOrDefault throws if two trays share the Id.
    /// </summary>
    private DiceTrayComponent GetDiceTrayComponentForDiceTray(string trayId) {
        DiceTrayComponent diceTrayComponent = null;
        var diceTrayEntity = this.EntityManager.GetAllEntitiesPossessingComponentOfType<DiceTrayComponent>(x => x.Id == trayId).SingleOrDefault();
        if (diceTrayEntity != null) {
            diceTrayComponent = this.EntityManager.GetComponentForEntity<DiceTrayComponent>(diceTrayEntity);
        }

        return diceTrayComponent;
    }

    /// <summary>
    /// Runs once per slot per frame. It first applies any queued action, then moves the transition
    /// state along, then rebuilds the slot's world transform from the resulting state.
    /// </summary>
    private void UpdateSlot(DiceTrayComponent diceTrayComponent, Entity slotEntity, float dt) {
        var slotComponent = this.EntityManager.GetComponentForEntity<DiceTraySlotComponent>(slotEntity);

        // The slot pose is recomputed every frame from SlotIndex and the tray orientation, so it
        // is never saved.
        this.GetWorldPositionOfSlot(diceTrayComponent, slotComponent.SlotIndex, out slotComponent.WorldPositionOfSlot);

        if (slotComponent.NextAction.HasValue) {
            switch (slotComponent.NextAction) {
                // Progress starts at 0, the die's old pose. The die's own mesh is hidden so that
                // only the slot copy is drawn during the move.
                case DiceTraySlotAction.SendToTray:
                    slotComponent.DiceTrayTransitionState = DiceTrayTransitionState.TransitioningToTray;
                    slotComponent.TransitionTracker.Progress = 0;

                    var meshComponent = this.EntityManager.GetComponentForEntity<MeshComponent>((Entity)slotComponent.UserData);
                    meshComponent.IsVisible = false;
                    break;
                // The die goes back into the world right away, while the slot animates from
                // Progress 1 back toward its source pose. The slot's scene becomes the dice area
                // so it is drawn with the die's surroundings.
                case DiceTraySlotAction.RemoveFromTray:
                    this.eventAggregator.GetEvent<AddItemToSpaceEvent>().Publish((Entity)slotComponent.OldUserData);

                    slotComponent.DiceTrayTransitionState = DiceTrayTransitionState.TransitioningFromTray;
                    slotComponent.TransitionTracker.Progress = 1;

                    var sceneIdComponent = this.EntityManager.GetComponentForEntity<SceneIdComponent>(slotEntity);
                    sceneIdComponent.SceneIdentifier = SceneIdentifier.DiceArea;
                    break;
            }

            // Clearing the action makes it apply only once. From here on, only the transition
            // state drives the slot.
            slotComponent.NextAction = null;
        }

        switch (slotComponent.DiceTrayTransitionState) {
            case DiceTrayTransitionState.TransitioningToTray:
                // Stays in TransitioningToTray until UpdateTransition returns false. The Complete
                // state then lasts exactly one frame before InTray.
                if (!slotComponent.TransitionTracker.UpdateTransition(dt, DiceTrayTransitionTime)) {
                    slotComponent.DiceTrayTransitionState = DiceTrayTransitionState.TransitionToTrayComplete;
                }
                break;

            case DiceTrayTransitionState.TransitionToTrayComplete:
                // Moving the slot into the tray's scene hands its drawing to the tray camera found
                // by SetDiceTrayViewport.
                slotComponent.DiceTrayTransitionState = DiceTrayTransitionState.InTray;

                var sceneIdComponent = this.EntityManager.GetComponentForEntity<SceneIdComponent>(slotEntity);
                sceneIdComponent.SceneIdentifier = diceTrayComponent.Id;

                break;

            case DiceTrayTransitionState.TransitioningFromTray:
                // The -1 argument runs the tracker in the reverse direction, matching the Progress
                // of 1 set when the removal started.
                if (!slotComponent.TransitionTracker.UpdateTransition(dt, DiceTrayTransitionTime, -1)) {
                    slotComponent.DiceTrayTransitionState = DiceTrayTransitionState.TransitionFromTrayComplete;
                }
                break;

            case DiceTrayTransitionState.TransitionFromTrayComplete:
                // Raised before ClearSlotData, because OldUserData is the only reference left to
                // the returning die and is nulled by the clear.
                this.ItemFinishedTransitioningToTable(slotEntity, new ItemOnTableEventArgs(slotComponent.OldUserData));

                slotComponent.DiceTrayTransitionState = DiceTrayTransitionState.OnTable;

                var oldUserDataMeshComponent = this.EntityManager.GetComponentForEntity<MeshComponent>((Entity)slotComponent.OldUserData);
                oldUserDataMeshComponent.IsVisible = true;

                this.ClearSlotData(slotEntity);
                break;
        }

        // Determine world transform
        var transformComponent = this.EntityManager.GetComponentForEntity<TransformComponent>(slotEntity);
        this.GetWorldMatrixForSlot(slotEntity, out transformComponent.WorldTransform);
    }

    /// <summary>
    /// During any transition, and OnTable, the slot blends from the source pose at Progress 0 to
    /// the target pose at Progress 1. Scale goes from 1 to SlotTransitioningScalingFactor, rotation
    /// uses Slerp, and position uses SmoothStep. Example: a factor of 0.5 at Progress 0.5 gives a
    /// scale of 0.75, halfway along both paths. InTray uses the fixed slot pose instead.
    /// </summary>
    private void GetWorldMatrixForSlot(Entity slot, out Matrix worldTransform) {
        var slotComponent = this.EntityManager.GetComponentForEntity<DiceTraySlotComponent>(slot);
        switch (slotComponent.DiceTrayTransitionState) {
            case DiceTrayTransitionState.OnTable:
            case DiceTrayTransitionState.TransitioningToTray:
            case DiceTrayTransitionState.TransitionToTrayComplete:
            case DiceTrayTransitionState.TransitioningFromTray:
            case DiceTrayTransitionState.TransitionFromTrayComplete:
                float transitionProgress = slotComponent.TransitionTracker.Progress;
                worldTransform =
                        Matrix.CreateScale(MathHelper.SmoothStep(
                                1,
                                slotComponent.SlotTransitioningScalingFactor,
                                transitionProgress)) *
                        Matrix.CreateFromQuaternion(Quaternion.Slerp(slotComponent.SourceOrientation,
                                slotComponent.TargetOrientation,
                                transitionProgress)) *
                        Matrix.CreateTranslation(Vector3.SmoothStep(slotComponent.SourcePosition,
                                slotComponent.TargetPosition,
                                transitionProgress));

                break;

            // Settled dice ignore TargetPosition and sit at WorldPositionOfSlot, in the tray's own
            // space, scaled by SlotScalingFactor and turned to the scoring-face-up orientation.
            case DiceTrayTransitionState.InTray:
                var scaleMatrix = Matrix.CreateScale(slotComponent.SlotScalingFactor);
                worldTransform = scaleMatrix *
                        Matrix.CreateFromQuaternion(slotComponent.TargetOrientation) *
                        Matrix.CreateTranslation(slotComponent.WorldPositionOfSlot);

                break;

            default:
                worldTransform = Matrix.Identity;
                break;
        }
    }

    /// <summary>
    /// Slot centres sit one unit apart, with a half-unit offset along X for horizontal trays and
    /// along Z for vertical ones. Example: slot 2 is at 2 * 1 + 0.5 = 2.5.
    /// </summary>
    private void GetWorldPositionOfSlot(DiceTrayComponent diceTrayComponent, int slotIndex, out Vector3 worldPos) {
        if (diceTrayComponent.Orientation == DiceTrayOrientation.Horizontal) {
            worldPos.X = SlotHeightInWorldCoords * slotIndex + (SlotHeightInWorldCoords / 2.0f);
            worldPos.Y = 0.0f;
            worldPos.Z = 0.0f;
        }
        else {
            worldPos.X = 0.0f;
            worldPos.Y = 0.0f;
            worldPos.Z = SlotHeightInWorldCoords * slotIndex + (SlotHeightInWorldCoords / 2.0f);
        }
    }

    /// <summary>
    /// Returns the lowest index whose slot is not filled, or -1 when every slot is filled or the
    /// tray has no slots.
    /// </summary>
    private int GetNextFreeSlot(DiceTrayComponent diceTrayComponent) {
        int slotIndex = -1;
        for (int i = 0; i < diceTrayComponent.Slots.Length; i++) {
            var slotEntity = diceTrayComponent.Slots[i];
            var slotComponent = this.EntityManager.GetComponentForEntity<DiceTraySlotComponent>(slotEntity);

            if (!slotComponent.IsFilled) {
                slotIndex = i;
                break;
            }
        }

        return slotIndex;
    }

    /// <summary>
    /// Turns the slot's stored screen centre into a point in the dice area world. The point is
    /// scaled to on-screen pixels, offset by the camera's viewport position, and projected onto the
    /// plane. It falls back to Vector3.Zero when the projection gives no point.
    /// </summary>
    private Vector3 GetOtherWorldPositionOfSlot(DiceTrayComponent diceTrayComponent, int slotIndex,
            CameraComponent camera, Plane plane) {
        var slotScreenPosition = this.GetScreenPositionOfSlot(diceTrayComponent, slotIndex);

        slotScreenPosition *= ResolutionHelper.GetScaledValue(1);

        var worldPos = camera.GetPositionOnPlane(slotScreenPosition + camera.ViewportPositionOffset, plane);

        if (worldPos == null) {
            return Vector3.Zero;
        }

        return worldPos.Value;
    }

    /// <summary>
    /// Sets an item to be moved towards a slot of the target tray.
    /// </summary>
    /// <param name="diceTrayComponent">The tray into which the item is trying to enter.</param>
    /// <param name="slotIndex">The index of the slot receiving the item.</param>
    /// <param name="entity">The die entity being transitioned into the dice tray.</param>
    private void SetSlotItem(DiceTrayComponent diceTrayComponent, int slotIndex, Entity entity) {
        var diceTransformComponent = this.EntityManager.GetComponentForEntity<TransformComponent>(entity);
        var dieComponent = this.EntityManager.GetComponentForEntity<DieComponent>(entity);

        // XNA planes satisfy Dot(Normal, p) + D = 0. With Normal = Down and D = 0.2, this is the
        // horizontal plane y = 0.2 that the die heads toward.
        var plane = new Plane(Vector3.Down, 0.2f);

        // Target orientation rotates the die so that its current scoring face points up.
        var scoringFace = dieComponent.GetScoringDieFace(Matrix.CreateFromQuaternion(diceTransformComponent.Orientation));
        var orientation = Quaternion.CreateFromRotationMatrix(
                 scoringFace.GetFaceUpOrientationMatrix(dieComponent.ScoringFace));

        // Find the camera of the dice area scene
        var cameraEntities = this.EntityManager.GetAllEntitiesPossessingComponentOfType<CameraComponent>();
        var diceAreaSceneEntities = this.EntityManager.GetAllEntitiesPossessingComponentOfType<SceneIdComponent>(x => {
            return x.SceneIdentifier == SceneIdentifier.DiceArea;
        });
        // Single requires exactly one entity to have both a CameraComponent and the DiceArea scene
        // id, and throws otherwise.
        var diceSceneCameraEntity = cameraEntities.Intersect(diceAreaSceneEntities).Single();
        var diceSceneCameraComponent = this.EntityManager.GetComponentForEntity<CameraComponent>(diceSceneCameraEntity);
        Vector3 trayPosition = this.GetOtherWorldPositionOfSlot(diceTrayComponent, slotIndex, diceSceneCameraComponent, plane);

        // Make the slot the same mesh as the die
        var userDataMeshComponent = this.EntityManager.GetComponentForEntity<MeshComponent>(entity);

        var slotMeshComponent = this.EntityManager.GetComponentForEntity<MeshComponent>(diceTrayComponent.Slots[slotIndex]);
        slotMeshComponent.IsVisible = userDataMeshComponent.IsVisible;
        slotMeshComponent.Model = userDataMeshComponent.Model;
        slotMeshComponent.Texture = userDataMeshComponent.Texture;
        slotMeshComponent.DrawShadow = false;

        var slotTransformComponent = this.EntityManager.GetComponentForEntity<TransformComponent>(diceTrayComponent.Slots[slotIndex]);
        // The slot starts exactly at the die's current transform, so swapping which one is drawn
        // causes no visible jump.
        slotTransformComponent.Copy(diceTransformComponent);

        var diceTraySlotComponent = this.EntityManager.GetComponentForEntity<DiceTraySlotComponent>(diceTrayComponent.Slots[slotIndex]);
        diceTraySlotComponent.UserData = entity;
        // OldUserData keeps the die after Remove clears UserData, so the return trip and the final
        // event still know which die to restore.
        diceTraySlotComponent.OldUserData = entity;
        diceTraySlotComponent.SourcePosition = diceTransformComponent.Position;
        diceTraySlotComponent.SourceOrientation = diceTransformComponent.Orientation;
        diceTraySlotComponent.TargetPosition = trayPosition;
        diceTraySlotComponent.TargetOrientation = orientation;
        diceTraySlotComponent.NextAction = DiceTraySlotAction.SendToTray;
    }

    private Vector2 GetScreenPositionOfSlot(DiceTrayComponent diceTrayComponent, int slotIndex) {
        var slot = diceTrayComponent.Slots[slotIndex];
        var diceTraySlotComponent = this.EntityManager.GetComponentForEntity<DiceTraySlotComponent>(slot);
        return diceTraySlotComponent.ScreenCentrePos.ToVector2();
    }

    /// <summary>
    /// Clears the slot's claim on the die and its held flag, and queues the return. OldUserData is
    /// left in place for UpdateSlot to use.
    /// </summary>
    private object StartClearSlot(Entity slot) {
        var slotComponent = this.EntityManager.GetComponentForEntity<DiceTraySlotComponent>(slot);

        var oldUserData = slotComponent.UserData;
        slotComponent.UserData = null;
        slotComponent.IsHeld = false;
        slotComponent.NextAction = DiceTraySlotAction.RemoveFromTray;

        return oldUserData;
    }

    /// <summary>
    /// Hides the slot mesh and resets its transform, die references and source and target poses to
    /// identity or zero.
    /// </summary>
    private void ClearSlotData(Entity slotEntity) {
        var slotMeshComponent = this.EntityManager.GetComponentForEntity<MeshComponent>(slotEntity);
        slotMeshComponent.IsVisible = false;
        slotMeshComponent.Model = null;
        slotMeshComponent.Texture = null;
        slotMeshComponent.DrawShadow = false;

        var slotTransformComponent = this.EntityManager.GetComponentForEntity<TransformComponent>(slotEntity);
        slotTransformComponent.Position = Vector3.Zero;
        slotTransformComponent.Orientation = Quaternion.Identity;
        slotTransformComponent.ScaleMatrix = Matrix.Identity;
        slotTransformComponent.WorldTransform = Matrix.Identity;

        var slotComponent = this.EntityManager.GetComponentForEntity<DiceTraySlotComponent>(slotEntity);
        slotComponent.UserData = null;
        slotComponent.OldUserData = null;

        slotComponent.SourcePosition = Vector3.Zero;
        slotComponent.SourceOrientation = Quaternion.Identity;
        slotComponent.TargetPosition = Vector3.Zero;
        slotComponent.TargetOrientation = Quaternion.Identity;
    }

    /// <summary>
    /// Returns the index of the first slot whose HitTestRect contains the point, or -1. No slot can
    /// match if no camera component exists.
    /// </summary>
    private int HitTest(DiceTrayComponent diceTray, Vector2 screenPosition) {
        var point = new Point((int)screenPosition.X, (int)screenPosition.Y);

        int slotIndex = -1;
        for (int i = 0; i < diceTray.Slots.Length; i++) {
            var slotEntity = diceTray.Slots[i];
            var slotComponent = this.EntityManager.GetComponentForEntity<DiceTraySlotComponent>(slotEntity);
            // Takes the first camera component of any scene for the viewport offset.
            var diceTrayCamera = this.EntityManager.GetAllComponentsOfType<CameraComponent>().FirstOrDefault();

            if (diceTrayCamera != null) {
                // The screen point is made virtual and then divided by the scale factor, which
                // puts it in the same unscaled units as HitTestRect. Example: at a scale of 2, a
                // virtual point (400, 100) becomes (200, 50) before the viewport offset is
                // subtracted.
                float oneVirtualPixel = 1f / ResolutionHelper.GetScaledValue(1f);

                var virtualScreenPosition = Resolution.ToVirtual(point);

                // Map virtual screenPosition value to platform value
                virtualScreenPosition =
                        new Point((int)(virtualScreenPosition.X * oneVirtualPixel),
                                (int)(virtualScreenPosition.Y * oneVirtualPixel));

                // Make sure the viewport offset is taken into account
                var viewportOffsetPoint = new Point((int)diceTrayCamera.ViewportPositionOffset.X,
                        (int)diceTrayCamera.ViewportPositionOffset.Y);
                if (slotComponent.HitTestRect.Contains(virtualScreenPosition - viewportOffsetPoint)) {
                    slotIndex = i;
                    break;
                }
            }
        }

        return slotIndex;
    }

    private void InputHandler_MouseLeftButtonFreeDragEvent(object sender, GestureEventArgs e) {
        this.HandleFreeDrag(e.Gesture.Position);
    }

    private void InputHandler_MouseLeftButtonDownEvent(object sender, GestureEventArgs e) {
        this.HandleNewTouch(e.Gesture.Position);
    }

    private void InputHandler_FreeDragEvent(object sender, GestureEventArgs args) {
        this.HandleFreeDrag(args.Gesture.Position);
    }

    private void InputHandler_NewTouchEvent(object sender, TouchEventArgs e) {
        this.HandleNewTouch(e.Touch.Position);
    }

    /// <summary>
    /// Before the first roll, each tray's flag is reset and the tray is hit-tested. On a hit,
    /// DieInTraySelectedEvent is published if the slot holds a die. Either way, the break leaves
    /// the tray loop, so trays later in the enumeration are not reset or tested on that touch.
    /// </summary>
    private void HandleNewTouch(Vector2 position) {
        var diceRollerStateComponent = this.EntityManager.GetAllComponentsOfType<DiceRollerStateComponent>().Single();
        foreach (var diceTray in this.EntityManager.GetAllComponentsOfType<DiceTrayComponent>()) {
            diceTray.DidFirstTouchHitDiceTray = false;

            if (diceRollerStateComponent.State == DiceRollerState.BeforeFirstRoll) {
                int slotIndex = this.HitTest(diceTray, position);
                if (slotIndex != -1) {
                    // Remember that first touch hit the dice tray, so we won't treat
                    // subsequent drag events as the user adding new dice to the tray
                    diceTray.DidFirstTouchHitDiceTray = true;

                    var userData = this.EntityManager.GetComponentForEntity<DiceTraySlotComponent>(diceTray.Slots[slotIndex]).UserData as Entity;
                    if (userData == null) {
                        break;
                    }

                    var args = new DieInTraySelectedEventArgs {
                        Entity = userData,
                        TrayId = diceTray.Id
                    };

                    this.eventAggregator.GetEvent<DieInTraySelectedEvent>().Publish(args);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Only trays whose own first touch landed on a slot react to a drag. Dragging across their
    /// slots publishes a selection for each slot with a die that is reached, again only before the
    /// first roll. A hit on an empty slot ends the search for that event.
    /// </summary>
    private void HandleFreeDrag(Vector2 position) {
        var diceRollerStateComponent = this.EntityManager.GetAllComponentsOfType<DiceRollerStateComponent>().Single();
        foreach (var diceTray in this.EntityManager.GetAllComponentsOfType<DiceTrayComponent>()) {
            if (diceRollerStateComponent.State == DiceRollerState.BeforeFirstRoll) {
                if (diceTray.DidFirstTouchHitDiceTray) {
                    int slotIndex = this.HitTest(diceTray, position);
                    if (slotIndex != -1) {
                        var userData = this.EntityManager.GetComponentForEntity<DiceTraySlotComponent>(diceTray.Slots[slotIndex]).UserData as Entity;
                        if (userData == null) {
                            break;
                        }

                        var args = new DieInTraySelectedEventArgs {
                            Entity = userData,
                            TrayId = diceTray.Id
                        };
                        this.eventAggregator.GetEvent<DieInTraySelectedEvent>().Publish(args);
                        break;
                    }
                }
            }
        }
    }

    #endregion
}

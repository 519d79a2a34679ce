/*
 * Runs the BEPU physics space for dice rolls and records each simulation step so the roll can be
 * played back. Initialize configures global BEPU settings and the space, creates a recording
 * entity and a world entity, subscribes to roll, teleport and add/remove events, and registers
 * every existing physics entity. Each Update steps the space and stores every entity-tagged body's
 * transform, plus die collision impulses, in a new frame of the recording component. Roll events
 * clear the recording and launch or kick the dice. Ghost rolls keep re-kicking the dice until a
 * roll outcome event arrives, and once no die is active all dice become kinematic and a finished
 * event is published once.
 */
using BEPUphysics;
using BEPUphysics.BroadPhaseEntries;
using BEPUphysics.BroadPhaseEntries.Events;
using BEPUphysics.BroadPhaseEntries.MobileCollidables;
using BEPUphysics.CollisionShapes.ConvexShapes;
using BEPUphysics.Constraints;
using BEPUphysics.NarrowPhaseSystems.Pairs;
using BEPUphysics.PositionUpdating;
using BEPUphysics.Settings;
using BEPUutilities;
using Galmeren.BepuExtensions;
using Galmeren.DiceRoller.Components;
using Galmeren.DiceRoller.Events;
using Galmeren.DiceRoller.Extensions;
using Galmeren.EntityComponentSystem;
using Microsoft.Xna.Framework.Audio;
using Prism.Events;
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Yaht3D.SharedGame.Galmeren.DiceRoller.Events;
using Vector3 = BEPUutilities.Vector3;
using MathHelper = BEPUutilities.MathHelper;

namespace Galmeren.DiceRoller.Systems
{
    public class PhysicsSystem : DiceRollerESystem
    {
        /// <summary>
        /// Shared by SplitRandomly and RandomSignFlip, so every random impulse and sign comes from
        /// this one generator.
        /// </summary>
        private readonly Random rand = new Random();
        private readonly IEventAggregator eventAggregator;
        private Space space;
        /// <summary>
        /// The frame filled during the current space step; OnDieCollision writes into it, so
        /// collisions go into the frame of the step that raised them.
        /// </summary>
        private DiceRollFrame _currentFrame;
        /// <summary>
        /// Makes DiceRollSimulationFinishedEvent publish once per roll; cleared again when a roll
        /// starts or an entity is registered.
        /// </summary>
        private bool simulationFinishedEventFired;
        private DiceRollRecordingComponent _recordingComponent;
        /// <summary>
        /// Both timers advance by a fixed 0.0166667 per physics update that has motion, not by real
        /// elapsed time.
        /// </summary>
        private float _secondsSinceImpulseApplied;
        private float _secondsSinceRollStarted;
        /// <summary>
        /// False only while a ghost roll is in progress, from OnRollGhostDice until
        /// RollOutcomeSetEvent; while false the dice keep getting small re-kicks.
        /// </summary>
        private bool _canStopRolling = true;

        /// <summary>
        /// Dice from the most recent roll start; these are the ones the ghost-roll re-kicks target.
        /// </summary>
        private List<Entity> _rolledDieEntities;

        /// <summary>
        /// Runs before Initialize assigns AllowedPenetration = 0.002, so the epsilons are scaled by
        /// whatever value the setting holds when the class is first used.
        /// </summary>
        static PhysicsSystem()
        {

            Toolbox.BigEpsilon *= CollisionDetectionSettings.AllowedPenetration;
            Toolbox.Epsilon *= CollisionDetectionSettings.AllowedPenetration;
        }

        public PhysicsSystem(IEventAggregator eventAggregator, DiceRollerEntityManager entityManager) : base(entityManager)
        {
            this.eventAggregator = eventAggregator;
        }

        /// <summary>
        /// When on, each space update advances 1.2 times as much simulated time, so dice settle in
        /// fewer updates.
        /// </summary>
        public bool IsFastDiceRollsOn { get; set; }

        /// <summary>
        /// The settings assigned here are static BEPU settings, so they affect every space in the
        /// process, not only this one. The position update mode is set before any body is created
        /// so that new bodies default to continuous collision detection. Registration runs last
        /// because Register needs the space to exist.
        /// </summary>
        public override void Initialize()
        {
            MotionSettings.DefaultPositionUpdateMode = PositionUpdateMode.Continuous;
            space = new Space();
            space.Solver.IterationLimit = 10;
            CollisionResponseSettings.Softness = 0;
            SolverSettings.DefaultMinimumImpulse = 0;

            space.ForceUpdater.Gravity = new Vector3(0f, -13.734f, 0f);
            space.ForceUpdater.TimeStepSettings.MaximumTimeStepsPerFrame = 4;
            // 0.03166673 / 0.0105555765 is 3, so a normal update takes about three internal steps;
            // the 1.2x fast mode (about 0.038) needs about 3.6 steps and stays under the cap of 4.
            space.Solver.TimeStepSettings.TimeStepDuration = 0.0105555765f;
            CollisionDetectionSettings.AllowedPenetration = 0.002f;
            InertiaHelper.InertiaTensorScale = 1f;

            Entity recordEntity = EntityManager.CreateEntity();
            _recordingComponent = new DiceRollRecordingComponent();
            EntityManager.AddComponentToEntity(_recordingComponent, recordEntity);

            var worldEntity = EntityManager.CreateEntity();
            var physicsWorldComponent = new PhysicsWorldComponent() { Space = space };
            EntityManager.AddComponentToEntity(physicsWorldComponent, worldEntity);

            eventAggregator.GetEvent<AddItemToSpaceEvent>().Subscribe(OnAddItemToSpace);
            eventAggregator.GetEvent<RemoveItemFromSpaceEvent>().Subscribe(OnRemoveItemFromSpace);
            eventAggregator.GetEvent<RollDiceEvent>().Subscribe(OnRollDice);
            eventAggregator.GetEvent<RollGhostDiceEvent>().Subscribe(OnRollGhostDice);
            eventAggregator.GetEvent<TeleportEntityEvent>().Subscribe(OnTeleport);
            eventAggregator.GetEvent<DieRemovedEvent>().Subscribe(OnDieRemoved);
            eventAggregator.GetEvent<DieAddedEvent>().Subscribe(OnDieAdded);
            eventAggregator.GetEvent<RollOutcomeSetEvent>().Subscribe(OnRollOutcomeSetEvent);

            //add items to space
            foreach (Entity entity in EntityManager.GetAllEntitiesPossessingComponentOfType<PhysicsComponent>())
            {
                Register(entity);
            }
        }

        public override void Update(GameTime gameTime)
        {
            UpdateRoll();
        }

        private void UpdateRoll()
        {
            // Simulates three steps per game frame until the recording buffer is full, then one,
            // so the recording fills faster than real time at first.
            int updateIterations = _recordingComponent.IsBufferSizeReached ? 1 : 3;
            for (int i = 0; i < updateIterations; i++)
            {
                PerformSinglePhysicsUpdate();
            }

            //Normally all the comonents will stop rolling at the same time. This forcefully makes the die kinematic
            //in case the timestep of the game spikes, this check causes all die to eventually go into a kinematic state,
            //so as not to encourage the simulation space to pass the components in a single frame (which causes crashes)
            List<Entity> dieEntities = EntityManager.GetAllEntitiesPossessingComponentOfType<DieComponent>();
            bool haveAllStoppedRolling = true;
            foreach (Entity entity in dieEntities)
            {
                PhysicsComponent physicsComponent = EntityManager.GetComponentForEntity<PhysicsComponent>(entity);
                DieComponent dieComponent = EntityManager.GetComponentForEntity<DieComponent>(entity);
                // A die counts as rolling only if its body is awake and still in the space; a body
                // that was removed from the space counts as stopped.
                dieComponent.IsRolling = physicsComponent.RigidBody.ActivityInformation.IsActive && space.Entities.Contains(physicsComponent.RigidBody);
                haveAllStoppedRolling = haveAllStoppedRolling && !dieComponent.IsRolling;
            }

            // With no dice at all this stays true, so the finished event is still published.
            if (haveAllStoppedRolling)
            {
                foreach (Entity entity in dieEntities)
                {
                    MakeEntityKinematic(entity);
                }
                if (!simulationFinishedEventFired)
                {
                    simulationFinishedEventFired = true;
                    eventAggregator.GetEvent<DiceRollSimulationFinishedEvent>().Publish(0);
                }
            }
        }
        private void PerformSinglePhysicsUpdate()
        {
            // Only bodies whose Tag is an Entity count as dice here. If none is awake, the method
            // skips the step entirely and adds no frame, so the recording stops growing once
            // everything sleeps.
            bool atLeastOneInMotion = false;
            foreach (var physicsComponent in EntityManager.PhysicsComponents)
            {
                if ((physicsComponent.RigidBody?.Tag is Entity) && physicsComponent.RigidBody.ActivityInformation.IsActive)
                {
                    atLeastOneInMotion = true;
                    break;
                }
            }

            if (atLeastOneInMotion)
            {
                _secondsSinceRollStarted = _secondsSinceRollStarted + 0.0166667f;
                // Re-kick phase of a ghost roll. After 0.75 s of counted motion, each update
                // either adds 0.0166667 to the impulse timer or, once that timer exceeds 0.1
                // (after about six or seven updates), gives a weak linear kick with a stronger
                // spin and resets the timer.
                if (_secondsSinceRollStarted > 0.75 && _canStopRolling == false)
                {
                    if (_secondsSinceImpulseApplied > 0.1 && _canStopRolling == false)
                    {
                        ApplyDiceRollImpulses(_rolledDieEntities, linearScaleFactor: 0.05f, angularScaleFactor: 0.8f);
                        _secondsSinceImpulseApplied = 0f;
                    }
                    else
                    {
                        _secondsSinceImpulseApplied = _secondsSinceImpulseApplied + 0.0166667f;
                    }
                }

                // The frame is created before the step so that collision callbacks raised inside
                // space.Update have a frame to write into.
                _currentFrame = _recordingComponent.NewFrame();
                space.Update(0.03166673f * (IsFastDiceRollsOn ? 1.2f : 1f));
                // Transforms are read after the step, so each frame stores where the dice ended up
                // at the end of that step.
                foreach (var physicsComponent in EntityManager.PhysicsComponents)
                {
                    if (physicsComponent.RigidBody?.Tag is Entity)
                    {
                        var transformArgs = new DieTransformUpdatedEventArgs();
                        transformArgs.Entity = physicsComponent.RigidBody.Tag as Entity;
                        physicsComponent.RigidBody.WorldTransform.ToXnaMatrix(out transformArgs.WorldTransform);
                        physicsComponent.RigidBody.Orientation.ToXnaQuaternion(out transformArgs.Orientation);
                        physicsComponent.RigidBody.Position.ToXnaVector3(out transformArgs.Position);
                        _currentFrame.DiceTransforms.Add(transformArgs);
                    }
                }
                _recordingComponent.AddFrame(_currentFrame);


            }
        }

        /// <summary>
        /// Called by BEPU when a die's pair first makes contact. The impact strength is the sum of
        /// the normal impulses over all contacts in the pair. A partner whose tag is the string
        /// "floor" is recorded as a floor hit, and one tagged with an Entity is recorded as a die
        /// hit. Anything else, including non-entity collidables whose tag is taken as null, is
        /// ignored.
        /// </summary>
        private void OnDieCollision(EntityCollidable sender, Collidable other, CollidablePairHandler pair)
        {
            float impulse = 0;
            foreach (var contact in pair.Contacts)
            {
                impulse += contact.NormalImpulse;
            }
            object otherTag = (other is EntityCollidable) ? (other as EntityCollidable).Entity.Tag : null;

            if (otherTag as string == "floor")
            {
                _currentFrame.AddFloorCollision(new DieCollidedWithFloorEventArgs(impulse));
            }
            else if (otherTag is Entity)
            {
                _currentFrame.AddDieCollision(new DieCollidedWithDieEventArgs(impulse));
            }
        }

        /// <summary>
        /// The mass is stored before BecomeKinematic, because a kinematic body has no usable finite
        /// mass; BecomeDynamic(DynamicMass) in the roll methods restores it. Velocities are zeroed
        /// so the body stays where it stopped. Calling this on a body that is already kinematic
        /// does nothing.
        /// </summary>
        private void MakeEntityKinematic(Entity entity)
        {
            PhysicsComponent physicsComponent = EntityManager.GetComponentForEntity<PhysicsComponent>(entity);
            if (physicsComponent.RigidBody.IsDynamic)
            {
                physicsComponent.DynamicMass = physicsComponent.RigidBody.Mass;
                physicsComponent.RigidBody.BecomeKinematic();
                physicsComponent.RigidBody.AngularVelocity = BEPUutilities.Vector3.Zero;
                physicsComponent.RigidBody.LinearVelocity = Vector3.Zero;
            }
        }

        private void OnAddItemToSpace(Entity entity)
        {
            PhysicsComponent physicsComponent = EntityManager.GetComponentForEntity<PhysicsComponent>(entity);
            // The Contains checks here and in OnRemoveItemFromSpace make a repeated add or remove
            // event do nothing.
            if (!space.Entities.Contains(physicsComponent.RigidBody))
            {
                space.Add(physicsComponent.RigidBody);
            }
        }

        private void OnRemoveItemFromSpace(Entity entity)
        {
            PhysicsComponent physicsComponent = EntityManager.GetComponentForEntity<PhysicsComponent>(entity);
            if (space.Entities.Contains(physicsComponent.RigidBody))
            {
                space.Remove(physicsComponent.RigidBody);
            }
        }

        private void OnRollDice(List<Entity> dieEntities)
        {
            RollDice(dieEntities, false);
        }

        /// <summary>
        /// The control flags are reset after the dice are launched, which starts the re-kick phase
        /// that PerformSinglePhysicsUpdate runs until RollOutcomeSetEvent sets _canStopRolling
        /// again.
        /// </summary>
        private void OnRollGhostDice(RollGhostDiceEventArgs args)
        {
            if (args.IsFirstRoll == true)
            {
                FirstRoll(args.DieEntities, true);
            }
            else
            {
                RollDice(args.DieEntities, true);
            }
            _canStopRolling = false;
            _secondsSinceImpulseApplied = 0;
            _secondsSinceRollStarted = 0;

            eventAggregator.GetEvent<ExpectLongFrameEvent>().Publish(0);
        }

        private void OnTeleport(TeleportEntityEventArgs args)
        {
            PhysicsComponent physicsComponent = EntityManager.GetComponentForEntity<PhysicsComponent>(args.Entity);
            // Only linear velocity is cleared; angular velocity carries over to the new position.
            physicsComponent.RigidBody.LinearVelocity = Vector3.Zero;
            physicsComponent.RigidBody.Position = args.TeleportTo.ToBepuVector3();
        }

        private void OnDieRemoved(Entity entity)
        {
            UnRegister(entity);
        }

        private void OnDieAdded(Entity entity)
        {
            Register(entity);
        }

        private void OnRollOutcomeSetEvent(int obj)
        {
            _canStopRolling = true;
        }

        /// <summary>
        /// Unlike OnRemoveItemFromSpace, this removes the body without first checking that it is in
        /// the space. Only die entities had the collision handler attached, so only they detach it.
        /// </summary>
        public void UnRegister(Entity entity)
        {
            PhysicsComponent physicsComponent = EntityManager.GetComponentForEntity<PhysicsComponent>(entity);
            space.Remove(physicsComponent.RigidBody);

            if (EntityManager.GetComponentForEntity<DieComponent>(entity) != null)
            {
                physicsComponent.RigidBody.CollisionInformation.Events.InitialCollisionDetected -= OnDieCollision;
            }

        }

        private void FirstRoll(List<Entity> dieEntities, bool isGhostRoll)
        {
            _rolledDieEntities = dieEntities;
            // Resetting the recording and the finished flag makes this a fresh roll: new frames
            // start from empty, and the finished event can fire again.
            _recordingComponent.Clear();
            simulationFinishedEventFired = false;

            // First() throws if there is no containing box entity.
            Entity containingBoxEntity = EntityManager.GetAllEntitiesPossessingComponentOfType<ContainingBoxComponent>().First();
            ContainingBoxComponent containingBoxComponent = EntityManager.GetComponentForEntity<ContainingBoxComponent>(containingBoxEntity);

            int dieCount = dieEntities.Count;
            // Splits the box width into dieCount + 1 gaps so the dice sit at evenly spaced
            // interior points. Example: Left -4, Right 4 and 3 dice give a separation of 2 and x
            // values -2, 0 and 2.
            float separation = (containingBoxComponent.Right - containingBoxComponent.Left) / (dieCount + 1);

            float position = containingBoxComponent.Left;
            foreach (Entity dieEntity in dieEntities)
            {
                position = position + separation;
                // The whole vector is halved, including x. The z term weights Front three times as
                // much as Centre.Z. With the example above, the dice land at x = -1, 0 and 1.
                Vector3 teleportPosition = new Vector3(position, containingBoxComponent.Centre.Y, (containingBoxComponent.Centre.Z + containingBoxComponent.Front * 3) / 4f) / 2;
                OnTeleport(new TeleportEntityEventArgs()
                {
                    Entity = dieEntity,
                    TeleportTo = teleportPosition.ToXnaVector3(),
                });

                PhysicsComponent physicsComponent = EntityManager.GetComponentForEntity<PhysicsComponent>(dieEntity);
                // The dice may be kinematic after the previous roll, so they are made dynamic
                // again with the mass saved in MakeEntityKinematic and then woken so the solver
                // moves them.
                physicsComponent.RigidBody.BecomeDynamic(physicsComponent.DynamicMass);
                physicsComponent.RigidBody.ActivityInformation.Activate();

                // Every die gets the same launch: upward and along +z, with a slight spin.
                Vector3 launchLinearVelocity = new Vector3(0, 5f, 9f);
                Vector3 launchAngularVelocity = new Vector3(0.02f, 0.02f, 0.02f);

                physicsComponent.RigidBody.LinearVelocity = launchLinearVelocity;
                physicsComponent.RigidBody.AngularVelocity = launchAngularVelocity;
            }
        }

        /// <summary>
        /// Each die gets a random impulse. Its linear part splits 3.5 across the axes. x and z are
        /// each raised to at least 0.5 and given a random sign, while y is scaled by 2.5 and
        /// clamped to [2.8, 5], so it always points upward. Example: a split of 1.0/1.5/1.0 gives
        /// (±1, 3.75, ±1), and with linearScaleFactor 0.05 this becomes (±0.05, 0.1875, ±0.05). The
        /// spin splits 0.28 across the axes, raises each to at least 0.1 and gives each a random
        /// sign.
        /// </summary>
        private void ApplyDiceRollImpulses(List<Entity> dieEntities, float linearScaleFactor = 1f, float angularScaleFactor = 1f)
        {
            foreach (var physicsComponent in dieEntities.Select(x => EntityManager.GetComponentForEntity<PhysicsComponent>(x)))
            {
                physicsComponent.RigidBody.BecomeDynamic(physicsComponent.DynamicMass);
                physicsComponent.RigidBody.ActivityInformation.Activate();
                SplitRandomly(3.5f, out float xImpulse, out float yImpulse, out float zImpulse);
                xImpulse = Math.Max(xImpulse, 0.5f);
                zImpulse = Math.Max(zImpulse, 0.5f);
                RandomSignFlip(ref xImpulse);
                RandomSignFlip(ref zImpulse);
                yImpulse *= 2.5f;
                yImpulse = MathHelper.Clamp(yImpulse, 2.8f, 5);
                Vector3 uniformImpulse = new Vector3(xImpulse * linearScaleFactor, yImpulse * linearScaleFactor, zImpulse * linearScaleFactor);
                Vector3 uniformAngularImpulse;
                {
                    SplitRandomly(0.28f, out float pitch, out float yaw, out float roll);
                    pitch = Math.Max(pitch, 0.1f);
                    yaw = Math.Max(yaw, 0.1f);
                    roll = Math.Max(roll, 0.1f);
                    RandomSignFlip(ref pitch);
                    RandomSignFlip(ref yaw);
                    RandomSignFlip(ref roll);
                    // Vector order is (roll, yaw, pitch), each multiplied by angularScaleFactor.
                    uniformAngularImpulse = new Vector3(roll * angularScaleFactor, yaw * angularScaleFactor, pitch * angularScaleFactor);
                }
                physicsComponent.RigidBody.ApplyLinearImpulse(ref uniformImpulse);
                physicsComponent.RigidBody.ApplyAngularImpulse(ref uniformAngularImpulse);
            }
        }
        /// <summary>
        /// A normal roll: same reset as FirstRoll, then full-strength impulses applied to the dice
        /// where they already are.
        /// </summary>
        private void RollDice(List<Entity> dieEntities, bool isGhostRoll)
        {

            _rolledDieEntities = dieEntities;
            _recordingComponent.Clear();
            simulationFinishedEventFired = false;
            ApplyDiceRollImpulses(dieEntities);
        }

        /// <summary>
        /// Each draw is raised to at least 0.1 so no share is near zero, then normalized so that
        /// the three outputs always sum to total. Example: draws 0.2, 0.5, 0.3 with total 3.5 give
        /// 0.7, 1.75, 1.05.
        /// </summary>
        private void SplitRandomly(float total, out float f1, out float f2, out float f3)
        {
            double r1 = Math.Max(rand.NextDouble(), 0.1);
            double r2 = Math.Max(rand.NextDouble(), 0.1);
            double r3 = Math.Max(rand.NextDouble(), 0.1);

            double sum = r1 + r2 + r3;

            double n1 = r1 / sum;
            double n2 = r2 / sum;
            double n3 = r3 / sum;

            f1 = total * (float)n1;
            f2 = total * (float)n2;
            f3 = total * (float)n3;
        }

        private void RandomSignFlip(ref float f1)
        {
            if (rand.NextDouble() < 0.5)
                f1 = -f1;
        }

        /// <summary>
        /// The body is added with no Contains check. An inactive initialization component makes the
        /// body kinematic, and removing that component means this happens only on the first
        /// registration. The handler is removed before it is added so that registering the same die
        /// again leaves exactly one subscription.
        /// </summary>
        private void Register(Entity entity)
        {
            var physicsComponent = EntityManager.GetComponentForEntity<PhysicsComponent>(entity);

            space.Add(physicsComponent.RigidBody);
            var physicsInitialisationComponent = EntityManager.GetComponentForEntity<PhysicsInitialisationComponent>(entity);
            if (physicsInitialisationComponent != null && !physicsInitialisationComponent.IsPhysicsObjectActive)
            {
                MakeEntityKinematic(entity);

                EntityManager.RemoveComponentFromEntity(physicsInitialisationComponent, entity);
            }
            if (EntityManager.GetComponentForEntity<DieComponent>(entity) != null)
            {
                physicsComponent.RigidBody.CollisionInformation.Events.InitialCollisionDetected -= OnDieCollision;
                physicsComponent.RigidBody.CollisionInformation.Events.InitialCollisionDetected += OnDieCollision;
            }
            simulationFinishedEventFired = false;
        }
    }
}

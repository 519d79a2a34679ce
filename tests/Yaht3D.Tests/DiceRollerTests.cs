/*
 * Checks the dice roller in three ways: a roller with five dice must settle on any outcome it is
 * told to roll, a die sent to a tray must leave the physics space and come back when removed, and
 * each tray spec must yield its own tray. MakeRoller builds a roller from the packaged JSON specs
 * on the fixture's Game1, and Run advances it one frame at a time. The frame counter _frame
 * carries over between the Run calls of one test, so game time only moves forward. Tests that
 * touch graphics hand their work to fixture.Invoke.
 */
using System.Reflection;
using Galmeren.DiceRoller;
using Galmeren.DiceRoller.Components;
using Galmeren.DiceRoller.EntityFactories;
using Galmeren.DiceRoller.Initialisation;
using Galmeren.DiceRoller.Systems;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Prism.Events;
using Xunit;
using Yaht3D.SharedGame.Services;

namespace Yaht3D.Tests
{
    // The dice roller made from the game's specs and content as GamePlayScreenBase makes it, driven frame by frame as
    // the game's DiceRollSystem drives it (dice area and tray of a one-player offline game), on the test run's Game1.
    [Collection(nameof(GameFixture))]
    public class DiceRollerTests(GameFixture fixture)
    {
        /// <summary>
        /// Frame cap for each Run: 600 frames at 60 per second is ten seconds of game time. A roll
        /// still moving at the cap, or stopping only on its last frame, makes Run return 600 and
        /// fails the check Run(...) &lt; MaximumUpdates.
        /// </summary>
        private const int MaximumUpdates = 600;
        /// <summary>
        /// Frames run so far in this test; Run builds total game time from it, so every frame is
        /// 1/60 s later than the one before, even across separate calls.
        /// </summary>
        private int _frame;

        /// <summary>
        /// Loads the three specs synchronously with .Result, then sets the containing box and the
        /// tray viewport before adding dice d1 to d5 of the given type. The tray name set here must
        /// match the one later passed to SendItemToTray.
        /// </summary>
        private DiceRollerManager MakeRoller(string dieType)
        {
            var storage = fixture.Game.Services.GetService<IStorageService>();
            var roller = new DiceRollerManager(new EventAggregator());
            roller.Initialize(storage.LoadFromAppPackage<DiceRollerSpec>("Assets/DiceRollerSpecs/YachtDiceRollerSpec.json").Result,
                storage.LoadFromAppPackage<List<DieSpec>>("Assets/DiceRollerSpecs/YachtDieSpecs.json").Result,
                storage.LoadFromAppPackage<SoundSpec>("Assets/DiceRollerSpecs/YachtSoundSpec.json").Result,
                fixture.Game.GraphicsDevice, fixture.Game.Content);
            // Dice area in virtual coordinates: x from 0 to 320, y from 70 to 372.
            roller.SetContainingBoxInVirtualCoords(new Rectangle(0, 70, 320, 302));
            // Tray strip 52 pixels high starting at y 372 (480 - 108), which is exactly the bottom
            // edge of the containing box (70 + 302).
            roller.SetDiceTrayViewport("DiceTray1", new Viewport(0, 480 - 108, 320, 52));
            for (int i = 1; i <= 5; i++)
                roller.AddDie(dieType, "d" + i);
            return roller;
        }

        /// <summary>Runs frames until the dice stop rolling (at most MaximumUpdates); returns the number of frames.</summary>
        private int Run(DiceRollerManager roller, int frames = MaximumUpdates, bool untilStill = true)
        {
            for (int i = 1; i <= frames; i++)
            {
                _frame++;
                // Total time is _frame / 60 s and elapsed time is 1/60 s; for example, the 61st
                // frame is at about 1.017 s. PrepareDraw follows every Update.
                roller.Update(new GameTime(TimeSpan.FromSeconds(_frame / 60.0), TimeSpan.FromSeconds(1 / 60.0)));
                roller.PrepareDraw(fixture.Game.GraphicsDevice, null);
                // With untilStill false, every frame runs and the result is always frames; the
                // tray test uses this to give a move a fixed stretch of time.
                if (untilStill && !roller.IsDiceRolling)
                    return i;
            }
            return frames;
        }

        /// <summary>
        /// Each case gives two five-value outcomes. The second is rolled with isFirstRoll false,
        /// after the first has settled.
        /// </summary>
        [Theory]
        [InlineData("d6", "1,6,3,3,5", "2,2,4,6,1")]
        [InlineData("d12", "12,7,1,9,11", "5,5,2,10,8")]
        public void DiceRolledWithAFixedOutcomeEndOnIt(string dieType, string firstRoll, string secondRoll)
        {
            fixture.Invoke(() =>
            {
                var roller = MakeRoller(dieType);
                // Runs at most two frames; with untilStill on, it stops after the first frame if
                // no dice are rolling.
                Run(roller, 2);
                foreach (var (outcome, isFirstRoll) in new[] { (firstRoll, true), (secondRoll, false) })
                {
                    var values = outcome.Split(',').ToList();
                    // The roller must accept the values and start the dice moving at once. Run
                    // must then stop before the cap, and DieResults must list the scores in the
                    // same order as the values given.
                    Assert.True(roller.RollDiceFixedOutcome(values, isFirstRoll));
                    Assert.True(roller.IsDiceRolling);
                    Assert.True(Run(roller) < MaximumUpdates);
                    Assert.Equal(values, roller.DieResults.Select(result => result.Score));
                }
            });
        }

        [Fact]
        public void ADieSentToTheTrayLeavesThePhysicsSpaceAndComesBackWhenRemoved()
        {
            fixture.Invoke(() =>
            {
                var roller = MakeRoller("d6");
                // A settled roll of 1 to 5, so the third result (index 2) must still score 3 after
                // its trip to the tray.
                roller.RollDiceFixedOutcome(new List<string> { "1", "2", "3", "4", "5" }, true);
                Run(roller);
                var die = roller.DieResults[2];
                // The roller's entity manager is private, so reflection reads the field named
                // entityManager to reach the physics space and the die's rigid body.
                var entityManager = (DiceRollerEntityManager)typeof(DiceRollerManager)
                    .GetField("entityManager", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(roller);
                var space = entityManager.GetAllComponentsOfType<PhysicsWorldComponent>().Single().Space;
                var body = entityManager.GetComponentForEntity<PhysicsComponent>(die.Entity).RigidBody;

                roller.SendItemToTray("DiceTray1", die.Entity);
                // Thirty frames with untilStill off (half a second of game time) for the move to
                // the tray to take effect.
                Run(roller, 30, false);
                Assert.True(die.IsInTray);
                Assert.DoesNotContain(body, space.Entities);

                roller.RemoveItemFromTray(die.Entity);
                Run(roller, 30, false);
                Assert.False(die.IsInTray);
                Assert.Contains(body, space.Entities);
                // The score the die had before the trip must survive it.
                Assert.Equal("3", die.Score);
            });
        }

        /// <summary>
        /// Needs no graphics device, so it runs outside fixture.Invoke. Two specs that differ by
        /// name and viewport Y (0 and 60) must give two tray components, in spec order.
        /// </summary>
        [Fact]
        public void EachDiceTraySpecMakesATrayOfItsOwn()
        {
            var entityManager = new DiceRollerEntityManager();
            var specs = new[] { "DiceTray1", "DiceTray2" }.Select((name, i) => new DiceTraySpec
            {
                Name = name,
                NumOfSlots = 5,
                ViewportSpec = new ViewportSpec { ViewportY = i * 60, ViewportWidth = 320, ViewportHeight = 52 }
            }).ToList();

            DiceTrayFactory.CreateDiceTray(specs, entityManager);

            Assert.Equal(new[] { "DiceTray1", "DiceTray2" }, entityManager.GetAllComponentsOfType<DiceTrayComponent>().Select(tray => tray.Id));
            // Two distinct entities: both trays put on one entity would give a count of 1 here.
            Assert.Equal(2, entityManager.GetAllEntitiesPossessingComponentOfType<DiceTrayComponent>().Distinct().Count());
        }
    }
}

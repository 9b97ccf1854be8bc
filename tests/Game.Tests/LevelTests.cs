using System.Collections.Generic;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The level data, the objectives and the recording of a play, through the game's own classes.</summary>
    public class LevelTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so each test starts in a new scene.
        /// </summary>
        public LevelTests()
        {
            Run.NewScene();
        }

        [Fact]
        public void LevelFileHoldsItsSpawnsInReleaseOrderWithTheirMovements()
        {
            // The file holds three sections in a fixed order (enemies, obstacles, pickups), each
            // an Int32 count followed by that many spawn records.
            byte[] data = ((TextAsset)Resources.Load("Level 1")).bytes;
            int index = 0;
            List<SpawnData>[] sections = new List<SpawnData>[3];
            LevelEditorGameEntityType[] kinds = { LevelEditorGameEntityType.Enemy, LevelEditorGameEntityType.Obstacle, LevelEditorGameEntityType.Pickup };
            for (int s = 0; s < 3; s++)
            {
                // BitConverter reads in the machine's byte order, and the count takes exactly 4
                // bytes.
                int count = System.BitConverter.ToInt32(data, index);
                index += 4;
                sections[s] = new List<SpawnData>();
                for (int i = 0; i < count; i++)
                {
                    // LoadSpawnData moves index past the record it reads; the section's kind goes
                    // with every record.
                    sections[s].Add(SpawnData.LoadSpawnData(data, ref index, kinds[s]));
                }
                // SpawnData's own ordering is used, and the check below holds it to x never
                // increasing along the list.
                sections[s].Sort();
            }

            // Landing exactly on the end proves every record was read at its full length, with no
            // bytes left over.
            Assert.Equal(data.Length, index);
            Assert.Equal(27, sections[0].Count);
            Assert.Empty(sections[1]);
            // Order() makes the check independent of file order, so the expected types must be
            // listed in ascending value.
            Assert.Equal(new ushort[] { (ushort)PickupType.Automatic, (ushort)PickupType.SpermicidalWave }, sections[2].Select(p => p.type).Order());
            // Enemy types must lie in the enum range from standardSperm to goldSperm inclusive.
            Assert.All(sections[0], e => Assert.True(e.type >= (ushort)EnemyType.standardSperm && e.type <= (ushort)EnemyType.goldSperm));
            for (int i = 1; i < sections[0].Count; i++)
            {
                Assert.True(sections[0][i - 1].pos.x >= sections[0][i].pos.x);
            }

            // Both movement components are added before setup, as a spawned sperm carries them;
            // only the horizontal speeds are checked.
            GameObject sperm = new GameObject("Sperm");
            HorizontalMovement horizontal = sperm.AddComponent<HorizontalMovement>();
            sperm.AddComponent<VerticalMovement>();
            SpawnData.ContinueGameEntitySetup(sections[0][0], sperm);
            Assert.InRange(horizontal.minSpeed, 80f, 200f);
            Assert.True(horizontal.maxSpeed >= horizontal.minSpeed);
        }

        [Fact]
        public void CaptureObjectiveCountsOnlyItsEnemiesAndIsMetOnce()
        {
            // Expected counts: hiv adds nothing, gold makes 1, standard makes 2 and meets the
            // target, and silver leaves Actual at 2.
            LevelObjective objective = new LevelObjective { type = LevelObjective.ObjectiveType.CaptureXEnemies, target = 2, enemyType = EnemyType.anySperm };
            List<object> met = new List<object>();
            // Each ObjectiveMet is recorded, so a second notice for the same objective would fail
            // the last assertion.
            NotificationCenter.AddListener(n => met.Add(n.data), NotificationType.ObjectiveMet);
            objective.StartTracking();

            Hit(EnemyType.hiv);
            Hit(EnemyType.goldSperm);
            Assert.False(objective.IsMet);
            Assert.Equal(1, objective.Actual);
            Hit(EnemyType.standardSperm);
            Hit(EnemyType.silverSperm);
            objective.StopTracking();
            // A hit after StopTracking must not count.
            Hit(EnemyType.bronzeSperm);

            Assert.True(objective.IsMet);
            Assert.Equal(2, objective.Actual);
            Assert.Equal(new object[] { objective }, met);
        }

        /// <summary>
        /// Posts a condom hitting an enemy of the given type, the event the objective counts by.
        /// </summary>
        private static void Hit(EnemyType type)
        {
            GameObject enemy = new GameObject("Enemy");
            // The enemy is created inactive and only its type is set; nothing but that type takes
            // part in the hit.
            enemy.SetActive(false);
            enemy.AddComponent<Enemy>().type = type;
            CondomBase condom = new GameObject("Condom").AddComponent<DefaultCondomForTest>();
            NotificationCenter.Post(NotificationType.HitSomething, new HitEvent { hitObject = enemy, projectile = condom });
        }

        /// <summary>
        /// Capturing does nothing here, so a hit only affects the listeners of HitSomething.
        /// </summary>
        private class DefaultCondomForTest : CondomBase
        {
            public override void CapturedEnemy(Enemy enemy)
            {
            }
        }

        [Fact]
        public void PlayIsRecordedAtItsTicksAndReadsBackAsTheSameEvents()
        {
            GameObject levels = new GameObject("Levels");
            // The progression manager is disabled; the level mapping has no objectives, so none
            // can end the game early.
            Kit.Add<LevelWithStageEffectsProgressionManager>(levels, m => m.enabled = false);
            Kit.Add<LevelsManager>(levels, l => l.levels = new[] { new LevelMapping { levelName = "Level 1", objectives = new LevelObjective[0] } });
            Kit.Add<RecordingManager>(new GameObject("Recording"));
            // Every CustomFixedUpdate advances the tick by one from the start, so Fire lands on
            // tick 1 and the pickup on tick 3.
            NotificationCenter.Post(NotificationType.GameStart);
            NotificationCenter.Post(NotificationType.CelebrityDisappeared);
            RecordingManager.Instance.CustomFixedUpdate();
            NotificationCenter.Post(NotificationType.Fire, new Vector2(100, 200));
            RecordingManager.Instance.CustomFixedUpdate();
            RecordingManager.Instance.CustomFixedUpdate();
            NotificationCenter.Post(NotificationType.PickedUpWeaponUpgrade, PickupType.Rocket);
            NotificationCenter.Post(NotificationType.FireSpermicidalWave);
            // GameStart, CelebrityDisappeared and GameOver are not recorded; only the three play
            // events are.
            NotificationCenter.Post(NotificationType.GameOver);

            // The replay is Base64 of encoded events placed back to back; each decode moves index
            // to the next one.
            byte[] replay = System.Convert.FromBase64String(RecordingManager.Instance.GetReplayData());
            int index = 0;
            List<RecordedEvent> events = new List<RecordedEvent>();
            while (index < replay.Length)
            {
                events.Add(RecordedEvent.DecodeFromBytes(replay, ref index));
            }

            Assert.Equal(3, events.Count);
            Assert.Equal((RecordedEvent.RecordedEventType.Fire, 1), (events[0].GetRecordedEventType(), events[0].tick));
            object fired = null;
            // The listener is added only after recording, so it catches the playback alone.
            NotificationCenter.AddListener(n => fired = n.data, NotificationType.Fire);
            events[0].PlayBack();
            Assert.Equal(new Vector2(100, 200), fired);
            PickedUpWeaponUpgradeRecordedEvent pickup = Assert.IsType<PickedUpWeaponUpgradeRecordedEvent>(events[1]);
            Assert.Equal((3, PickupType.Rocket), (pickup.tick, pickup.pickupType));
            Assert.IsType<FiredSpermicidalWaveRecordedEvent>(events[2]);
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// The play field: the play screen and its HUD, the game's play managers (on Scene.Game), the prefabs that the
    /// pools clone, the levels and the level with stage effects. The field's frame has x 0 at the screen's left edge
    /// and 1024 at its right edge: enemies come in from the left, the dispenser sits at the right and fires left.
    /// </summary>
    internal static class Play
    {
        /// <summary>
        /// These are set by Build. Menus reads stageLevel, so Play.Build must come first.
        /// </summary>
        internal static GameObject playScreen, background;
        internal static Transform sceneryAnchor;
        internal static Level stageLevel;

        /// <summary>
        /// Every EnemyType value from 0 up to, but not including, anyEnemy. The cast assumes those
        /// values have no gaps, and the prefab and pool names are these values' names.
        /// </summary>
        private static readonly EnemyType[] Enemies = Enumerable.Range(0, (int)EnemyType.anyEnemy).Select(i => (EnemyType)i).ToArray();
        /// <summary>
        /// The prefabs for these are named "Pickup" plus the type, such as "PickupRocket", which
        /// StageLevel looks up.
        /// </summary>
        private static readonly PickupType[] Pickups = { PickupType.Automatic, PickupType.GiantCondom, PickupType.Homing, PickupType.Rocket, PickupType.SpermicidalWave };

        internal static void Build()
        {
            // Prefabs come first because the play screen and the managers take them. The managers
            // come last because they look up Field, CondomDispenser, FireInput and
            // ButtonSpermicidalWave under the play screen.
            Dictionary<string, PoolObject> prefabs = BuildPrefabs();
            BuildBackground();
            BuildPlayScreen(prefabs);
            BuildManagers(prefabs);
        }

        private static void BuildBackground()
        {
            // A z of 50 puts the background behind the play screen, and it starts inactive.
            background = Kit.Node(Scene.UI, "Background", 0, 0, 50);
            background.SetActive(false);
            // The background's three parts, side by side, that a skin's three textures replace.
            Kit.Add<BackgroundManager>(background, b => b.backgrounds = Enumerable.Range(0, 3)
                .Select(i => Kit.Texture(background.transform, "BackgroundTexture" + i, "background" + i, -341 + 341 * i)).ToArray());
            // The textures above sit at x -341, 0 and 341, about a third of 1024 each. The cells
            // sit at (-300, 200), (0, 50) and (300, -100).
            for (int i = 0; i < 3; i++)
            {
                Kit.Add<CellAnim>(Kit.Sprite(background.transform, "Cell" + i, "cell", -300 + 300 * i, 200 - 150 * i).gameObject);
            }
            // A z of -1 puts the scenery in front of the background textures.
            sceneryAnchor = Kit.Node(background.transform, "SceneryAnchor", 0, 0, -1).transform;

            // The scenery a skin replaces: props scroll by behind the play field while a level is played. The scene's
            // scenery is an instance of the prefab that a skin's bundle carries again.
            GameObject sceneryPrefab = Kit.Prefab("Scenery");
            PooledLootTable props = Kit.Add<PooledLootTable>(sceneryPrefab, t => t.useRandomSingleton = false);
            for (int i = 0; i < 3; i++)
            {
                GameObject prop = Kit.Prefab("SceneryProp" + i);
                Kit.Add<PoolObject>(prop);
                if (i == 0)
                {
                    Kit.Add<SceneryPropFromBottomScreenEdge>(prop);
                }
                else if (i == 1)
                {
                    Kit.Add<SceneryPropFromTopScreenEdge>(prop);
                }
                else
                {
                    Kit.Add<SceneryProp>(prop, p => { p.minRotation = -20; p.maxRotation = 20; p.minYScale = 0.8f; });
                }
                Kit.Texture(prop.transform, "Texture", "sceneryProp" + i).transform.localScale = new Vector3(300, 200, 1);
                // Each prop has weight 1 and room for three pooled copies.
                props.items.Add(new LootTable.LootItem { transform = prop.transform, weight = 1, poolCapacity = 3 });
            }
            Kit.Add<SceneryGenerator>(sceneryPrefab, g => g.sceneryPrefabs = props);
            // The prefab is inactive while it is copied, so the copy's components do not wake
            // until it has its name and parent. Since the background is still inactive, they wake
            // only once the background is shown.
            sceneryPrefab.SetActive(false);
            GameObject scenery = UnityEngine.Object.Instantiate(sceneryPrefab);
            sceneryPrefab.SetActive(true);
            scenery.name = "Scenery";
            scenery.transform.parent = background.transform;
            scenery.SetActive(true);
        }

        private static void BuildPlayScreen(Dictionary<string, PoolObject> prefabs)
        {
            playScreen = Kit.Node(Scene.UI, "PlayScreen");
            playScreen.SetActive(false);
            Transform screen = playScreen.transform;

            // Behind everything of the field: a tap on empty field fires.
            GameObject fireInput = Kit.Node(screen, "FireInput", 0, 0, 5);
            // The collider covers the full 1024 by 768 screen, at z 5.
            Kit.Collider(fireInput, 1024, 768);
            Kit.Add<FireInputController>(fireInput);

            // Placing the field at x -512 makes field x 0 the screen's left edge.
            Transform field = Kit.Node(screen, "Field", -512).transform;
            // Field x 964 is 60 in from the right edge, so the 80-wide collider spans 924 to 1004.
            GameObject dispenser = Kit.Node(field, "CondomDispenser", 964);
            Kit.Collider(dispenser, 80, 80);
            Kit.Sprite(dispenser.transform, "Sprite", "dispenser");
            Transform weapons = Kit.Node(dispenser.transform, "Weapons").transform;
            Kit.Add<CondomDispenser>(dispenser, d =>
            {
                d.moveSpeed = 3000;
                d.defaultWeapon = Kit.Node<DefaultWeapon>(weapons, "DefaultWeapon", 0, 0, w => w.condomPrefab = prefabs["Condom"]);
                d.otherWeapons = new Weapon[]
                {
                    Kit.Node<TimedWeapon>(weapons, "TimedWeapon", 0, 0, w =>
                    {
                        w.type = PickupType.Automatic;
                        w.condomPrefab = prefabs["AutomaticCondom"];
                        w.isAutomatic = true;
                        // 240 a minute is one shot every 0.25 s.
                        w.time = 8;
                        w.fireRatePerMinute = 240;
                    }),
                    Kit.Node<AmmoWeapon>(weapons, "GiantCondomWeapon", 0, 0, w =>
                    {
                        w.type = PickupType.GiantCondom;
                        w.condomPrefab = prefabs["GiantCondom"];
                        w.ammo = 3;
                        w.fireSound = SoundEvent.giantCondom;
                    }),
                    Kit.Node<HomingCondomWeapon>(weapons, "HomingCondomWeapon", 0, 0, w =>
                    {
                        w.type = PickupType.Homing;
                        w.condomPrefab = prefabs["Condom"];
                        // This weapon takes both the plain and the homing condom prefabs, with
                        // homingAmmo at 4.
                        w.homingCondomPrefab = prefabs["HomingCondom"];
                        w.homingAmmo = 4;
                    }),
                    Kit.Node<AmmoWeapon>(weapons, "RocketWeapon", 0, 0, w =>
                    {
                        w.type = PickupType.Rocket;
                        w.condomPrefab = prefabs["RocketCondom"];
                        w.ammo = 3;
                        w.fireSound = SoundEvent.torpedo;
                    }),
                };
            });
            Kit.Add<TweakCondomDispenserValues>(dispenser);
            Kit.Add<CapturedEntitiesZOrderManager>(dispenser, m =>
            {
                // Both anchors are children of the field.
                m.capturedEntitiesAnchorLeft = Kit.Node(field, "CapturedEnemies").transform;
                m.capturedEntitiesAnchorRight = Kit.Node(field, "CapturedProjectiles").transform;
            });

            // This node sits under the screen, not the field, so screen x 512 is the right edge,
            // which is field x 1024.
            GameObject waves = Kit.Node(screen, "SpermicidalWaves", 512);
            GameObject follower = Kit.Node(screen, "SpermicidalWaveParticles", 0, 0, -3);
            Kit.Add<ParticleSystem>(follower);
            Kit.Add<SpermicidalWaveManager>(waves, m =>
            {
                m.spermicidalWavePrefab = prefabs["SpermicidalWave"];
                m.anchor = waves.transform;
                m.spermicidalWaveParticleSystem = Kit.Add<SpermicidalWaveFollower>(follower);
                m.condomDispenser = dispenser.GetComponent<CondomDispenser>();
            });
            Kit.Add<ProjectileParticleSystem>(Kit.Node(screen, "ProjectileParticles", 0, 0, -4));
            // The bubbles at z 4 are behind the field, and the particle nodes at -3 and -4 are in
            // front of it.
            Kit.Add<BubblesParticleSystem>(Kit.Node(screen, "Bubbles", 0, 0, 4));

            // The HUD, in front of the field.
            Transform hud = Kit.Node(screen, "HUD", 0, 0, -10).transform;
            // This uses Kit.Button rather than Menus.Button, so the pause button has no slide
            // transition.
            Kit.Button<ButtonMenuTransitionEvent>(hud, "ButtonPause", "II", -462, 334, b => b.transition = MenuManager.MenuTransition.Pause, 80, 80);
            GameObject waveButton = Kit.Node(hud, "ButtonSpermicidalWave", -440, -320);
            Kit.Collider(waveButton, 120, 120);
            Kit.Add<ButtonSpermicidalWave>(waveButton, b =>
            {
                b.sprite = Kit.Sprite(waveButton.transform, "Icon", "spermicidalWave");
                b.counter = Kit.Label(waveButton.transform, "Counter", "0", 40, -40);
            });
            Kit.Add<ScoreManager>(Kit.Node(hud, "Score", 380, 340), s =>
            {
                s.label = Kit.Label(s.transform, "ScoreLabel", "00000");
                // The bonuses anchor hangs from the HUD, not from the score node.
                s.bonusesAnchor = Kit.Node(hud, "ScoreBonuses").transform;
                s.hitPointsBonusPrefab = prefabs["HitPointsBonus"];
            });
            GameObject timer = Kit.Node(hud, "Timer", -440, -220);
            Kit.Label(timer.transform, "TimeLabel", "");
            Kit.Add<TimerEffects>(timer);
            // -340 is the y of the ammo-left label below.
            Kit.Add<WeaponUpgradeHUD>(Kit.Label(hud, "WeaponUpgradeLabel", "", 0, -300).gameObject, w => w.posYWhenWithoutLimitedAmmo = -340);
            Kit.Add<AmmoLeftHUD>(Kit.Label(hud, "AmmoLeftLabel", "", 0, -340).gameObject);
            Transform scoreBar = Kit.Node(hud, "ScoreBar", 0, 340).transform;
            // A z of 1 keeps the bar behind the star targets.
            Kit.Sprite(scoreBar, "Bar", "scoreBar").transform.localPosition = new Vector3(0, 0, 1);
            // Enum.Parse throws if there is no SoundEvent named reachedTargetStar1, 2 or 3.
            Kit.Add<ScoreBar>(scoreBar.gameObject, b => b.starTargets = Enumerable.Range(1, 3).Select(i =>
                Kit.Add<StarTarget>(Kit.Sprite(scoreBar, "StarTarget" + i, "StarEmpty").gameObject,
                    s => s.starReached = (SoundEvent)Enum.Parse(typeof(SoundEvent), "reachedTargetStar" + i))).ToArray());
            Kit.Add<AnnouncementManager>(Kit.Node(hud, "Announcements", 0, 120), a =>
            {
                a.announcementsAnchor = a.transform;
                a.announcementPrefab = prefabs["TextAnnouncement"];
            });
            GameObject counter = Kit.Node(hud, "StartCounter");
            Kit.Label(counter.transform, "CounterLabel", "");
            Kit.Add<StartCounter>(counter);
            // After a replay whose catches differ from the recording's, over whatever screen follows.
            GameObject cheated = Kit.Node(Scene.UI, "PlayerCheated", 0, 330, -60);
            GameObject cheatedLabel = Kit.Label(cheated.transform, "PlayerCheatedLabel", "").gameObject;
            Kit.Add<PlayerCheatedDisplay>(cheated, d => d.label = cheatedLabel);
        }

        // On Scene.Game beside MenuManager: the managers of a played level.
        private static void BuildManagers(Dictionary<string, PoolObject> prefabs)
        {
            GameObject game = Scene.Game;
            Transform field = Kit.Find(playScreen.transform, "Field");
            Transform sperms = Kit.Node(field, "Sperms").transform;
            Transform viruses = Kit.Node(field, "Viruses").transform;
            // All three anchors are under the field and are shared by both spawn managers.
            Transform afterGameOver = Kit.Node(field, "SpermsAfterGameOver").transform;

            // This throws KeyNotFoundException for any name BuildPrefabs did not build.
            Func<string, int, PrePooler.PrePoolInfo> pool = (n, q) => new PrePooler.PrePoolInfo { prefab = prefabs[n], quantity = q };
            Kit.Add<PrePooler>(game, p => p.prePools = new[]
            {
                pool("Condom", 16), pool("AutomaticCondom", 16), pool("GiantCondom", 4), pool("HomingCondom", 8), pool("RocketCondom", 4), pool("HitPointsBonus", 24),
            });
            TimeManager timeManager = Kit.Add<TimeManager>(game);
            Kit.Add<RecordingManager>(game);
            Kit.Add<ScrollingManager>(game);
            Kit.Add<LevelsManager>(game, l => l.levels = Levels());
            Kit.Add<LevelFromDiskProgressionManager>(game);
            // The stage-effects managers start disabled, while the from-disk ones are left
            // enabled.
            Kit.Add<LevelWithStageEffectsProgressionManager>(game, m => m.enabled = false);
            Kit.Add<LevelWithStageEffectsGameEntitySpawnManager>(game, m =>
            {
                m.enabled = false;
                m.anchorSperms = sperms;
                m.anchorViruses = viruses;
                m.anchorSpermForAfterGameOver = afterGameOver;
            });
            LevelFromDiskGameEntitySpawnManager spawner = Kit.Add<LevelFromDiskGameEntitySpawnManager>(game, s =>
            {
                // The pools hold 16 of each enemy and 3 of each pickup and obstacle. BuildPrefabs
                // makes one prefab per ObstacleType, so every obstacle lookup here finds one.
                s.enemyPoolsInfo = Enemies.Select(e => pool(e.ToString(), 16)).ToArray();
                s.pickupPoolsInfo = Pickups.Select(p => pool("Pickup" + p, 3)).ToArray();
                s.obstaclePoolsInfo = Enum.GetValues(typeof(ObstacleType)).Cast<ObstacleType>().Select(o => pool(o.ToString(), 3)).ToArray();
                s.celebrityPrefabs = Celebrities();
                s.progressTransform = Kit.Node(game.transform, "ProgressMarker").transform;
                s.anchorSperms = sperms;
                s.anchorViruses = viruses;
                s.anchorSpermForAfterGameOver = afterGameOver;
            });
            Kit.Add<GameUpdateManager>(game, g =>
            {
                g.timeManager = timeManager;
                // These are found by name, so renaming those nodes in BuildPlayScreen makes these
                // lookups fail with a null reference.
                g.condomDispenser = Kit.Find(playScreen.transform, "CondomDispenser").GetComponent<CondomDispenser>();
                g.fireInputController = Kit.Find(playScreen.transform, "FireInput").GetComponent<FireInputController>();
                g.buttonSpermicidalWave = Kit.Find(playScreen.transform, "ButtonSpermicidalWave").GetComponent<ButtonSpermicidalWave>();
                g.levelFromDiskGameEntitySpawnManager = spawner;
            });
            // The stage level is built last, once the field and the prefabs exist.
            stageLevel = StageLevel(prefabs, field);
        }

        // The levels of the level list: the file each loads, its time, the score of each star and its objectives.
        private static LevelMapping[] Levels()
        {
            // The times, the objectives and Range(0, 10) below must all cover the same ten levels.
            int[] times = { 60, 60, 60, 60, 75, 75, 75, 90, 90, 90 };
            LevelObjective[][] objectives =
            {
                new[] { Capture(10, EnemyType.anySperm), Survive(30) },
                new[] { Capture(5, EnemyType.anyEnemy), Ammo(25) },
                new[] { Capture(2, EnemyType.chlamydia), Capture(15, EnemyType.anySperm) },
                new[] { Capture(3, EnemyType.anyVirus), Survive(50) },
                new[] { Capture(2, EnemyType.herpes), Ammo(60) },
                new[] { Capture(2, EnemyType.anyVirus, PickupType.Homing), Survive(60) },
                new[] { Capture(25, EnemyType.anySperm), Capture(5, EnemyType.anyVirus) },
                new[] { Capture(3, EnemyType.goldSperm), Ammo(90) },
                new[] { Capture(5, EnemyType.anyVirus, PickupType.Rocket), Survive(80) },
                new[] { Capture(40, EnemyType.anyEnemy), Capture(4, EnemyType.syphilis) },
            };
            // Star scores rise by 300 a level, with the second and third being twice and three
            // times the first. Level 1 needs 500, 1000 and 1500; level 10 (i = 9) needs 3200, 6400
            // and 9600.
            return Enumerable.Range(0, 10).Select(i => new LevelMapping
            {
                levelName = "Level " + (i + 1),
                levelTime = times[i],
                star1Threshold = 500 + 300 * i,
                star2Threshold = 2 * (500 + 300 * i),
                star3Threshold = 3 * (500 + 300 * i),
                objectives = objectives[i],
            }).ToArray();
        }

        /// <summary>
        /// The weapon type defaults to AnyWeapon.
        /// </summary>
        private static LevelObjective Capture(int target, EnemyType enemyType, PickupType weaponType = PickupType.AnyWeapon)
        {
            return new LevelObjective { type = LevelObjective.ObjectiveType.CaptureXEnemies, target = target, enemyType = enemyType, weaponType = weaponType };
        }

        private static LevelObjective Survive(int seconds)
        {
            // Here target is in seconds; for Ammo it is in shots.
            return new LevelObjective { type = LevelObjective.ObjectiveType.SurviveForXTime, target = seconds };
        }

        private static LevelObjective Ammo(int shots)
        {
            return new LevelObjective { type = LevelObjective.ObjectiveType.LimitedAmmo, target = shots };
        }

        // A timed level whose stages change the odds of its enemies; its level end comes in near the end.
        private static Level StageLevel(Dictionary<string, PoolObject> prefabs, Transform field)
        {
            GameObject go = Kit.Node(Scene.Game.transform, "StageLevel");
            // The stage level is built inactive.
            go.SetActive(false);
            PooledLootTable enemies = Kit.Node<PooledLootTable>(go.transform, "Enemies");
            // Items with weight 0 are listed so the stage effects have an entry to change. Pickups
            // and obstacles are drawn from the same table as the sperms.
            foreach (var item in new[] { ("standardSperm", 6), ("bronzeSperm", 2), ("goldSperm", 0), ("PickupGiantCondom", 1), ("DestructableCondomObstacle", 1),
                ("CheckpointDispenserObstacle", 0), ("SlowDownCondomObstacle", 0), ("SpeedUpLevelDispenserObstacle", 0), ("PickupRocket", 0) })
            {
                // Each name must be a key of prefabs, or this line throws.
                enemies.items.Add(new LootTable.LootItem { transform = prefabs[item.Item1].transform, weight = item.Item2, poolCapacity = 12 });
            }
            // Effect nodes are named "Stage" + stage + item, such as "Stage2goldSperm".
            Action<int, string, LootTable.Operation, float> effect = (stage, item, op, value) => Kit.Node<StageEffect>(go.transform, "Stage" + stage + item, 0, 0, e =>
            {
                e.atStage = stage;
                e.lootTable = enemies;
                e.item = prefabs[item].transform;
                e.operation = op;
                e.value = value;
            });
            // Starting from weight 0, CheckpointDispenserObstacle goes to 1 at stage 1 and back to
            // 0 at stage 2. standardSperm goes from 6 to 3 at stage 3.
            effect(1, "CheckpointDispenserObstacle", LootTable.Operation.Add, 1);
            effect(2, "CheckpointDispenserObstacle", LootTable.Operation.Multiply, 0);
            effect(1, "SlowDownCondomObstacle", LootTable.Operation.Add, 1);
            effect(2, "goldSperm", LootTable.Operation.Add, 3);
            effect(2, "SpeedUpLevelDispenserObstacle", LootTable.Operation.Add, 1);
            effect(3, "standardSperm", LootTable.Operation.Multiply, 0.5f);
            effect(3, "PickupRocket", LootTable.Operation.Add, 2);

            GameObject levelEnd = Kit.Prefab("LevelEnd");
            Kit.Add<LevelEnd>(levelEnd);
            // With min and max equal, the level end always moves at 300.
            Kit.Add<HorizontalMovementAccordingToScale>(levelEnd, m => { m.minSpeed = 300; m.maxSpeed = 300; });
            Kit.Texture(levelEnd.transform, "Texture", "levelEnd");
            Kit.Add<LevelEndProp>(Kit.Sprite(levelEnd.transform, "Flag", "levelEndFlag", 0, 192).gameObject);
            return Kit.Add<Level>(go, l =>
            {
                l.enemiesLootTable = enemies;
                // The seed is fixed at 7.
                l.seed = 7;
                l.levelTime = 45;
                l.levelEndPrefab = levelEnd.transform;
                // The anchor sits at z 1 under the field.
                l.levelEndAnchor = Kit.Node(field, "LevelEndAnchor", 0, 0, 1).transform;
            });
        }

        // The prefabs the pools clone, by name.
        private static Dictionary<string, PoolObject> BuildPrefabs()
        {
            Dictionary<string, PoolObject> prefabs = new Dictionary<string, PoolObject>();
            foreach (EnemyType type in Enemies)
            {
                // Viruses are the types before standardSperm, and sperms are the ones from it on.
                bool virus = type < EnemyType.standardSperm;
                // Viruses are 70 by 70 and sperms 90 by 36.
                GameObject go = Entity(prefabs, type.ToString(), virus ? 70 : 90, virus ? 70 : 36);
                Enemy enemy = virus ? Kit.Add<Virus>(go) : Kit.Add<Enemy>(go);
                enemy.type = type;
                // standardSperm scores 100 and the next three score 200, 300 and 500. A fifth
                // sperm type would index past the array.
                enemy.points = virus ? 150 : new[] { 100, 200, 300, 500 }[type - EnemyType.standardSperm];
                enemy.hitOffset = new Vector3(30, 0, 0);
                // A virus's sound is picked by its value, so the seven slots cover values 0 to 6.
                enemy.caughtSounds = virus
                    ? new[] { new[] { SoundEvent.catchChlamydia, SoundEvent.catchGonorrhea, SoundEvent.catchHerpes, SoundEvent.catchHIV, SoundEvent.catchHPV, SoundEvent.catchSyphilis, SoundEvent.catchVirus5 }[(int)type] }
                    : new[] { SoundEvent.catchSperm1, SoundEvent.catchSperm2, SoundEvent.catchSperm3 };
                // The level files' records: HorizontalMovement, then VerticalMovement.
                Kit.Add<HorizontalMovement>(go, m => { m.minSpeed = 80; m.maxSpeed = 200; });
                // Keep this after HorizontalMovement to match the record order above.
                Kit.Add<VerticalMovement>(go);
                if (type == EnemyType.gonorrhea)
                {
                    // Only gonorrhea splits, at field x 450.
                    Kit.Add<SplitBehaviour>(go, s => s.splitAtX = 450);
                }
                Kit.Add<DespawnOnGameOverOrStartReplay>(go);
            }
            foreach (PickupType type in Pickups)
            {
                GameObject go = Entity(prefabs, "Pickup" + type, 70, 70);
                // The wave pickup has its own class, and the other pickups are weapon upgrades.
                Pickup pickup = type == PickupType.SpermicidalWave ? Kit.Add<PickupSpermicidalWave>(go) : (Pickup)Kit.Add<PickupWeaponUpgrade>(go);
                pickup.type = type;
                Kit.Add<HorizontalMovement>(go, m => { m.minSpeed = 0; m.maxSpeed = 60; });
                Kit.Add<DespawnOnGameOverOrStartReplay>(go);
            }
            foreach (ObstacleType type in Enum.GetValues(typeof(ObstacleType)))
            {
                string name = type.ToString();
                bool forDispenser = name.Contains("DispenserObstacle"), small = name.StartsWith("Small");
                // Dispenser obstacles are 120 by 1600, small ones 80 by 160, and the rest 80 by
                // 320.
                GameObject go = Entity(prefabs, name, forDispenser ? 120 : 80, forDispenser ? 1600 : small ? 160 : 320);
                Kit.Add<Obstacle>(go, o => o.type = type);
                // The level files' records: the obstacle's own codec, then HorizontalMovement.
                if (name.Contains("Destructable") || name.Contains("Indestructable"))
                {
                    // The test above needs both words because Contains is case-sensitive, so
                    // "Indestructable" does not contain "Destructable". Hits are 0 for
                    // indestructible, 1 for Single, 2 for Small and 5 otherwise.
                    int hits = name.Contains("Indestructable") ? 0 : name.StartsWith("Single") ? 1 : small ? 2 : 5;
                    Kit.Add<HitableObstacle>(go, h =>
                    {
                        h.hits = hits;
                        // There is at least one part even with 0 hits. y = (i - hits / 2) * 60
                        // uses integer division, so 5 hits give -120 to 120 and 2 hits give -60
                        // and 0.
                        h.parts = Enumerable.Range(0, Math.Max(hits, 1)).Select(i =>
                        {
                            UISprite part = Kit.Sprite(go.transform, "Part" + i, "cellPart", 0, (i - hits / 2) * 60);
                            Kit.Add<CellPartRemoveEffect>(part.gameObject);
                            return part.gameObject;
                        }).ToArray();
                        h.destructibleSounds = new[] { SoundEvent.destructibleObstacleHit1, SoundEvent.destructibleObstacleHit2, SoundEvent.destructibleObstacleHit3 };
                        h.indestructibleSound = SoundEvent.indestructibleObstacleHit;
                    });
                    Kit.Add<CellPartHitEffect>(Kit.Sprite(go.transform, "HitFlash", "cellHit").gameObject);
                }
                else if (name.Contains("CondomObstacle"))
                {
                    // Destructible condom obstacles also contain "CondomObstacle" but are taken by
                    // the first branch, so the branch order matters. SlowDown gets 0.5 and the
                    // others 1.6.
                    Kit.Add<CondomSpeedAffector>(go, a => a.speedFactor = name.StartsWith("SlowDown") ? 0.5f : 1.6f);
                }
                else if (type == ObstacleType.CheckpointDispenserObstacle)
                {
                    Kit.Add<Checkpoint>(go);
                }
                else
                {
                    bool slow = name.StartsWith("SlowDown");
                    Kit.Add<LevelSpeedAffector>(go, a =>
                    {
                        // Slow obstacles get 0.5 and the others 1.6, each with a transition of 1
                        // and a reset after 3.
                        a.changeLevelSpeedEvent = new ChangeLevelSpeedEvent { speedFactor = slow ? 0.5f : 1.6f, transitionTime = 1, resetAfterTime = 3 };
                        a.soundEvent = slow ? SoundEvent.speedDown : SoundEvent.speedUp;
                    });
                }
                // A speed range of 0 to 0 gives obstacles no speed of their own. This is added
                // after the obstacle's own codec.
                Kit.Add<HorizontalMovement>(go, m => { m.minSpeed = 0; m.maxSpeed = 0; });
                Kit.Add<DespawnOnGameOverOrStartReplay>(go);
            }

            // The condom speeds are negative, matching condoms fired leftwards; the wave's speed
            // is positive.
            Condom<Condom>(prefabs, "Condom", PickupType.DefaultWeapon, -900);
            Condom<Condom>(prefabs, "AutomaticCondom", PickupType.Automatic, -1100);
            Condom<RocketCondom>(prefabs, "RocketCondom", PickupType.Rocket, -1200);
            GiantCondom giant = Condom<GiantCondom>(prefabs, "GiantCondom", PickupType.GiantCondom, -700, 120, 120);
            // "Sprite" is the child that Entity makes.
            giant.contracted = giant.transform.Find("Sprite").gameObject;
            giant.expanded = Kit.Sprite(giant.transform, "Expanded", "giantCondomExpanded").gameObject;
            // The expanded picture is twice as wide and starts hidden.
            giant.expanded.transform.localScale = new Vector3(2, 1, 1);
            giant.expanded.SetActive(false);
            HomingCondom homing = Condom<HomingCondom>(prefabs, "HomingCondom", PickupType.Homing, -100);
            homing.sprite = homing.transform.Find("Sprite");
            // At 768 high, the wave's collider spans the screen's full height.
            SpermicidalWave wave = Condom<SpermicidalWave>(prefabs, "SpermicidalWave", PickupType.SpermicidalWave, 700, 100, 768);
            wave.isObstructedByObstacle = false;

            foreach (string name in new[] { "TextAnnouncement", "HitPointsBonus" })
            {
                GameObject go = Kit.Prefab(name);
                prefabs[name] = Kit.Add<PoolObject>(go);
                Kit.Label(go.transform, "Label", "");
                // Bonuses rise at 40 and announcements at 5.
                Kit.Add<TextAnnouncement>(go, a => a.upSpeed = name == "HitPointsBonus" ? 40 : 5);
            }
            return prefabs;
        }

        // A pooled entity: its collider, its picture, and the DataCodecs that follow in the order the level files have.
        private static GameObject Entity(Dictionary<string, PoolObject> prefabs, string name, float width, float height)
        {
            GameObject go = Kit.Prefab(name);
            // The indexer replaces any earlier entry with the same name.
            prefabs[name] = Kit.Add<PoolObject>(go);
            Kit.Collider(go, width, height);
            // The sprite's name equals the prefab's name.
            Kit.Sprite(go.transform, "Sprite", name);
            return go;
        }

        private static T Condom<T>(Dictionary<string, PoolObject> prefabs, string name, PickupType type, float speed, float width = 60, float height = 30)
            where T : CondomBase
        {
            GameObject go = Entity(prefabs, name, width, height);
            Kit.Add<DespawnOnGameOverOrStartReplay>(go);
            return Kit.Add<T>(go, c =>
            {
                c.type = type;
                c.speed = speed;
                c.Sprite = go.transform.Find("Sprite").GetComponent<UISprite>();
            });
        }

        // The celebrities that open a level, each with its own voice lines.
        private static PoolObject[] Celebrities()
        {
            return new[] { "blondal", "elsa", "fjalar", "helga", "oskar", "sveppi" }.Select(n =>
            {
                GameObject go = Kit.Prefab("Celebrity_" + n);
                PoolObject poolObject = Kit.Add<PoolObject>(go);
                // Its intro clip brings it in from the left edge, where the spawner puts it.
                Kit.Sprite(go.transform, "Sprite", "celebSperm_" + n, 700);
                // The clip is empty, with a length of 1.
                Kit.Add<Animation>(go).clips.Add(new AnimationClip { name = "CelebIntro", length = 1 });
                // This takes the events named "celebSperm_" + name + "_...", in enum value order.
                // With none, the array is empty.
                Kit.Add<CelebrityIntro>(go, c => c.soundEvents = Enum.GetValues(typeof(SoundEvent)).Cast<SoundEvent>()
                    .Where(e => e.ToString().StartsWith("celebSperm_" + n + "_")).ToArray());
                Kit.Add<DespawnOnGameOverOrStartReplay>(go);
                return poolObject;
            }).ToArray();
        }
    }
}

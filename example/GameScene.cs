/*
 * Builds the Game scene by hand through Build's helpers: every object is made switched off, given
 * its components and named field values, and left for the Finish at the end of Build to switch on
 * in the order it was made. Build makes the pool's prefabs first, then the map, manager, quests,
 * waves, player bar and boards, and returns the pieces the host drives in a Game. Prefab roots are
 * made switched off, so Finish leaves them off and they stay templates, with their children hidden
 * below them. Ids tie the builders together: bullet ids in a plane's attack, enemy ids in the
 * waves and the boss's gun id.
 */
using System.Collections.Generic;
using SkyWar;
using SkyWar.Bullet;
using SkyWar.Enemy;
using SkyWar.Spawner;
using SpaceShooter.GP;
using SpaceShooter.Player;
using UnityEngine;
using UnityEngine.Events;
using static Example.Build;

namespace Example
{
    /// <summary>
    /// The Game scene: the stage flow, its map, pool and prefabs, waves, boards and services.
    /// </summary>
    public static class GameScene
    {
        /// <summary>
        /// Layer numbers for the masks built below as bit shifts: the player mask is 1 &lt;&lt; 8 =
        /// 256, the enemy mask 1 &lt;&lt; 9 = 512, and enemies plus bullets give 512 | 1024 = 1536.
        /// </summary>
        public const int LayerPlayer = 8, LayerEnemy = 9, LayerBullet = 10;

        /// <summary>
        /// What the scene holds, for the host to press its buttons.
        /// </summary>
        public class Game
        {
            public GP_Manager manager;
            public Player_Controller planeBar;
            public Board_Victory victory;
            public Board_Failed failed;
            public Board_Pause pause;
            public Board_Reborn reborn;
            public GameTutorial tutorial;
            public WaveSpawner waves;
            public GP_StageQuests quests;
            /// <summary>
            /// Parent of the enemies the waves spawn; the host scans its children each frame to
            /// aim.
            /// </summary>
            public Transform enemies;
            /// <summary>
            /// One SpawnEnemies per child of the WaveSpawner, in child order, so index 0 is the
            /// first wave; the Reporter numbers waves from this list.
            /// </summary>
            public List<SpawnEnemies> spawners;
            /// <summary>
            /// The same list the PoolingManager is given, each prefab already passed through
            /// Validate.
            /// </summary>
            public List<ObjectPool> prefabs;
            public AudioManager audio;
        }

        /// <summary>
        /// Nothing made here wakes before the Finish at the end, which switches on the queued
        /// objects that asked to be active, so each component's fields are already set when it
        /// wakes.
        /// </summary>
        public static Game Build()
        {
            var loading = Node("Loading");
            Add<LoadingManager>(loading, "animator", Add<Animator>(loading));
            // Both audio sources get a null parent, so Music and Sound are root objects of their
            // own, not children of Audio.
            var audio = Add<AudioManager>(Node("Audio"), "musicSource", Child<AudioSource>("Music", null), "soundSource", Child<AudioSource>("Sound", null));
            var camera = Child<Camera>("CameraPlayer", null);
            // The camera sits 10 units back on z, facing the z = 0 plane where Node places every
            // object.
            camera.transform.position = new Vector3(0, 0, -10);
            Add<VibrateCamera>(camera.gameObject);
            // Child's fields come after its active flag, so true is passed just to reach the speed
            // of 0.5.
            var map = Child<MapController>("Map", null, true, "speed", 0.5f);
            // Pool runs before the rest of the scene is made, so its objects, the PoolingManager
            // among them, come first in Finish's queue.
            var game = new Game { prefabs = Pool(), audio = audio };
            var tutorial = Node("Tutorial");
            game.tutorial = Add<GameTutorial>(tutorial, "hint", Node("Hint", tutorial.transform, false));
            var pauseButton = Node("PauseButton");
            var manager = Node("GP_Manager");
            // Many builds an array of five backdrop objects, all made off; the two banners are
            // root objects made off, and the pause button is on.
            game.manager = Add<GP_Manager>(manager, "listEffectMaps", Many(5, i => Node("Backdrop" + i, manager.transform, false)),
                "btnPause", pauseButton, "victory", Node("VictoryBanner", null, false), "failed", Node("FailedBanner", null, false));
            // These four references and the tutorial are set as plain members after Add, not
            // passed as name-value pairs.
            game.manager.parentItems = Node("Items").transform;
            game.manager.mapController = map;
            game.manager.cameraPlayer = camera;
            game.manager.cameraUI = Child<Camera>("CameraUI", null);
            game.manager.gameTutorial = game.tutorial;

            game.quests = Quests();
            var effects = Node("Effects");
            Add<GP_Effects>(effects, "textEfxAnimator", Add<Animator>(effects), "textEfx", Text("Text", effects.transform));
            Debug(120);
            Add<GP_Touch>(Node("Touch"));
            game.enemies = Node("Enemies").transform;
            game.waves = Waves(game.enemies);
            game.spawners = new List<SpawnEnemies>();
            // Iterating a Transform yields its direct children, here only the three Wave objects
            // Waves made, so the list keeps wave order.
            foreach (Transform wave in game.waves.transform) game.spawners.Add(wave.GetComponent<SpawnEnemies>());

            var bar = Node("PlaneBar");
            var icons = Node("Planes", bar.transform);
            // Three empty plane icons under Planes, the transform the Player_Controller gets as
            // parentPlayers.
            for (int i = 0; i < 3; i++) Node("Plane" + i, icons.transform);
            game.planeBar = Add<Player_Controller>(bar, "parentPlayers", icons.transform);

            // The reborn board is made switched on, unlike the end boards below; the host presses
            // its continue button whenever it is active.
            game.reborn = Reborn();
            game.victory = Victory();
            game.failed = Add<Board_Failed>(Node("BoardFailed", null, false));
            game.pause = Add<Board_Pause>(Node("BoardPause", null, false));
            // Only the three end boards are registered by id; the reborn board is reached through
            // the Game object.
            Add<BoardManager>(Node("BoardManager"), "boards", new List<BoardEntry>
            {
                new BoardEntry { id = BoardID.BoardVictory, board = game.victory },
                new BoardEntry { id = BoardID.BoardFailed, board = game.failed },
                new BoardEntry { id = BoardID.BoardPause, board = game.pause },
            });
            // The coin and gem effect object is the same one the menu builds.
            MenuScene.Effects();
            Finish();
            return game;
        }

        public static GP_Debug Debug(float timeGameDefault)
        {
            var debug = Node("Debug");
            // The two TextMesh children are made first and passed as the text fields;
            // timeGameDefault is set as a member after Add.
            var script = Add<GP_Debug>(debug, "textFPS", Mesh("Fps", debug.transform), "textTime", Mesh("Time", debug.transform));
            script.timeGameDefault = timeGameDefault;
            return script;
        }

        public static GP_StageQuests Quests()
        {
            var quests = Node("StageQuests");
            var t = quests.transform;
            var combo = Text("Combo", t);
            Add<Animator>(combo.gameObject);
            // Two quest nodes, each made off with its own Animator, form the allStageQuests array;
            // the combo text carries an Animator too.
            return Add<GP_StageQuests>(quests, "allStageQuests", Many(2, i => { var q = Node("Quest" + i, t, false); Add<Animator>(q); return q; }),
                "textQuestCombo", combo, "textQuestKill", Text("Kill", t));
        }

        public static Board_Victory Victory()
        {
            // The board is made off, so its Rewards, Boxes and Home children stay hidden even when
            // Finish switches them on.
            var victory = Node("BoardVictory", null, false);
            var rewards = Node("Rewards", victory.transform);
            var boxes = Node("Boxes", rewards.transform);
            // One BonusBox under Boxes, built by the helper the stage info board also uses.
            MenuScene.Box(boxes.transform);
            return Add<Board_Victory>(victory, "btnHome", Node("Home", victory.transform),
                "stageRewards", Add<Stage_Rewards>(rewards, "parentBonus", boxes.transform, "listSprites", Many(8, i => Art("Reward" + i))));
        }

        public static Board_Reborn Reborn()
        {
            var reborn = Node("BoardReborn");
            var t = reborn.transform;
            return Add<Board_Reborn>(reborn, "textTimer", Mesh("Timer", t), "textCount", Text("Count", t), "textCost", Mesh("Cost", t),
                "timerAnimator", Add<Animator>(Node("TimerArt", t)), "sliderRenderer", Sprite("Slider", t), "handleObj", Node("Handle", t).transform);
        }

        /// <summary>
        /// Two waves of basic enemies from the sides, two gunners on a path and the spider boss.
        /// </summary>
        private static WaveSpawner Waves(Transform enemies)
        {
            // Three SpawnEnemies children are made in order, then a WaveSpawner on their parent
            // holding them, the timed entries and the id of the boss's guns.
            var waves = Node("Waves");
            var spawners = new List<SpawnEnemies>();
            for (int w = 0; w < 3; w++)
            {
                // Each wave starts seven seconds after the one before: w = 0, 1, 2 gives timeStart
                // 1, 8 and 15, and each lists seven enemies of id 3002, the basic AirEnemy.
                var fields = new List<object> { "timeStart", 1f + 7 * w, "timeRate", 0.6f, "parentEnemies", enemies, "idEnemies", new List<int>(new[] { 3002, 3002, 3002, 3002, 3002, 3002, 3002 }) };
                for (int i = 0; i < 7; i++)
                {
                    // Even waves take the sign -1 and odd waves +1; for i = 0 to 6 the size runs
                    // 1.5, 1, 0.5, 0, -0.5, -1, -1.5, so wave 0's first enemy starts at x = -1.5
                    // and wave 1's at x = 1.5.
                    float x = (w % 2 == 0 ? -1 : 1) * (1.5f - i * 0.5f);
                    // Field names listPoints1 to listPoints7, one per enemy, each followed by its
                    // path.
                    fields.Add("listPoints" + (i + 1));
                    // Each path enters at y = 11, comes down to y = 2, crosses to the mirrored x
                    // by y = -2 and leaves at y = -11; the middle enemy, at x = 0, flies straight
                    // down.
                    fields.Add(new List<Vector3> { new Vector3(x, 11, 0), new Vector3(x, 2, 0), new Vector3(-x, -2, 0), new Vector3(-x, -11, 0) });
                }
                // The wave is made switched off, so Finish leaves it off.
                var spawner = Child<SpawnEnemies>("Wave" + w, waves.transform, false, fields.ToArray());
                // Only the third wave is marked as last.
                spawner.IsLast = w == 2;
                spawners.Add(spawner);
            }
            // 5101 is the id each boss gun carries in Gun. The entries send the gunner 3001 at 4
            // and at 11 seconds, the second moved one unit on x, and the boss 5001 at 22 seconds
            // at speed 1.
            return Add<WaveSpawner>(waves, "spawners", spawners, "parentEnemies", enemies, "bossPartIds", new[] { 5101 },
                "entries", new List<WaveEntry>
                {
                    new WaveEntry { time = 4, idEnemy = 3001, idPath = 1, speed = 3 },
                    new WaveEntry { time = 11, idEnemy = 3001, idPath = 1, offset = new Vector2(1, 0), speed = 3 },
                    new WaveEntry { time = 22, idEnemy = 5001, idPath = 2, speed = 1 },
                });
        }

        /// <summary>
        /// The pool and its prefabs.
        /// </summary>
        private static List<ObjectPool> Pool()
        {
            // Ids match what other code asks for: 8101 and 8102 are the bullets Player_Attack_1
            // fires, 3001 and 3002 fill the waves, 5001 is the boss, and 2001 is the drone the
            // host's save puts in its first slot.
            var prefabs = new List<ObjectPool>
            {
                Plane(1001), Plane(1002), Drone(2001), Drone(2002),
                AirEnemy(3001, true), AirEnemy(3002, false), Boss(),
                Bullet<Bullet_Linearly>(8101, LayerBullet, LayerEnemy), Bullet<Bullet_Linearly>(8102, LayerBullet, LayerEnemy),
                Bullet<Bullet_Linearly>(8002, LayerBullet, LayerPlayer), Bullet<Bullet_Missile>(8001, LayerBullet, LayerPlayer),
                Prefab(9101, typeof(Item_Coin)),
            };
            // Six prefabs with no script beyond ObjectPool.
            foreach (var id in new[] { 9001, 9002, 9005, 9009, 9012, 9215 }) prefabs.Add(Prefab(id));
            var bomb = Prefab(9008, typeof(EffectController));
            // The bomb's Border sits 20 units up; its clear mask 1536 covers both the enemy and
            // bullet layers, and its enemy mask is 512.
            Add<Megabomb>(bomb.gameObject, "borderPoint", Node("Border", bomb.transform, true, 0, 20).transform,
                "clearMaskTarget", (LayerMask)((1 << LayerEnemy) | (1 << LayerBullet)), "layerEnemy", (LayerMask)(1 << LayerEnemy));
            prefabs.Add(bomb);
            prefabs.Add(Prefab(9024, typeof(EffectController)));
            var warning = Prefab(9021);
            Mesh("Text", warning.transform);
            prefabs.Add(warning);
            // Every prefab, children included, is validated before the PoolingManager receives the
            // list.
            foreach (var prefab in prefabs) Validate(prefab.transform);
            Add<PoolingManager>(Node("Pool"), "prefabs", prefabs);
            return prefabs;
        }

        /// <summary>
        /// The editor's OnValidate pass over a prefab, which fills the references its scripts cache.
        /// </summary>
        public static void Validate(Transform t)
        {
            // SendMessage reaches the scripts on this one object; the recursion then walks the
            // children depth-first, each parent before its children, so nested parts such as a
            // plane's Ship or the boss's guns are reached too.
            t.gameObject.SendMessage("OnValidate");
            foreach (Transform child in t) Validate(child);
        }

        public static ObjectPool Prefab(int id, params System.Type[] scripts)
        {
            // Prefab roots are made off and stay off after Finish; the scripts are added in the
            // order given, and ObjectPool last with its id.
            var go = Node("Prefab" + id, null, false);
            foreach (var script in scripts) go.AddComponent(script);
            return Add<ObjectPool>(go, "id", id);
        }

        private static ObjectPool Plane(int id)
        {
            var plane = Prefab(id, typeof(Player_Ingame));
            var t = plane.transform;
            var ship = Node("Ship", t);
            ship.layer = LayerPlayer;
            // The Ship child, not the root, carries the player layer and a trigger collider of
            // radius 0.5, along with the movement and attack.
            Add<CircleCollider2D>(ship, "radius", 0.5f, "isTrigger", true);
            Node("Art", ship.transform);
            var ui = Node("UI", t);
            // The movement gets the root's transform as playerIngame and the Player_UI built on
            // the UI child with its Dynamic and Static parents.
            var move = Add<Player_Movement>(ship, "playerIngame", t, "speed", 10f, "tilt", 4f,
                "boundary", new SpaceShooter.Player.Boundary(-4.8f, 4.8f, -8.5f, 8f),
                "playerUiScript", Add<Player_UI>(ui, "parentUiDynamic", Node("Dynamic", ui.transform).transform, "parentUiStatic", Node("Static", ui.transform).transform));
            // Plane 1001 fires the pooled bullets 8101 and 8102; any other id gets the turret with
            // a flame.
            if (id == 1001)
            {
                Add<Player_Attack_1>(ship, "idBltNormal", 8101, "idBltPowerUp", 8102, "targetLayer", (LayerMask)(1 << LayerEnemy), "startSpeed", 16f, "shotRate", 0.25f);
            }
            else
            {
                var turret = Node("Turret", ship.transform);
                // The flame sits one unit along the turret's y; the attack turns the turret with
                // an offset of -90 degrees.
                var flame = Node("Flame", turret.transform, true, 0, 1);
                Add<ParticleSystem>(flame);
                Add<Player_Attack_2>(ship, "parentRotate", turret.transform, "offsetAngle", -90f, "lerpAngle", 10f, "radiusCheck", 5f,
                    "flameParticles", Add<FlameParticles>(flame), "targetLayer", (LayerMask)(1 << LayerEnemy), "damageNormal", 0.2f);
            }
            return plane;
        }

        private static ObjectPool Drone(int id)
        {
            var drone = Prefab(id);
            Add<Player_Drone>(drone.gameObject, "targetLayer", (LayerMask)(1 << LayerEnemy));
            return drone;
        }

        private static ObjectPool Bullet<T>(int id, int layer, int target) where T : Bullet_Linearly
        {
            var bullet = Prefab(id, typeof(T));
            // The layer goes on the root, where the trigger collider of radius 0.2 is also added.
            bullet.gameObject.layer = layer;
            // Bullet_Missile is picked out by exact type, so missiles get TimeDestroy and every
            // other bullet Boundary.
            EngineHost.Set(bullet.GetComponent<T>(), "destroyType", typeof(T) == typeof(Bullet_Missile) ? DestroyTypes.TimeDestroy : DestroyTypes.Boundary);
            Add<CircleCollider2D>(bullet.gameObject, "radius", 0.2f, "isTrigger", true);
            return bullet;
        }

        /// <summary>
        /// The parts every enemy has: health, controller and look on the root, its collider there
        /// too, its body first, its health bar below.
        /// </summary>
        public static ObjectPool Enemy(int id, float health, System.Type part = null)
        {
            // The part script defaults to Sub_Enemy; the boss passes Sub_Boss_5 instead.
            var enemy = Prefab(id, part ?? typeof(Sub_Enemy));
            var go = enemy.gameObject;
            go.layer = LayerEnemy;
            EngineHost.Set(go.GetComponent<Sub_Enemy>(), "startHealth", health);
            // Body must be the first child: AirEnemy and Boss reach it with GetChild(0), so
            // nothing may be added under the root before it.
            var body = Node("Body", go.transform);
            // The health bar hangs one unit above the enemy's centre, with a background and a fill
            // sprite.
            var hp = Node("HP", go.transform, true, 0, 1);
            Add<HP_Bar>(hp, "bgRenderer", Sprite("Bg", hp.transform), "hpRenderer", Sprite("Hp", hp.transform));
            return enemy;
        }

        public static Enemy_Controller Controller<T>(GameObject go, float power) where T : Enemy_Controller
        {
            // Aims at the player layer, mask 256, with the given power; the result is typed as
            // Enemy_Controller, so the boss casts it back.
            return Add<T>(go, "targetLayer", (LayerMask)(1 << LayerPlayer), "power", power);
        }

        public static void Hittable(GameObject go, Collider2D collider, Enemy_Controller controller)
        {
            var appear = new UnityEvent();
            // A new UnityEvent is wired to the controller's Appear, then handed to Enemy_Hittable
            // together with the collider that gets hit.
            EngineHost.Listen(appear, controller, "Appear");
            Add<Enemy_Hittable>(go, "hittableCollider", collider, "appearEvent", appear);
        }

        private static ObjectPool AirEnemy(int id, bool gunner)
        {
            // Gunners take 3 health and basic enemies 1; both have power 10.
            var enemy = Enemy(id, gunner ? 3 : 1);
            var go = enemy.gameObject;
            var controller = Controller<Enemy_Controller>(go, 10);
            Add<Enemy_AirOutlook>(go);
            var collider = Add<CircleCollider2D>(go, "radius", 0.6f);
            Hittable(go, collider, controller);
            // Child 0 is the Body that Enemy made.
            var body = go.transform.GetChild(0);
            if (gunner)
            {
                Add<Enemy_Movement>(go, "body", body);
                var barrel = Node("Barrel", go.transform);
                // Turned 180 degrees about z, so the barrel faces the reverse of the enemy's own
                // axes.
                barrel.transform.localRotation = Quaternion.Euler(0, 0, 180);
                Add<Gun_Attack>(go, "barrel", barrel.transform, "rate", 1.5f);
            }
            else
            {
                // Basic enemies get MoveEnemy at speed 4 instead of a movement script and gun.
                Add<MoveEnemy>(go, "speed", 4f);
            }
            return enemy;
        }

        /// <summary>
        /// The spider boss: it walks in and loops on its path; two rocket guns, then a third.
        /// </summary>
        private static ObjectPool Boss()
        {
            // Health 40, with Sub_Boss_5 as its part script.
            var boss = Enemy(5001, 40, typeof(Sub_Boss_5));
            var go = boss.gameObject;
            // Cast back to Boss_5_Controller for the movement's m_BossController field.
            var controller = (Boss_5_Controller)Controller<Boss_5_Controller>(go, 20);
            // Four feet: i = 0 and 1 sit at x = -2, i = 2 and 3 at x = 2, even ones at y = 1 and
            // odd ones at y = -1.
            var feet = Many(4, i => Node("Foot" + i, go.transform, true, i < 2 ? -2 : 2, i % 2 == 0 ? 1 : -1).transform);
            var outlook = Add<Boss_5_Outlook>(go, "foot1", feet[0], "foot2", feet[1], "foot3", feet[2], "foot4", feet[3], "timeVibr", 500,
                "sounds", new Enemy_Sounds { sfxAppear = "Sfx_Boss" });
            Add<Boss_5_Movement>(go, "body", go.transform.GetChild(0), "m_BossController", controller);
            // Gun places the three guns at x = -2, 0 and 2; the first two form the first list and
            // the third the second.
            var guns = Many(3, i => Gun(go.transform, i));
            Add<Boss_5_Attack>(go, "listGunFirst", new[] { guns[0], guns[1] }, "listGunSecond", new[] { guns[2] });
            UnityEvent foot1 = new UnityEvent(), foot2 = new UnityEvent();
            EngineHost.Listen(foot1, outlook, "OnFoot1");
            EngineHost.Listen(foot2, outlook, "OnFoot2");
            // The body's animation events raise foot1 and foot2, wired to the outlook's OnFoot1
            // and OnFoot2; GetChild(0) is still Body, since feet and guns were added after it.
            Add<Boss_5_Animation_Events>(go.transform.GetChild(0).gameObject, "eventFoot1", foot1, "eventFoot2", foot2);
            var collider = Add<BoxCollider2D>(go, "size", new Vector2(4, 3));
            Hittable(go, collider, controller);
            return boss;
        }

        private static Transform Gun(Transform boss, int i)
        {
            // i = 0, 1, 2 gives x = -2, 0, 2, each 1.5 units below the boss centre.
            var gun = Node("Gun" + i, boss, true, i * 2 - 2, -1.5f);
            gun.layer = LayerEnemy;
            // Each gun is a pooled part of its own with id 5101, the id the WaveSpawner lists as a
            // boss part, with 4 health and power 6.
            Add<ObjectPool>(gun, "id", 5101);
            Add<Sub_Enemy>(gun, "startHealth", 4f);
            Controller<Enemy_Controller>(gun, 6).GetSoundData().sfxShoot = "Sfx_Rocket";
            Add<Enemy_AirOutlook>(gun);
            Node("Art", gun.transform);
            var barrels = Node("Barrels", gun.transform);
            // Two barrels at x = -0.5 and 0.5, each turned 180 degrees about z.
            for (int b = 0; b < 2; b++) Node("Barrel" + b, barrels.transform, true, b - 0.5f, 0).transform.localRotation = Quaternion.Euler(0, 0, 180);
            Add<Gun_Rocket_Attack>(gun, "barrels", barrels.transform, "spd", 5f, "delayFirstShot", 1f, "turnRate", 2f, "rate", 0.6f);
            Add<CircleCollider2D>(gun, "radius", 0.5f);
            return gun.transform;
        }
    }
}

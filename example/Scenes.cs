/*
 * Builds the intro and game scenes in code for the host. Register adds the two builders to
 * Host.scenes in build order, intro at 0 and game at 1, and Host.LoadScene runs one of them. Each
 * builder makes GameObjects with Make and Box, attaches scripts with Add and fills their
 * serialized fields by name through Set. Because Host defers Awake while a scene loads, every
 * field set here is in place before any script wakes. Game keeps its key objects in public statics
 * for Program.State, and it builds objects before any script field that needs them.
 */
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.Rendering.Universal;
using UnityEngine.U2D;

namespace Example
{
    /// <summary>
    /// The host's part of the game: the two scenes in build order, built in code in place of the
    /// engine's scene files, with blank placeholders for art and sound. Serialized private fields
    /// are filled by reflection, as the engine's loader fills them.
    /// </summary>
    public static class Scenes
    {
        /// <summary>
        /// Layers are turned into masks as 1 &lt;&lt; layer, e.g. GroundLayer 8 gives 256,
        /// BoatLayer 9 gives 512 and WaterLayer 4 gives 16.
        /// </summary>
        public const int GroundLayer = 8;
        public const int BoatLayer = 9;
        public const int WaterLayer = 4;
        /// <summary>
        /// Dances and Steps are parallel by index, e.g. index 1 is "rightWind" with the steps
        /// "RRLR"; the same index picks the unlock point and the entry in dance.unlocked.
        /// </summary>
        public static readonly string[] Dances = { "noWind", "rightWind", "leftWind", "sunny", "cloudy", "rainy", "lightning" };
        public static readonly string[] Steps = { "UDUD", "RRLR", "LLRL", "UUDD", "DDUU", "DUDD", "ULDR" };
        /// <summary>
        /// The short clips given to Music as "audios", each built by Sounds as a half-second
        /// one-shot.
        /// </summary>
        public static readonly string[] Audios = { "OpenBook", "CloseBook", "Bones", "Unlock", "Thunder", "Up", "Down", "Right", "Left" };

        /// <summary>
        /// Filled by Game and read by Program.State; Intro does not touch them.
        /// </summary>
        public static Player player;
        public static Head head;
        public static Transform deathCircle;
        public static Rigidbody2D boat;
        public static Water water;
        public static WeatherControl weather;
        public static Music music;
        public static Book book;
        public static Cutscene cutscene;
        public static WeatherDance dance;
        public static Light2D globalLight;

        public static void Register()
        {
            // Build index follows insertion order, so Program's LoadScene(0) plays the intro
            // first.
            Host.scenes.Add(Intro);
            Host.scenes.Add(Game);
        }

        private static void Intro()
        {
            Add<CursorManager>(new GameObject("Cursor"));
            GameObject intro = new GameObject("Intro");
            Add<Intro>(intro);
            // IntroEnd is on the same object as Intro because it finds it with GetComponent when
            // its wait ends.
            Add<IntroEnd>(intro);
        }

        private static void Game()
        {
            Add<CursorManager>(new GameObject("Cursor"));
            // musics gets one sound per name of Music.Musics plus an extra "Death" entry at the
            // end; the other arguments are field name and value pairs.
            music = Add<Music>(new GameObject("Music"),
                "musics", Sounds(Enum.GetNames(typeof(Music.Musics)), "Death"),
                "audios", Sounds(Audios),
                "sandSteps", Clips("Sand"), "woodSteps", Clips("Wood"), "sandWaterSteps", Clips("SandWater"));

            GameObject meshPrefab = new GameObject("WaterMesh");
            meshPrefab.AddComponent<MeshFilter>();
            // Water gets an object holding a MeshFilter as its mesh template.
            water = Add<Water>(new GameObject("Water"), "mat", new Material(), "waterMesh", meshPrefab, "waterLayer", (LayerMask)(1 << WaterLayer));
            // With these values the water spans x from -200 to 200 and y from -100 up to -8; top
            // is what State prints as sea.
            water.left = -200;
            water.width = 400;
            water.top = -8;
            water.bottom = -100;

            // The beach, then a shallow shelf under the water, then the sea floor to the end.
            GameObject beach = Box("Beach", -220, -24, 560, 40, false, GroundLayer);
            SpriteShapeRenderer sand = beach.AddComponent<SpriteShapeRenderer>();
            // Boxes are centred on their position and scaled to their size: the beach spans x -500
            // to 60 with its top at -4, the shelf 60 to 130 with its top at -12, and the floor 130
            // to 2000 with its top at -80, so they join end to end.
            Box("Shelf", 95, -26, 70, 28, false, GroundLayer);
            Box("SeaFloor", 1065, -90, 1870, 20, false, GroundLayer);
            // These triggers carry no script; only their tags set them apart.
            Box("Urchins", 126, -11, 8, 2, true).tag = "Kill";
            Box("FullMusic", -400, 0, 100, 100, true).tag = "FullMusic";
            Box("Temple", -435, 0, 30, 100, true).tag = "Temple";

            // The boat's top is at -5.75 + 4.5 / 2 = -3.5, right under the player's start.
            GameObject boatObject = Box("Boat", 115, -5.75f, 8, 4.5f, false, BoatLayer);
            boatObject.tag = "Boat";
            boat = boatObject.AddComponent<Rigidbody2D>();
            // The player's solid box is a child, so that WaterDetection finds no body on it: the
            // player sinks instead of floating.
            GameObject player = Make("Player", 115, -3);
            // Centred at y -3 with height 1, this box's bottom is at -3.5, so the player starts
            // standing on the boat.
            GameObject playerBox = Box("Body", 115, -3, 1, 1, false);
            playerBox.transform.parent = player.transform;
            playerBox.tag = "Player";
            Rigidbody2D playerBody = player.AddComponent<Rigidbody2D>();
            Animator playerAnimator = player.AddComponent<Animator>();
            player.AddComponent<SpriteRenderer>();
            // pointA and pointB sit 0.4 to either side of the player's centre and 0.05 below its
            // box.
            Scenes.player = Add<Player>(player, "layerGround", (LayerMask)(1 << GroundLayer), "boatLayer", (LayerMask)(1 << BoatLayer),
                "pointA", Make("PointA", 114.6f, -3.55f, player.transform).transform,
                "pointB", Make("PointB", 115.4f, -3.55f, player.transform).transform, "boat", boat);
            Scenes.player.canMove = true;

            // The camera is tagged MainCamera so that Camera.main finds it; z is -10.
            GameObject camera = Make("Camera", 0, 0);
            camera.transform.position = new Vector3(0, 0, -10);
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();
            Add<CameraManager>(camera, "player", player.transform, "bounds", 0f, "water", water);

            globalLight = Make("GlobalLight", 0, 0).AddComponent<Light2D>();
            // The three colour arrays and seaHeight each hold three entries, so one index lines up
            // across all of them.
            weather = Add<WeatherControl>(new GameObject("Weather"), "water", water, "music", music, "player", Scenes.player,
                "topSky", Make("TopSky", 0, 100).AddComponent<SpriteRenderer>(), "bottomSky", Make("BottomSky", 0, 50).AddComponent<SpriteRenderer>(),
                "topSkyColors", new[] { new Color(0.3f, 0.6f, 1f), new Color(0.6f, 0.6f, 0.7f), new Color(0.2f, 0.2f, 0.3f) },
                "bottomSkyColors", new[] { new Color(0.7f, 0.9f, 1f), new Color(0.8f, 0.8f, 0.8f), new Color(0.3f, 0.3f, 0.4f) },
                "sand", new[] { sand }, "sandColors", new[] { new Color(1f, 0.9f, 0.6f), new Color(0.8f, 0.7f, 0.5f), new Color(0.5f, 0.4f, 0.3f) },
                "globalLight", globalLight, "rain", Make("Rain", 0, 150).AddComponent<ParticleSystem>(),
                "windParticles", Make("WindParticles", 0, 0).AddComponent<ParticleSystem>(), "seaHeight", new[] { -12f, -8f, -2f });

            GameObject vela = Make("Vela", 115, 2, boatObject.transform);
            Animator velaAnimator = vela.AddComponent<Animator>();
            Boat boatScript = Add<Boat>(boatObject, "weather", weather, "groundLayer", (LayerMask)(1 << GroundLayer), "player", Scenes.player, "velaAnim", velaAnimator,
                "pointA", Make("PointA", 111.5f, -8.5f, boatObject.transform).transform, "pointB", Make("PointB", 118.5f, -8.5f, boatObject.transform).transform,
                "pointLA", Make("PointLA", 110.5f, -7.5f, boatObject.transform).transform, "pointLB", Make("PointLB", 110.5f, -5.5f, boatObject.transform).transform,
                "pointRA", Make("PointRA", 119.5f, -7.5f, boatObject.transform).transform, "pointRB", Make("PointRB", 119.5f, -5.5f, boatObject.transform).transform);
            // Vela is created inside the argument list, so it exists before WindEvents receives it
            // as target; WindEvents then reads WindMagnitude from the Vela object's own Animator,
            // added above.
            Add<WindEvents>(vela, "target", Add<Vela>(vela, "boat", boatScript));
            Add<RotationBounds>(boatObject, "downLimit", 15f, "upLimit", 345f);

            cutscene = Add<Cutscene>(new GameObject("Cutscene"), "blackBar", Make("BlackBar", 0, 0).AddComponent<Animator>(), "player", Scenes.player);
            Add<StartCutscene>(new GameObject("StartCutscene"), "weather", weather, "boat", boatObject.transform, "cutscene", cutscene, "player", playerAnimator);

            GameObject blackScreen = Make("BlackScreen", 0, 0);
            // Alpha 0 makes the black screen start fully transparent.
            blackScreen.AddComponent<SpriteRenderer>().color = new Color(0, 0, 0, 0);
            book = Add<Book>(Make("Book", 0, -300), "blackScreen", blackScreen.GetComponent<SpriteRenderer>(), "player", Scenes.player);
            GameObject e = Make("E", 20, 10);
            Add<E>(e);
            // E is deactivated while the scene is still loading, so the AwakeActive run at the end
            // of LoadScene skips it and E's Awake waits until it is activated.
            e.SetActive(false);

            // The skeleton lies on the beach; its bones wait as hidden children until it breaks.
            GameObject skeletonSprite = Make("SkeletonSprite", 20, -2.5f);
            skeletonSprite.AddComponent<SpriteRenderer>().sprite = new Sprite { name = "Skeleton" };
            GameObject skeleton = Box("Skeleton", 20, -2.5f, 2, 3, true);
            skeleton.transform.parent = skeletonSprite.transform;
            // Three hidden bones at x 18, 20 and 22, each a child of the skeleton trigger.
            for (int i = 0; i < 3; i++)
            {
                GameObject bone = Make("Bone", 18 + 2 * i, -3.5f, skeleton.transform);
                bone.AddComponent<SpriteRenderer>();
                bone.SetActive(false);
            }
            GameObject introBook = Make("IntroBook", 0, 0);
            introBook.SetActive(false);
            Add<Skeleton>(skeleton, "e", e, "cutscene", cutscene, "introBook", introBook, "book", book);

            GameObject lastCutscene = Box("LastCutscene", 1700, 0, 4, 200, true);
            GameObject lightning = Make("Lightning", 0, 0);
            lightning.AddComponent<SpriteRenderer>();
            lightning.SetActive(false);
            Transform[] arrows = new Transform[Dances.Length];
            for (int i = 0; i < arrows.Length; i++)
            {
                // One row per dance, from y 20 down to -10 in steps of 5, with its arrows 4 units
                // apart named by their step letter, e.g. "ArrowU".
                arrows[i] = Make("Arrows" + Dances[i], 0, 20 - 5 * i).transform;
                for (int j = 0; j < Steps[i].Length; j++)
                {
                    Make("Arrow" + Steps[i][j], j * 4, 20 - 5 * i, arrows[i]).AddComponent<SpriteRenderer>();
                }
            }
            dance = Add<WeatherDance>(new GameObject("WeatherDance"), "weatherDances", Steps, "weather", weather, "arrows", arrows,
                "textIdle", new Color(0.5f, 0.5f, 0.5f), "textSelected", new Color(1f, 1f, 0f), "player", Scenes.player, "book", book);
            // Seven flags, one per dance, all false at the start; set after Add because it is a
            // public field.
            dance.unlocked = new bool[Dances.Length];

            // Unlock points, gated each way the scripts gate them: plainly open on the beach, by the
            // banner in the wind, by cloudy weather, and by the boat reaching the end.
            Unlock(-300, 0).canUnlock = true;
            Unlock(-300, 1).canUnlock = true;
            Unlock(-300, 4).canUnlock = true;
            GameObject banner = Make("Banner", 600, 40);
            banner.AddComponent<Animator>();
            // The banner needs its own Animator because WindEvents looks for one on the same
            // object; Banner gets the unlock point for index 2.
            Add<WindEvents>(banner, "target", Add<Banner>(banner, "weather", weather, "unlock", Unlock(600, 2)));
            UnlockWeather sunUnlock = Unlock(900, 3);
            // SunUnlocker goes on the unlock point's own object for index 3.
            Add<SunUnlocker>(sunUnlock.gameObject, "unlock", sunUnlock, "weather", weather);
            Unlock(1100, 5).canUnlock = true;
            Add<LastCutscene>(lastCutscene, "weather", weather, "unlock", Unlock(1800, 6), "weatherDance", dance, "cutscene", cutscene,
                "lightning", lightning, "player", player.transform, "skeleton", new Sprite { name = "PlayerSkeleton" },
                "verticalBarAnim", Make("VerticalBar", 0, 0).AddComponent<Animator>());
            // Set afterwards because dance was built before LastCutscene existed and the two refer
            // to each other.
            Set(dance, "lastCutscene", lastCutscene.GetComponent<LastCutscene>());
            Add<Creditos>(Box("Creditos", 1720, 0, 4, 200, true));
            Animator titleAnimator = Make("TitleText", 300, 60).AddComponent<Animator>();
            titleAnimator.enabled = false;
            Add<Title>(Box("Title", 200, 50, 4, 200, true), "anim", titleAnimator);

            deathCircle = Make("DeathCircle", 0, 0).transform;
            deathCircle.localScale = new Vector3(2, 2, 1);
            // Each checkpoint has a position, a value and a boat position; see MakeChekPoint.
            ChekPoint[] chekPoints = { MakeChekPoint(40, -3.5f, 0, 64), MakeChekPoint(600, 20, 600, 600), MakeChekPoint(1200, 20, 1200, 1200) };
            // Head covers the top half of the player's box, y -3 to -2.5, and moves with the
            // player as its child.
            GameObject headObject = Box("Head", 115, -2.75f, 1, 0.5f, true);
            headObject.transform.parent = player.transform;
            head = Add<Head>(headObject, "chekPoints", chekPoints, "deathCircle", deathCircle, "player", player.transform,
                "boat", boatObject.transform, "weather", weather);
        }

        /// <summary>
        /// Reads the statics dance, cutscene and book, so it may only be called once all three are
        /// built.
        /// </summary>
        private static UnlockWeather Unlock(float x, int index)
        {
            return Add<UnlockWeather>(Make("Unlock" + Dances[index], x, 0), "dance", dance, "index", index, "cutscene", cutscene, "book", book);
        }

        private static ChekPoint MakeChekPoint(float x, float y, float vaule, float boatX)
        {
            ChekPoint point = Add<ChekPoint>(Make("ChekPoint", x, y));
            point.vaule = vaule;
            // The boat position uses the boat's starting height, -5.75, with the given x.
            point.boatPos = Make("BoatPos", boatX, -5.75f).transform;
            return point;
        }

        /// <summary>
        /// The placeholder sounds of Music: a looping track that plays from the start for each music
        /// name but the death track, which waits for its call; a short clip for each other name.
        /// </summary>
        private static Array Sounds(string[] names, string last = null)
        {
            // Music's nested Sound type is private, so it is found and filled by reflection; its
            // field names must match the strings below.
            Type type = typeof(Music).GetNestedType("Sound", BindingFlags.NonPublic);
            bool isMusic = last != null;
            // With a last name there is one extra slot: the seven names of Audios give seven
            // clips, while music names give their count plus one for last.
            Array sounds = Array.CreateInstance(type, names.Length + (isMusic ? 1 : 0));
            for (int i = 0; i < sounds.Length; i++)
            {
                string name = i < names.Length ? names[i] : last;
                object sound = Activator.CreateInstance(type);
                Set(sound, "name", name);
                Set(sound, "clip", AudioClip.Create(name, isMusic ? 120f : 0.5f));
                Set(sound, "volume", isMusic ? 0.5f : 1f);
                Set(sound, "pitch", 1f);
                Set(sound, "loop", isMusic);
                // Music plays on awake except the last track; one-shots never do.
                Set(sound, "awake", isMusic && name != last);
                sounds.SetValue(sound, i);
            }
            return sounds;
        }

        private static AudioClip[] Clips(string name)
        {
            // Two 0.3 s clips per surface, e.g. "Sand1" and "Sand2".
            return new[] { AudioClip.Create(name + "1", 0.3f), AudioClip.Create(name + "2", 0.3f) };
        }

        private static GameObject Make(string name, float x, float y, Transform parent = null)
        {
            GameObject gameObject = new GameObject(name);
            // The parent is set before the position, so the coordinates given are the position set
            // after parenting.
            gameObject.transform.parent = parent;
            gameObject.transform.position = new Vector3(x, y, 0);
            return gameObject;
        }

        private static GameObject Box(string name, float x, float y, float width, float height, bool trigger, int layer = 0)
        {
            GameObject gameObject = Make(name, x, y);
            // Scale stands for the box's size, so a box's collider and children scale with it.
            gameObject.transform.localScale = new Vector3(width, height, 1);
            gameObject.layer = layer;
            gameObject.AddComponent<BoxCollider2D>().isTrigger = trigger;
            return gameObject;
        }

        /// <summary>
        /// Fields come as name and value pairs; an odd count makes fields[i + 1] run past the end
        /// and throw.
        /// </summary>
        private static T Add<T>(GameObject gameObject, params object[] fields) where T : Component, new()
        {
            T component = gameObject.AddComponent<T>();
            for (int i = 0; i < fields.Length; i += 2)
            {
                Set(component, (string)fields[i], fields[i + 1]);
            }
            return component;
        }

        public static void Set(object target, string field, object value)
        {
            // GetField returns null for a name the runtime type does not declare, including
            // private fields declared only in a base class, and the SetValue call then throws.
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
        }
    }
}

/*
 * The program's start: it plays Unity's part as host. It registers the scenes, loads the first one
 * and ticks frames: the player signs in and the main menu opens after 3 s. It clicks the chosen
 * level's button and drives with full throttle for the given seconds, steering at the nearest
 * zombie as a player would; then it lets go, so the car rolls to a halt and a run still going ends
 * as stuck. It prints what the game did, read from the game's own objects and preferences, then
 * clicks the game-over Menu button. The preferences (coins, unlocks, options, bests) are kept in
 * calretro.prefs in the current folder, so they carry over from one start to the next.
 * Usage: dotnet run --project example [level] [seconds]   (default level_desert, 30)
 */
using System;
using System.Globalization;
using Calretro.Game.Car;
using Calretro.Game.Enemy.Zombie;
using Calretro.Game.Preferences;
using Calretro.Game.SocialCenter;
using Calretro.Game.UI;
using Calretro.Game.UI.MenuMain.Start;
using UnityEngine;
using UnityEngine.UI;

namespace Calretro.Example
{
    public static class Program
    {
        /// <summary>
        /// The file that keeps the preferences between starts, in the current folder.
        /// </summary>
        public const string PREFS_FILE = "calretro.prefs";

        static string scene;

        public static int Main(string[] args)
        {
            string level = args.Length > 0 ? args[0] : Scenes.LEVEL_DESERT;
            float seconds = args.Length > 1 ? float.Parse(args[1], CultureInfo.InvariantCulture) : 30f;
            if (Array.IndexOf(Scenes.LEVELS, level) < 0)
            {
                Console.WriteLine("unknown level " + level + "; levels: " + string.Join(", ", Scenes.LEVELS));
                return 2;
            }

            EngineHost.Reset();
            PlayerPrefs.KeepInFile(PREFS_FILE);
            UnityEngine.Random.seed = 7;
            Scenes.RegisterAll();
            EngineHost.LoadFirstScene(Scenes.FIRST);
            Note();

            // sign-in, then the main menu after 3 s
            if (!Until(() => scene == Scenes.MENU_MAIN, 10f))
            {
                Console.WriteLine("the main menu did not load");
                return 1;
            }
            Console.WriteLine("signed in: " + SocialCenterManager.instance.isAuthenticate);
            EngineHost.Tick(5);

            var prefs = PreferencesManager.instance;
            var levelButton = MenuTransitions.instance.transform.FindChild("Menu_Start/" + level).GetComponent<UILevel>();
            Console.WriteLine("click " + level + " (costs " + levelButton.unlockCost + ", coins " + prefs.coinsCount + ")");
            Scenes.Click(levelButton.gameObject);
            Input.SetAxis("Vertical", 1f);
            if (!Until(() => scene == level, 10f))
            {
                // a level that costs more than the coins stays locked
                Console.WriteLine(level + " is locked: still in " + scene);
                return 0;
            }

            // drive: full throttle, steering as a player would, at the nearest zombie
            EngineHost.Tick();
            var car = Car.instance;
            float start = Time.time;
            while (Time.time - start < seconds && !car.IsDie)
            {
                Input.SetAxis("Horizontal", Steer(car));
                Step();
            }
            Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "drove {0:0.0} s: speed {1:0} km/h, {2:0} m from the start",
                Time.time - start, car.CurrentSpeed, car.transform.position.magnitude));

            // let go: the car slows to a halt and the run ends
            Input.SetAxis("Vertical", 0f);
            Input.SetAxis("Horizontal", 0f);
            Until(() => car.IsDie, 30f);
            float end = Time.time;
            var gameOver = UIMain.instance.transform.FindChild("GameOver").gameObject;
            Until(() => gameOver.activeSelf, 5f);
            EngineHost.Run(0.5f);
            Note();

            Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "run ended: {0} at {1:0.0} s", HowEnded(car), end - start));
            Console.WriteLine("game-over view shown: " + gameOver.activeSelf);
            Console.WriteLine("hits: " + UIMain.instance.transform.FindChild("Hits").GetComponent<Text>().text);
            Console.WriteLine("coins: " + prefs.coinsCount);
            Console.WriteLine("best saved for " + level + ": " + prefs.GetBestCountInLevel(level) + " (all hits " + prefs.allHitCount + ")");

            // back to the menu
            Scenes.Click(gameOver, "B_Left");
            Until(() => scene == Scenes.MENU_MAIN, 10f);
            EngineHost.Tick(5);
            Console.WriteLine("back in: " + Application.loadedLevelName);
            if (EngineHost.Errors.Count > 0)
            {
                Console.WriteLine("errors in the game code: " + EngineHost.Errors.Count);
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// The steer toward the nearest zombie within 20 m, or back toward the start when none is:
        /// the angle to it over 30 degrees, clamped to -1..1.
        /// </summary>
        static float Steer(Car car)
        {
            Vector3 target = Vector3.zero;
            float nearest = 20f;
            foreach (var zombie in UnityEngine.Object.FindObjectsOfType<ZombieSmall>())
            {
                float d = (zombie.transform.position - car.transform.position).magnitude;
                if (d < nearest)
                {
                    nearest = d;
                    target = zombie.transform.position;
                }
            }
            var to = car.transform.InverseTransformPoint(target);
            return Mathf.Clamp(Mathf.Atan2(to.x, to.z) * Mathf.Rad2Deg / 30f, -1f, 1f);
        }

        /// <summary>
        /// How the run ended, from what the car left: stuck keeps its body shown; a crash leaves
        /// the layer-10 object its "Collider To Destroy" touched; a kill hides it.
        /// </summary>
        static string HowEnded(Car car)
        {
            if (!car.IsDie)
                return "still running";
            if (car.transform.FindChild("car").gameObject.activeSelf)
                return "stuck";
            var hit = car.transform.FindChild("Collider To Destroy").GetComponent<ColliderHit>().CurrentHitObject;
            if (hit != null)
                return "crashed into " + hit.name;
            return GameObject.Find("wreck(Clone)") != null ? "killed" : "killed by a trigger";
        }

        static void Step()
        {
            EngineHost.Tick();
            Note();
        }

        static bool Until(Func<bool> condition, float maxSeconds)
        {
            return EngineHost.RunUntil(() => { Note(); return condition(); }, maxSeconds);
        }

        /// <summary>
        /// Prints each scene load as it happens.
        /// </summary>
        static void Note()
        {
            if (Application.loadedLevelName != scene)
            {
                scene = Application.loadedLevelName;
                Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "scene: {0} ({1:0.0} s)", scene, Time.time));
            }
        }
    }
}

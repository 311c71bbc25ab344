/*
 * Builds the game's scenes in code, as the Unity editor's scene assets would hold them: the first
 * scene with the managers that live on across scenes, the main menu, and the three levels, which
 * share one builder. Each object holds only the children, names, layers, tags and components that
 * the game code looks up; art is a blank placeholder (empty clips, Animators given their states,
 * meshes of a few vertices). Buttons are wired as the inspector would wire them. RegisterAll
 * registers the scenes with the stand-in engine; the parts (car, zombie prefab, shop item, ...) are
 * public so that the tests build their scenes from the same pieces. Build a scene inside
 * EngineHost.Build or through a registered scene, so that Awake runs once all its objects exist.
 */
using Calretro.Game;
using Calretro.Game.Adverts;
using Calretro.Game.Preferences;
using Calretro.Game.SocialCenter;
using Calretro.Game.UI;
using Calretro.Game.UI.Gameover;
using Calretro.Game.UI.MenuMain.Options;
using Calretro.Game.UI.MenuMain.Shop;
using Calretro.Game.UI.MenuMain.Start;
using UnityEngine;
using UnityEngine.UI;

namespace Calretro.Example
{
    /// <summary>
    /// Scene builders of the example (the host's part of Unity).
    /// </summary>
    public static partial class Scenes
    {
        public const string FIRST = "first";
        public const string MENU_MAIN = "menu_main";
        public const string LEVEL_DESERT = "level_desert";
        public const string LEVEL_PORT = "level_port";
        public const string LEVEL_RAFINERY = "level_rafinery";

        /// <summary>
        /// The levels in the order of their buttons.
        /// </summary>
        public static readonly string[] LEVELS = { LEVEL_DESERT, LEVEL_PORT, LEVEL_RAFINERY };

        /// <summary>
        /// Coins a level costs to unlock (its UILevel.unlockCost): the desert is free.
        /// </summary>
        public static int LevelCost(string level)
        {
            if (level == LEVEL_PORT)
                return 150;
            if (level == LEVEL_RAFINERY)
                return 400;
            return 0;
        }

        /// <summary>
        /// Registers first, menu_main and the three levels (build indices 0..4).
        /// </summary>
        public static void RegisterAll()
        {
            EngineHost.RegisterScene(FIRST, FirstScene);
            EngineHost.RegisterScene(MENU_MAIN, MenuMain);
            foreach (var level in LEVELS)
            {
                var name = level;
                EngineHost.RegisterScene(name, () => Level(name));
            }
        }

        #region Scenes

        /// <summary>
        /// The first scene: the managers that live on across scenes. SocialCenterManager signs in
        /// and loads menu_main after 3 s.
        /// </summary>
        public static void FirstScene()
        {
            Managers();
        }

        /// <summary>
        /// PreferencesManager, SocialCenterManager, SoundMusicManager (with its AudioSource),
        /// AdvertAdmob and AdvertChartboost, each on its own object.
        /// </summary>
        public static void Managers()
        {
            Obj("PreferencesManager").AddComponent<PreferencesManager>();
            Obj("SocialCenterManager").AddComponent<SocialCenterManager>();
            Music();
            Obj("AdvertAdmob").AddComponent<AdvertAdmob>();
            Obj("AdvertChartboost").AddComponent<AdvertChartboost>();
        }

        /// <summary>
        /// The main menu: MenuTransitions with Menu_Start (the level buttons), Shop, Options and
        /// Fade_menu; a camera with an AudioListener and CameraSound; its own music.
        /// </summary>
        public static void MenuMain()
        {
            var menu = Obj("Menu");
            var transitions = menu.AddComponent<MenuTransitions>();

            // start panel: one button a level, shop and options buttons
            var start = Obj("Menu_Start", menu.transform);
            start.AddComponent<UIStart>();
            for (int i = 0; i < LEVELS.Length; i++)
            {
                LevelButton(start.transform, LEVELS[i], LevelCost(LEVELS[i]), new Vector3(-300 + 300 * i, 0, 0));
            }
            Wire(Obj("b_shop", start.transform, new Vector3(-200, -300, 0)), transitions.GotoShop);
            Wire(Obj("b_options", start.transform, new Vector3(200, -300, 0)), transitions.GotoOptions);
            // the social buttons call the manager kept from the first scene
            Wire(Obj("b_leaderboard", start.transform, new Vector3(-200, 300, 0)), () =>
                SocialCenterManager.instance.ShowLeaderboard(SocialCenterManager.LeaderboardId(LEVEL_DESERT)));
            Wire(Obj("b_achievements", start.transform, new Vector3(200, 300, 0)), () =>
                SocialCenterManager.instance.ShowAchievements());

            Shop(menu.transform);
            OptionsPanel(menu.transform);
            Fade("Fade_menu", menu.transform);

            ListenerCamera();
            Music();
        }

        /// <summary>
        /// A level (level_desert, level_port, level_rafinery): the car with its zombie deployer,
        /// the props laid out by PuttRandomly and SimplePlacer, the bombing KillTimeArea, the
        /// level's UI, music, the following camera, the light and the water.
        /// </summary>
        public static void Level(string name)
        {
            string emit = LevelEmit(name);

            var car = PlayerCar(Vector3.zero);
            Deployer(car.gameObject);

            // crash props (layer 13) and emitting ground (layer 14) scattered around the start,
            // obstacles (layer 10) further out
            Putt("Props Near", new Vector3(0, 0, 0), 70, 70,
                Put(CrashPrefab("barrel"), 6, 9, 2, 2),
                Put(EmitPrefab("ground_" + emit, emit), 3, 5, 6, 6));
            Putt("Props Far North", new Vector3(0, 0, 80), 120, 40, Put(ShakePrefab("rock"), 4, 7, 3, 3));
            Putt("Props Far South", new Vector3(0, 0, -80), 120, 40, Put(ShakePrefab("tree"), 4, 7, 3, 3));
            Placer("Placer", new Vector3(0, 0, 0),
                new[] { new Vector3(-45, 0, 0), new Vector3(45, 0, 0), new Vector3(-45, 0, 30), new Vector3(45, 0, -30) },
                ShakePrefab("wall"), NoWalkPrefab("fence"), CrashPrefab("box"));

            KillTimeArea(new Vector3(0, 6, 40));

            LevelUI();
            Music();
            var cam = ListenerCamera();
            cam.transform.position = new Vector3(0, 20, -12);
            cam.AddComponent<Calretro.Game.MyCamera.CameraMove>();
            SunLight();
            Water(new Vector3(0, -0.5f, 120), 5, 5);
        }

        /// <summary>
        /// The particle child name that the level's emitting ground starts under the car.
        /// </summary>
        public static string LevelEmit(string level)
        {
            if (level == LEVEL_PORT)
                return "water";
            if (level == LEVEL_RAFINERY)
                return "oil";
            return "sand";
        }

        #endregion Scenes

        #region Menu parts

        /// <summary>
        /// A level button in the start panel: UILevel named after its scene, a Button wired to
        /// UILevel.OnClick, a "lock" child.
        /// </summary>
        public static UILevel LevelButton(Transform start, string level, int cost, Vector3 local)
        {
            var go = Obj(level, start, local);
            Obj("lock", go.transform);
            var ui = go.AddComponent<UILevel>();
            ui.unlockCost = cost;
            Wire(go, ui.OnClick);
            return ui;
        }

        /// <summary>
        /// The shop panel (UIShop with an Animator) and one item of each kind, three guns, each
        /// four levels below the shop: Shop/Items/kind/List/1.
        /// </summary>
        public static UIShop Shop(Transform parent)
        {
            var go = Obj("Shop", parent);
            var anim = go.AddComponent<Animator>();
            anim.AddState("Visible", "visible");
            var shop = go.AddComponent<UIShop>();
            Wire(Obj("b_close", go.transform), shop.OnHide);

            var items = Obj("Items", go.transform);
            // one gun item a gun of the car: machine, fire, rocket
            var guns = ShopList(items.transform, "Guns");
            ShopItem<UIGun>(guns, "1", 50, true);
            ShopItem<UIGun>(guns, "2", 90, true);
            ShopItem<UIGun>(guns, "3", 130, true);
            var ammo = ShopItem<UIItem>(ShopList(items.transform, "Ammo"), "1", 30, false);
            ammo.bonus = 0.25f;
            ShopItem<UICursh>(ShopList(items.transform, "Rear"), "1", 80, true);
            ShopItem<UIHandBreak>(ShopList(items.transform, "HandBrake"), "1", 60, true);
            ShopItem<UIKnife>(ShopList(items.transform, "Knives"), "1", 40, true);
            ShopItem<UIItemHeadsink>(ShopList(items.transform, "Heatsink"), "1", 70, false);
            return shop;
        }

        /// <summary>
        /// kind/List under the shop's Items object: the parent of that kind's items.
        /// </summary>
        public static Transform ShopList(Transform items, string kind)
        {
            var k = Obj(kind, items);
            return Obj("List", k.transform).transform;
        }

        /// <summary>
        /// A shop item named by its number: b_buy (Button wired to BClick), price (Text), got_it,
        /// buy_anim, and for the equippable kinds b_attach (Button with on/off, wired to AClick)
        /// and t_mounted.
        /// </summary>
        public static T ShopItem<T>(Transform list, string number, int price, bool attachable) where T : MonoBehaviour
        {
            var go = Obj(number, list);
            var bBuy = Obj("b_buy", go.transform);
            Obj("price", go.transform).AddComponent<Text>();
            Obj("got_it", go.transform);
            Obj("buy_anim", go.transform).SetActive(false);
            GameObject bAttach = null;
            if (attachable)
            {
                bAttach = Obj("b_attach", go.transform);
                Obj("on", bAttach.transform);
                Obj("off", bAttach.transform);
                Obj("t_mounted", go.transform);
            }

            var item = go.AddComponent<T>();
            // the inspector's price and the buttons' On Click lists
            System.Action buy = null, attach = null;
            if (item is UIGun) { var u = item as UIGun; u.price = price; buy = u.BClick; attach = u.AClick; }
            else if (item is UICursh) { var u = item as UICursh; u.price = price; buy = u.BClick; attach = u.AClick; }
            else if (item is UIHandBreak) { var u = item as UIHandBreak; u.price = price; buy = u.BClick; attach = u.AClick; }
            else if (item is UIKnife) { var u = item as UIKnife; u.price = price; buy = u.BClick; attach = u.AClick; }
            else if (item is UIItem) { var u = item as UIItem; u.price = price; buy = u.BClick; }
            else if (item is UIItemHeadsink) { var u = item as UIItemHeadsink; u.price = price; buy = u.BClick; }
            Wire(bBuy, () => buy());
            if (bAttach != null)
                Wire(bAttach, () => attach());
            return item;
        }

        /// <summary>
        /// The options panel (UIOptions with an Animator): Sound (UISound, Button wired to
        /// TurnOnOffSound) and Shadow (UIShadow, Button wired to OnSwich), each with on/off, and a
        /// close button wired to OnHide.
        /// </summary>
        public static UIOptions OptionsPanel(Transform parent)
        {
            var go = Obj("Options", parent);
            var anim = go.AddComponent<Animator>();
            anim.AddState("Visible", "visible");
            var options = go.AddComponent<UIOptions>();

            var sound = Obj("Sound", go.transform, new Vector3(0, 100, 0));
            Obj("on", sound.transform);
            Obj("off", sound.transform);
            var uiSound = sound.AddComponent<UISound>();
            Wire(sound, uiSound.TurnOnOffSound);

            var shadow = Obj("Shadow", go.transform, new Vector3(0, -100, 0));
            Obj("on", shadow.transform);
            Obj("off", shadow.transform);
            var uiShadow = shadow.AddComponent<UIShadow>();
            Wire(shadow, uiShadow.OnSwich);

            Wire(Obj("b_close", go.transform, new Vector3(300, 300, 0)), options.OnHide);
            return options;
        }

        /// <summary>
        /// A screen fade: an Animator that reaches the state "On" once its bool "out" is set.
        /// </summary>
        public static Animator Fade(string name, Transform parent)
        {
            var go = Obj(name, parent);
            var anim = go.AddComponent<Animator>();
            anim.AddState("On", "out");
            return anim;
        }

        #endregion Menu parts

        #region Level UI

        /// <summary>
        /// The level's UIMain with its gun panel (Gun), hit Text (Hits), Fade (UIFade), Options,
        /// the game-over panel (GameOver, inactive, UIGameOver with B_Center, B_Left and B_Right
        /// wired to OnRetry, OnMenu and OnOptions) and the hand brake gauge (HandBreak/frame/refill).
        /// </summary>
        public static UIMain LevelUI()
        {
            var go = Obj("UIMain");
            var ui = go.AddComponent<UIMain>();

            GunPanel(go.transform);

            var hits = Obj("Hits", go.transform, new Vector3(-400, 300, 0)).AddComponent<Text>();
            hits.text = "0";

            var fade = Fade("Fade", go.transform);
            fade.gameObject.AddComponent<UIFade>();

            OptionsPanel(go.transform);

            var over = Obj("GameOver", go.transform);
            over.SetActive(false);
            var bCenter = Obj("B_Center", over.transform, new Vector3(0, -200, 0));
            var bLeft = Obj("B_Left", over.transform, new Vector3(-250, -200, 0));
            var bRight = Obj("B_Right", over.transform, new Vector3(250, -200, 0));
            var gameOver = over.AddComponent<UIGameOver>();
            Wire(bCenter, gameOver.OnRetry);
            Wire(bLeft, gameOver.OnMenu);
            Wire(bRight, gameOver.OnOptions);

            HandBreakGauge(go.transform);
            return ui;
        }

        /// <summary>
        /// The gun panel under UIMain ("Gun"), shown while a gun is equipped.
        /// </summary>
        public static GameObject GunPanel(Transform parent)
        {
            return Obj("Gun", parent, new Vector3(400, -300, 0));
        }

        /// <summary>
        /// The hand brake gauge: HandBreak (UIHandBreakFill) / frame / refill (Image, full).
        /// </summary>
        public static UIHandBreakFill HandBreakGauge(Transform parent)
        {
            var go = Obj("HandBreak", parent, new Vector3(-400, -300, 0));
            var frame = Obj("frame", go.transform);
            var refill = Obj("refill", frame.transform).AddComponent<Image>();
            refill.fillAmount = 1f;
            return go.AddComponent<UIHandBreakFill>();
        }

        #endregion Level UI

        #region Helpers

        /// <summary>
        /// A new GameObject under parent (or at the root) at a local position, on a layer.
        /// </summary>
        public static GameObject Obj(string name, Transform parent = null, Vector3 local = default(Vector3), int layer = 0)
        {
            var go = new GameObject(name);
            go.layer = layer;
            if (parent != null)
            {
                go.transform.parent = parent;
            }
            go.transform.localPosition = local;
            return go;
        }

        /// <summary>
        /// Adds a Button to go with one On Click listener.
        /// </summary>
        public static Button Wire(GameObject go, UnityEngine.Events.UnityAction onClick)
        {
            var button = go.GetComponent<Button>() ?? go.AddComponent<Button>();
            button.onClick.AddListener(onClick);
            return button;
        }

        /// <summary>
        /// Clicks the Button on go, or on the child at path under it, as a player can: only while
        /// its object is active in the hierarchy.
        /// </summary>
        public static void Click(GameObject go, string path = null)
        {
            var t = path == null ? go.transform : go.transform.FindChild(path);
            if (t.gameObject.activeInHierarchy)
                t.GetComponent<Button>().onClick.Invoke();
        }

        /// <summary>
        /// The scene's music: SoundMusicManager with its AudioSource.
        /// </summary>
        public static SoundMusicManager Music()
        {
            var go = Obj("SoundMusicManager");
            var audio = go.AddComponent<AudioSource>();
            audio.volume = 0.8f;
            return go.AddComponent<SoundMusicManager>();
        }

        /// <summary>
        /// A camera object with an AudioListener and CameraSound.
        /// </summary>
        public static GameObject ListenerCamera()
        {
            var go = Obj("Main Camera");
            go.tag = "MainCamera";
            go.AddComponent<AudioListener>();
            go.AddComponent<CameraSound>();
            return go;
        }

        #endregion Helpers
    }
}

// The scene builders, as the game's build would hold its scenes: "Loading" (the first scene),
// "OpeningCinematic" and the main game scene (MainScene.cs). Content the game's own art and text
// would fill is given placeholder names.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static Host.SceneKit;

namespace Host
{
    /// <summary>
    /// Builds every scene in code and maps each scene name to its builder; Register has to run
    /// before any scene is loaded by name, which Session's constructor does before Session.Start
    /// loads First.
    /// </summary>
    public static class Scenes
    {
        /// <summary>
        /// First is the scene Session.Start loads; Main is the name that the loading screen's
        /// SceneName and both of the cutscene's loading events use.
        /// </summary>
        public const string First = "Loading";
        public const string Main = "Main";

        public static void Register()
        {
            SceneManager.Register(First, BuildLoading);
            SceneManager.Register("OpeningCinematic", BuildCinematic);
            SceneManager.Register(Main, MainScene.Build);
        }

        /// <summary>
        /// A screen-sized object with a Canvas component and no parent; on a 1080 by 1920 screen it
        /// is given 540, 960 and a size of 1080 by 1920.
        /// </summary>
        public static Transform Canvas(string name = "Canvas")
        {
            return UI(name, null, Screen.width / 2f, Screen.height / 2f, Screen.width, Screen.height, typeof(Canvas)).transform;
        }

        /// <summary>
        /// The "MainCamera" tag is what lets Camera.main find this camera, and
        /// ScreenReport.ScreenPoint relies on Camera.main for every object that has no
        /// RectTransform; at z = -10 it sits behind objects near z = 0.
        /// </summary>
        public static Camera MainCamera()
        {
            GameObject cam = Make("Main Camera", null, typeof(Camera));
            cam.tag = "MainCamera";
            cam.transform.position = new Vector3(0, 0, -10);
            return cam.GetComponent<Camera>();
        }

        /// <summary>
        /// Wires a LoadingScreenController to its background, bar, slider, text, tips and intro
        /// page, and points it at the Main scene.
        /// </summary>
        static void BuildLoading()
        {
            MainCamera();
            Transform canvas = Canvas();
            var loading = Make("LoadingScreen").AddComponent<LoadingScreenController>();
            loading.SceneName = Main;
            loading.background = UI("Background", canvas, 0, 0, Screen.width, Screen.height, typeof(RawImage)).GetComponent<RawImage>();
            // The bar's CanvasGroup goes to the controller, and its slider, fill background and
            // fill are children that share the bar's 800 by 60 size.
            GameObject bar = UI("LoadingBar", canvas, 0, -700, 800, 60, typeof(CanvasGroup));
            loading.loadingBar = bar.GetComponent<CanvasGroup>();
            loading.loadingSlider = UI("Slider", bar.transform, 0, 0, 800, 60, typeof(Slider)).GetComponent<Slider>();
            loading.fillBg = UI("FillBg", bar.transform, 0, 0, 800, 60, typeof(RawImage)).GetComponent<RawImage>();
            loading.fillSlide = Picture("Fill", bar.transform, 0, 0, 800, 60);
            loading.loadingText = Label("LoadingText", canvas, 0, -620, "Loading...");
            // The tips object's Animator, its text 100 below the centre and its image 100 above it
            // are handed to the controller.
            GameObject tips = UI("Tips", canvas, 0, 300, 900, 400, typeof(Animator));
            loading._tipsAnim = tips.GetComponent<Animator>();
            loading._tipsDescription = Label("TipText", tips.transform, 0, -100, "", 900, 200);
            loading._tipsSprite = Picture("TipImage", tips.transform, 0, 100, 200, 200);
            // The second tip sets no _tipsImage, so that field keeps its default.
            loading._tips = new[]
            {
                new LoadingScreenController.Tips { _tips = "Tap the carrot when it is grown.", _tipsImage = Sprite("tip-carrot") },
                new LoadingScreenController.Tips { _tips = "Neighbours like a chat every day." },
                new LoadingScreenController.Tips { _tips = "Come back after 8am for the daily prize.", _tipsImage = Sprite("tip-chest") },
            };
            // Two 8 by 8 textures and three colours are the controller's background choices.
            loading.bgTextures = new[] { new Texture2D(8, 8) { name = "pattern-dots" }, new Texture2D(8, 8) { name = "pattern-stripes" } };
            loading.bgColors = new[] { new Color(1f, 0.8f, 0.6f), new Color(0.6f, 0.8f, 1f), new Color(0.8f, 1f, 0.7f) };

            // The intro page starts at alpha 0, and it and the controller refer to each other: the
            // page through loadController and the controller through intro.
            GameObject intro = UI("Intro", canvas, 0, 0, Screen.width, Screen.height, typeof(CanvasGroup), typeof(IntroPage));
            var page = intro.GetComponent<IntroPage>();
            page.group = intro.GetComponent<CanvasGroup>();
            page.group.alpha = 0;
            page.graphic = Picture("IntroGraphic", intro.transform, 0, 200, 600, 600);
            page.loadController = loading;
            var pattern = UI("IntroPattern", intro.transform, 0, 0, Screen.width, Screen.height, typeof(ScrollingRawImage)).GetComponent<ScrollingRawImage>();
            // With raycastTarget off, UI raycasts pass through the pattern to whatever lies under
            // it.
            pattern.raycastTarget = false;
            pattern.scrollDirection = new Vector2(1, -1);
            loading.intro = page;
            FinishScene();
        }

        /// <summary>
        /// One "Cutscene" object carries the Animator, Manager, AudioSource and
        /// CutSceneAudioManager, and both the Manager and the skip button refer to it.
        /// </summary>
        static void BuildCinematic()
        {
            MainCamera();
            GameObject cutscene = Make("Cutscene", null, typeof(Animator), typeof(Manager), typeof(AudioSource), typeof(CutSceneAudioManager));
            var anim = cutscene.GetComponent<Animator>();
            cutscene.GetComponent<Manager>().scene = anim;
            var audio = cutscene.GetComponent<CutSceneAudioManager>();
            audio.AudioSources = cutscene.GetComponent<AudioSource>();
            // The three clips are numbered 0, 1 and 2 in the order given, and the events below use
            // those numbers.
            audio.clip = new[] { new AudioClip { name = "cutscene-wind" }, new AudioClip { name = "cutscene-train" }, new AudioClip { name = "cutscene-theme" } };
            // The cutscene clip's events: its sounds by number, and the main scene at its end or on skip.
            anim.AddClipEvent(null, null, 0.5f, () => audio.SetSoundNum(0));
            anim.AddClipEvent(null, null, 4f, () => audio.SetSoundNum(1));
            anim.AddClipEvent(null, null, 8f, () => audio.SetAudioSource(2));
            anim.AddClipEvent(null, null, 30f, () => SceneManager.LoadScene(Main));
            anim.AddClipEvent("Skip", null, 1f, () => SceneManager.LoadScene(Main));

            // Three cloud children are created under the ScrollingBG and handed over in order
            // Cloud0 to Cloud2, which fills the array of length 3 made just before.
            GameObject clouds = World("Clouds", null, 0, 3, typeof(ScrollingBG));
            var bg = clouds.GetComponent<ScrollingBG>();
            bg.offset = 6;
            bg.speed = -1;
            bg.childObjects = new Transform[3];
            for (int i = 0; i < 3; i++) bg.childObjects[i] = World("Cloud" + i, clouds.transform, 0, 0, typeof(SpriteRenderer)).transform;

            Transform canvas = Canvas();
            // The 200 by 100 skip button sits at 420, -860 under the canvas; its spark, both fills
            // and its "Hold to skip" label are children of the same size.
            GameObject skip = UI("SkipButton", canvas, 420, -860, 200, 100, typeof(Image), typeof(SkipButton));
            var button = skip.GetComponent<SkipButton>();
            button.manager = cutscene.GetComponent<Manager>();
            button.sparkAnim = UI("Spark", skip.transform, 0, 0, 200, 100, typeof(Animator)).GetComponent<Animator>();
            button.skipFill = Picture("Fill", skip.transform, 0, 0, 200, 100);
            button.skipFill2 = Picture("Fill2", skip.transform, 0, 0, 200, 100);
            Label("Text", skip.transform, 0, 0, "Hold to skip", 200, 100);
            FinishScene();
        }
    }
}

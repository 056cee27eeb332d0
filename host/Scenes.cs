// The scenes of the build, made in code as the engine would load them from scene files: each one's objects, their
// components and the references the inspector would set, in build order (GameConfig's indices).
using System;
using Scripts.App;
using Scripts.Menu;
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// Each scene is registered under the index and name the game loads it by; the menu, world,
        /// free-mode and in-game scenes take their names from GameConfig, the others fixed names.
        /// </summary>
        public static void Register()
        {
            Engine.RegisterScene(GameConfig.applicationLevelIndex, "Application", Application);
            Engine.RegisterScene(GameConfig.splashLevelIndex, "Splash", Splash);
            Engine.RegisterScene(GameConfig.menuLevelIndex, GameConfig.menuLevelName, Menu);
            Engine.RegisterScene(GameConfig.worldLevelIndex, GameConfig.worldLevelName, World);
            Engine.RegisterScene(GameConfig.freeLevelIndex, GameConfig.freeLevelName, FreeMode);
            Engine.RegisterScene(GameConfig.gameLevelIndex, GameConfig.inGameLevelName, MainScene);
            Engine.RegisterScene(GameConfig.successLevelIndex, "Success", Success);
            Engine.RegisterScene(GameConfig.storeLevelIndex, "Store", Store);
            // Not in the build: the start program loads it only when given `samples`.
            Engine.RegisterScene(samplesIndex, "Samples", Samples);
        }

        /// <summary>An object built inactive, so that its references are set before Awake, as a scene file's are.</summary>
        static GameObject Make(string name, Action<GameObject> build)
        {
            GameObject go = new GameObject(name);
            go.SetActive(false);
            // Components added in build may reference each other in any order of adding, because
            // none of them is woken until the object is activated.
            build(go);
            go.SetActive(true);
            return go;
        }

        static T Add<T>(string name, Action<T> build) where T : Component
        {
            T component = null;
            // The component is assigned before build sees it, and returned only after Make has
            // activated its object.
            Make(name, go => build(component = go.AddComponent<T>()));
            return component;
        }

        /// <summary>
        /// Tagged MainCamera, so Camera.main finds it, as Program's tap and look do; the free-mode
        /// and store screens move it to z = -2000 after it is already active.
        /// </summary>
        static tk2dCamera MainCamera()
        {
            return Make("Main Camera", go =>
            {
                go.tag = "MainCamera";
                go.transform.position = new Vector3(0, 0, -10);
                go.AddComponent<Camera>();
                go.AddComponent<tk2dCamera>();
            }).GetComponent<tk2dCamera>();
        }

        static AudioClip[] Clips(params string[] names)
        {
            // One clip per name, loaded from the Sounds folder of Resources; the sound fields hold
            // arrays, so comboSound gets five clips in the order given.
            return Array.ConvertAll(names, n => Resources.Load<AudioClip>("Sounds/" + n));
        }

        static void Application()
        {
            Add<ApplicationStarter>("ApplicationStarter", s => { });
            // Declared outside the lambda so the SFXManager made here can be handed to the
            // MusicManager below, which is why SFXManager is made first.
            SFXManager sfx = null;
            Make("SFXManager", go =>
            {
                // Each sound manager object carries its own AudioSource.
                go.AddComponent<AudioSource>();
                sfx = go.AddComponent<SFXManager>();
                sfx.cardFlipSounds = Clips("CardFlip");
                sfx.cardFlopSounds = Clips("CardFlop");
                sfx.bombSound = Clips("Bomb");
                sfx.flipAllSound = Clips("FlipAll");
                sfx.flopAllSound = Clips("FlopAll");
                sfx.potionSound = Clips("Potion");
                sfx.trueMatchSound = Clips("Match");
                sfx.coinSound = Clips("Coin");
                sfx.countSound = Clips("Count");
                sfx.starSound = Clips("Star");
                sfx.buttonSound = Clips("Button");
                sfx.successIntroSound = Clips("SuccessIntro");
                sfx.themeUnlockedSound = Clips("ThemeUnlocked");
                sfx.yellowTimeSound = Clips("YellowTime");
                sfx.redTimeSound = Clips("RedTime");
                sfx.bombFailedSound = Clips("BombFailed");
                sfx.comboSound = Clips("Combo1", "Combo2", "Combo3", "Combo4", "Combo5");
            });
            Make("SoundManager", go =>
            {
                go.AddComponent<AudioSource>();
                MusicManager music = go.AddComponent<MusicManager>();
                music.sfxManager = sfx;
                music.menuMusic = Clips("MenuMusic");
                music.inGameMusic = Clips("InGameMusic");
            });
            // The remaining two managers have no references set.
            Add<IAPManager>("IAPManager", m => { });
            Add<DORREVIKSocial>("DORREVIKSocial", s => { });
        }

        static void Splash()
        {
            tk2dCamera camera = MainCamera();
            Add<SplashManager>("SplashManager", s => s.mainCamera = camera);
        }

        static void Menu()
        {
            tk2dCamera camera = MainCamera();
            // The renderer is built first so the controller object can be given it.
            MenuRenderer renderer = Add<MenuRenderer>("MenuRenderer", r => r.mainCamera = camera);
            Make("Controller", go =>
            {
                go.AddComponent<MenuController>().menuRenderer = renderer;
                go.AddComponent<MenuInteraction>();
            });
        }
    }
}

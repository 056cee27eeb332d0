/*
 * Builds the play screen with two cameras: the main one and an effect camera at z = -10 whose
 * children are the potion and bomb particle systems. A Timer, the GamePlayRenderer with its three
 * parent transforms and the state text, and the GameLogic holding renderer, timer, particles, bomb
 * animation, effect camera and dimensions text follow, in that order. Then come Interactions,
 * wired to the logic, and a GameUI with no references set.
 */
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        static void MainScene()
        {
            MainCamera();
            // The effect camera shows the particles; it is not the main camera, so taps and layout ignore it.
            GameObject effects = Make("Effect Camera", go =>
            {
                go.transform.position = new Vector3(0, 0, -10);
                go.AddComponent<Camera>();
                go.AddComponent<tk2dCamera>();
            });
            ParticleSystem potion = Particles("PotionParticle", effects.transform);
            ParticleSystem bomb = Particles("BombParticle", effects.transform);
            tk2dSpriteCollectionData shared = tk2dSystem.LoadResourceByName<tk2dSpriteCollectionData>("Shared");
            // The explode clip uses four frames of the Shared collection.
            tk2dSpriteAnimation cartoon = new tk2dSpriteAnimation("CartoonBomb", new tk2dSpriteAnimationClip("Explode", 8f, shared,
                "cartoon_bomb_1", "cartoon_bomb_2", "cartoon_bomb_3", "cartoon_bomb_4"));
            // The two debug lines sit 60 units apart, the state line above the dimensions line.
            tk2dTextMesh state = Text("StateText", -1240f);
            tk2dTextMesh dimensions = Text("Dimensions", -1300f);

            // The timer is made first but woken after the renderer, whose Awake builds the level it reads.
            GameObject timerObject = new GameObject("Timer");
            // Built with a plain constructor rather than Make, so it is deactivated by hand before
            // the component is added.
            timerObject.SetActive(false);
            Timer timer = timerObject.AddComponent<Timer>();
            // The three parents are plain active objects handed to the renderer to hold its game
            // elements, UI and dialogs.
            Transform gameElements = new GameObject("GameElements").transform;
            Transform uiElements = new GameObject("UIElements").transform;
            Transform dialogs = new GameObject("Dialogs").transform;
            GamePlayRenderer renderer = Add<GamePlayRenderer>("GamePlayRenderer", r =>
            {
                r.gameElements = gameElements;
                r.uiElements = uiElements;
                r.dialogObjectsParent = dialogs;
                r.stateText = state;
                r.currentTimer = timer;
            });
            // Woken only here, after Add has activated the renderer's object and before GameLogic
            // exists.
            timerObject.SetActive(true);
            GameLogic logic = Add<GameLogic>("GameLogic", l =>
            {
                l.currentSceneRenderer = renderer;
                l.currentTimer = timer;
                l.potionParticle = potion;
                l.bombParticle = bomb;
                l.cartoonBombAnimation = cartoon;
                l.effectCamera = effects.GetComponent<tk2dCamera>();
                l.dimensions = dimensions;
            });
            Add<Interactions>("Interactions", i => i.currentGameLogic = logic);
            Add<GameUI>("GameUI", u => { });
        }

        static ParticleSystem Particles(string name, Transform parent)
        {
            // The parent is set while the object is inactive; the particle system is added after
            // Make returns, on the active object.
            return Make(name, go => go.transform.parent = parent).AddComponent<ParticleSystem>();
        }

        /// <summary>A small debug line at the bottom of the screen, between the circles.</summary>
        static tk2dTextMesh Text(string name, float y)
        {
            // Half scale, centred, at most 24 characters, and sorting order 8 so the line is drawn
            // above lower orders.
            return Make(name, go =>
            {
                go.transform.position = new Vector3(0, y, 0);
                go.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
                tk2dTextMesh text = go.AddComponent<tk2dTextMesh>();
                text.anchor = TextAnchor.MiddleCenter;
                text.maxChars = 24;
                text.SortingOrder = 8;
            }).GetComponent<tk2dTextMesh>();
        }
    }
}

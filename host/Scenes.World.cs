/*
 * Builds the world selection screen: a main camera, a tappable Back sprite, and one World object
 * whose renderer, logic and interaction components are wired to each other, to the camera and to
 * the planes, sprites and objects they drive. The three components are added inside one Make, so
 * every reference is set before any of them wakes.
 */
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        static void World()
        {
            tk2dCamera camera = MainCamera();
            // Plane and Sprite create their objects directly, without Make, so they are active
            // from the start.
            GameObject Plane(string name, Material material, float z)
            {
                GameObject go = new GameObject(name);
                go.transform.position = new Vector3(0, 0, z);
                go.AddComponent<MeshRenderer>().material = material;
                return go;
            }
            tk2dSprite Sprite(string name, string collection, string sprite)
            {
                tk2dSprite s = new GameObject(name).AddComponent<tk2dSprite>();
                s.SetSprite(tk2dSystem.LoadResourceByName<tk2dSpriteCollectionData>(collection), sprite);
                return s;
            }
            // The Back button is tappable through its collider and is also listed in the
            // renderer's buttons.
            tk2dSprite back = Sprite("Back", "Dialog", "button_back");
            back.gameObject.AddComponent<BoxCollider>();
            Make("World", go =>
            {
                WorldSelectionRenderer renderer = go.AddComponent<WorldSelectionRenderer>();
                WorldLogic logic = go.AddComponent<WorldLogic>();
                WorldScreenInteraction interaction = go.AddComponent<WorldScreenInteraction>();
                // The scrolling textured plane in front of the plane the colour material shades.
                renderer.backgroundMaterial = new Material("WorldBackgroundColor");
                renderer.background = Plane("Background", new Material("WorldBackground"), 20);
                // The colour plane at z = 21 lies one unit behind the background at z = 20, and
                // the renderer keeps its material as backgroundMaterial.
                renderer.backgroundColor = Plane("BackgroundColor", renderer.backgroundMaterial, 21);
                renderer.foreground = new GameObject("Foreground");
                // The character scrolls with the map and bounces in its local space.
                renderer.character = Sprite("Character", "WorldCharacter", "character").gameObject;
                renderer.character.transform.parent = renderer.foreground.transform;
                renderer.buttons = new GameObject[] { back.gameObject };
                renderer.mainCamera = camera;
                renderer.interactions = interaction;
                renderer.openLevelMaterial = new Material("LevelOpen");
                renderer.openStarMaterial = new Material("StarOpen");
                logic.worldRenderer = renderer;
                // The unlock particle and progress bar are made active at once, outside Make,
                // while the World object is still inactive.
                logic.unlockParticle = new GameObject("UnlockParticle").AddComponent<ParticleSystem>();
                logic.progressBar = new GameObject("GameProgressBar").AddComponent<GameProgressBar>();
                interaction.worldRenderer = renderer;
                interaction.worldLogic = logic;
                interaction.mainCamera = camera;
            });
        }
    }
}

using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        static void World()
        {
            tk2dCamera camera = MainCamera();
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
            Material colour = new Material("WorldBackgroundColor");
            tk2dSprite back = Sprite("Back", "Dialog", "button_back");
            back.gameObject.AddComponent<BoxCollider>();

            GameObject view = new GameObject("WorldSelectionRenderer"), control = new GameObject("WorldLogic"), input = new GameObject("WorldScreenInteraction");
            view.SetActive(false);
            control.SetActive(false);
            input.SetActive(false);
            WorldSelectionRenderer renderer = view.AddComponent<WorldSelectionRenderer>();
            WorldLogic logic = control.AddComponent<WorldLogic>();
            WorldScreenInteraction interaction = input.AddComponent<WorldScreenInteraction>();
            // The scrolling textured plane in front of the plane the colour material shades.
            renderer.background = Plane("Background", new Material("WorldBackground"), 20);
            renderer.backgroundColor = Plane("BackgroundColor", colour, 21);
            renderer.foreground = new GameObject("Foreground");
            // The character scrolls with the map and bounces in its local space.
            renderer.character = Sprite("Character", "WorldCharacter", "character").gameObject;
            renderer.character.transform.parent = renderer.foreground.transform;
            renderer.buttons = new GameObject[] { back.gameObject };
            renderer.mainCamera = camera;
            renderer.interactions = interaction;
            renderer.openLevelMaterial = new Material("LevelOpen");
            renderer.openStarMaterial = new Material("StarOpen");
            renderer.backgroundMaterial = colour;
            logic.worldRenderer = renderer;
            logic.unlockParticle = new GameObject("UnlockParticle").AddComponent<ParticleSystem>();
            logic.progressBar = new GameObject("GameProgressBar").AddComponent<GameProgressBar>();
            interaction.worldRenderer = renderer;
            interaction.worldLogic = logic;
            interaction.mainCamera = camera;
            view.SetActive(true);
            control.SetActive(true);
            input.SetActive(true);
        }
    }
}

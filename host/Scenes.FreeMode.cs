/*
 * Builds the free-mode screen: a main camera pulled back to z = -2000, Play and Back buttons from
 * the Carousel collection, a description text, and one Controller object carrying the carousel's
 * renderer, controller and logic. The three components are added inside a single Make, so all
 * their references to each other, to the buttons, the text and the camera are set before the
 * object is activated.
 */
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        static void FreeMode()
        {
            tk2dCamera camera = MainCamera();
            // The ring's front item comes to z = -0.8 x the native width, so the camera stands behind it to see it.
            camera.transform.position = new Vector3(0, 0, -2000);
            tk2dSpriteCollectionData collection = Resources.Load<tk2dSpriteCollectionData>("Carousel");
            tk2dSprite play = Button("Play", collection, "button_play");
            tk2dSprite back = Button("Back", collection, "button_back");
            tk2dTextMesh description = Add<tk2dTextMesh>("Description", t =>
            {
                t.anchor = TextAnchor.MiddleCenter;
                // At most 64 characters of a description are shown.
                t.maxChars = 64;
            });
            Make("Controller", go =>
            {
                CarouselRenderer renderer = go.AddComponent<CarouselRenderer>();
                CarouselController controller = go.AddComponent<CarouselController>();
                CarouselLogic logic = go.AddComponent<CarouselLogic>();
                renderer.spriteCollection = collection;
                renderer.carouselController = controller;
                renderer.mainCamera = camera;
                renderer.descriptionTexts = new[] { "Colours for Kids\\nMatch the same colours", "Flags\\nMatch each flag with its pair", "Abstract\\nMatch the same shapes" };
                renderer.description = description;
                renderer.playButton = play;
                renderer.backButton = back;
                controller.mainCamera = camera;
                controller.carouselLogic = logic;
                logic.carouselRenderer = renderer;
            });
        }

        /// <summary>
        /// Each button gets a BoxCollider so that a tap on it can be found.
        /// </summary>
        static tk2dSprite Button(string name, tk2dSpriteCollectionData collection, string sprite)
        {
            return Make(name, go =>
            {
                go.AddComponent<tk2dSprite>().SetSprite(collection, sprite);
                go.AddComponent<BoxCollider>();
            }).GetComponent<tk2dSprite>();
        }
    }
}

/*
 * Builds the store screen: a main camera pulled back to z = -2000, an empty Carousel parent, a
 * Coins text at y = 1150, a buying particle, one Store object holding the renderer, logic and
 * interaction wired to each other, and a Back sprite at (-600, -1220).
 */
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        static void Store()
        {
            tk2dCamera camera = MainCamera();
            // The ring's near side comes to z = -0.8 x the native width, so the camera stands behind it to see and tap it.
            camera.transform.position = new Vector3(0, 0, -2000);
            // Created active and empty; the renderer gets it as the parent of the carousel.
            GameObject carousel = new GameObject("Carousel");
            tk2dTextMesh coins = Add<tk2dTextMesh>("Coins", t =>
            {
                t.anchor = TextAnchor.MiddleCenter;
                t.transform.position = new Vector3(0, 1150, 0);
            });
            ParticleSystem particle = new GameObject("BuyingParticle").AddComponent<ParticleSystem>();
            Make("Store", go =>
            {
                StoreRenderer renderer = go.AddComponent<StoreRenderer>();
                StoreLogic logic = go.AddComponent<StoreLogic>();
                StoreInteraction interaction = go.AddComponent<StoreInteraction>();
                renderer.carouselParent = carousel;
                renderer.scoreText = coins;
                renderer.storeInteraction = interaction;
                renderer.buyingParticle = particle;
                logic.currentStoreRenderer = renderer;
                interaction.storeCamera = camera;
                interaction.storeLogic = logic;
            });
            Make("Back", go =>
            {
                go.transform.position = new Vector3(-600, -1220, 0);
                go.AddComponent<tk2dSprite>().SetSprite(Resources.Load<tk2dSpriteCollectionData>("Store"), "button_back");
                // This Back sprite takes a tk2dButton where the free-mode and world screens give
                // theirs a BoxCollider.
                go.AddComponent<tk2dButton>();
            });
        }
    }
}

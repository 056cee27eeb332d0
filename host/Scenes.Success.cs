/*
 * Builds the success screen: a main camera, a particle handed to the SuccessSceneRenderer, a
 * SuccessSceneController with no references set, and a Next button at y = -800, doubled in size,
 * with a BoxCollider for taps.
 */
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        static void Success()
        {
            MainCamera();
            ParticleSystem particle = Make("SuccessParticle", go => { }).AddComponent<ParticleSystem>();
            Add<SuccessSceneRenderer>("SuccessSceneRenderer", r => r.particle = particle);
            Add<SuccessSceneController>("SuccessSceneController", c => { });
            Make("Button", go =>
            {
                go.transform.position = new Vector3(0, -800, 0);
                go.transform.localScale = new Vector3(2, 2, 1);
                go.AddComponent<tk2dSprite>().SetSprite(tk2dSystem.LoadResourceByName<tk2dSpriteCollectionData>("Dialog"), "button_next");
                go.AddComponent<BoxCollider>();
            });
        }
    }
}

// The plugins' demo scene, which is not in the build: the start program loads it in place of scene 0 when it is
// given the argument `samples`. Sprites are scaled to a hundredth so that they fit a plain camera's view.
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        public const int samplesIndex = 8;

        static void Samples()
        {
            Make("Main Camera", go =>
            {
                go.tag = "MainCamera";
                go.transform.position = new Vector3(0, 0, -10);
                go.AddComponent<Camera>();
            });
            SampleSprite("MoveSample", "bomb", new Vector3(-1, 2, 0)).AddComponent<MoveSample>();
            SampleSprite("RotateSample", "oracle", new Vector3(0, -2, 0)).AddComponent<RotateSample>();
            Add<SampleInfo>("SampleInfo", s => { });
            // The coin rides a MoveSample from inside the view's right edge to beyond it and back.
            GameObject coin = SampleSprite("Coin", "Coin", new Vector3(2, 0, 0));
            coin.SetActive(false);
            coin.AddComponent<tk2dTileMapDemoCoin>().animator = coin.AddComponent<tk2dSpriteAnimator>();
            coin.AddComponent<MoveSample>();
            coin.SetActive(true);
            Add<WindowsStoreSettings>("WindowsStoreSettings", s => { });
        }

        static GameObject SampleSprite(string name, string sprite, Vector3 position)
        {
            return Make(name, go =>
            {
                go.transform.position = position;
                tk2dSprite s = go.AddComponent<tk2dSprite>();
                s.SetSprite(tk2dSystem.LoadResourceByName<tk2dSpriteCollectionData>("GameUI"), sprite);
                s.scale = new Vector3(0.01f, 0.01f, 1);
            });
        }
    }
}

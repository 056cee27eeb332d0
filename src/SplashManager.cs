/*
 * Shows a pooled splash sprite stretched to the camera's native width and an aspect-adjusted
 * height. It then loads the scene at GameConfig.menuLevelIndex after GameConfig.splashTime
 * seconds.
 */
using UnityEngine;
using Scripts;

public class SplashManager : MonoBehaviour {

    public tk2dCamera mainCamera;

    tk2dSprite splashImage;

    SFXManager currentSFXManager;

    void Awake() {
        currentSFXManager = GameObject.Find("SFXManager").GetComponent<SFXManager>();
        Vector2 calculatedResolution = CalculateRealResolution();
        splashImage = SpritePool.AllocateSplashSprite();

        DeploySplash((int)calculatedResolution.x, (int)calculatedResolution.y);

        // Invoke looks up LoadMainMenu by its string name.
        Invoke("LoadMainMenu", GameConfig.splashTime);
    }

    private Vector2 CalculateRealResolution() {
        Vector2 currentResolution = new Vector2(Screen.width, Screen.height);
        Vector2 calculatedResolution = mainCamera.NativeResolution;
        // Keeps the native width and scales the height to the screen's aspect ratio.
        calculatedResolution.y = calculatedResolution.x / currentResolution.x * currentResolution.y;
        return calculatedResolution;
    }

    private void DeploySplash(int screenWidth, int screenHeight) {
        splashImage.gameObject.transform.parent = transform;
        Vector2 bounds = splashImage.GetBounds().size;
        splashImage.scale = new Vector3(screenWidth / bounds.x, screenHeight / bounds.y);
        // Adds 0.01 to each axis of the fitted scale; for example, 1.5 becomes 1.51.
        splashImage.scale += Vector3.one * 0.01f;
    }

    private void LoadMainMenu() {
        Application.LoadLevel(GameConfig.menuLevelIndex);
    }
}

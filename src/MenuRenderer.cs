/*
 * Builds the main menu when the scene wakes. It first clears the world and free-mode sprite memory
 * in SpritePool. It then computes a layout size from the camera's native width and a height scaled
 * to the device's aspect ratio, and stretches a pooled background sprite to fill it. Each MenuData
 * entity is placed one screen width off to the side and tweened to its target with a staggered
 * value from delayHash. A ScreenRenderer is added as a component at the end.
 */
using System.Collections.Generic;
using Scripts;

using UnityEngine;

public class MenuRenderer : MonoBehaviour {

    /// <summary>
    /// Sorting order given to every menu entity except Dragon, which keeps its own order.
    /// </summary>
    const int buttonOrder = 1;

    public tk2dCamera mainCamera;

    MenuData mainMenuData;

    tk2dSprite menuBackground;

    /// <summary>
    /// Set to the layout width, so each item starts exactly one screen off its target.
    /// </summary>
    float shiftDistance;

    public ScreenRenderer currentScreenRenderer;

    /// <summary>
    /// Value added to 0.5 to give each item's tween argument at the end of SetMenuItems. Every key
    /// present in mainMenuData.entities needs an entry here, or the lookup throws
    /// KeyNotFoundException. Facebook and Settings share 0.4.
    /// </summary>
    Dictionary<MenuElementTypes, float> delayHash
        = new Dictionary<MenuElementTypes, float> {
            {MenuElementTypes.Dragon, 0.1f },
            {MenuElementTypes.Adventure, 0.2f },
            {MenuElementTypes.FreeMode,  0.3f },
            {MenuElementTypes.Facebook,  0.4f },
            {MenuElementTypes.Settings,  0.4f },
        };

    void Awake() {
        SpritePool.ClearWorldMemory();
        SpritePool.ClearFreeModeMemory();

        mainMenuData = new MenuData();
        Vector2 calculatedResolution = CalculateRealResolution();
        // The float layout size is truncated to whole units.
        DeployMenu((int)calculatedResolution.x, (int)calculatedResolution.y);

        currentScreenRenderer = gameObject.AddComponent<ScreenRenderer>();
    }

    private void DeployMenu(int screenWidth, int screenHeight) {
        SetMenuBackground(screenWidth, screenHeight);
        SetMenuItems(screenWidth, screenHeight);
    }

    private Vector2 CalculateRealResolution() {
        Vector2 currentResolution = new Vector2(Screen.width, Screen.height);
        Vector2 calculatedResolution = mainCamera.NativeResolution;
        // Width keeps the native value and height follows the screen's aspect ratio. For example,
        // a native width of 640 on a 1080x1920 screen gives a height of 640 / 1080 * 1920 ≈
        // 1137.8.
        calculatedResolution.y = calculatedResolution.x / currentResolution.x * currentResolution.y;
        return calculatedResolution;
    }

    private void SetMenuBackground(int screenWidth, int screenHeight) {
        menuBackground = SpritePool.AllocateMenuBackground();
        menuBackground.gameObject.transform.parent = transform;
        Vector2 bounds = menuBackground.GetBounds().size;
        // The background is stretched on each axis separately, so its aspect ratio is not kept.
        menuBackground.scale = new Vector3(screenWidth / bounds.x, screenHeight / bounds.y);
    }

    private void SetMenuItems(int screenWidth, int screenHeight) {
        int screenArea = screenWidth * screenHeight;
        int baseArea = GameConfig.baseScrenHeight * GameConfig.baseScrenWidth;

        // The square root of the area ratio gives a uniform scale. For example, 640x1138 against a
        // 640x960 base gives sqrt(728320 / 614400) ≈ 1.089.
        float shrinkFactor = Mathf.Sqrt((float)screenArea / (float)baseArea);

        // Offsets are local to this object. Adventure sits at -0.1h and FreeMode at -0.2h, where h
        // is the layout height.
        Vector3 initialButtonPosition = Vector3.down * screenHeight * 0.1f;
        Vector3 buttonDistance = Vector3.down * screenHeight * 0.1f;
        shiftDistance = screenWidth;

        foreach(var item in mainMenuData.entities) {
            item.Value.mGameObject.transform.parent = transform;
            item.Value.mGameObject.transform.localScale = new Vector3(shrinkFactor, shrinkFactor, 1);
            if(item.Key != MenuElementTypes.Dragon) {
                item.Value.sprite.SortingOrder = buttonOrder;
            }

            switch(item.Key) {

                case MenuElementTypes.Adventure:
                    item.Value.targetPosition = initialButtonPosition;
                    item.Value.mGameObject.transform.localPosition = item.Value.targetPosition + shiftDistance * Vector3.right;
                    break;

                case MenuElementTypes.FreeMode:
                    item.Value.targetPosition = initialButtonPosition + buttonDistance;
                    item.Value.mGameObject.transform.localPosition = item.Value.targetPosition + shiftDistance * Vector3.right;
                    break;

                case MenuElementTypes.Dragon:
                    // Subtracting three downward steps puts Dragon above the centre: -0.1h + 0.3h
                    // = +0.2h.
                    item.Value.targetPosition = initialButtonPosition - 3 * buttonDistance;
                    item.Value.mGameObject.transform.localPosition = item.Value.targetPosition + shiftDistance * Vector3.right;
                    break;

                case MenuElementTypes.Facebook:
                    // Puts the icon's centre half its scaled size in from the left and bottom
                    // edges at (-w/2, -h/2), with z = 1. It is the only item that slides in from
                    // the left.
                    item.Value.targetPosition = new Vector3(-screenWidth * 0.5f + item.Value.sprite.GetBounds().size.x * shrinkFactor * 0.5f ,
                        -screenHeight * 0.5f + item.Value.sprite.GetBounds().size.y * shrinkFactor * 0.5f, 1);
                    item.Value.mGameObject.transform.localPosition = item.Value.targetPosition + shiftDistance * Vector3.left;
                    break;

                case MenuElementTypes.Settings:
                    Vector3 settingsPos = new Vector3(screenWidth * 0.5f, -screenHeight * 0.5f, 0);
                    // Uses the bounds of a child sprite, scaled by shrinkFactor, to place the
                    // icon's centre inset from the bottom-right corner.
                    Vector3 size = item.Value.mGameObject.GetComponentInChildren<tk2dSprite>().GetBounds().size * shrinkFactor;
                    settingsPos.x -= size.x * 0.5f;
                    settingsPos.y += size.y * 0.5f;
                    item.Value.targetPosition = settingsPos;
                    item.Value.mGameObject.transform.localPosition = item.Value.targetPosition + shiftDistance * Vector3.right;
                    break;
            }

            // For example, FreeMode passes 0.5 + 0.3 = 0.8.
            AnimationManager.MoveMenuItem(item.Value.mGameObject, item.Value.targetPosition, 0.5f + delayHash[item.Key]);
        }
    }
}

/*
 * Builds and scrolls the world map. Awake clears the sprite pools and computes a resolution that
 * keeps the camera's native width, with the height matched to the screen's aspect. It then loads
 * world elements from XML and sizes each theme in pages. Next it places the levels, stars, side
 * images, character and buttons, multiplying each stored screen fraction by that resolution. Every
 * frame, scenePositionY, measured in pages, moves by WorldScreenInteraction's vertical swipe speed
 * and is eased back toward its limits. That value then drives the background texture offset and
 * shader colors, the foreground's y position and the slide of the side images.
 */
using UnityEngine;


    public class WorldSelectionRenderer : MonoBehaviour
    {
        #region public

        public GameObject background;
        public GameObject backgroundColor;
        public GameObject foreground;
        public GameObject character;

        public GameObject[] buttons;
        public tk2dCamera mainCamera;

        public WorldScreenInteraction interactions;

        #endregion

        #region private

        /// <summary>
        /// Rate for easing an out-of-range position back to a limit: t = smoothDeltaTime × 10,
        /// about 0.16 per frame at 60 fps.
        /// </summary>
        const float damping = 10;
        /// <summary>
        /// Camera native width with a height matched to the screen's aspect. Every stored fraction
        /// and page is multiplied by it.
        /// </summary>
        Vector2 realResolution;
        WorldData gameWorldData;

        /// <summary>
        /// Scroll position in pages, one page being one realResolution height. The whole part
        /// selects the page and theme, and the fraction drives shader blending.
        /// </summary>
        float scenePositionY = 0;
        /// <summary>
        /// Page distances that bound the side images' slide (see UpdateImages).
        /// </summary>
        float imageDistanceMax = 0.8f;
        float imageDistanceMin = 0.2f;
        /// <summary>
        /// Never assigned, so the lower bound is 0.
        /// </summary>
        float lowerLimitOfSwipe;
        /// <summary>
        /// Sum of all theme page counts minus 0.8, set in Awake.
        /// </summary>
        float upperLimitOfSwipe;

        /// <summary>
        /// Side-image positions as screen fractions, captured before DeployImages scales them.
        /// </summary>
        Vector3[] imageTargets;
        /// <summary>
        /// Page count of each theme: its level count divided by GameConfig.levelPerPage, rounded
        /// up.
        /// </summary>
        float[] lenghtOfThemes;

        #endregion

        #region mat

        /// <summary>
        /// One color per theme index. There are eight entries, so theme indices above 7 have no
        /// color.
        /// </summary>
        Color[] colorPresetsForShader =
        {
            new Color(198/255f, 167/255f, 120/255f),
            new Color(0/255f, 69/255f, 41/255f),
            new Color(95/255f, 210/255f, 237/255f),
            new Color(1/255f, 37/255f, 65/255f),
            new Color(238/255f, 160/255f, 0/255f),
            new Color(1/255f, 207/255f, 1f),
            new Color(236/255f, 0/255f, 48/255f),
            new Color(60/255f, 49/255f, 3/255f),
        };

        //Primary and secondary colors of the main theme.

        public Material openLevelMaterial;
        public Material backgroundMaterial;
        public Material openStarMaterial;

        #endregion

        public Scripts.ScreenRenderer currentScreenRenderer;

        /// <summary>
        /// The order matters: mainCamera must be set before CalculateRealResolution, and
        /// lenghtOfThemes must be filled before InitializeSceenPosition reads it.
        /// </summary>
        private void Awake()
        {
            SpritePool.ClearMenuMemory();
            SpritePool.ClearInGameMemory();
            currentScreenRenderer = gameObject.AddComponent<Scripts.ScreenRenderer>();
            mainCamera = Camera.main.GetComponent<tk2dCamera>();
            realResolution = CalculateRealResolution();
            gameWorldData = XMLReader.CreateWorldSceneFromXML();
            lenghtOfThemes = new float[GameSession.worldProperties.numberOfThemes];
            upperLimitOfSwipe = 0;
            for (int i = 0; i < lenghtOfThemes.Length; i++)
            {
                // Rounds up: 20 levels at 15 per page give 1 page, plus 1 for the remainder of 5,
                // so 2 pages.
                int npages = GameSession.worldProperties.numberOfLevelsInThemes[i] / GameConfig.levelPerPage;

                if (GameSession.worldProperties.numberOfLevelsInThemes[i] % GameConfig.levelPerPage != 0)
                {
                    npages += 1;
                }

                lenghtOfThemes[i] = npages;

                upperLimitOfSwipe += lenghtOfThemes[i];
            }

            // With themes of 2, 2 and 1 pages the upper limit is 4.2.
            upperLimitOfSwipe -= 0.8f; //for the platform on the last background

            DeployBackground((int)realResolution.x, (int)realResolution.y);
            DeployWorldData((int)realResolution.x, (int)realResolution.y);
            InitializeSceenPosition();
        }

        #region Initialization

        private void DeployBackground(int screenWidth, int screenHeight) //Scales this image element to fit the screen resolution.
        {
            background.transform.localScale = new Vector3(screenWidth * 0.1f, 1f, screenHeight * 0.1f);
            backgroundColor.transform.localScale = new Vector3(screenWidth * 0.1f, 1f, screenHeight * 0.1f);
        }

        /// <summary>
        /// Levels are placed first because DeployCharacter reads a level element's position after
        /// DeployLevels has scaled it.
        /// </summary>
        private void DeployWorldData(int screenWidth, int screenHeight)
        {
            DeployLevels(screenWidth, screenHeight);
            DeployStars(screenWidth, screenHeight);
            DeployImages(screenWidth, screenHeight);
            DeployCharacter(screenWidth, screenHeight);
            DeployButtons(screenWidth, screenHeight);
        }

        //Deploys the pause and remove score buttons in the world map.
        //Considering their resolution to the screen resolution.
        private void DeployButtons(int screenWidth, int screenHeight)
        {
            int realResArea = screenWidth * screenHeight;
            int baseResArea = GameConfig.baseScrenHeight * GameConfig.baseScrenWidth;

            // Scales with the square root of the area ratio, so sprite sides grow as the screen's
            // sides do: a base of 800 by 480 and a real 1024 by 576 give sqrt(589824 / 384000) ≈
            // 1.24.
            float buttonScaleFactor = Mathf.Sqrt((float)realResArea / (float)baseResArea);

            // Starts from the left edge of the screen, treating x = 0 as the screen centre.
            float left = -screenWidth * 0.5f;
            foreach (GameObject go in buttons)
            {
                tk2dSprite selectedSprite = go.GetComponent<tk2dSprite>();
                Vector3 position = go.transform.position;
                Vector3 spriteSize = selectedSprite.CurrentSprite.GetBounds().size * buttonScaleFactor;

                // The buttons line up from the bottom-left corner, each beside the one before, by
                // their scaled sprite size, and z = -1 puts them in front of the map.
                position.x = left + spriteSize.x * 0.5f;
                left += spriteSize.x;
                position.y = -screenHeight * 0.5f + spriteSize.y * 0.5f;
                position.z = -1f;

                go.transform.position = position;
                go.transform.localScale = new Vector3(buttonScaleFactor, buttonScaleFactor, 1f);
                selectedSprite.SortingOrder = 1;
            }
        }

        //Deploys level backgrounds. Besides, strips the remaining level backgrounds of their materials. Thus, showing the users
        // the levels they have not finished yet. Updated due to the changes in user's game progress.
        private void DeployLevels(int screenWidth, int screenHeight)
        {
            // The loop is inclusive, so levels 0 to maxOpenedLevel get the open material. It stops
            // at the first level whose theme is beyond maxUnlockedTheme, and the rest keep their
            // default material.
            for (int i = 0; i <= GameSession.worldProperties.maxOpenedLevel; i++)
            {
                if (GameSession.worldProperties.GetThemeOfALevel(i) <= GameSession.worldProperties.maxUnlockedTheme)
                {
                    // Passing true includes inactive children in the search.
                    Renderer[] spriteRenderers = gameWorldData.screenElements[WorldElements.Level][i].GetComponentsInChildren<Renderer>(true);
                    foreach (Renderer renderer in spriteRenderers)
                    {
                        if (renderer.name.Equals("Level"))
                            renderer.renderer.material = openLevelMaterial;
                    }
                }
                else
                {
                    break;
                }
            }

            // Every level, open or not, has its screen fraction scaled to pixels and its z
            // negated. It is then parented to the foreground so that UpdateForeground scrolls it.
            foreach (GameObject go in gameWorldData.screenElements[WorldElements.Level])
            {
                Vector3 position = go.transform.position;

                position.x *= screenWidth;
                position.y *= screenHeight;
                position.z *= -1f;

                go.transform.position = position;
                go.transform.parent = foreground.transform;
            }
        }

        //Deploys stars of the world menu with respect to the screen resolution.
        //As the player progresses stars are also updated accordingly.
        private void DeployStars(int screenWidth, int screenHeight)
        {
            for (int i = 0; i < gameWorldData.screenElements[WorldElements.Stars].Count; i++)
            {
                // Star groups show only for indices below maxOpenedLevel; the rest are
                // deactivated.
                if (i < GameSession.worldProperties.maxOpenedLevel)
                {
                    if (i < GameSession.worldProperties.stars.Count)
                    {
                        GameObject currentStarElement = gameWorldData.screenElements[WorldElements.Stars][i];
                        // Without true, inactive children are not returned.
                        Renderer[] spriteRenderers = currentStarElement.GetComponentsInChildren<Renderer>();

                        // The loop is inclusive: a stars value of 2 opens the children named "0",
                        // "1" and "2", and only the first renderer with each name changes.
                        for (int starIndex = 0; starIndex <= GameSession.worldProperties.stars[i]; starIndex++)
                        {
                            foreach (Renderer renderer in spriteRenderers)
                            {

                                if (renderer.name.Equals(starIndex.ToString()))
                                {
                                    renderer.renderer.material = openStarMaterial;
                                    break;
                                }
                            }
                        }
                    }
                }
                else
                {
                    gameWorldData.screenElements[WorldElements.Stars][i].SetActive(false);
                }
            }

            // Placed like the levels, including the hidden groups.
            foreach (GameObject go in gameWorldData.screenElements[WorldElements.Stars])
            {
                Vector3 position = go.transform.position;

                position.x *= screenWidth;
                position.y *= screenHeight;
                position.z *= -1f;

                go.transform.position = position;
                go.transform.parent = foreground.transform;
            }
        }

        //Deploys dragon and the clouds on the right and balloon on the left.
        //Considering screen resolution.
        private void DeployImages(int screenWidth, int screenHeight)
        {
            int realResArea = screenWidth * screenHeight;
            int baseResArea = GameConfig.baseScrenHeight * GameConfig.baseScrenWidth;

            float imageScaleFactor = Mathf.Sqrt((float)realResArea / (float)baseResArea);
            // Images get 70% of the scale the buttons use.
            imageScaleFactor *= 0.7f;

            imageTargets = new Vector3[gameWorldData.screenElements[WorldElements.Image].Count];

            for (int i = 0; i < gameWorldData.screenElements[WorldElements.Image].Count; i++)
            {
                Vector3 position = gameWorldData.screenElements[WorldElements.Image][i].transform.position;

                // The target is stored unscaled, so UpdateImages can compare its y directly with
                // the page position.
                imageTargets[i] = position;

                position.x *= screenWidth;
                position.y *= screenHeight;
                position.z *= -1f;

                // Each image starts one screen width further out on its own side, beyond the
                // screen's half-width, and UpdateImages then slides it in.
                if (position.x < 0f)
                {
                    gameWorldData.screenElements[WorldElements.Image][i].transform.position = position + Vector3.left * screenWidth;
                }
                else
                {
                    gameWorldData.screenElements[WorldElements.Image][i].transform.position = position + Vector3.right * screenWidth;
                }

                gameWorldData.screenElements[WorldElements.Image][i].transform.localScale = imageScaleFactor * Vector3.one;
                gameWorldData.screenElements[WorldElements.Image][i].transform.parent = foreground.transform;
            }
        }

        //Deploys animated character on the max opened page in the world map.
        //Scales it with respect to the screen resolution.
        private void DeployCharacter(int screenWidth, int screenHeight)
        {
            // maxOpenedLevel indexes the level list, so it must be below that list's count. This
            // position was already scaled by DeployLevels.
            character.transform.position = gameWorldData.screenElements[WorldElements.Level][GameSession.worldProperties.maxOpenedLevel].transform.position;
            // The character sits 6% of the height above the level and bounces by 3% of the height.
            character.transform.position += Vector3.up * screenHeight * 0.06f;
            AnimationManager.Bounce(character, screenHeight * 0.03f, GameConfig.characterBouncePeriod);
        }

        /// <summary>
        /// Starts the view at maxOpenedLevel. With themes of 20 and 15 levels and maxOpenedLevel
        /// 27: 27 &gt; 20 adds theme 0's pages, then 7 / 15 of theme 1's 2 pages = 0.93 is added.
        /// A count equal to the theme size gives the theme's pages.
        /// </summary>
        private void InitializeSceenPosition()
        {
            int Order = GameSession.worldProperties.maxOpenedLevel;

            for (int i = 0; i <= GameSession.worldProperties.GetMaxOpenedTheme(); i++)
            {
                if (Order > GameSession.worldProperties.numberOfLevelsInThemes[i])
                {
                    Order -= GameSession.worldProperties.numberOfLevelsInThemes[i];
                    scenePositionY += lenghtOfThemes[i];
                    continue;
                }

                scenePositionY += (float)Order / (float)GameSession.worldProperties.numberOfLevelsInThemes[i] * lenghtOfThemes[i];
                break;
            }

            scenePositionY += 0.01f; //Make it a little upper
        }
        #endregion

        #region Utilise

        private Vector2 CalculateRealResolution() // Resolution independence
        {
            Vector2 currentResolution = new Vector2(Screen.width, Screen.height);

            Vector2 resolution = mainCamera.NativeResolution;

            // Keeps the native width and scales the height by the screen's aspect: a native width
            // of 1024 on a 1920 by 1080 screen gives 1024 / 1920 × 1080 = 576.
            resolution.y = (resolution.x / currentResolution.x) * currentResolution.y;

            return resolution;
        }

        /// <summary>
        /// The position is computed first, so the background, foreground and images all use the
        /// same value this frame.
        /// </summary>
        void Update()
        {
            scenePositionY = CalculateCurrentPosition(scenePositionY);
            UpdateBackground(scenePositionY);
            UpdateForeground(scenePositionY);
            UpdateImages(scenePositionY);
        }

        private float CalculateCurrentPosition(float currentScenePosition) //Mapping input speed to scene movement
        {
            // Swipe speed is in pixels per frame, so dividing by the height gives pages: 57.6 at a
            // height of 576 moves 0.1 page. Because input.y is negated, dragging upward lowers the
            // position.
            currentScenePosition += interactions.input.y / realResolution.y;

            // The position is not clamped. It can pass a limit while input pushes it, and is then
            // eased back by about 16% of the excess per frame.
            if (currentScenePosition < lowerLimitOfSwipe)
            {
                currentScenePosition = Mathf.Lerp(currentScenePosition, lowerLimitOfSwipe, Time.smoothDeltaTime * damping);
            }
            else if (currentScenePosition > upperLimitOfSwipe)
            {
                currentScenePosition = Mathf.Lerp(currentScenePosition, upperLimitOfSwipe, Time.smoothDeltaTime * damping);
            }

            return currentScenePosition;
        }

        /// <summary>
        /// Counts the themes wholly passed. With pages of 2, 2 and 1, a position of 3.5 passes
        /// theme 0 (3.5 &gt; 2) and stops in theme 1 with 1.5 left, giving 1. The test is strict,
        /// so exactly 2.0 still gives 0, and positions past the end are clamped to the last theme.
        /// </summary>
        private int CalculateColorIndex(float currentPosition)
        {
            int colorIndex = 0;

            for (int i = 0; i < lenghtOfThemes.Length; i++)
            {
                if (currentPosition > lenghtOfThemes[i])
                {
                    currentPosition -= lenghtOfThemes[i];
                    colorIndex++;
                }
                else
                {
                    break;
                }
            }

            return Mathf.Clamp(colorIndex, 0, lenghtOfThemes.Length - 1);
        }

        /// <summary>
        /// Uses the same walk but returns the page inside the current theme: 3.5 leaves 1.5,
        /// truncated to 1. Negative positions clamp to 0, and a position past every theme returns
        /// its truncated remainder.
        /// </summary>
        private int CalculatePositionInThemeInt(float currentPosition)
        {
            for (int i = 0; i < lenghtOfThemes.Length; i++)
            {
                if (currentPosition > lenghtOfThemes[i])
                {
                    currentPosition -= lenghtOfThemes[i];
                }
                else
                {
                    return (int)Mathf.Clamp(currentPosition, 0, lenghtOfThemes[i] - 1);
                }
            }

            return (int)currentPosition;
        }

        private void UpdateBackground(float currentPosition)
        {
            // An offset of 1 scrolls one full texture repeat, so the texture moves one repeat per
            // page.
            background.renderer.material.mainTextureOffset = Vector2.up * currentPosition;

            int currentColorIndex = CalculateColorIndex(currentPosition);
            int positionInThemeInt = CalculatePositionInThemeInt(currentPosition);
            // The shader gets the current theme's color and its neighbours. Any neighbour index
            // outside the theme range is replaced by the current index or the nearest valid one.
            backgroundMaterial.SetColor("currentColor", colorPresetsForShader[currentColorIndex]);

            // A one-page theme reaches the next theme within its only page, so next and
            // second-next are the next two themes.
            if (lenghtOfThemes[currentColorIndex] == 1)
            {
                if (currentColorIndex < GameSession.worldProperties.numberOfThemes - 1)
                {
                    backgroundMaterial.SetColor("nextColor", colorPresetsForShader[currentColorIndex + 1]);
                }
                else
                {
                    backgroundMaterial.SetColor("nextColor", colorPresetsForShader[currentColorIndex]);
                }

                if (currentColorIndex < GameSession.worldProperties.numberOfThemes - 2)
                {
                    backgroundMaterial.SetColor("secondNextColor", colorPresetsForShader[currentColorIndex + 2]);
                }
                else if (currentColorIndex < GameSession.worldProperties.numberOfThemes - 1)
                {
                    backgroundMaterial.SetColor("secondNextColor", colorPresetsForShader[currentColorIndex + 1]);
                }
                else
                {
                    backgroundMaterial.SetColor("secondNextColor", colorPresetsForShader[currentColorIndex]);
                }


                if (currentColorIndex > 0)
                {
                    backgroundMaterial.SetColor("previousColor", colorPresetsForShader[currentColorIndex - 1]);
                }
                else
                {
                    backgroundMaterial.SetColor("previousColor", colorPresetsForShader[currentColorIndex]);
                }

            }
            else if (positionInThemeInt == 0)
            {
                // On the first page of a longer theme the next page is still the same theme, so
                // only second-next moves on to the following theme.
                backgroundMaterial.SetColor("nextColor", colorPresetsForShader[currentColorIndex]);

                if (currentColorIndex < GameSession.worldProperties.numberOfThemes - 1)
                {
                    backgroundMaterial.SetColor("secondNextColor", colorPresetsForShader[currentColorIndex + 1]);
                }
                else
                {
                    backgroundMaterial.SetColor("secondNextColor", colorPresetsForShader[currentColorIndex]);
                }

                if (currentColorIndex > 0)
                {
                    backgroundMaterial.SetColor("previousColor", colorPresetsForShader[currentColorIndex - 1]);
                }
                else
                {
                    backgroundMaterial.SetColor("previousColor", colorPresetsForShader[currentColorIndex]);
                }
            }
            else
            {
                // A later page borders the following theme, so both next colors come from that
                // theme and previous is the current one.
                if (currentColorIndex < GameSession.worldProperties.numberOfThemes - 1)
                {
                    backgroundMaterial.SetColor("nextColor", colorPresetsForShader[currentColorIndex + 1]);
                    backgroundMaterial.SetColor("secondNextColor", colorPresetsForShader[currentColorIndex + 1]);
                }
                else
                {
                    backgroundMaterial.SetColor("nextColor", colorPresetsForShader[currentColorIndex]);
                    backgroundMaterial.SetColor("secondNextColor", colorPresetsForShader[currentColorIndex]);
                }
                backgroundMaterial.SetColor("previousColor", colorPresetsForShader[currentColorIndex]);
            }

            //we don't set from currentPosition since we want to get the decimal part and we will not include the current theme decimal part
            //in themePosition argument.
            float themePosition = currentPosition - (int)currentPosition;
            // For a position of 3.5 this is 0.5. The cast truncates toward zero, so a position of
            // -0.2 gives -0.2.
            backgroundMaterial.SetFloat("themePosition", themePosition);
        }

        private void UpdateForeground(float currentPosition)
        {
            currentPosition *= -1f;

            Vector3 position = foreground.transform.position;

            // The foreground moves the opposite way by position × height pixels: 1.5 pages at a
            // height of 576 put it at y = -864.
            position.y = currentPosition * realResolution.y;

            foreground.transform.position = position;
        }

        private void UpdateImages(float currentPosition)
        {
            for (int i = 0; i < imageTargets.Length; i++)
            {
                // How far the image's page y lies ahead of the current position. Once scrolled
                // past, the difference is negative and the first branch keeps the image at its own
                // x.
                float difference = imageTargets[i].y - currentPosition;

                Vector3 position = gameWorldData.screenElements[WorldElements.Image][i].transform.position;

                // The side comes from the current x, so each image stays on the side DeployImages
                // chose.
                float direction = Mathf.Sign(position.x);

                // Within 0.2 pages, or already passed, the image sits at its own x. Between 0.2
                // and 0.8 it slides out by (difference - 0.2) widths. Exactly 0.2 or 0.8, or
                // farther, falls to the last branch. For x = -0.3, a difference of 0.5 gives -0.6
                // widths and far gives -1.3.
                if (difference < imageDistanceMin)
                {
                    position.x = imageTargets[i].x * realResolution.x;
                }
                else if (difference < imageDistanceMax && difference > imageDistanceMin)
                {
                    float t = Mathf.Abs((imageTargets[i].x)) + Mathf.Abs(difference - imageDistanceMin);
                    position.x = direction * t * realResolution.x;
                }
                else
                {
                    float t = Mathf.Abs(imageTargets[i].x) + 1f;
                    position.x = direction * t * realResolution.x;
                }

                gameWorldData.screenElements[WorldElements.Image][i].transform.position = position;
            }
        }

        /// <summary>
        /// Applies the open material to the level at the current maxOpenedLevel only, including its
        /// inactive children. Earlier levels are not touched.
        /// </summary>
        public void UpdateOpenedLevels()
        {
            Renderer[] spriteRenderer = gameWorldData.screenElements[WorldElements.Level][GameSession.worldProperties.maxOpenedLevel].GetComponentsInChildren<Renderer>(true);
            foreach (Renderer renderer in spriteRenderer)
            {
                if (renderer.name.Equals("Level"))
                    renderer.renderer.material = openLevelMaterial;
            }
        }
        #endregion
    }

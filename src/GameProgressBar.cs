using System;
using UnityEngine;
using Scripts.Utilities;
using Scripts.DataLayer;
using Scripts.Snippets;
using Scripts.DataLayer.Dialog;
using Scripts.GameSession;
using Random = UnityEngine.Random;

/// <summary>
/// Draws the world screen's completion bar, the coin count and the king banner. All sizes are
/// worked out from the screen resolution at Start.
/// </summary>
public class GameProgressBar : MonoBehaviour
{
    /// <summary>
    /// Each coefficient is a fraction of the screen size. For example, a 768 wide screen gives a
    /// bar of 768 * 0.91276044 ≈ 701 pixels.
    /// </summary>
    private const float timerBarHorizontalCoeff= 0.91276044f;

    private const float timerBarVerticalCoeff  = 0.041992188f;

    private const float timerLineHorizontalCoeff = 0.0078125f;

    private const float timerLineVerticalCoeff = 0.0234375f;

    // The timerBar object created from timerBarPrefab
    private tk2dSprite progressBar;

    private tk2dSprite king;

    // The timerTile object created from timerTilePrefab
    private tk2dTiledSprite progressTile;

    // The textMesh that we show the remaining time on the timerBar
    private tk2dTextMesh progressText;

    // The box that remaining time is shown.
    private tk2dSprite lightbox;

    // The coin that total score is shown.
    private tk2dSprite coin;

    // The textMesh that we show the total score on the timerBar
    private tk2dTextMesh scoreText;

    private tk2dCamera mainCamera;

    private Vector2 realResolution;

    // Relative position of the progressbar.
    // On that case progress bar will be located on left bottom corner.
    private Vector3 relativePosition = new Vector3(0, 0.35f, 1);
    
    void Start()
    {
        mainCamera = Camera.main.GetComponent<tk2dCamera>();
        // mainCamera must be set first because the resolution is worked out from its native
        // resolution.
        realResolution = CalculateRealResolution();

        // we need to create the progressBar, deploy it to the screen.
        // Then write the values on it.
        CreateProgressBar();
        // Order matters: deploying reads the sprites' bounds, so they must exist. InitProgressBar
        // then reads the scale and position that deploying set.
        DeployProgressBar((int)realResolution.x, (int)realResolution.y);

        // We need to initialize the components to their values levels. 
        InitProgressBar();
    }

    /// <summary>
    /// This Method creates the timerbar object that we use as a progressbar to
    /// show user's how complete the whole game.
    /// </summary>
    private void CreateProgressBar()
    {
        progressBar = SpritePool.AllocateTimerBarSprite();
        progressBar.transform.parent = transform;

        progressTile = SpritePool.AllocateTimerTiledSprite(UISpriteTypes.TimerGreen);
        progressTile.transform.parent = transform;

        progressText = SpritePool.AllocateTextMesh("100% Completed!", GameFont.Yellow);
        progressText.transform.parent = transform;

        coin = SpritePool.AllocateItemUISprites(UISpriteTypes.Coin);
        coin.transform.parent = transform;

        scoreText = SpritePool.AllocateTextMesh("999999");
        scoreText.transform.parent = transform;

        lightbox = SpritePool.AllocateDialogSprite("background_teasing");
        lightbox.transform.parent = transform;

        king = SpritePool.AllocateDialogSprite("teasing_king");
        king.transform.parent = transform;
    }


    /// <summary>
    /// Calculates the real screen resolution at current device, since unity3d does not give this 
    /// information (sigh :( ) 
    /// </summary>
    private Vector2 CalculateRealResolution()
    {
        Vector2 currentScreenAspect = new Vector2(Screen.width, Screen.height);
        Vector2 realResolution = mainCamera.NativeResolution;
        // Keeps the native width and stretches the height to the device aspect. A native width of
        // 768 on a 1080x1920 screen gives 768 / 1080 * 1920 ≈ 1365.3.
        realResolution.y = (realResolution.x)/ currentScreenAspect.x * currentScreenAspect.y;
        
        return realResolution;
    }


    /// <summary>
    /// This method calculates the app resolution based factors for each progress bar tile, timer text mesh
    /// and deploys them to left down of the screen in the game world correctly.
    /// </summary>
    /// <param name="screenWidth">Screen width.</param>
    /// <param name="screenHeight">Screen height.</param>
    private void DeployProgressBar(int screenWidth, int screenHeight)
    {
        //Calculate the progress pixel values.
        int progressBarPixelWidth = (int)(screenWidth * timerBarHorizontalCoeff);
        int progressBarPixelHeight = (int)(screenHeight * timerBarVerticalCoeff);

        int progressLinePixelWidth = (int)(screenWidth * timerLineHorizontalCoeff);
        int progressLinePixelHeight = (int)(screenHeight * timerLineVerticalCoeff);

        if (null != progressBar)
        {
            // The scale is the target pixel size divided by the sprite's unscaled bounds, so the
            // scaled sprite covers exactly that many pixels.
            float localScaleX = progressBarPixelWidth / progressBar.GetBounds().size.x;
            float localScaleY = progressBarPixelHeight / progressBar.GetBounds().size.y;
            progressBar.transform.localScale = new Vector3(localScaleX, localScaleY, 1);
            progressBar.SortingOrder = ObjectOrder.GamePlay.TimerBarOrder;

            Vector3 position = relativePosition;
            position.x *= screenWidth;
            position.y *= screenHeight;

            progressBar.transform.position = position;
        }

        if (null != progressTile)
        {
            float localScaleX = progressLinePixelWidth / progressTile.GetBounds().size.x;
            float localScaleY = progressLinePixelHeight / progressTile.GetBounds().size.y;
            progressTile.transform.localScale = new Vector3(localScaleX, localScaleY, 1);
            progressTile.SortingOrder = ObjectOrder.GamePlay.TimerLineOrder;

            Vector3 position = relativePosition;
            position.x *= screenWidth;
            position.y *= screenHeight;
            progressTile.transform.position = position;

        }

        //Calculate text mesh values.
        int screenArea = screenHeight * screenWidth;
        int baseScreenArea = GameConfig.baseScrenHeight * GameConfig.baseScrenWidth;
        // This is the square root of the area ratio. The text uses its square, which is the plain
        // area ratio. A screen with twice the base area gives areaFactor ≈ 1.414 and a text scale
        // of 2.
        float areaFactor = Mathf.Sqrt((float)screenArea/(float)baseScreenArea);

        progressText.transform.localScale = new Vector3(areaFactor*areaFactor, areaFactor * areaFactor, 1);

        // Puts the text's lower left anchor at the bar's top left corner, using the bar's scaled
        // half width and half height.
        progressText.transform.position = progressBar.transform.position;
        progressText.transform.position += Vector3.left * progressBar.GetBounds().size.x * 0.5f * progressBar.transform.localScale.x;
        progressText.transform.position += Vector3.up * progressBar.GetBounds().size.y * 0.5f * progressBar.transform.localScale.y;

        progressText.SortingOrder = 7;
        progressText.anchor = TextAnchor.LowerLeft;

        // Deploying the Lightbox and elements.

        // Deploying the coin
        coin.transform.localScale = new Vector3(areaFactor, areaFactor, 1);
        coin.SortingOrder = 7;
        // The coin is placed relative to the world origin, at 42% of the width to the left and 45%
        // of the height up.
        coin.transform.position = Vector3.left * screenWidth * 0.42f + Vector3.up * screenHeight * 0.45f;

        // Deploying the scoreText
        scoreText.transform.localScale = new Vector3(areaFactor, areaFactor, 1);
        Vector3 scoreOffset = Vector3.zero;
        scoreOffset.x = screenWidth * 0.05f;
        scoreOffset.y = screenHeight * 0.002f;
        // The score sits just right of the coin and is anchored middle left, so longer numbers
        // grow to the right.
        scoreText.transform.position = coin.transform.position + scoreOffset;
        scoreText.SortingOrder = 7;
        scoreText.anchor = TextAnchor.MiddleLeft;

        //Deploying the King
        lightbox.transform.localScale = new Vector3(screenWidth / lightbox.GetBounds().size.x,
                                                    screenHeight * 0.2f / lightbox.GetBounds().size.y, 1);
        lightbox.transform.position = Vector3.up * screenHeight * 0.401f;
        lightbox.SortingOrder = ObjectOrder.GamePlay.WorldLightboxOrder;

        float localScale = (screenHeight * 0.2f / king.GetBounds().size.y);
        king.transform.localScale = new Vector3(localScale, localScale, 1);
        king.SortingOrder = ObjectOrder.GamePlay.WorldKingOrder;
        king.transform.position = Vector3.up * screenHeight * 0.4f + Vector3.right * screenWidth * 0.5f;
        // The king is first placed at the right screen edge, then moved left by half of its own
        // scaled width.
        king.transform.position +=  Vector3.left * king.GetBounds().size.x * 0.5f * king.transform.localScale.x;

    }

    /// <summary>
    /// This method let us write values to progressbar. Progress tile is only a visual element.
    /// Progress text is the real data that we show it over the tile. 
    /// </summary>
    private void InitProgressBar()
    {
        // First save the components of progress bar. 
        Vector3 timerPosition = progressBar.transform.position;

        //calculate the widths.
        float borderOffset = 0.98f;
        // Uses 98% of the scaled bar width so the fill stays inside the border. progressLineWidth
        // is then the width of one percent.
        float progressBarWidth = progressBar.GetBounds().size.x * progressBar.transform.localScale.x * borderOffset;
        float progressLineWidth = progressBarWidth/100f;

        // Calculate the completion percentage of the game.
        int maxOpenedLevel = GameSession.worldProperties.maxOpenedLevel;
        int totalLevelCount = 0;

        for(int i = 0; i < GameSession.worldProperties.numberOfThemes; i++)
        {
            totalLevelCount += GameSession.worldProperties.numberOfLevelsInThemes[i];
        }

        // maxOpenedLevel over the sum of the levels in all themes. For example, 30 of 120 levels
        // gives 25%.
        float completedPercentage = ((float)maxOpenedLevel / (float)totalLevelCount);
        // Making percent between 0-100
        completedPercentage *= 100;

        //Set the completionText
        progressText.text = ((int)(completedPercentage)).ToString()
                           + "% Completed!";
        // maxChars is set to the exact length of the new text so that all of its characters fit.
        progressText.maxChars = progressText.text.Length;

        // Calculate the start position of the progress bar.
        progressTile.transform.position = timerPosition - progressBarWidth * 0.5f * Vector3.right;

        // Set the changing parts of the progressbar.
        Vector2 newSize = progressTile.dimensions;
        // The dimensions are in unscaled units, so the width is divided back by the tile's scale.
        // For example, 50% of a 700 wide bar gives 7 * 50 = 350 before scaling.
        newSize.x = progressLineWidth * completedPercentage/progressTile.transform.localScale.x ;
        progressTile.dimensions = newSize;

        //Set the scoreText
        if(GameSession.worldProperties.totalScore > 9){
            scoreText.text = string.Format("{0:0,0}", GameSession.worldProperties.totalScore);
        }
        else{
            scoreText.text = GameSession.worldProperties.totalScore.ToString();
        }
        scoreText.maxChars = scoreText.text.Length;
    }

    public void UpdateScore(int newScore,  int oldScore)
    {
        // Counts the score text from oldScore up to newScore over 1.5 seconds.
        AnimationManager.CountAText(scoreText, newScore, oldScore, GameConfig.countingTime, 0f);
    }
}

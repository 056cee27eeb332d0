using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Scripts;
using Scripts.DataLayer.Dialog;
using Scripts.GameSession;
using Scripts.Utilities;

/// <summary>
/// Provides all the scene initializations and rendering of UI,tiles and layout properties of a game scene in the game play.
/// Utilizes screenRenderer for all functionalities related with the screen properties
/// </summary>
public class GamePlayRenderer : MonoBehaviour
{

	/// <summary>
	/// Proportions for scaling and positioning the timer and UI elements in relative to screen dimenions
	/// </summary>
	private const float notifierTextScale = 0.7f;

	/// <summary>
	/// Bar and line coefficients are fractions of the screen size. At a width of 1536 the timer bar
	/// is about 1402 units wide (1536 * 0.91276044), truncated to an int in DeployTimer.
	/// </summary>
	private const float timerBarHorizontalCoeff = 0.91276044f;
	private const float timerBarVerticalCoeff = 0.041992188f;
	private const float timerLineHorizontalCoeff = 0.0078125f;
	private const float timerLineVerticalCoeff = 0.0234375f;
	private const float circleHorizontalCoeff = 0.16796875f;
	private const float circleVerticalCoeff = 0.12402344f;

	/// <summary>
	/// Area of the total tiles in a level layout. Set as 3/4 of the screen height 
	/// </summary>
	private const float gamePlayArea = 0.75f;

	/// <summary>
	/// Tile gap in the layout size. This number is not a factor in real game. It is to make tiles touch each other.
	/// </summary>
	private const float tileGap = 1.0f;

	/// <summary>
	/// Renders input system on the screen
	/// Stores Last Hit input on the screen by user touch and brings the ray of 2d to the screen so that user can operate on the game
	/// </summary>
	private Scripts.ScreenRenderer screenRenderer;

	/// <summary>
	/// When set, CalculateBaseScale picks the largest power of two that fits in a slot, starting
	/// from the initial baseScale of 2, and not the exact slot size.
	/// </summary>
	public bool restrictScaleToPOT;

	tk2dSprite backgroundImage;
	tk2dSprite foregroundImage;

	// Top level parent for all game elements including tiles
	public Transform gameElements;

	// Top level parent for all user interface elements
	public Transform uiElements;

	// Top level parent for all dialog elements
	public Transform dialogObjectsParent;

	tk2dCamera mainCamera;

	/// <summary>
	/// binded by ScreenRenderer, holds scene dialogs
	/// </summary>
	[HideInInspector]
	public List<Dialog> dialogPrefabs;

	// Debug UI component showing the session state
	public tk2dTextMesh stateText;

	GameObject stars;

	// Timer object 
	public Timer currentTimer;

	// Pointer to the SFX manager for control
	SFXManager currentSFXManager;

	/// <summary>
	/// Calculates a base scale for the level layout via screen width, height information and level slot formation
	/// </summary>
	private int baseScale = 2;

	// Resolution calculated for the tk2d camera native resolution
	public Vector2 realResolution = Vector2.zero;

    /// <summary>
    /// Order matters here. The scene has to be set before SetupGameEnvironment reads currentScene,
    /// and realResolution has to be computed before layout so every size uses camera units, not
    /// device pixels.
    /// </summary>
    void Awake()
    {
		// Free mode and world mode clear different sprite pools before this scene allocates its
		// own sprites.
		if (GameSession.inGameProperties.gameMode == GameMode.FreeMode) {
			SpritePool.ClearFreeModeMemory ();
		}
		else
			SpritePool.ClearWorldMemory ();
		
        // Add a screen renderer for the rendered approach
        screenRenderer = gameObject.AddComponent<ScreenRenderer>();
        mainCamera = Camera.main.GetComponent<tk2dCamera>();

		// Thematic levels load the level selected in the theme. Every other mode loads the highest
		// opened free-mode level of the current theme.
		if (GameSession.inGameProperties.gameMode == GameMode.Thematic) {
			GameSession.SetScene (XMLReader.CreateSceneDataFromXML(GameSession.GetCurrentTheme (), GameSession.worldProperties.GetSelectedLevelInTheme()));
		} else {
			GameSession.SetScene (XMLReader.CreateSceneDataFromXML (GameSession.GetCurrentTheme (), GameSession.freeModeProperties.maxOpenedLevel [GameSession.GetCurrentTheme ()]));
		}
        
        // From here on, screen width and height mean the camera's native width and a height
        // stretched to the device aspect ratio, not pixel counts.
        realResolution = CalculateRealResolution();

        SetupGameEnvironment((int)realResolution.x, (int)realResolution.y);

	// This looks the manager up by object name, so a scene without an object named "SFXManager"
	// fails here.
	currentSFXManager =GameObject.Find ("SFXManager").GetComponent<SFXManager> ();
    }
	/// <summary>
	/// Sets up scene dialogs and puts the session state to the start dialog set-up. It does not activate the start dialog. 
	/// Started bu Monobehaviour method
	/// </summary>
	void Start ()
	{
		// Setting the state to Start is what lets Update open the start pop-up on a later frame.
		// InitStartDialog only fills in the texts.
		ShowInGameStartDialog ();
	}
	/// <summary>
	/// Sets the in-game dialog states and triggers the sequence of the start dialog.
	/// </summary>
	void ShowInGameStartDialog()
	{
		InitStartDialog ();
		GameSession.inGameProperties.currentState = SessionState.Start;
	}
	/// <summary>
	/// Sets all text objects of the start dialog based on the game state and the scene properties.
	/// Has to be called during the start dialog setup in the later pop-up dialog sequence of the game design.
	/// </summary>
	void InitStartDialog()
	{
		// Find returns null when the scene has no InGameStart dialog, and the loop below then
		// throws.
		DialogData startDialogData =
			GameSession.inGameProperties.currentScene.Dialogs.Find (d => d.Type == DialogType.InGameStart);

		foreach (DialogEntityBuilder element in startDialogData.DialogObjects[DialogElement.Text])
		{
			if (element.textType == TextType.Level) {
				// The level index is zero-based, so one is added for display. Index 4 of a
				// 12-level theme prints "5 / 12".
				int levelToPrint;
				if (GameSession.isFreeMode ()) {
					levelToPrint = GameSession.freeModeProperties.maxOpenedLevel [GameSession.GetCurrentTheme ()];
				} else {
					levelToPrint = GameSession.worldProperties.GetSelectedLevelInTheme ();
				}
				levelToPrint++;
				string levelTextToPrint = levelToPrint.ToString ();
				if (GameSession.isFreeMode ()) {
					levelTextToPrint += " / " + GameSession.freeModeProperties.numberOfLevelsInThemes [GameSession.GetCurrentTheme ()];
				} else {
					levelTextToPrint += " / " + GameSession.worldProperties.numberOfLevelsInThemes [GameSession.GetCurrentTheme ()];
				}
				// Each text is reset to "0" and maxChars is set to the exact length before the
				// real text goes in, so the tk2d mesh fits the new string.
				element.TextMesh.text = "0";
				element.TextMesh.maxChars = levelTextToPrint.Length;
				element.TextMesh.text = levelTextToPrint;
			} else if (element.textType == TextType.CardCount) {
				string tilesCountToPrint = GameSession.inGameProperties.currentScene.tileList.Count.ToString ();
				element.TextMesh.text = "0";
				element.TextMesh.maxChars = tilesCountToPrint.Length;
				element.TextMesh.text = tilesCountToPrint;
			} else if (element.textType == TextType.GreenTime) {
				float timeToPrint = GameSession.inGameProperties.currentScene.sceneProperties[
					SceneAttributes.timepercentagegreen][0] * GameSession.inGameProperties.currentScene.sceneProperties[
						SceneAttributes.leveltime][0] / 100;
				int minutes = (int)timeToPrint / 60;
				int seconds = (int)timeToPrint % 60;
				string timeToPrintConcat;
				string minText = minutes.ToString ();
				string secText = seconds.ToString ();
				minText = minText.PadLeft (2, '0');
				secText = secText.PadLeft (2, '0');
				timeToPrintConcat =  minText + ":" + secText;
				element.TextMesh.text = "0";
				element.TextMesh.maxChars = timeToPrintConcat.Length;
				element.TextMesh.text = timeToPrintConcat;
			} else if (element.textType == TextType.YellowTime) {
				// The yellow target adds the green and yellow percentages of leveltime, so it
				// always ends later than the green one. At 180 s with 50% and 25% it is 135 s,
				// printed "02:15".
				float timeToPrint = GameSession.inGameProperties.currentScene.sceneProperties[
					SceneAttributes.timepercentagegreen][0] * GameSession.inGameProperties.currentScene.sceneProperties[
						SceneAttributes.leveltime][0];
				timeToPrint += GameSession.inGameProperties.currentScene.sceneProperties [
					SceneAttributes.timepercentageyellow] [0] * GameSession.inGameProperties.currentScene.sceneProperties [
						SceneAttributes.leveltime] [0];
				timeToPrint /= 100f;
				int minutes = (int)timeToPrint / 60;
				int seconds = (int)timeToPrint % 60;
				string timeToPrintConcat;
				string minText = minutes.ToString ();
				string secText = seconds.ToString ();
				minText = minText.PadLeft (2, '0');
				secText = secText.PadLeft (2, '0');
				timeToPrintConcat =  minText + ":" + secText;
				element.TextMesh.text = "0";
				element.TextMesh.maxChars = timeToPrintConcat.Length;
				element.TextMesh.text = timeToPrintConcat;
			} else if (element.textType == TextType.GreenBonus) {
				int coinsToPrint = GameSession.inGameProperties.currentScene.sceneProperties [
					SceneAttributes.coinsfortimepercentagegreen] [0];
				string coinsText = coinsToPrint.ToString ();
				element.TextMesh.text = "0";
				element.TextMesh.maxChars = coinsText.Length;
				element.TextMesh.text = coinsText;
			} else if (element.textType == TextType.YellowBonus) {
				int coinsToPrint = GameSession.inGameProperties.currentScene.sceneProperties [
					SceneAttributes.coinsfortimepercentageyellow] [0];
				string coinsText = coinsToPrint.ToString ();
				element.TextMesh.text = "0";
				element.TextMesh.maxChars = coinsText.Length;
				element.TextMesh.text = coinsText;
			}
		}

	}

    /// <summary>
    /// Calculates the real resolution of the render camera and the which resolution compensation is delivered to the screen according to differences.
    /// </summary>
    /// <returns>The real resolution.</returns>
    Vector2 CalculateRealResolution()
    {
        // The native width is kept and the height follows the device aspect. A 1536-wide native
        // camera on a 1080x1920 screen gives a height of 1536 / 1080 * 1920 = 2730.67.
        Vector2 deviceScreenDimensions = new Vector2(Screen.width, Screen.height);
        Vector2 realResolution = mainCamera.NativeResolution;
        realResolution.y = (realResolution.x / (deviceScreenDimensions.x)) * (deviceScreenDimensions.y);
        return realResolution;
    }
	/// <summary>
	/// Stars are created one screen height above the centre and start hidden. SetStars later slides
	/// them down into view.
	/// </summary>
	private void DeployStars(int screenWidth, int screenHeight){
		stars = (GameObject)Instantiate (Resources.Load ("SpriteStars"));
		stars.name="Star";
		stars.transform.position = Vector3.up * 0.05f;
		tk2dSprite[] spriteStars = stars.GetComponentsInChildren<tk2dSprite> (true);
		foreach (tk2dSprite star in spriteStars) {
			// Sorting order 17 puts the stars above the tiles, UI and notifiers, which use orders
			// 0 to 8.
			star.SortingOrder = 17;
		}
		stars.transform.localPosition += Vector3.up *screenHeight ;
		stars.SetActive (false);
	}
	/// <summary>
	/// The child star sprites are matched by name, "1" up to the star count. Only the earned ones
	/// get the "Star" sprite. The others keep whatever sprite the prefab gives them.
	/// </summary>
	private void SetStars(){
		int earnedStarCount = currentTimer.GetStarCount ();
		stars.SetActive (true);
		tk2dSprite[] spriteStars = stars.GetComponentsInChildren<tk2dSprite> (true);
		for (int t = 1; t <=earnedStarCount; t++) {
			foreach (tk2dSprite star in spriteStars) {
				if (star.gameObject.name.Equals ( t.ToString())) {
					star.SetSprite ("Star");
				} 
			}
		}
		// The stars move by a tenth of the screen height.
		Vector3 translationVectorForStars = Vector3.up * realResolution.y*0.1f;
		currentSFXManager.PlayStarSoundDelayed (0f);
		AnimationManager.MoveTile (stars.gameObject, translationVectorForStars, false, 0.3f, 0.15f);
	}

    /// <summary>
    /// Opens the pop-up dialog that belongs to the current session state
    /// </summary>
	void Update ()
	{
		// A pop-up is opened only once while it stays active. The activeSelf check stops the
		// coroutine from starting again every frame.
		if (GameSession.IsPopUpActive ()) {

			// Every pop-up state needs an entry in DialogSessionHash and a matching deployed
			// dialog. Otherwise the lookup throws or popUpDialog is null.
			DialogType sessionDialog = EnumUtil.DialogSessionHash [GameSession.inGameProperties.currentState];

			Dialog popUpDialog = dialogPrefabs.Find (d => d.Data.Type == sessionDialog);
			
			if (!popUpDialog.gameObject.activeSelf) {
				
				if (popUpDialog.HasRandomMessage) {
					popUpDialog.SetRandomMessage ();
				}
				
				// The dialog is activated before its coroutine starts, so the next frame's check
				// skips it.
				popUpDialog.gameObject.SetActive (true);
				
				StartCoroutine ("OpenPopUpDialogCR", popUpDialog);
			}
		}

		stateText.text = GameSession.inGameProperties.currentState.ToString();
	}

    /// <summary>
    /// Initializes the game environment for the current scene setup according to screen height and width.
    /// </summary>
    /// <param name="screenWidth"></param>
    /// <param name="screenHeight"></param>
    void SetupGameEnvironment(int screenWidth, int screenHeight)
    {
        // Set background images
        SetGameBackground(screenWidth, screenHeight);
        // The background and foreground are set first, at sorting orders 0 and 1, so they sit
        // under the tiles at 2 and 3.
        SetGameForeground(screenWidth, screenHeight);

        // Parent tiles to gameElements object
        SetAllTilesToChildToRenderer();

        // The base scale has to be computed before the tiles are placed, because tile positions
        // and sizes are multiples of it.
        CalculateBaseScale(screenWidth, screenHeight);

        DeployTilesToTheLayout();

        DeployUI(screenWidth, screenHeight);

        // Dialogs are deployed after the UI, and the stars after the dialogs. EndGamePopUpSetter
        // and CloseDialog both rely on the stars existing.
        dialogPrefabs = screenRenderer.DeployDialogs(GameSession.inGameProperties.currentScene.Dialogs);
		DeployStars (screenWidth, screenHeight);
    }
    /// <summary>
    /// Scales and positions the foreground image according to the current theme
    /// </summary>
    /// <param name="screenWidth"></param>
    /// <param name="screenHeight"></param>
    void SetGameForeground(int screenWidth, int screenHeight)
    {
        foregroundImage = SpritePool.AllocateGameFGSprite (GameSession.GetCurrentTheme());

        if (foregroundImage != null)
        {
            foregroundImage.gameObject.transform.parent = transform; //Set parent as itself
            foregroundImage.SortingOrder = ObjectOrder.GamePlay.GameForegroundOrder;
			// Themes 0 and 1 scale by the square root of the area ratio against 2,073,600 units. A
			// 1536 x 2730 screen gives sqrt(4,193,280 / 2,073,600), about 1.42. Theme 1 also
			// multiplies this by 1.15 and moves the foreground down by 21% of the height. Other
			// themes fit the sprite's height to the screen.
			if (GameSession.GetCurrentTheme () == 0) {
				int deviceScreenSizeByPixel = screenWidth * screenHeight;
				int sceneSizeByPixel = 2073600; //size in the art dept.
				float unitScaleLevel = Mathf.Sqrt ((float)deviceScreenSizeByPixel / sceneSizeByPixel);
				foregroundImage.transform.localScale = new Vector3 (unitScaleLevel, unitScaleLevel, 1);
				// This pins the foreground's top edge to the screen top, by its scaled height.
				foregroundImage.transform.position = Vector3.up*(screenHeight*0.5f-foregroundImage.GetBounds().size.y*unitScaleLevel*0.5f);
			} else if (GameSession.GetCurrentTheme () == 1) {
				int deviceScreenSizeByPixel = screenWidth * screenHeight;
				int sceneSizeByPixel = 2073600; //size in the art dept.
				float unitScaleLevel = Mathf.Sqrt ((float)deviceScreenSizeByPixel / sceneSizeByPixel)*1.15f;
				foregroundImage.transform.localScale = new Vector3 (unitScaleLevel, unitScaleLevel, 1);
				foregroundImage.transform.position += Vector3.down * (screenHeight*0.21f);
			} else {
				float scale =screenHeight/foregroundImage.GetBounds().size.y;
				foregroundImage.transform.localScale = new Vector3 (scale, scale, 1);
			}
        }
    }
    /// <summary>
    /// Fits background image on whole screen 
    /// </summary>
    /// <param name="screenWidth"></param>
    /// <param name="screenHeight"></param>
    void SetGameBackground(int screenWidth, int screenHeight)
    {

		backgroundImage = SpritePool.AllocateGameBGSprite (GameSession.GetCurrentTheme());

        if (backgroundImage != null)
        {
            backgroundImage.gameObject.transform.parent = transform; //Set parent as itself
            backgroundImage.SortingOrder = ObjectOrder.GamePlay.GameBackgroundOrder;

            //Set scale of the background via its original size and Screen
            Vector2 backgroundDimensions = backgroundImage.GetBounds().size;

			// The background is stretched on each axis separately, so it fills the screen whatever
			// its own aspect ratio. The extra 0.01 on the vertical scale overfills the height
			// slightly.
			backgroundImage.transform.localScale = new Vector3(screenWidth / backgroundDimensions.x, (screenHeight) / backgroundDimensions.y+0.01f, 1);
            
        }
    }

    /// <summary>
    /// Setting game element parent object to game renderer
    /// Gets all the tiles in the scene and sets their parent to game elements transform
    /// </summary>
    void SetAllTilesToChildToRenderer()
    {
        List<DORREVIKTile> activeTileList = GameSession.inGameProperties.currentScene.tileList;
		for (int i = 0; i < GameSession.inGameProperties.currentScene.tileList.Count; i++)
        {
			// A tile's game object is its background sprite. Moving or scaling the background also
			// carries the foreground, which is its child.
			activeTileList[i].tGameObject = activeTileList[i].tileBG.gameObject;
			activeTileList[i].tGameObject.transform.parent = gameElements.transform;//Move the whole tile to the right location 
			//No need to be parented to itself since in prefab each background is parent of its tilefg by default
			activeTileList[i].tileFG.transform.parent = activeTileList[i].tGameObject.transform;//Move foreground (the numbers) as well
        }
    }

    /// <summary>
    /// Calculates the base scale for all elements in the layout. TileBg,TileFg and all game elements are based on layout scaling system.
    /// Also sets all objects according to this scale
    /// </summary>
    /// <param name="screenWidth"></param>
    /// <param name="screenHeight"></param>
    void CalculateBaseScale(int screenWidth, int screenHeight)
    {
        // The formation has one entry per row, giving that row's slot count. Rows share 75% of the
        // height, and the widest row divides the width.
        int [] slotFormation = GameSession.inGameProperties.currentScene.sceneProperties[SceneAttributes.formation];
        int slotCount = slotFormation.Length;
        int maxSlotCountInlayout = 0;
        foreach (int k in slotFormation)
        {
            if (maxSlotCountInlayout < k)
                maxSlotCountInlayout = k;
        }
        // With an 1800-unit play area (2400 * 0.75), 6 rows and a widest row of 5 on a 1536 width,
        // this gives 300 and 307, so the slot size is 300. An empty formation or a widest row of 0
        // divides by zero.
        int slotHeight = (int)(screenHeight * gamePlayArea / slotCount);
        int slotWidth = (int)(screenWidth / (float)(maxSlotCountInlayout));

        if (restrictScaleToPOT)
        {
            int minScale = Mathf.Min(slotHeight, slotWidth);

            // With POT scaling, 300 becomes 256. baseScale is a field that keeps its value, so a
            // second call would start from the earlier result.
            while (baseScale * 2 <= minScale)
                baseScale *= 2;
        }
        else
        {
            baseScale = Mathf.Min(slotHeight, slotWidth);
        }
    }

    /// <summary>
    /// Deploys the whole UI components into the layout.
    /// </summary>
    /// <param name="screenWidth">Screen width.</param>
    /// <param name="screenHeight">Screen height.</param>
    void DeployUI(int screenWidth, int screenHeight)
    {
        DeployTimer(screenWidth, screenHeight);
        // The item UI has to be placed before the notifiers, because the score, bomb and flip-all
        // counters are positioned relative to the coin, bomb and oracle sprites.
        DeployItemUIToLayout(screenWidth, screenHeight);
        DeployNotifiers(screenWidth, screenHeight);
    }
    /// <summary>
    /// Deploys the notifiers.
    /// </summary>
    /// <param name="screenWidth">Screen width.</param>
    /// <param name="screenHeight">Screen height.</param>
    void DeployNotifiers(int screenWidth, int screenHeight){
        foreach(KeyValuePair<UINotifierTypes, tk2dTextMesh> notifier in GameSession.inGameProperties.currentScene.uiNotifiers)
        {

            notifier.Value.transform.parent = uiElements;

            // Shrinking by multiplying the current scale makes repeated calls compound.
            notifier.Value.transform.localScale *= notifierTextScale;
			notifier.Value.SortingOrder=8;
        }
        
        // deploy score
        Vector3 offsetFromCoin = Vector3.zero;
        offsetFromCoin.x = screenWidth * 0.05f;
        offsetFromCoin.y = screenHeight * 0.002f;

        Vector3 scorePosition = GameSession.inGameProperties.currentScene.itemUISprites[ItemUITypes.Coin].transform.position + offsetFromCoin;

        GameSession.inGameProperties.currentScene.uiNotifiers[UINotifierTypes.Score].transform.position = scorePosition;
        // deploy bomb count
        Vector3 offsetFromBomb = Vector3.zero;
        offsetFromBomb.x = screenWidth * 0.1f;
        offsetFromBomb.y = -screenHeight * 0.01f;
        // The result goes into a Vector2, so z is dropped and the counter sits at z 0.
        Vector2 bombCountPosition = GameSession.inGameProperties.currentScene.itemUISprites[ItemUITypes.Bomb].transform.position + offsetFromBomb;

        GameSession.inGameProperties.currentScene.uiNotifiers[UINotifierTypes.Bomb].transform.position = bombCountPosition;

        // deploy flip-all count
        Vector3 offsetFromOracle = Vector3.zero;
        offsetFromOracle.x = -screenWidth * 0.1f;
        offsetFromOracle.y = -screenHeight * 0.01f;
        Vector2 flipAllCountPosition = GameSession.inGameProperties.currentScene.itemUISprites[ItemUITypes.Oracle].transform.position + offsetFromOracle;

        GameSession.inGameProperties.currentScene.uiNotifiers[UINotifierTypes.Oracle].transform.position = flipAllCountPosition;
    }
    /// <summary>
    /// Deploys the timer into the layout
    /// </summary>
    /// <param name="screenWidth">Screen width.</param>
    /// <param name="screenHeight">Screen height.</param>
    void DeployTimer(int screenWidth, int screenHeight)
    {
        int barSizeHorizontal = (int)(screenWidth * timerBarHorizontalCoeff);
        int barSizeVertical = (int)(screenHeight * timerBarVerticalCoeff);

        int lineSizeHorizontal = (int)(screenWidth * timerLineHorizontalCoeff);
        int lineSIzeVertical = (int)(screenHeight * timerLineVerticalCoeff);

        if (null != GameSession.inGameProperties.currentScene.timerBarSprite)
        {
            // These are scale factors that make the sprite's bounds equal the target size.
            float hScale = barSizeHorizontal / GameSession.inGameProperties.currentScene.timerBarSprite.GetBounds().size.x;
            float vScale = barSizeVertical / GameSession.inGameProperties.currentScene.timerBarSprite.GetBounds().size.y;
            GameSession.inGameProperties.currentScene.timerBarSprite.transform.localScale = new Vector3(hScale, vScale, 1f);
            GameSession.inGameProperties.currentScene.timerBarSprite.SortingOrder=ObjectOrder.GamePlay.TimerBarOrder;
            // Timer.relativePosition holds fractions of the screen. The bar and every timer line
            // start at the same point.
            Vector3 timerBarRealPosition = Timer.relativePosition;

            timerBarRealPosition.x *= screenWidth;
            timerBarRealPosition.y *= screenHeight;

            GameSession.inGameProperties.currentScene.timerBarSprite.transform.position = timerBarRealPosition;
        }

        foreach(KeyValuePair<TimerParts, tk2dTiledSprite> TimerTilePair in GameSession.inGameProperties.currentScene.timerTileSprites)
        {
            float hScale = lineSizeHorizontal / TimerTilePair.Value.GetBounds().size.x;
            float vScale = lineSIzeVertical / TimerTilePair.Value.GetBounds().size.y;
            TimerTilePair.Value.transform.localScale = new Vector3(hScale, vScale, 1f);
            TimerTilePair.Value.SortingOrder=ObjectOrder.GamePlay.TimerLineOrder;
            Vector3 timerLinePosition = Timer.relativePosition;
            timerLinePosition.x *= screenWidth;
            timerLinePosition.y *= screenHeight;
            TimerTilePair.Value.transform.position = timerLinePosition;
        }
    }
    /// <summary>
    /// Deploys item UI (3 circles) to level layout
    /// </summary>
    /// <param name="screenWidth">Screen width.</param>
    /// <param name="screenHeight">Screen height.</param>
    void DeployItemUIToLayout(int screenWidth, int screenHeight)
    {
        // Item sprites scale with the square root of the screen area over the GameConfig base
        // area, which keeps them the same share of the screen at any aspect ratio.
        int deviceScreenSizeByPixel = screenWidth * screenHeight;
        int sceneSizeByPixel = GameConfig.baseScrenHeight*GameConfig.baseScrenWidth;
        float unitScaleLevel = Mathf.Sqrt((float)deviceScreenSizeByPixel / sceneSizeByPixel);
        foreach(KeyValuePair<ItemUITypes, tk2dSprite> itemUI in GameSession.inGameProperties.currentScene.itemUISprites)
        {
            itemUI.Value.transform.localScale = new Vector3(unitScaleLevel, unitScaleLevel, 1f);
            // The bomb and oracle buttons draw above the circles (order 7), so they can sit on top
            // of them.
            if (itemUI.Key == ItemUITypes.Oracle || itemUI.Key == ItemUITypes.Bomb)
            {
                itemUI.Value.SortingOrder = ObjectOrder.GamePlay.ItemUILineFrontOrder;
            }
            else
            {
                itemUI.Value.SortingOrder = ObjectOrder.GamePlay.ItemUILineBackOrder;
            }
            
            // GetBounds is taken after the new scale is set and is then multiplied by the scale
            // again. Positions offset by these sizes keep each item in its screen corner.
            Vector3 uiSize = itemUI.Value.GetBounds().size*unitScaleLevel;
            Vector3 itemUIPosition = Vector3.zero;
            switch (itemUI.Key)
            {
                case ItemUITypes.LeftCircle:
                    //horizontal
                    itemUIPosition = new Vector3(-(screenWidth * 0.5f) + uiSize.x * 0.5f, -(screenHeight * 0.5f) + uiSize.y * 0.5f, 0);
                    break;
                case ItemUITypes.RightCircle:
                    //horizontal
                    itemUIPosition = new Vector3((screenWidth * 0.5f) - uiSize.x * 0.5f, -(screenHeight * 0.5f) + uiSize.y * 0.5f, 0);
                    break;
                case ItemUITypes.Bomb:
                    // The bomb sits in the bottom-left corner, 0.7 of its size in from the edges,
                    // so it overlaps the left circle.
                    itemUIPosition = new Vector3(-(screenWidth * 0.5f) + uiSize.x * 0.7f, -(screenHeight * 0.5f) + uiSize.y * 0.7f, 0);
                    break;
                case ItemUITypes.Oracle:
                    itemUIPosition = new Vector3((screenWidth * 0.5f) - uiSize.x * 0.6f, -(screenHeight * 0.5f) + uiSize.y * 0.6f, 0);
                    break;
                case ItemUITypes.Coin:
                    itemUIPosition = new Vector3(-(screenWidth * 0.5f) + uiSize.x * 0.6f, (screenHeight * 0.5f) - uiSize.y * 0.6f, 0);
                    break;
                case ItemUITypes.Pause:
                    itemUIPosition = new Vector3((screenWidth * 0.5f) - uiSize.x * 0.6f, (screenHeight * 0.5f) - uiSize.y * 0.6f, 0);
                    break;
                default:
                    Debug.Log("itemUIType ERROR!");
                    break;
            }
            itemUI.Value.transform.position = itemUIPosition;
            // The world position is set before parenting. Assigning the parent keeps that world
            // position.
            itemUI.Value.transform.parent = uiElements;
        }
    }
    /// <summary>
    /// Deploys tiles to the position in the layout. Uses base scale to scale the level objects.
    /// </summary>
    void DeployTilesToTheLayout()
    {
       

        // Rows are centred around y 0 and each row is centred around x 0 on its own count. In a
        // 3-row layout, row 0 is at +1 base unit, row 1 at 0 and row 2 at -1.
        float centerPivotHorizontal = GameSession.inGameProperties.currentScene.tileSlots.Length - 1;

        // Layout axis setup begins
        for (int i = 0; i < GameSession.inGameProperties.currentScene.tileSlots.Length; i++)
        {
            float centerPivotVertical = GameSession.inGameProperties.currentScene.tileSlots[i].Length - 1;

            for (int j = 0; j < GameSession.inGameProperties.currentScene.tileSlots[i].Length; j++)
            {
                // Set tilebackground to the layout's that coordinate
                tk2dSprite tilebg = GameSession.inGameProperties.currentScene.tileSlots[i][j].tileBG;
                tk2dSprite tilefg = GameSession.inGameProperties.currentScene.tileSlots[i][j].tileFG;

                float tilePositionX, tilePositionY;
                tilePositionY = ((centerPivotHorizontal * 0.5f) - i) * baseScale * tileGap;
                tilePositionX = (j - (centerPivotVertical * 0.5f)) * baseScale * tileGap;

                //Move tile to its slot
                tilebg.transform.position = new Vector3(tilePositionX, tilePositionY, 0);
                tilebg.SortingOrder = ObjectOrder.GamePlay.TileBgOrder;
                tilefg.SortingOrder = ObjectOrder.GamePlay.TileFgOrder;
                // Tile's Fg will be scaled since tilefg is the child of tilebg

                Vector2 scaleValues = Vector2.zero;
                // Untrimmed bounds are used, so every tile fills exactly one base-size slot
                // whatever transparent trim the sprite has.
                scaleValues.x = baseScale / (tilebg.GetUntrimmedBounds().size.x);
                scaleValues.y = baseScale / (tilebg.GetUntrimmedBounds().size.y);
                tilebg.transform.localScale = new Vector3(scaleValues.x, scaleValues.y, 1);
            }
        }
    }
    //Commands tiles to positions they don't know where there are
    void ShuffleToNewLayout()
    {
        // Centralizing pivot of tile properties
        float centerPivotHorizontal = GameSession.inGameProperties.currentScene.tileSlots.Length - 1;
        // Layout axis setup begins
        for (int i = 0; i < GameSession.inGameProperties.currentScene.tileSlots.Length; i++)
        {
            float centerPivotVertical = GameSession.inGameProperties.currentScene.tileSlots[i].Length - 1;

            for (int j = 0; j < GameSession.inGameProperties.currentScene.tileSlots[i].Length; j++)
            {
                // Set tilebackground to the layout's that coordinate
                tk2dSprite tilebg = GameSession.inGameProperties.currentScene.tileSlots[i][j].tileBG;
                tk2dSprite tilefg = GameSession.inGameProperties.currentScene.tileSlots[i][j].tileFG;

                float tilePositionX, tilePositionY;
                tilePositionY = ((centerPivotHorizontal * 0.5f) - i) * baseScale * tileGap;
                // Unlike DeployTilesToTheLayout, x is mirrored here (pivot - j), so column 0 goes
                // to the right side.
                tilePositionX = ((centerPivotVertical * 0.5f) - j) * baseScale * tileGap;

                AnimationManager.MoveTile(tilebg.gameObject, new Vector3(tilePositionX, tilePositionY, 0), false);
            }
        }
    }

    /// <summary>
    /// Worker tool for any change in the level layout. 
    /// Move the tiles to the new layout by shuffling the previous layout
    /// </summary>
    public void ShuffleTileSlotLayouts()
    {
        // Slots are reshuffled in the scene data first. The animation then reads the new slot
        // order.
        GameSession.inGameProperties.currentScene.ShuffleTileSlots();
        ShuffleToNewLayout();
    }

	private IEnumerator OpenPopUpDialogCR(Dialog dialog)
    {
        // Only the end dialog waits 0.5 s for the flying score animations. It then records the end
        // score and fills its texts before the dialog is shown.
        if(GameSession.inGameProperties.currentState == SessionState.EndLevelDialog)
        {
            // Delay score notifier until flying score animations completed
            yield return new WaitForSeconds(0.5f);
            
            EndGamePopUpSetter();
        }

        screenRenderer.ShowDialog(dialog, GameSession.inGameProperties.currentState == SessionState.OnPause);

        yield return null;
    }
   
	public void InitializeFlyingObject(tk2dSprite ufo, DORREVIKTile source, ItemUITypes targetItemType){
		
        // Set initial properties
		GameObject sourceGO = source.tGameObject;
        ufo.gameObject.transform.position = sourceGO.transform.position;
        // The flying item starts at the size of the UI icon it flies to. Sorting it one above the
        // tile foreground keeps it in front of its tile.
        ufo.gameObject.transform.localScale = GameUI.itemUISprites[targetItemType].gameObject.transform.localScale;
        ufo.SortingOrder = source.tileFG.SortingOrder + 1;
    }
    public void InitializeFlyingText(tk2dTextMesh uft, DORREVIKTile source)
    {
        // Set initial properties
        GameObject sourceGO = source.tGameObject;
        uft.gameObject.transform.position = sourceGO.transform.position;
        // Scaling by multiplying compounds, so reusing one text object without resetting its scale
        // shrinks it every time.
        uft.gameObject.transform.localScale *= 0.49f;
        uft.SortingOrder = source.tileFG.SortingOrder + 1;
    }

    public void CloseDialog(Dialog dialog)
    {
        //add dialog move action and then deactivate dialog
        AnimationManager.MoveTile(dialog.gameObject, realResolution.y * 0.8f * Vector3.up, false);
		// The stars leave with the end-level dialog, moving up one screen height.
		if (dialog.Data.Type == DialogType.EndLevel) {
			Vector3 translationVectorForStars = Vector3.up * realResolution.y;

			AnimationManager.MoveTile (stars.gameObject, translationVectorForStars, false, 0.3f);
		}
        StartCoroutine("DeactivateDialog", dialog);
    }

    private IEnumerator DeactivateDialog(Dialog dialog)
    {
        // The dialog is deactivated 0.3 s later, once its upward move has had time to play.
        screenRenderer.CloseLightbox();
        
        yield return new WaitForSeconds(0.3f);
        dialog.gameObject.SetActive(false);

        yield return null;
    }
    private void EndGamePopUpSetter()
    {
        // The end score has to be added before the score text reads it, so the count-up reaches
        // the new total.
        GameSession.AddEndGameScore(currentTimer.currentTimerStage);
        SetStars ();
        // Find the EndLevelDialog data
        DialogData endDialogData = GameSession.inGameProperties.currentScene.Dialogs.Find(d => d.Type == DialogType.EndLevel);

        foreach (DialogEntityBuilder element in endDialogData.DialogObjects[DialogElement.Text])
        {
			
		if (element.textType == TextType.Score)
				{
					int scoreToPrint;
                if (GameSession.isFreeMode())
                {
                    scoreToPrint = GameSession.GetFreeScore(GameSession.GetCurrentTheme());
                }
                else
                {
                    scoreToPrint = GameSession.worldProperties.totalScore;
                }


                    string scoreString = scoreToPrint.ToString();
					element.TextMesh.text = "0";
                // Extra room is left for digit group separators, one for every three digits.
                element.TextMesh.maxChars = scoreString.Length + scoreString.Length / 3;
				currentSFXManager.PlayCountSoundDelayed(0.6f);
                AnimationManager.CountAText(element.TextMesh, scoreToPrint,0, GameConfig.countingTime, 0.6f);
              
            
			} else if (element.textType == TextType.Timer)
			{
				// Only the minute and second parts are shown, so an elapsed time of an hour or
				// more wraps.
				System.TimeSpan t = System.TimeSpan.FromSeconds(currentTimer.elapsedTime);
				string elapsedTimeText = t.Minutes.ToString("00")+ ":" + t.Seconds.ToString("00");

				element.TextMesh.text = string.Empty;
				element.TextMesh.maxChars = elapsedTimeText.Length;
				element.TextMesh.text = elapsedTimeText;
			}
        }
    }
}

using UnityEngine;
using Scripts.Utilities;
using System.Collections.Generic;

/// <summary>
/// Central Object to Create and Recycle Tile sprites
/// </summary>
public static class SpritePool {



	// Mapping of TileType to sprite name in Shared Spritecollection
	private static Dictionary<TileType, string> sharedImageTable = new Dictionary<TileType, string>{
		{TileType.BOMB, "bomb"},
		{TileType.POTION, "potion"},
		{TileType.FLIPALL, "oracle"},
	};

	// Mapping of UISpriteTypes to sprite name in GameUI Spritecollection
	private static Dictionary<UISpriteTypes, string> uiImageTable = new Dictionary<UISpriteTypes, string>{
		{UISpriteTypes.Oracle, "oracle"},
		{UISpriteTypes.Bomb, "bomb"},
		{UISpriteTypes.TimerRed, "Timer_Red"},
		{UISpriteTypes.TimerYellow, "Timer_Yellow"},
		{UISpriteTypes.TimerGreen, "Timer_Green"},
		{UISpriteTypes.TimerBar, "TimeBar"},
		{UISpriteTypes.LeftCircle, "LeftCircle"},
		{UISpriteTypes.RightCircle, "RightCircle"},
		{UISpriteTypes.Coin, "Coin"},
		{UISpriteTypes.Pause, "PauseButton"}
	};

	private static string[] freeModeSpriteNames = new string[]{
		"ColoursForKids",
		"Flag",
		"Abstract"
	};
	private static string[] freeBackgroundHash = new string[] {
		"FreeBackground/1",
		"Background/2",
		"Background/3"
	};

	private static int totalNumberOfSprites;
	private static int totalNumberOfTileSprites;
	private static string[] thematicImageList; 

	// Spritecollections

	private static tk2dSpriteCollectionData sharedSpritePool;   // Shared

	private static tk2dSpriteCollectionData thematicSpritePool; // Thematic Tiles

	private static tk2dSpriteCollectionData uiSpritePool;       // UI Elements

	private static tk2dSpriteCollectionData dialogSpritePool;   // Reusable UI Elements

	private static tk2dSpriteCollectionData menuBackgroundSpritePool;  // Menu Background

	private static tk2dSpriteCollectionData menuElementsSpritePool;    // Menu Elements

	private static tk2dSpriteCollectionData splashSpritePool; 			// Splashscreens

	private static tk2dSpriteCollectionData[] worldSpritePool;    // World Map

	// Images other then Spritescollections
	private static List<Texture> storyTextures = new List<Texture>();
	private static List<Texture> inGameBackgroundTextures = new List<Texture>();

	// Indices of static Tiletextures
	private static int openedIndex = 0;
	private static int closedIndex = 1;

	// Index of Thematic Tiletextures
	private static int thematicTileSpriteIndexBegin = 2;
	private static int thematicTileSpriteIndexEnd;
	private static int currentTileIndex = 0;

	// Indices of Sprites in spritecollection for each tile
	private static int[] selectedTileIndices;

	// Current loaded themeindex for the thematicspritepool
	private static int currentThemeIndex = -1;


	#region ThematicSpritePool (filled with Thematic Tilesprites) stuff

	/// <summary>
	/// Fills the list with all Thematic sprite indices
	/// We need this for the random tile genertating
	/// - Called by CreateThematicSpritePool()
	/// </summary>
	private static void FillThematicImageList () {

		// Slots 0 and 1 hold the shared back and front faces, so a collection of N sprites yields
		// N-2 tile faces; fewer than 2 sprites makes the counts negative.
		totalNumberOfSprites = thematicSpritePool.Count;
		totalNumberOfTileSprites = totalNumberOfSprites - 2;
		thematicImageList = new string[totalNumberOfSprites];

		// Both face names are fixed here, so every thematic collection must contain sprites named
		// "00_Back" and "00_Front".
		thematicImageList[openedIndex] = "00_Back";
		thematicImageList[closedIndex] = "00_Front";

		for (int i = thematicTileSpriteIndexBegin; i < thematicImageList.Length; i++) {
			// Sprite names are the slot minus one, zero-padded to two digits: slot 2 maps to "01",
			// slot 11 maps to "10".
			thematicImageList[i] = (i - 1).ToString().PadLeft(2, '0');
		}

		thematicTileSpriteIndexEnd = thematicImageList.Length - 1;

		// Each face index is stored twice in a row so that tiles come out in matching pairs; 5
		// faces give the sequence 2,2,3,3,4,4,5,5,6,6.
		selectedTileIndices = new int[totalNumberOfTileSprites * 2];
		int counter = 0;
		for (int i = 0; i < selectedTileIndices.Length; i += 2) {
			selectedTileIndices[i] = thematicTileSpriteIndexBegin + counter;
			selectedTileIndices[i+1] = thematicTileSpriteIndexBegin + counter;
			counter++;
		}

	}

	/// <summary>
	/// The free-mode counterpart of FillThematicImageList, differing only for the Flags mode.
	/// </summary>
	private static void FillFreeModeImageList () {
		
		totalNumberOfSprites = thematicSpritePool.Count;
		totalNumberOfTileSprites = totalNumberOfSprites - 2;
		thematicImageList = new string[totalNumberOfSprites];
		
		thematicImageList[openedIndex] = "00_Back";
		thematicImageList[closedIndex] = "00_Front";
		
		thematicTileSpriteIndexEnd = thematicImageList.Length - 1;

		// In Flags mode names are not padded ("1", "2", ...) and each face appears once, so that
		// collection's names must match this unpadded form.
		if (GameSession.GetFreeMode() == FreeModeTypes.Flags) {
			for (int i = thematicTileSpriteIndexBegin; i < thematicImageList.Length; i++) {
				thematicImageList[i] = (i - 1).ToString();
			}
			// Only in Flags mode does the table hold one entry per face, so no face is repeated in
			// it.
			selectedTileIndices = new int[totalNumberOfTileSprites];
			for (int i = 0; i < selectedTileIndices.Length; i++) {
				selectedTileIndices[i] = thematicTileSpriteIndexBegin + i;
			}
			
		} else {
			for (int i = thematicTileSpriteIndexBegin; i < thematicImageList.Length; i++) {
				thematicImageList[i] = (i - 1).ToString().PadLeft(2, '0');
			}

			// Outside Flags mode each face appears twice in a row, exactly as in
			// FillThematicImageList.
			selectedTileIndices = new int[totalNumberOfTileSprites * 2];
			int counter = 0;
			for (int i = 0; i < selectedTileIndices.Length; i += 2) {
				selectedTileIndices[i] = thematicTileSpriteIndexBegin + counter;
				selectedTileIndices[i+1] = thematicTileSpriteIndexBegin + counter;
				counter++;
			}
		}
	}

	#endregion

	#region SpriteCollection Creation

	/// <summary>
	/// Creates the menu background sprite pool.
	/// </summary>
	private static void CreateMenuBackgroundSpritePool () {

		string spriteCollectionName = "MenuBackground16_9";
		menuBackgroundSpritePool = tk2dSystem.LoadResourceByName<tk2dSpriteCollectionData>(spriteCollectionName);

	}

	/// <summary>
	/// Splashscreens
	/// </summary>
	private static void CreateSplashSpritePool () {
		string spriteCollectionName = "SplashScreens16_9";
		splashSpritePool = tk2dSystem.LoadResourceByName<tk2dSpriteCollectionData>(spriteCollectionName);
	}
	/// <summary>
	/// Creates the thematic sprite pool for each level
	/// Mainly the new tile backgrounds
	/// </summary>
	/// <param name="themeIndex">Index of the theme to be loaded</param>
	private static void CreateThematicSpritePool (int themeIndex) {

		// In free mode themeIndex selects from freeModeSpriteNames, so it must be 0 to 2;
		// otherwise it becomes part of a resource name of the form "Theme<n>".
		if (GameSession.isFreeMode()) {
			thematicSpritePool = tk2dSystem.LoadResourceByName<tk2dSpriteCollectionData>(freeModeSpriteNames[themeIndex]);
			thematicSpritePool.materials[0].CopyPropertiesFromMaterial(thematicSpritePool.materials[0]);
			FillFreeModeImageList();
		} else {
			thematicSpritePool = tk2dSystem.LoadResourceByName<tk2dSpriteCollectionData>("Theme"+ themeIndex);
			thematicSpritePool.materials[0].CopyPropertiesFromMaterial(thematicSpritePool.materials[0]);
			FillThematicImageList();
		}
		// This must be set after loading, because the tile allocators compare it with the session
		// theme to decide whether to reload.
		currentThemeIndex = themeIndex;
	}

	/// <summary>
	/// Creates the UI spritecollection.
	/// </summary>
	private static void CreateUISpritePool () {

		uiSpritePool = tk2dSystem.LoadResourceByName<tk2dSpriteCollectionData>("GameUI");
		uiSpritePool.materials[0].CopyPropertiesFromMaterial(uiSpritePool.materials[0]);

	}

	/// <summary>
	/// Creates the shared spritecollection.
	/// </summary>
	private static void CreateSharedSpritePool () {

		sharedSpritePool = tk2dSystem.LoadResourceByName<tk2dSpriteCollectionData>("Shared");
		sharedSpritePool.materials[0].CopyPropertiesFromMaterial(sharedSpritePool.materials[0]);

	}

	/// <summary>
	/// Creates the dialog spritecollection.
	/// </summary>
	private static void CreateDialogSpritePool () {

		dialogSpritePool = tk2dSystem.LoadResourceByName<tk2dSpriteCollectionData>("Dialog");

	}

	/// <summary>
	/// Creates the menu elements sprite pool.
	/// </summary>
	private static void CreateMenuElementsSpritePool () {
		menuElementsSpritePool = tk2dSystem.LoadResourceByName<tk2dSpriteCollectionData>("MenuElements");
	}
	/// <summary>
	/// Creates the world sprite pool.
	/// </summary>
	private static void CreateWorldSpritePool () {

		// The array length comes from numberOfThemes, so AllocateWorldSprite's themeIndex must be
		// below that value.
		worldSpritePool = new tk2dSpriteCollectionData[GameSession.worldProperties.numberOfThemes];

		for (int i = 0; i < GameSession.worldProperties.numberOfThemes; i++) {
			string spriteCollectionName = "WorldSpriteTheme" + i.ToString();
			worldSpritePool[i] = tk2dSystem.LoadResourceByName<tk2dSpriteCollectionData>(spriteCollectionName);
		}

	}

	#endregion

	#region External Allocating Methods

	#region Tile Sprites

	/// <summary>
	/// Switches the background hidden/shown sprite.
	/// Inherits scale and sortingorder
	/// </summary>
	/// <param name="cSprite">C sprite.</param>
	/// <param name="isOpened">If set to <c>true</c> is opened.</param>
	public static void SwitchBGSprite (ref tk2dSprite cSprite, bool isOpened) {
		// Slot 0 holds "00_Back", which is the face shown for an opened tile; closed tiles get
		// "00_Front".
		int index = openedIndex;

		if (!isOpened) {
			index = closedIndex;
		}

		// Scale and sorting order are saved first because MakePixelPerfect resets the scale, and
		// they are restored after it.
		Vector3 scale = cSprite.scale;
		int sortingOrder = cSprite.SortingOrder;

		cSprite.SetSprite(thematicSpritePool, thematicImageList[index]);
		cSprite.MakePixelPerfect();
		cSprite.scale = scale;
		cSprite.SortingOrder = sortingOrder;

	}

	/// <summary>
	/// allocates the background sprite for ingame level
	/// </summary>
	/// <returns>The regular background sprite</returns>
	public static tk2dSprite AllocateGameBGSprite (int theme) {
		string path;
		if (GameSession.isFreeMode()) {
			// Free-mode backgrounds come from a fixed three-entry table, so theme must be 0 to 2;
			// story mode uses theme + 1 as the file number.
			path = freeBackgroundHash[theme];
		} else {
			path = "Background/" + (theme + 1).ToString();
		}
		Texture2D texture = Resources.Load(path) as Texture2D;

		if (texture != null) {
			// Sprite
			tk2dSpriteCollectionSize csd = new tk2dSpriteCollectionSize();
			Rect bgRect = new Rect(0f, 0f, texture.width, texture.height);
			
			Vector2 origin = new Vector2(texture.width * 0.5f, texture.height * 0.5f);
			
			tk2dSprite s = tk2dSprite.CreateFromTexture(texture, csd, bgRect, origin).GetComponent<tk2dSprite>();
			s.MakePixelPerfect();
			s.name = "Background";

			// The texture is tracked so that ClearInGameBackgroundMemory can unload it later.
			inGameBackgroundTextures.Add(texture);

			return s;
		}
		// A missing resource returns null instead of a sprite, so callers must check the result.
		return null;
	}
	/// <summary>
	/// allocates the foreground sprite for ingame level
	/// </summary>
	/// <returns>The foreground sprite</returns>
	public static tk2dSprite AllocateGameFGSprite (int theme) {
		string path;
		if (GameSession.isFreeMode()) {
			path = "FreeForeground/" + (theme + 1).ToString();
		} else {
			path = "Foreground/" + (theme + 1).ToString();
		}

		Texture2D texture = Resources.Load(path) as Texture2D;

		if (texture != null) {
			// Sprite
			tk2dSpriteCollectionSize csd = new tk2dSpriteCollectionSize();
			Rect bgRect = new Rect(0f, 0f, texture.width, texture.height);
			
			Vector2 origin = new Vector2(texture.width * 0.5f, texture.height * 0.5f);
			
			tk2dSprite s = tk2dSprite.CreateFromTexture(texture, csd, bgRect, origin).GetComponent<tk2dSprite>();
			s.MakePixelPerfect();
			s.name = "Foreground";

			// Foregrounds are stored in the same list as backgrounds and are freed together with
			// them.
			inGameBackgroundTextures.Add(texture);

			return s;
		}
		return null;
	}

	/// <summary>
	/// allocates the store background
	/// </summary>
	/// <returns>The store background sprite</returns>
	public static tk2dSprite AllocateStoreBGSprite () {
		string path = "Store/Background";
		
		Texture2D texture = Resources.Load(path) as Texture2D;
		if (texture != null) {
			// Sprite
			tk2dSpriteCollectionSize csd = new tk2dSpriteCollectionSize();
			Rect bgRect = new Rect(0f, 0f, texture.width, texture.height);
			
			Vector2 origin = new Vector2(texture.width * 0.5f, texture.height * 0.5f);
			
			tk2dSprite s = tk2dSprite.CreateFromTexture(texture, csd, bgRect, origin).GetComponent<tk2dSprite>();
			s.MakePixelPerfect();
			s.name = "Background";
			
			// The store background is also freed by ClearInGameMemory.
			inGameBackgroundTextures.Add(texture);
			
			return s;
		}
		return null;
	}

	/// <summary>
	/// Allocates the menu background.
	/// </summary>
	/// <returns>The menu background.</returns>
	public static tk2dSprite AllocateMenuBackground () {

		if (null == menuBackgroundSpritePool)
			CreateMenuBackgroundSpritePool();

		// Construct a new GameObject
		GameObject idleObject = new GameObject();
		idleObject.name = "Background";

		// Add tk2dSprite component
		tk2dSprite sprite = idleObject.AddComponent<tk2dSprite>();
		sprite.SetSprite(menuBackgroundSpritePool, 0);
		sprite.MakePixelPerfect();
		
		return sprite;
	}

	/// <summary>
	/// Allocates the carousel background.
	/// </summary>
	/// <returns>The carousel background.</returns>
	public static tk2dSprite AllocateCarouselBackground () {
		// This texture is not tracked in any list and is not null-checked; a missing resource
		// throws on texture.width.
		Texture2D texture  = Resources.Load("Background/2") as Texture2D;
		
		// Sprite
		tk2dSpriteCollectionSize csd = new tk2dSpriteCollectionSize();
		Rect bgRect = new Rect(0f, 0f, texture.width, texture.height);
		
		Vector2 origin = new Vector2(texture.width * 0.5f, texture.height * 0.5f);
		
		tk2dSprite sprite = tk2dSprite.CreateFromTexture(texture, csd, bgRect, origin).GetComponent<tk2dSprite>();
		sprite.MakePixelPerfect();
		sprite.name = "Background";

		return sprite;
	}
	/// <summary>
	/// Allocates the reward background.
	/// </summary>
	/// <returns>The reward background.</returns>
	public static tk2dSprite AllocateSuccessBackground () {
		Texture2D texture  = Resources.Load("Background/2") as Texture2D;
		
		// Sprite
		tk2dSpriteCollectionSize csd = new tk2dSpriteCollectionSize();
		Rect bgRect = new Rect(0f, 0f, texture.width, texture.height);
		
		Vector2 origin = new Vector2(texture.width * 0.5f, texture.height * 0.5f);
		
		tk2dSprite sprite = tk2dSprite.CreateFromTexture(texture, csd, bgRect, origin).GetComponent<tk2dSprite>();
		sprite.MakePixelPerfect();
		sprite.name = "Background";
		
		return sprite;
	}
	/// <summary>
	/// Allocates the menu element sprite.
	/// </summary>
	/// <returns>The menu element sprite with given name.</returns>
	/// <param name="source">Source for the sprite from spritecollection.</param>
	public static tk2dSprite AllocateMenuElement (string source) {
		if (null == menuElementsSpritePool)
			CreateMenuElementsSpritePool();
		
		// Construct a new GameObject
		GameObject idleObject = new GameObject();
		idleObject.name = source;
		
		// Add tk2dSprite component
		tk2dSprite sprite = idleObject.AddComponent<tk2dSprite>();
		sprite.SetSprite(menuElementsSpritePool, source);
		sprite.MakePixelPerfect();
		
		return sprite;
	}

	/// <summary>
	/// Creates a Menu button with a sprite from the given sprite-source
	/// </summary>
	/// <returns>The button.</returns>
	/// <param name="source">Sprite name from menu elements spritecollection.</param>
	public static tk2dButton AllocateMenuButton (string source) {

		if (null == menuElementsSpritePool)
			CreateMenuElementsSpritePool();
		
		// Construct a new GameObject
		GameObject idleObject = new GameObject();
		idleObject.name = source;

		// All three button states use the same sprite, so a press is shown only by scaling to
		// targetScale.
		tk2dButton button = idleObject.AddComponent<tk2dButton>();
		button.buttonUpSprite = source;
		button.buttonPressedSprite = source;
		button.buttonDownSprite = source;
		button.targetScale = 1.1f;
		button.viewCamera = Camera.main;

		tk2dSprite sprite = idleObject.AddComponent<tk2dSprite>();
		sprite.SetSprite(menuElementsSpritePool, source);
		sprite.MakePixelPerfect();

		return button;
	}

	/// <summary>
	/// Allocates the thematic background sprite for a tile
	/// </summary>
	/// <returns>The tile BGS prite.</returns>
	public static tk2dSprite AllocateTileBGSprite () {
		// The pool is rebuilt when the session theme changes, so tiles always draw from the
		// current theme.
		if (null == thematicSpritePool) {
			CreateThematicSpritePool(GameSession.GetCurrentTheme());
		} else if (GameSession.GetCurrentTheme() != currentThemeIndex) {
			thematicSpritePool = null;
			CreateThematicSpritePool(GameSession.GetCurrentTheme());
		}
		
		
		// Construct a new GameObject
		GameObject idleObject = new GameObject();
		idleObject.name = thematicImageList[closedIndex];
		
		// Add tk2dSprite component
		tk2dSprite sprite = idleObject.AddComponent<tk2dSprite>();
		sprite.SetSprite(thematicSpritePool, thematicImageList[closedIndex]);
		sprite.MakePixelPerfect();
		
		return sprite;

	}
	/// <summary>
	/// Allocates the thematic foreground sprite for a tile
	/// </summary>
	/// <returns>The tile BGS prite.</returns>
	public static tk2dSprite AllocateTileFGSprite () {
		if (null == thematicSpritePool) {
			CreateThematicSpritePool(GameSession.GetCurrentTheme());
		} else if (GameSession.GetCurrentTheme() != currentThemeIndex) {
			// Unlike AllocateTileBGSprite, this branch also destroys the old collection object
			// before reloading.
			GameObject.Destroy(thematicSpritePool);
			thematicSpritePool = null;
			CreateThematicSpritePool(GameSession.GetCurrentTheme());
		}

		// Take the sprite thats supposed to be loaded from our precalculated lookup table
		int index = selectedTileIndices[currentTileIndex];
		// The index wraps around, so once the table is used up the sequence repeats from the
		// start; ResetTileIndex restarts it.
		currentTileIndex = (currentTileIndex + 1) % selectedTileIndices.Length;

		// Construct a new GameObject
		GameObject idleObject = new GameObject();
		idleObject.name = thematicImageList[index];
		
		// Add tk2dSprite component
		tk2dSprite sprite = idleObject.AddComponent<tk2dSprite>();
		sprite.SetSprite(thematicSpritePool, thematicImageList[index]);
		sprite.MakePixelPerfect();
		
		return sprite;
	}
	/// <summary>
	/// Allocates the shared sprite for a certain tiletype like bomb or potions
	/// </summary>
	/// <returns>The shared sprite.</returns>
	/// <param name="tileType">Tile type.</param>
	public static tk2dSprite AllocateSharedSprite (TileType tileType) {
		// If sharedSpritePool doesnt exist, create it
		if (null == sharedSpritePool)
			CreateSharedSpritePool();
		
		// Construct a new GameObject
		GameObject idleObject = new GameObject();
		// A TileType that is missing from sharedImageTable throws KeyNotFoundException.
		idleObject.name = sharedImageTable[tileType];
		
		
		// Add tk2dSprite component
		tk2dSprite sprite = idleObject.AddComponent<tk2dSprite>();
		sprite.SetSprite(sharedSpritePool, sharedImageTable[tileType]);
		sprite.MakePixelPerfect();
		
		return sprite;
	}
	#endregion

	#region UI Elements

	/// <summary>
	/// Allocates the timer tiledsprite.
	/// </summary>
	/// <returns>The timer tiled sprite for Timer Animation.</returns>
	/// <param name="spriteType">Sprite type from sprite collection GameUI.</param>
	public static tk2dTiledSprite AllocateTimerTiledSprite (UISpriteTypes spriteType) {
		if (null == uiSpritePool)
			CreateUISpritePool();
		
		// Construct a new GameObject
		GameObject idleObject = new GameObject();
		idleObject.name = uiImageTable[spriteType];
		
		// Add tk2dSprite component
		tk2dTiledSprite sprite = idleObject.AddComponent<tk2dTiledSprite>();
		sprite.SetSprite(uiSpritePool, uiImageTable[spriteType]);
		sprite.MakePixelPerfect();
		// With a MiddleLeft anchor, changing the dimensions shrinks or grows the bar from its left
		// edge.
		sprite.anchor = tk2dBaseSprite.Anchor.MiddleLeft;
		// The tiled sprite starts at the natural size of its sprite, taken from its bounds after
		// MakePixelPerfect.
		sprite.dimensions = sprite.GetBounds().size;

		return sprite;
	}
	/// <summary>
	/// Allocates the timer bar sprite.
	/// A special sprite that needs seperate building because of the green gradient
	/// </summary>
	/// <returns>The timer bar sprite.</returns>
	public static tk2dSprite AllocateTimerBarSprite () {
		if (null == uiSpritePool)
			CreateUISpritePool();

		// Construct a new GameObject
		GameObject idleObject = new GameObject();
		idleObject.name = uiImageTable[UISpriteTypes.TimerBar];
		
		// Add tk2dSprite component
		tk2dSprite sprite = idleObject.AddComponent<tk2dSprite>();
		sprite.SetSprite(uiSpritePool, uiImageTable[UISpriteTypes.TimerBar]);
		sprite.MakePixelPerfect();
		// An explicit Build refreshes the mesh after the sprite changes.
		sprite.Build();

		return sprite;
	}

	/// <summary>
	/// Allocates a dialog button.
	/// </summary>
	/// <returns>The dialog button.</returns>
	/// <param name="source">Source.</param>
	public static tk2dButton AllocateDialogButton (string source) {
		if (null == dialogSpritePool)
			CreateDialogSpritePool();

		GameObject spriteObject = new GameObject();
		spriteObject.name = source;
		
		// Unlike the other allocators, this one never calls MakePixelPerfect on the sprite.
		tk2dSprite sprite = spriteObject.AddComponent<tk2dSprite>();
		sprite.SetSprite(dialogSpritePool, source);
		
		tk2dButton button = spriteObject.AddComponent<tk2dButton>();
		button.buttonUpSprite = source;
		button.buttonPressedSprite = source;
		button.buttonDownSprite = source;
		button.targetScale = 1.1f;
		button.viewCamera = Camera.main;

		return button;
	}

	/// <summary>
	/// Chages the dialog sprite.
	/// </summary>
	/// <param name="src">Sprite name from dialogSpritecollection.</param>
	/// <param name="sprite">Sprite to change.</param>
	public static void ChageDialogSprite (string src, ref tk2dSprite sprite) {
		// This does not load the dialog collection, so a dialog sprite or button must already have
		// been allocated.
		sprite.SetSprite(dialogSpritePool, src);
	}

	/// <summary>
	/// Allocates a dialog sprite.
	/// </summary>
	/// <returns>The dialog sprite.</returns>
	/// <param name="source">Source.</param>
	public static tk2dSprite AllocateDialogSprite (string source) {
		if (null == dialogSpritePool)
			CreateDialogSpritePool();
		
		GameObject idleObject = new GameObject();
		idleObject.name = source;
		
		tk2dSprite sprite = idleObject.AddComponent<tk2dSprite>();
		sprite.SetSprite(dialogSpritePool, source);
		sprite.MakePixelPerfect();

		return sprite;
	}

	/// <summary>
	/// Allocates the item UI sprites.
	/// Shared among several classes
	/// </summary>
	/// <returns>A UI sprite.</returns>
	/// <param name="spriteType">Sprite type from sprite collection UI Spritecollection.</param>
	public static tk2dSprite AllocateItemUISprites (UISpriteTypes spriteType) {
		if (null == uiSpritePool)
			CreateUISpritePool();
		
		// Construct a new GameObject
		GameObject idleObject = new GameObject();
		idleObject.name = uiImageTable[spriteType];
		
		
		// Add tk2dSprite component
		tk2dSprite sprite = idleObject.AddComponent<tk2dSprite>();
		sprite.SetSprite(uiSpritePool, uiImageTable[spriteType]);
		sprite.MakePixelPerfect();
		
		return sprite;
	}

	/// <summary>
	/// Allocates the flying object.
	/// Shared among several classes
	/// </summary>
	/// <returns>The flying object.</returns>
	/// <param name="spriteType">Sprite type from sprite collection UI Spritecollection.</param>
	public static tk2dSprite AllocateFlyingObject (UISpriteTypes spriteType) {
		if (null == uiSpritePool)
			CreateUISpritePool();
		
		// Construct a new GameObject
		GameObject idleObject = new GameObject();
		idleObject.name = uiImageTable[spriteType];
		
		
		// Add tk2dSprite component
		tk2dSprite sprite = idleObject.AddComponent<tk2dSprite>();
		sprite.SetSprite(uiSpritePool, uiImageTable[spriteType]);
		sprite.MakePixelPerfect();
		
		return sprite;
	}

	/// <summary>
	/// Adds a UI button with a given name to the given sprite
	/// </summary>
	/// <returns>The button.</returns>
	/// <param name="uiSprite">Sprite for wich a button should be met.</param>
	public static tk2dButton AddUIButton (tk2dSprite uiSprite) {
		// The button state names come from the GameObject name, which the allocators set to the
		// sprite name.
		GameObject go = uiSprite.gameObject;
		tk2dButton button = go.AddComponent<tk2dButton>();

		button.buttonUpSprite = go.name;
		button.buttonPressedSprite = go.name;
		button.buttonDownSprite = go.name;
		button.targetScale = 1.1f;
		button.viewCamera = Camera.main;

		return button;
	}

	/// <summary>
	/// Adds a UI button to the given game object
	/// </summary>
	/// <returns>The button.</returns>
	/// <param name="spriteObject">Object for wich a button should be met.</param>
	/// <param name="source">Sprite name for the button states.</param>
	public static tk2dButton AddMenuButton (GameObject spriteObject, string source) {

		tk2dButton button = spriteObject.AddComponent<tk2dButton>();
		button.buttonUpSprite = source;
		button.buttonPressedSprite = source;
		button.buttonDownSprite = source;
		button.targetScale = 1.1f;
		button.viewCamera = Camera.main;

		return button;
	}

	/// <summary>
	/// Allocates the splash sprite.
	/// </summary>
	/// <returns>The splash sprite.</returns>
	public static tk2dSprite AllocateSplashSprite () {
		
		if (null == splashSpritePool)
			CreateSplashSpritePool();
		
		// Construct a new GameObject
		GameObject idleObject = new GameObject();
		idleObject.name = "splash";
		
		// Add tk2dSprite component
		tk2dSprite sprite = idleObject.AddComponent<tk2dSprite>();
		sprite.SetSprite(splashSpritePool, 0);
		sprite.MakePixelPerfect();
		
		return sprite;
	}
	/// <summary>
	/// Allocates a sprite on the map.
	/// </summary>
	/// <returns>The world sprite.</returns>
	/// <param name="themeIndex">Theme index.</param>
	/// <param name="spriteIndex">Sprite index.</param>
	public static tk2dSprite AllocateWorldSprite (int themeIndex, int spriteIndex) {
		
		if (worldSpritePool == null)
			CreateWorldSpritePool();
		
		GameObject spriteObject = new GameObject();
		
		// The name takes the form "I<theme>-<sprite>", for example "I2-5".
		spriteObject.name = "I" + themeIndex + "-" + spriteIndex;
		
		// Add tk2dSprite component
		tk2dSprite sprite = spriteObject.AddComponent<tk2dSprite>();
		sprite.SetSprite(worldSpritePool[themeIndex], spriteIndex);
		sprite.MakePixelPerfect();
		
		return sprite;
	}
	/// <summary>
	/// Allocates text mesh.
	/// </summary>
	/// <returns>The text mesh.</returns>
	/// <param name="text">Text.</param>
	public static tk2dTextMesh AllocateTextMesh (string text) {
		return AllocateTextMesh(text, GameFont.Standard);
	}

	/// <summary>
	/// Allocates text mesh with certain font.
	/// </summary>
	/// <returns>The text mesh.</returns>
	/// <param name="text">Text.</param>
	/// <param name="font">Font.</param>
	public static tk2dTextMesh AllocateTextMesh (string text, GameFont font) {
		string path;

		switch (font) {
		case GameFont.Yellow:
			path = "Prefabs/TextMeshYellowPrefab";
			break;
		case GameFont.DialogTitle:
			path = "Prefabs/TextMeshDialogTitlePrefab";
			break;
		default:
			path = "Prefabs/TextMeshPrefab";
			break;
		}

		
		GameObject go = Object.Instantiate(Resources.Load(path)) as GameObject;
		tk2dTextMesh textMesh = go.GetComponent<tk2dTextMesh>();
		// maxChars is set to the raw length, which is one longer per escaped "\\n" than the text
		// after replacement, so it always fits.
		textMesh.maxChars = text.Length;
		// Text from data files carries a literal backslash-n, which becomes a real line break
		// here.
		textMesh.text = text.Replace("\\n", "\n");
		textMesh.anchor = TextAnchor.MiddleCenter;
		textMesh.textureGradient++;
		
		return textMesh;
	}

	/// <summary>
	/// Allocates the story background.
	/// </summary>
	/// <returns>The story background.</returns>
	public static tk2dSprite AllocateStoryBackground () {
		Texture2D texture = Resources.Load("Background/2") as Texture2D;
		
		// Sprite
		tk2dSpriteCollectionSize csd = new tk2dSpriteCollectionSize();
		Rect bgRect = new Rect(0f, 0f, texture.width, texture.height);
		
		Vector2 origin = new Vector2(texture.width * 0.5f, texture.height * 0.5f);
		
		tk2dSprite sprite = tk2dSprite.CreateFromTexture(texture, csd, bgRect, origin).GetComponent<tk2dSprite>();
		sprite.MakePixelPerfect();
		
		// Story textures are freed only by ClearStoryMemory, not by the in-game clear.
		storyTextures.Add(texture);

		return sprite;
		
	}

	/// <summary>
	/// Allocates the story sprite.
	/// </summary>
	/// <returns>The story sprite.</returns>
	/// <param name="source">Source.</param>
	public static tk2dSprite AllocateStorySprite (string source) {
		Texture2D texture  = Resources.Load("Story/" + source) as Texture2D;
		
		// Sprite
		tk2dSpriteCollectionSize csd = new tk2dSpriteCollectionSize();
		Rect bgRect = new Rect(0f, 0f, texture.width, texture.height);
		
		Vector2 origin = new Vector2(texture.width * 0.5f, texture.height * 0.5f);
		
		tk2dSprite sprite = tk2dSprite.CreateFromTexture(texture, csd, bgRect, origin).GetComponent<tk2dSprite>();
		sprite.MakePixelPerfect();
		
		storyTextures.Add(texture);
		
		return sprite;

	}

	/// <summary>
	/// Allocates the story button.
	/// </summary>
	/// <returns>The story button.</returns>
	/// <param name="source">Source.</param>
	public static tk2dButton AllocateStoryButton (string source) {
		return AllocateDialogButton (source);
	}

	#endregion

	#endregion


	#region Internal Somewhat Helping Methods
	/// <summary>
	/// Resets the index into the lookup table of tile indices
	/// </summary>
	public static void ResetTileIndex () {
		currentTileIndex = 0;
	}

	#endregion

	#region Resetting pools (Main Menu/Ingame)

	/// <summary>
	/// Resets the sprites.
	/// Is called from MainMenu
	/// </summary>
	public static void ResetSprites () {
		// The collection reference is dropped without unloading its textures; the next tile
		// allocation reloads it and the tile sequence starts again.
		thematicSpritePool = null;

		ResetTileIndex();
	}

	#endregion

	#region Resetting Memory
	public static void ClearMenuMemory () {
		if (menuElementsSpritePool != null) {
			menuElementsSpritePool.UnloadTextures();
			menuElementsSpritePool = null;
		}

		if (menuBackgroundSpritePool != null) {
			menuBackgroundSpritePool.UnloadTextures();
			menuBackgroundSpritePool = null;
		}

		if (splashSpritePool != null) {
			splashSpritePool.UnloadTextures();
			splashSpritePool = null;
		}

		// This runs after the references are nulled so the released collections can be collected.
		Resources.UnloadUnusedAssets();
	}

	public static void ClearWorldMemory () {
		if (worldSpritePool != null) {
			for (int i = 0; i < worldSpritePool.Length; i++) {
				// Every entry is assumed non-null, so a collection that failed to load throws
				// here.
				worldSpritePool[i].UnloadTextures();
				worldSpritePool[i] = null;
			}
			worldSpritePool= null;
		}
		Resources.UnloadUnusedAssets();
	}

	public static void ClearFreeModeMemory () {
		Resources.UnloadUnusedAssets();
	}

	public static void ClearInGameMemory () {

		// The texture lists are cleared before UnloadUnusedAssets runs, so that call sees no
		// remaining references to them.
		if (thematicSpritePool != null) {
			thematicSpritePool.UnloadTextures();
			thematicSpritePool = null;
		}

		if (sharedSpritePool != null) {
			sharedSpritePool.UnloadTextures();
			sharedSpritePool = null;
		}

		if (uiSpritePool != null) {
			uiSpritePool.UnloadTextures();
			uiSpritePool = null;
		}



		ClearInGameBackgroundMemory();

		Resources.UnloadUnusedAssets();
	}

	private static void ClearInGameBackgroundMemory () {
		for (int i = 0; i < inGameBackgroundTextures.Count; i++) {
			Resources.UnloadAsset(inGameBackgroundTextures[i]);
		}
		inGameBackgroundTextures.Clear();
	}

	public static void ClearStoryMemory () {
		for (int i = 0; i < storyTextures.Count; i++) {
			Resources.UnloadAsset(storyTextures[i]);
		}
		storyTextures.Clear();
	}

	#endregion
}

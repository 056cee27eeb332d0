/// <summary>
/// State of the level being played; the pop-up states are listed in GameSession.
/// </summary>
public enum SessionState
{
	InGame,
	Flipping,
	FlippingAll,
	DifferentCardShowing,
	SameCardShowing,
	Bombing,
	bombPopUp,
	flipAllPopUp,
	potionPopUp,
	kingPopUp,
	EndLevelDialog,
	OnPause,
	Start,
	Failed,
	succeed
}

/// <summary>
/// Whether a level belongs to a story theme or to free mode.
/// </summary>
public enum GameMode
{
	Thematic,
	FreeMode
}

/// <summary>
/// Which screen set up GameSession last.
/// </summary>
public enum Sessions
{
	InGame,
	FreeMode,
	World
}

/// <summary>
/// Free-mode themes, in the order of their theme index.
/// </summary>
public enum FreeModeTypes
{
	ColoursForKids,
	Flags,
	Abstract
}

/// <summary>
/// Kinds of tile on the board.
/// </summary>
public enum TileType
{
	CARD,
	BOMB,
	POTION,
	FLIPALL
}

/// <summary>
/// Colour stage of the level timer.
/// </summary>
public enum TimerStage
{
	GREEN,
	YELLOW,
	RED
}

/// <summary>
/// Tiled sprites that make up the timer bar.
/// </summary>
public enum TimerParts
{
	TimerRed,
	TimerYellow,
	TimerGreen
}

/// <summary>
/// Item sprites of the in-game UI.
/// </summary>
public enum ItemUITypes
{
	LeftCircle,
	RightCircle,
	Oracle,
	Bomb,
	Coin,
	Pause
}

/// <summary>
/// Text meshes of the in-game UI.
/// </summary>
public enum UINotifierTypes
{
	Bomb,
	Oracle,
	Score
}

/// <summary>
/// Sprites of the in-game UI.
/// </summary>
public enum UISpriteTypes
{
	Oracle,
	Bomb,
	TimerRed,
	TimerYellow,
	TimerGreen,
	TimerBar,
	LeftCircle,
	RightCircle,
	Coin,
	Pause
}

/// <summary>
/// Level settings read from the theme XML.
/// </summary>
public enum SceneAttributes
{
	index,
	tiles,
	formation,
	potion,
	bombs,
	flipall,
	leveltime,
	timepercentagegreen,
	timepercentageyellow,
	coinsfortimepercentagegreen,
	coinsfortimepercentageyellow,
	consecutiveCoinCoeff
}

/// <summary>
/// Object groups of the world selection screen.
/// </summary>
public enum WorldElements
{
	Level,
	Image,
	Character,
	Tracker,
	Stars
}

/// <summary>
/// What the world selection screen is showing.
/// </summary>
public enum WorldDisplayMode
{
	World,
	BuyCoins,
	LevelStart,
	Locked,
	Opened,
	UnlockTheme,
	Unlocked
}

/// <summary>
/// Items of the main menu.
/// </summary>
public enum MenuElementTypes
{
	Dragon,
	Settings,
	Facebook,
	Adventure,
	FreeMode
}

/// <summary>
/// How a main menu item is built.
/// </summary>
public enum MenuElement
{
	Image,
	ButtonPrefab
}

/// <summary>
/// Screen aspect ratio that GameConfig detects.
/// </summary>
public enum AspectRatioMode
{
	AP_16_9,
	AP_15_9
}

/// <summary>
/// Phase of a press or touch.
/// </summary>
public enum InputState
{
	None,
	Begin,
	Drag,
	End
}

/// <summary>
/// What the store screen is showing.
/// </summary>
public enum StoreMode
{
	Store,
	StoreBuy,
	Custom
}

/// <summary>
/// Which music is playing.
/// </summary>
public enum MusicSession
{
	None,
	Menu,
	InGame
}

/// <summary>
/// Saved values; PlayerPrefOperations maps each to its PlayerPrefs key.
/// </summary>
public enum GamePreferences
{
	MaxOpenedTheme,
	MaxOpenedLevel,
	ThemeTotalScore,
	ThemeScores,
	ThemeFlipAll,
	ThemeBomb,
	PurchasedBomb,
	PurchasedFlipAll,
	ColorFlipAll,
	ColorBomb,
	Stars,
	Dones,
	FreeScores,
	MaxUnlockedTheme,
	CoinDoubler,
	BWFacebook,
	BWTwitter
}

/// <summary>
/// Player settings.
/// </summary>
public enum GameSettings
{
	Music
}

/// <summary>
/// Which request started a Facebook call.
/// </summary>
public enum FacebookSocialCaller
{
	Init,
	Login,
	Post,
	EndGame
}

/// <summary>
/// Which request started a Twitter call.
/// </summary>
public enum TwitterSocialCaller
{
	Login,
	Post
}

/*
 * Holds game-wide settings: scene build indices and names, animation and timing durations, scoring
 * values and item indices. It also holds an aspect mode and base screen size that the static
 * constructor works out once from the screen. GameSession loads scenes by these indices and scales
 * scores by baseScore, and Timer reads levelTime when a level's timer starts.
 */
using UnityEngine;
using Scripts.Snippets;

public static class GameConfig{
	
	/// <summary>
	/// Build indices passed to Application.LoadLevel; GameSession loads the game, success and world
	/// scenes by them between levels.
	/// </summary>
	public const int applicationLevelIndex = 0, splashLevelIndex = 1, menuLevelIndex = 2, worldLevelIndex = 3, freeLevelIndex = 4, gameLevelIndex = 5, successLevelIndex = 6, storeLevelIndex = 7;
	
	public const string menuLevelName = "MenuScene";
	
	public const string inGameLevelName = "MainScene";
	
	public const string worldLevelName = "WorldSelection";
	
	public const string freeLevelName = "FreeMode";
	
	public const float splashTime = 3.0f;
	
	public const float menuItemDelay = 0.5f;
	
	public const float menuItemAnimationTime = 0.5f;
	
	public const float cardAnimationTime = 0.3f;
	
	public const float popTime = 0.15f; 
	
	public const float flyAnimationTime = 0.3f;
	
	public const float cardOpenDuration = 0.6f;
	
	public const float popUpAnimationTime = 0.3f;
		
	public const float countingTime = 1.5f;
	
	public static Vector3 shakeAmount = new Vector3(20.0f,0.0f,20.0f);
	
	/// <summary>
	/// This is a static field rather than a const, so it can change at runtime. Timer copies it
	/// when its timer initializes, so a change only reaches timers started afterwards.
	/// </summary>
	public static float levelTime = 20.0f;
	
	public const int bombPower = 2;
	
	public const float nextLevelButtonDelay = 0.5f;
	
	public const float storyPageAnimTime = 1f;
	
	public const float storyPageShowTime = 3f;
	
	public const float characterBouncePeriod = 0.2f; 
	
	public const int lengthOfATheme = 1;

	public const int levelPerPage = 10;

	public const int CoinPack01Index = 1;
	public const int CoinPack02Index = 2;
	public const int CoinPack03Index = 3;
	public const int FacebookLikeIndex = 4;
	public const int BombPackIndex = 5;
	public const int FlipAllPackIndex = 6;
	
	/// <summary>
	/// GameSession.AddScore integer-divides card points by this when the coin doubler is off.
	/// AddEndGameScore multiplies time bonuses by it when the doubler is on.
	/// </summary>
	public const int baseScore = 2;
	
	private static AspectRatioMode _aspectRatio;
	public static AspectRatioMode aspectRatio
	{
		get{ return _aspectRatio; }
	}
	
	private static int _baseScrenWidth;
	public static int baseScrenWidth
	{
		get{ return _baseScrenWidth; }
	}
	
	private static int _baseScrenHeight;
	public static int baseScrenHeight
	{
		get{ return _baseScrenHeight; }
	}
	
	/// <summary>
	/// This runs before the first access to a static field or property here. Reading a const does
	/// not trigger it, so Screen is read at that first non-const access.
	/// </summary>
	static GameConfig()
	{
		// Divides the long side by the short side, so 1080x1920 and 1920x1080 both give about 1.78
		// whatever the orientation.
		var curAspect = (Screen.width > Screen.height) ? (float)(Screen.width) / (float)(Screen.height) : (float)(Screen.height) / (float)(Screen.width);
		
		if( curAspect.CompareFloat(1.77f, 0.01f) ){
			_aspectRatio = AspectRatioMode.AP_16_9;
			_baseScrenWidth = 768;
			_baseScrenHeight = 1024;
		}
		else if( curAspect.CompareFloat(1.66f, 0.01f) )
		{
			_aspectRatio = AspectRatioMode.AP_15_9;
			_baseScrenWidth = 768;
			_baseScrenHeight = 1024;
		}
		else{
			// A ratio that matches neither value falls back to the 16:9 mode and logs the
			// mismatch. Every branch sets the same 768 by 1024 base size; only the mode differs.
			_aspectRatio = AspectRatioMode.AP_16_9;
			_baseScrenWidth = 768;
			_baseScrenHeight = 1024;
			Debug.Log("Aspect Ratio Error!");
		}
	}
	
	
}

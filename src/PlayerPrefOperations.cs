/*
 * Stores game progress, power-up counts and settings in Unity PlayerPrefs under fixed string keys,
 * and rebuilds save structures from them. Every read goes through GetIntSafe or GetStringSafe, so
 * reading a missing key also writes its default back. Per-level stars, per-level theme scores,
 * per-theme free scores and per-theme completion flags are each packed into one string, either as
 * one digit per entry or as dot-separated numbers. The Get* parsers split those strings and the
 * Save* writers rebuild them. Bomb and flip-all counts are split between a theme-earned key and a
 * purchased key, and the writers take a loss from the theme-earned part first.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public static class PlayerPrefOperations
{

	/// <summary>
	/// Maps each preference to its PlayerPrefs key. The key strings identify the stored data, so
	/// changing one leaves values already saved under the old key unread.
	/// </summary>
	private static Dictionary<GamePreferences, string> gamePrefKeys = new Dictionary<GamePreferences, string>() {
									{GamePreferences.MaxOpenedTheme, "maxTheme"},
									{GamePreferences.MaxOpenedLevel, "maxLevel"},
									{GamePreferences.ThemeTotalScore, "ThemeTotalScore"},
									{GamePreferences.ThemeScores, "ThemeScores"},
									{GamePreferences.ThemeFlipAll, "ThemeFlipAll"},
									{GamePreferences.ThemeBomb, "ThemeBomb"},
									{GamePreferences.PurchasedBomb, "PurchasedBomb"},
									{GamePreferences.PurchasedFlipAll, "PurchasedFlipAll"},
									{GamePreferences.ColorFlipAll, "ColorFlipAll"},
									{GamePreferences.ColorBomb, "ColorBomb"},
									{GamePreferences.Stars, "Stars"},
									{GamePreferences.Dones, "Dones"},
									{GamePreferences.FreeScores, "FreeScores"},
									{GamePreferences.MaxUnlockedTheme, "MaxUnlockedTheme"},
									{GamePreferences.CoinDoubler, "CoinDoubler"},
									{GamePreferences.BWFacebook, "BWFacebook"},
									{GamePreferences.BWTwitter, "BWTwitter"}
	};

	/// <summary>
	/// Builds the theme-mode save state from stored keys. stars stays null when nothing has been
	/// stored for stars, while levelScores falls back to a one-element zero array.
	/// </summary>
	public static SaveGamePropertiesForTheme ReadPlayerPrefsForTheme ()
	{
		SaveGamePropertiesForTheme saveGamePropsforPuzzle = new SaveGamePropertiesForTheme ();

		saveGamePropsforPuzzle.maxOpenedLevel = GetIntSafe (gamePrefKeys [GamePreferences.MaxOpenedLevel]);
		saveGamePropsforPuzzle.totalScore = GetIntSafe (gamePrefKeys [GamePreferences.ThemeTotalScore]);
		saveGamePropsforPuzzle.stars = GetStars (GetStringSafe (gamePrefKeys [GamePreferences.Stars]));
		saveGamePropsforPuzzle.levelScores = GetThemeScores (GetStringSafe (gamePrefKeys [GamePreferences.ThemeScores]));
		// When MaxUnlockedTheme has never been written, it is seeded from MaxOpenedTheme and
		// stored, so later reads find the key and skip this branch.
		if (PlayerPrefs.HasKey (gamePrefKeys [GamePreferences.MaxUnlockedTheme])) {
			saveGamePropsforPuzzle.maxUnlockedTheme = GetIntSafe (gamePrefKeys [GamePreferences.MaxUnlockedTheme]);
		} else {
			int value = GetIntSafe (gamePrefKeys [GamePreferences.MaxOpenedTheme]);
			saveGamePropsforPuzzle.maxUnlockedTheme = value;
			PlayerPrefs.SetInt (gamePrefKeys [GamePreferences.MaxUnlockedTheme], value);
		}

		return saveGamePropsforPuzzle;
	}

	/// <summary>
	/// Thematic mode offers the sum of theme-earned and purchased counters, e.g. 2 theme bombs plus
	/// 3 purchased gives 5. Other modes use the Color counters only for theme 0 and give zero
	/// power-ups in any other theme.
	/// </summary>
	public static SaveGamePropertiesForInGame ReadPlayerPrefsForInGame (GameMode mode, int theme)
	{
		SaveGamePropertiesForInGame saveGamePropsInGame = new SaveGamePropertiesForInGame ();
		if (mode == GameMode.Thematic) {
			int themeBomb = GetIntSafe (gamePrefKeys [GamePreferences.ThemeBomb]);
			int themeFlipAll = GetIntSafe (gamePrefKeys [GamePreferences.ThemeFlipAll]);
			int bomb = GetIntSafe (gamePrefKeys [GamePreferences.PurchasedBomb]);
			int flipAll = GetIntSafe (gamePrefKeys [GamePreferences.PurchasedFlipAll]);
			saveGamePropsInGame.bomb = themeBomb + bomb;
			saveGamePropsInGame.flipAll = themeFlipAll + flipAll;
		} else {
			if (theme == 0) {
				saveGamePropsInGame.bomb = GetIntSafe (gamePrefKeys [GamePreferences.ColorBomb]);
				saveGamePropsInGame.flipAll = GetIntSafe (gamePrefKeys [GamePreferences.ColorFlipAll]);
			} else {
				saveGamePropsInGame.bomb = 0;
				saveGamePropsInGame.flipAll = 0;
			}
		}
		saveGamePropsInGame.coinDoubler = GetCoinDoubler ();
		return saveGamePropsInGame;
	}

	/// <summary>
	/// Only a stored 1 counts as true; a missing key is written as 0 and reads false.
	/// GetBuyWithTwitter below follows the same rule.
	/// </summary>
	public static bool GetBuyWithFacebook(){
		if (GetIntSafe (gamePrefKeys [GamePreferences.BWFacebook]) == 1)
			return true;
		else
			return false;
	}

	public static void SetBuyWithFacebook(bool isTrue){
		if (isTrue)
			PlayerPrefs.SetInt (gamePrefKeys [GamePreferences.BWFacebook], 1);
		else
			PlayerPrefs.SetInt (gamePrefKeys [GamePreferences.BWFacebook], 0);
	}

	public static bool GetBuyWithTwitter(){
		if (GetIntSafe (gamePrefKeys [GamePreferences.BWTwitter]) == 1)
			return true;
		else
			return false;
	}

	public static void SetBuyWithTwitter(bool isTrue){
		if (isTrue)
			PlayerPrefs.SetInt (gamePrefKeys [GamePreferences.BWTwitter], 1);
		else
			PlayerPrefs.SetInt (gamePrefKeys [GamePreferences.BWTwitter], 0);
	}

	/// <summary>
	/// Reads free-mode state: one opened-level count per key in currentLevelHashForFreeMode, plus
	/// the packed score and completion strings. GetDones also seeds the completion string with
	/// "000" when it is empty, which SaveDones later relies on.
	/// </summary>
	public static SaveGamePropertiesForFreeMode ReadPlayerPrefsForFreeMode ()
	{
		SaveGamePropertiesForFreeMode saveGamePropsForFree = new SaveGamePropertiesForFreeMode ();
		saveGamePropsForFree.maxOpenedLevel = new int[currentLevelHashForFreeMode.Length];
		saveGamePropsForFree.maxOpenedLevel = GetFreeModeMaxOpenedLevel ();
		string freeScore = GetStringSafe (gamePrefKeys [GamePreferences.FreeScores]);
		saveGamePropsForFree.themeScores = GetFreeScores (freeScore);
		string done = GetStringSafe (gamePrefKeys [GamePreferences.Dones]);
		saveGamePropsForFree.dones = GetDones (done);
		return saveGamePropsForFree;
	}

	/// <summary>
	/// Writes without calling PlayerPrefs.Save, so these values reach disk only at a later Save or
	/// when Unity saves on quit.
	/// </summary>
	public static void SaveWorldScreenUnlockTheme (int totalScore, int maxUnlockedTheme)
	{
		PlayerPrefs.SetInt (gamePrefKeys [GamePreferences.ThemeTotalScore], totalScore);
		PlayerPrefs.SetInt (gamePrefKeys [GamePreferences.MaxUnlockedTheme], maxUnlockedTheme);
	}

	/// <summary>
	/// Only theme 0 keeps carried-over Color power-up counts; for other themes the call stores
	/// nothing, which matches ReadPlayerPrefsForInGame giving them zero.
	/// </summary>
	public static void SaveFailedFreeGame (int flipAll, int bomb, int currentTheme)
	{
		if (currentTheme == 0) {
			PlayerPrefs.SetInt (gamePrefKeys [GamePreferences.ColorFlipAll], flipAll);
			PlayerPrefs.SetInt (gamePrefKeys [GamePreferences.ColorBomb], bomb);
		}

	}

	public static void SaveFailedThemeGame (int flipAll, int bomb)
	{
		SaveBomb (bomb);
		SaveFlipAll (flipAll);
	}

	/// <summary>
	/// Stores a new flip-all total by adjusting the two stored parts. A gain goes entirely to the
	/// theme-earned key, and a loss is taken from the theme-earned key first, then from purchased.
	/// SaveBomb uses the same arithmetic.
	/// </summary>
	public static void SaveFlipAll(int flipAll){
		int themeFlipAllCount = GetIntSafe (gamePrefKeys [GamePreferences.ThemeFlipAll]);
		int purchasedFlipAllCount = GetIntSafe (gamePrefKeys [GamePreferences.PurchasedFlipAll]);
		int totalFlipAll = themeFlipAllCount + purchasedFlipAllCount;
		if (flipAll > totalFlipAll){
			PlayerPrefs.SetInt (gamePrefKeys [GamePreferences.ThemeFlipAll], flipAll - purchasedFlipAllCount);
		}
		else{
			int diff = totalFlipAll - flipAll;
			if (diff < themeFlipAllCount)
				PlayerPrefs.SetInt(gamePrefKeys[GamePreferences.ThemeFlipAll], themeFlipAllCount - diff);
			else{
				PlayerPrefs.SetInt(gamePrefKeys[GamePreferences.ThemeFlipAll], 0);
				PlayerPrefs.SetInt(gamePrefKeys[GamePreferences.PurchasedFlipAll], purchasedFlipAllCount - (diff - themeFlipAllCount));
			}
		}
	}

	/// <summary>
	/// Worked example with theme 2 and purchased 3 (total 5): bomb 7 sets theme to 7-3=4. Bomb 4
	/// gives diff 1, below 2, so theme becomes 1. Bomb 1 gives diff 4, so theme becomes 0 and
	/// purchased becomes 3-(4-2)=1.
	/// </summary>
	public static void SaveBomb(int bomb){
		int themeBombCount = GetIntSafe (gamePrefKeys [GamePreferences.ThemeBomb]);
		int purchasedBombCount = GetIntSafe (gamePrefKeys [GamePreferences.PurchasedBomb]);
		int totalBomb = themeBombCount + purchasedBombCount;
		if (bomb > totalBomb){
			PlayerPrefs.SetInt (gamePrefKeys [GamePreferences.ThemeBomb], bomb - purchasedBombCount);
		}
		else{
			int diff = totalBomb - bomb;
			if (diff < themeBombCount)
				PlayerPrefs.SetInt(gamePrefKeys[GamePreferences.ThemeBomb], themeBombCount - diff);
			else{
				PlayerPrefs.SetInt(gamePrefKeys[GamePreferences.ThemeBomb], 0);
				PlayerPrefs.SetInt(gamePrefKeys[GamePreferences.PurchasedBomb], purchasedBombCount - (diff - themeBombCount));
			}
		}
	}

	/// <summary>
	/// Writes all end-of-level theme data. The explicit Save covers the integer keys and counters.
	/// SaveStar and SaveThemeScore each call Save again after updating their packed strings, and
	/// both use currentLevel as the index.
	/// </summary>
	public static void SaveToPlayerPrefsTheme (int maxOpenedLevel, int maxOpenedTheme, int score, int flipAll, int bomb, int starCount, int currentLevel, int totalScore, int maxUnlockedTheme)
	{
		PlayerPrefs.SetInt (gamePrefKeys [GamePreferences.MaxOpenedLevel], maxOpenedLevel);
		PlayerPrefs.SetInt (gamePrefKeys [GamePreferences.MaxOpenedTheme], maxOpenedTheme);
		PlayerPrefs.SetInt (gamePrefKeys [GamePreferences.ThemeTotalScore], totalScore);
		PlayerPrefs.SetInt (gamePrefKeys [GamePreferences.MaxUnlockedTheme], maxUnlockedTheme);
		SaveBomb (bomb);
		SaveFlipAll (flipAll);
		PlayerPrefs.Save ();
		SaveStar (currentLevel, starCount);
		SaveThemeScore (currentLevel, score);
	}

	/// <summary>
	/// currentTheme indexes currentLevelHashForFreeMode, so it must be 0, 1 or 2. Color power-up
	/// counts are kept only for theme 0, and the completion flag is set only on success.
	/// </summary>
	public static void SaveToPlayerPrefsFreeMode (int maxOpenedLevel, int currentTheme, int flipAll, int bomb, int totalScore, bool success)
	{
		if (currentTheme == 0) {
			PlayerPrefs.SetInt (gamePrefKeys [GamePreferences.ColorFlipAll], flipAll);
			PlayerPrefs.SetInt (gamePrefKeys [GamePreferences.ColorBomb], bomb);

		} 
		PlayerPrefs.SetInt (currentLevelHashForFreeMode [currentTheme], maxOpenedLevel);
		if (success) {
			SaveDones (currentTheme);
		}
		SaveFreeScore (currentTheme, totalScore);
		PlayerPrefs.Save ();
	}

	/// <summary>
	/// Wipes all PlayerPrefs, including the music setting and progress. The purchased counts are
	/// read first and written back, so bought bombs and flip-alls survive the reset.
	/// </summary>
	public static void ResetPlayerPrefs ()
	{
		Debug.Log ("Player Prefs has reset!");
		int bomb = GetIntSafe (gamePrefKeys [GamePreferences.PurchasedBomb]);
		int flipAll = GetIntSafe (gamePrefKeys [GamePreferences.PurchasedFlipAll]);
		PlayerPrefs.DeleteAll ();
		PlayerPrefs.SetInt (gamePrefKeys [GamePreferences.PurchasedBomb], bomb);
		PlayerPrefs.SetInt (gamePrefKeys [GamePreferences.PurchasedFlipAll], flipAll);
		PlayerPrefs.Save ();
	}

	/// <summary>
	/// Parses one digit per theme, e.g. "101" gives true, false, true. An empty string is replaced
	/// in storage by "000" and three false flags are returned.
	/// </summary>
	private static bool[] GetDones (string doneString)
	{
		if (!String.IsNullOrEmpty (doneString)) {
			char[] doneArray = doneString.ToCharArray ();
			bool[] finishedLevels = new bool[doneArray.Length];
			for (int i = 0; i < finishedLevels.Length; i++) {
				finishedLevels [i] = int.Parse (doneArray [i].ToString ()) == 1;
			}
			return finishedLevels;

		} else {
			PlayerPrefs.SetString (gamePrefKeys [GamePreferences.Dones], "000");
			return new bool[3];
		}
	}

	/// <summary>
	/// Splits dot-separated per-level scores, e.g. "120.45.0" gives 120, 45, 0. Empty storage
	/// yields a single zero entry.
	/// </summary>
	private static int[] GetThemeScores (string scoreString)
	{
		if (!String.IsNullOrEmpty (scoreString)) {
			string[] scoreStringArray = scoreString.Split ('.');
			int[] score = new int[scoreStringArray.Length];

			for (int i = 0; i < score.Length; i++) {
				score [i] = int.Parse (scoreStringArray [i]);
			}
			return score;
		} else {
			return new int[1];
		}
	}

	/// <summary>
	/// Same format as GetThemeScores but indexed by theme. It returns three zero entries when
	/// nothing is stored, matching the default in SaveFreeScore.
	/// </summary>
	private static int[] GetFreeScores (string scoreString)
	{
		if (!String.IsNullOrEmpty (scoreString)) {
			string[] scoreStringArray = scoreString.Split ('.');
			int[] score = new int[scoreStringArray.Length];

			for (int i = 0; i < score.Length; i++) {
				score [i] = int.Parse (scoreStringArray [i]);
			}
			return score;
		} else {
			return new int[3];
		}
	}

	/// <summary>
	/// Each character is one level's star count, e.g. "312" gives 3, 1, 2, so a level holds a
	/// single digit. Returns null when nothing is stored.
	/// </summary>
	private static int[] GetStars (string starString)
	{
		if (!String.IsNullOrEmpty (starString)) {
			int[] stars = new int[starString.Length];
			char[] starCharArray = starString.ToCharArray ();
			for (int i = 0; i < starString.Length; i++) {
				stars [i] = int.Parse (starCharArray [i].ToString ());
			}
			return stars;
		} else {
			return null;
		}
	}

	/// <summary>
	/// Replaces the digit at index level, or appends at the end when level is at or past the
	/// string's length. For "312", level 1 with 2 stars gives "322", and level 5 with 2 gives
	/// "3122". In the replace case only the first character of newStar is kept.
	/// </summary>
	private static void SaveStar (int level, int newStar)
	{
		string value = GetStringSafe (gamePrefKeys [GamePreferences.Stars]);
		if (!String.IsNullOrEmpty (value)) {
			if (level < value.Length) {
				char[] star = value.ToCharArray ();
				char newStarChar = newStar.ToString ().ToCharArray () [0];
				star.SetValue (newStarChar, level);
				value = new string (star);

			} else {
				value = value + newStar;
			}

		} else {
			value = newStar.ToString ();
		}
		PlayerPrefs.SetString (gamePrefKeys [GamePreferences.Stars], value);
		PlayerPrefs.Save ();
	}

	/// <summary>
	/// Rewrites the dot-separated list. "10.20" with level 1 and score 25 gives "10.25"; level 2
	/// and score 30 gives "10.20.30" via Insert, which accepts a position equal to the current
	/// count.
	/// </summary>
	public static void SaveThemeScore (int level, int newScore)
	{
		string value = GetStringSafe (gamePrefKeys [GamePreferences.ThemeScores]);
		if (!String.IsNullOrEmpty (value)) {
			List<string> scoreList = new List<string> (value.Split ('.'));
			if (level < scoreList.Count) {
				scoreList [level] = newScore.ToString ();
			} else {
				scoreList.Insert (level, newScore.ToString ());
			}
			
			value = string.Empty;
			// Joins the entries with "." between them and no trailing dot after the last.
			for (int i = 0; i < scoreList.Count - 1; i++) {
				value = value + scoreList [i] + ".";
			}
			value = value + scoreList [scoreList.Count - 1];
		} else {
			value = newScore.ToString ();
		}
		PlayerPrefs.SetString (gamePrefKeys [GamePreferences.ThemeScores], value);
		PlayerPrefs.Save ();
	}

	/// <summary>
	/// Missing storage starts from three zero entries, so theme 1 with score 40 stores "0.40.0".
	/// theme must be an index within the split array.
	/// </summary>
	public static void SaveFreeScore (int theme, int newScore)
	{
		string value = GetStringSafe (gamePrefKeys [GamePreferences.FreeScores]);
		string[] scores;
		if (!String.IsNullOrEmpty (value)) {
			scores = value.Split ('.');
		} else {
			scores = new string[3] { "0", "0", "0" };
		}
		scores [theme] = newScore.ToString ();
		value = string.Empty;
		for (int i = 0; i < scores.Length - 1; i++) {
			value = value + scores [i] + ".";
		}
		value = value + scores [scores.Length - 1];

		PlayerPrefs.SetString (gamePrefKeys [GamePreferences.FreeScores], value);
		PlayerPrefs.Save ();
	}

	/// <summary>
	/// Sets the character at index theme to '1', e.g. "000" with theme 2 becomes "001". The stored
	/// string must already have a character at that index, as GetDones seeds it with "000".
	/// </summary>
	public static void SaveDones (int theme)
	{
		string value = GetStringSafe (gamePrefKeys [GamePreferences.Dones]);
		char[] done = value.ToCharArray ();
		done.SetValue ('1', theme);
		value = new string (done);
		PlayerPrefs.SetString (gamePrefKeys [GamePreferences.Dones], value);
		PlayerPrefs.Save ();
	}

	/// <summary>
	/// One entry per key in currentLevelHashForFreeMode, in the same order, so the index equals the
	/// free-mode theme number.
	/// </summary>
	public static int[] GetFreeModeMaxOpenedLevel ()
	{
		int[] maxOpenedLevel = new int[currentLevelHashForFreeMode.Length];
		for (int i = 0; i < maxOpenedLevel.Length; i++) {
			maxOpenedLevel [i] = GetIntSafe (currentLevelHashForFreeMode [i]);
		}
		return maxOpenedLevel;
	}

	public static void SetMusic (bool isActive)
	{
		if (isActive) {
			PlayerPrefs.SetInt (gameSettingsKeys [GameSettings.Music], 1);
		} else {
			PlayerPrefs.SetInt (gameSettingsKeys [GameSettings.Music], 0);
		}
	}

	/// <summary>
	/// Music defaults to on: a missing key is stored as 1 and true is returned, whereas GetIntSafe
	/// would default to 0.
	/// </summary>
	public static bool GetMusic ()
	{
		var key = gameSettingsKeys [GameSettings.Music];
		if (PlayerPrefs.HasKey (key)) {
			return PlayerPrefs.GetInt (key) == 1;
		}
		PlayerPrefs.SetInt (key, 1);
		return true;
	}

	private static bool GetCoinDoubler(){
		int coinDoubler = GetIntSafe (gamePrefKeys [GamePreferences.CoinDoubler]);
		if (coinDoubler == 1)
			return true;
		else
			return false;
	}

	public static void SetCoinDoubler(bool isTrue){
		if (isTrue)
			PlayerPrefs.SetInt (gamePrefKeys[GamePreferences.CoinDoubler], 1);
		else
			PlayerPrefs.SetInt (gamePrefKeys[GamePreferences.CoinDoubler], 0);
	}

	/// <summary>
	/// Overwrites the purchased count directly. SaveBomb also lowers this key when a loss exceeds
	/// the theme-earned bombs.
	/// </summary>
	public static void SavePurchasedBombCount(int bombCount){
		PlayerPrefs.SetInt (gamePrefKeys [GamePreferences.PurchasedBomb], bombCount);
	}

	public static int GetPurchasedBombCount(){
		return GetIntSafe (gamePrefKeys [GamePreferences.PurchasedBomb]);	
	}

	public static void SavePurchasedFlipAllCount(int flipAllCount){
		PlayerPrefs.SetInt (gamePrefKeys [GamePreferences.PurchasedFlipAll], flipAllCount);
	}

	public static int GetPurchasedFlipAllCount(){
		return GetIntSafe (gamePrefKeys [GamePreferences.PurchasedFlipAll]);	
	}

	public static int GetScore(){
		return GetIntSafe (gamePrefKeys [GamePreferences.ThemeTotalScore]);
	}

	public static void SetTotalScore(int score){
		PlayerPrefs.SetInt (gamePrefKeys [GamePreferences.ThemeTotalScore], score);
	}

	private static Dictionary<GameSettings, string> gameSettingsKeys = new Dictionary<GameSettings, string>() {
		{GameSettings.Music, "music"},
	};

	private static Dictionary<GamePreferences, int> themeGameProperties = new Dictionary<GamePreferences,int>() {
		{ GamePreferences.MaxOpenedTheme, 0},
		{ GamePreferences.MaxOpenedLevel ,0},
		{ GamePreferences.ThemeFlipAll, 0},
		{ GamePreferences.ThemeBomb ,0},
		{ GamePreferences.ThemeTotalScore , 0}
	};

	private static Dictionary<GamePreferences, int> freeGameProperties = new Dictionary<GamePreferences,int>() {
		{ GamePreferences.MaxOpenedTheme, 0},
		{ GamePreferences.MaxOpenedLevel ,0},
		{ GamePreferences.ColorFlipAll, 0},
		{ GamePreferences.ColorBomb ,0}
	};

	/// <summary>
	/// Free-mode opened-level keys, indexed by theme number 0 to 2. The array length sets how many
	/// themes free mode reads.
	/// </summary>
	private static string[] currentLevelHashForFreeMode = { "savedColours", "savedFlags", "savedAbstract" };

	/// <summary>
	/// Returns the stored int; on a missing key it writes 0 and returns 0, so every read leaves the
	/// key present.
	/// </summary>
	private static  int GetIntSafe (string key)
	{
		if (PlayerPrefs.HasKey (key)) {
			return PlayerPrefs.GetInt (key);
		}
		PlayerPrefs.SetInt (key, 0);
		return 0;
	}

	/// <summary>
	/// Works like GetIntSafe but defaults to an empty string, which the callers treat as nothing
	/// saved yet.
	/// </summary>
	private static string GetStringSafe (string key)
	{
		if (PlayerPrefs.HasKey (key)) {
			return PlayerPrefs.GetString (key);
		}
		PlayerPrefs.SetString (key, string.Empty);
		return string.Empty;
	}
}

/*
 * Keeps static state that lives across scenes: world progress, free-mode progress, the current
 * level's in-game properties and which session is active. On entering a mode, the Create methods
 * load these from player prefs. The free-mode level setup writes into properties that
 * CreateFreeModeGameSettings fills, so that method must run first. During a level, other code
 * checks the state predicates, switches state through ChangeGameState and adds score.
 * StartNextLevel or RestartLevel then saves progress and loads the next scene by GameConfig build
 * index.
 */
using UnityEngine;
using System.Collections.Generic;

public static class GameSession{
	
	private static List<SessionState> popUpList;
	
	public static WorldProperties worldProperties;
	
	public static FreeModeProperties freeModeProperties;
	
	public static InGameProperties inGameProperties;
	
	public static Sessions currentSession;
	
	static GameSession()
	{
		// IsPopUpActive only checks membership in this list, so a new dialog state counts as a
		// pop-up only once it is added here. Start and Failed are included.
		List<SessionState> popUps = new List<SessionState>();
		popUps.Add(SessionState.bombPopUp);
		popUps.Add(SessionState.flipAllPopUp);
		popUps.Add(SessionState.potionPopUp);
		popUps.Add(SessionState.kingPopUp);
		popUps.Add(SessionState.EndLevelDialog);
		popUps.Add(SessionState.OnPause);
		popUps.Add(SessionState.Start);
		popUps.Add(SessionState.Failed);
		
		GameSession.popUpList = popUps;
	}

	public static void CreateInGameGameSettingsForTheme (int selectedLevel)
	{		
		// GetCurrentTheme runs before currentSession becomes InGame, so the theme is resolved
		// through whichever session is current at call time.
		SaveGamePropertiesForInGame savedGameProps = PlayerPrefOperations.ReadPlayerPrefsForInGame(GameMode.Thematic, GetCurrentTheme());
				
		inGameProperties = new InGameProperties ();
		
		inGameProperties.gameMode = GameMode.Thematic;
		inGameProperties.bombCount = savedGameProps.bomb;
		inGameProperties.flipAllCount = savedGameProps.flipAll;
		inGameProperties.currentScore = 0;
		inGameProperties.numberOfOpenedCards = 0;
		
		inGameProperties.isCoinDoublerActive = savedGameProps.coinDoubler;
					
		inGameProperties.currentState = SessionState.InGame;
		currentSession = Sessions.InGame;
	}
	
	public static void CreateInGameGameSettingsForFreeMode(int selectedTheme)
	{
		SaveGamePropertiesForInGame savedGameProps = PlayerPrefOperations.ReadPlayerPrefsForInGame(GameMode.FreeMode, selectedTheme);

		inGameProperties = new InGameProperties ();

		inGameProperties.gameMode = GameMode.FreeMode;
		inGameProperties.bombCount = savedGameProps.bomb;
		inGameProperties.flipAllCount = savedGameProps.flipAll;
		inGameProperties.currentScore = 0;
		inGameProperties.numberOfOpenedCards = 0;
		
		inGameProperties.currentState = SessionState.InGame;
		currentSession = Sessions.InGame;
		
		// Writes into the existing freeModeProperties, so CreateFreeModeGameSettings has to run
		// first for the other free-mode fields to be loaded.
		freeModeProperties.selectedTheme = selectedTheme;
	}
	
	public static void CreateFreeModeGameSettings()
	{
		SaveGamePropertiesForFreeMode savedGameProps = PlayerPrefOperations.ReadPlayerPrefsForFreeMode();
		
		freeModeProperties = new FreeModeProperties();
		
		freeModeProperties.maxOpenedLevel = savedGameProps.maxOpenedLevel;
		freeModeProperties.numberOfThemes = 3;
		freeModeProperties.numberOfLevelsInThemes = XMLReader.GetFreeModeNumberOfLevelsInThemes();		
		freeModeProperties.dones = savedGameProps.dones;
		freeModeProperties.themeScores = savedGameProps.themeScores;
		
		currentSession = Sessions.FreeMode;
		    
		SpritePool.ResetSprites();
		
		ResetConsecutiveness();
		
	}

	public static void CreateWorldGameSettings (int numOfThemes, int[] numOflevelsInThemes)
	{
		SaveGamePropertiesForTheme savedGameProps = PlayerPrefOperations.ReadPlayerPrefsForTheme();
		
		worldProperties = new WorldProperties();

		worldProperties.numberOfThemes = numOfThemes;
		worldProperties.numberOfLevelsInThemes = numOflevelsInThemes;
		worldProperties.maxOpenedLevel = savedGameProps.maxOpenedLevel;
		worldProperties.totalScore = savedGameProps.totalScore;
		worldProperties.maxUnlockedTheme = savedGameProps.maxUnlockedTheme;
		// Saved stars may be null, and then the list starts empty. Both lists are copied, so later
		// edits here leave the saved-props lists unchanged.
		if (savedGameProps.stars != null) 
		{
		worldProperties.stars = new List<int>(savedGameProps.stars);
		} 
		else 
		{
			worldProperties.stars = new List<int>();
		}
		worldProperties.levelScores = new List<int>(savedGameProps.levelScores);

		currentSession = Sessions.World;
		
		SpritePool.ResetSprites();
		ResetConsecutiveness();
	}

	/// <summary>
	/// Inside a level, the game mode decides: thematic play takes the theme from the world's
	/// selected level, and free mode uses its stored theme. Outside a level, the free-mode session
	/// uses its stored theme and any other session uses the world selection.
	/// </summary>
	public static int GetCurrentTheme ()
	{
		if(currentSession == Sessions.InGame)
		{
			if(inGameProperties.gameMode == GameMode.Thematic)
			{
				return worldProperties.GetSelectedTheme();
			}
			else
			{
				return freeModeProperties.selectedTheme;
			}
		}
		else if(currentSession == Sessions.FreeMode)
		{
			Debug.Log("No need to call this!");
			return freeModeProperties.selectedTheme;
		}
		else
		{
			return worldProperties.GetSelectedTheme();
		}
	}
	
	public static void SetScene(SceneData newScene)
	{
		inGameProperties.currentScene = newScene;
	}
		
	public static bool IsPopUpActive ()
	{
		return popUpList.Contains(inGameProperties.currentState);
	}

	/// <summary>
	/// Card taps are allowed while idle, while flipping and while a pair is showing, but not during
	/// FlippingAll, Bombing or any pop-up state.
	/// </summary>
	public static bool CanCardsFlippable () {
		return inGameProperties.currentState == SessionState.InGame || inGameProperties.currentState == SessionState.DifferentCardShowing || inGameProperties.currentState == SessionState.SameCardShowing || inGameProperties.currentState == SessionState.Flipping;
	}

	public static FreeModeTypes GetFreeMode ()
	{
		int theme = GetCurrentTheme();
		
		if(theme == 0)
		{
			return FreeModeTypes.ColoursForKids;
		}
		else if(theme == 1)
		{
			return FreeModeTypes.Flags;			
		}
		else
		{
			return FreeModeTypes.Abstract;			  
		}
		
	}
	
	public static int GetComboIndex()
	{
		return inGameProperties.consecutiveness;
	}

	public static bool isFreeMode ()
	{
		return inGameProperties.gameMode == GameMode.FreeMode;
	}

	public static bool IsInFlippingState ()
	{
		return inGameProperties.currentState == SessionState.Flipping;
	}

	public static bool IsInFlippingAll ()
	{
		return inGameProperties.currentState == SessionState.FlippingAll;
	}

	public static bool canCardsShowable () 
	{
		return inGameProperties.currentState == SessionState.InGame || inGameProperties.currentState == SessionState.Flipping;
	}
	
	public static bool isInDifferentCardShowingState()
	{
		return inGameProperties.currentState == SessionState.DifferentCardShowing;
	}

	public static bool isInSameCardShowingState ()
	{
		return inGameProperties.currentState == SessionState.SameCardShowing;
	}
	
	public static bool IsInCardShowingState ()
	{
		return inGameProperties.currentState == SessionState.DifferentCardShowing || inGameProperties.currentState == SessionState.SameCardShowing;
	}

	public static bool IsInKingPopUp()
	{
		return inGameProperties.currentState == SessionState.kingPopUp;
	}

	/// <summary>
	/// Timer.Update advances the clock only when this is true. So the countdown runs through play
	/// and card animations but stops in every state of the pop-up list.
	/// </summary>
	public static bool IsTimeActive ()
	{
		return inGameProperties.currentState == SessionState.InGame ||
				inGameProperties.currentState == SessionState.DifferentCardShowing ||
				inGameProperties.currentState == SessionState.SameCardShowing ||
				inGameProperties.currentState == SessionState.Flipping ||
				inGameProperties.currentState == SessionState.FlippingAll ||
				inGameProperties.currentState == SessionState.Bombing;
	}

	/// <summary>
	/// Saves progress after a won thematic level. selectedLevel still points at the finished level,
	/// so the next level is selectedLevel + 1.
	/// </summary>
	public static void SaveGameForTheme(int starCount)
	{		
		int calculatedLevel = worldProperties.selectedLevel + 1;
		
		int theme = worldProperties.GetThemeOfALevel(calculatedLevel);                
		int maxTheme;
		int maxLevel;

		// With counts {10, 10}, finishing level 9 with maxOpenedLevel 9 gives next level 10 in
		// theme 1, above opened theme 0, so 10 is saved. Replaying level 3 gives 4 and saves
		// max(4, 9) = 9. Past the final level, GetThemeOfALevel logs an error and yields theme 0.
		if (theme > worldProperties.GetMaxOpenedTheme()) 
		{
			maxTheme = theme;
			maxLevel = calculatedLevel;
		}
		else
		{
			maxTheme = theme;
			maxLevel = Mathf.Max(calculatedLevel, worldProperties.maxOpenedLevel);
		}
		PlayerPrefOperations.SaveToPlayerPrefsTheme(maxLevel, maxTheme, inGameProperties.currentScore, inGameProperties.flipAllCount, inGameProperties.bombCount, starCount,
                                              worldProperties.selectedLevel, worldProperties.totalScore, worldProperties.maxUnlockedTheme);
	}
	
	public static void SaveGameForFreeMode()
	{
		// If the theme has levels left beyond the one just opened, the next index is saved with
		// the current item counts, the theme score and false. Otherwise index 0, zero counts and
		// true are saved. With 5 levels, maxOpenedLevel 3 saves 4, and 4 takes the second branch.
		if (freeModeProperties.maxOpenedLevel[GetCurrentTheme()] < (freeModeProperties.numberOfLevelsInThemes[GetCurrentTheme()] - 1)) 
		{
			PlayerPrefOperations.SaveToPlayerPrefsFreeMode(freeModeProperties.maxOpenedLevel[GetCurrentTheme()] + 1, GetCurrentTheme(), inGameProperties.flipAllCount, inGameProperties.bombCount, freeModeProperties.themeScores[GetCurrentTheme()], false);
		}
		else 
		{
			PlayerPrefOperations.SaveToPlayerPrefsFreeMode(0, GetCurrentTheme(), 0, 0, 0, true);
		}
	}

	/// <summary>
	/// Saves the current item counts through the mode's failed-game save, resets score, cards,
	/// state, combo and tile index, then reloads the game scene.
	/// </summary>
	public static void RestartLevel ()
	{
		if (isFreeMode ())
						PlayerPrefOperations.SaveFailedFreeGame (inGameProperties.flipAllCount, inGameProperties.bombCount, GetCurrentTheme ());
				else
						PlayerPrefOperations.SaveFailedThemeGame (inGameProperties.flipAllCount, inGameProperties.bombCount);
		
		inGameProperties.currentScore = 0;
		inGameProperties.numberOfOpenedCards = 0;
        inGameProperties.currentState = SessionState.InGame;

		ResetConsecutiveness();
		SpritePool.ResetTileIndex();
		
		Application.LoadLevel(GameConfig.gameLevelIndex);
	}
	
	/// <summary>
	/// Expects selectedLevel to be already incremented. An in-theme index of 0 means a theme was
	/// just completed, so the success scene loads; a level past the end also yields 0.
	/// maxOpenedLevel is the in-memory value, which SaveGameForTheme leaves unchanged. With counts
	/// {10, 10} and maxOpenedLevel 9, finishing level 3 returns to world selection, and finishing
	/// level 9 goes to success.
	/// </summary>
	public static void StartNextThemeLevel ()
	{		
		ResetConsecutiveness();
		
		SpritePool.ResetTileIndex();
		
		if(worldProperties.GetSelectedLevelInTheme() == 0)
		{
			Application.LoadLevel(GameConfig.successLevelIndex);
		}
		else if (worldProperties.selectedLevel < worldProperties.maxOpenedLevel) {
			Application.LoadLevel(GameConfig.worldLevelIndex);
		}
		else {
			Application.LoadLevel(GameConfig.gameLevelIndex);
		}
		
			
	}
	
    /// <summary>
    /// Expects the theme's maxOpenedLevel to be already incremented. While it stays below the
    /// theme's level count, the game scene loads; otherwise the success scene loads. With 5 levels,
    /// finishing level 4 raises it to 5 and loads success.
    /// </summary>
    public static void StartNextFreeLevel ()
    {
        ResetConsecutiveness();
        
        SpritePool.ResetTileIndex();
        
        if (freeModeProperties.maxOpenedLevel[GetCurrentTheme()] < freeModeProperties.numberOfLevelsInThemes [GetCurrentTheme ()]) {
            Application.LoadLevel (GameConfig.gameLevelIndex);
        } else {
            Application.LoadLevel (GameConfig.successLevelIndex);
        }
    }

    /// <summary>
    /// Saving comes before the increments because both save paths add one to the pre-increment
    /// level themselves. Reversing the order would skip a level.
    /// </summary>
    public static void StartNextLevel(int starNumber)
	{						
		if(inGameProperties.gameMode == GameMode.FreeMode)
		{
			SaveGameForFreeMode();
		}
		else
		{
			SaveGameForTheme(starNumber);
		}

		inGameProperties.currentScore = 0;
		inGameProperties.numberOfOpenedCards = 0;
		inGameProperties.currentState = SessionState.InGame;
		if(inGameProperties.gameMode == GameMode.FreeMode)
		{
			freeModeProperties.maxOpenedLevel[GetCurrentTheme()]++;
		}
		else
		{
			worldProperties.selectedLevel++;
		}

		if(inGameProperties.gameMode == GameMode.FreeMode)
		{
			StartNextFreeLevel();
		}
		else
		{
        	StartNextThemeLevel();
		}
	}
	
	public static void ChangeGameState(SessionState newState)
	{
		inGameProperties.currentState = newState;
	}
	
	public static void AddBomb()
	{
		inGameProperties.bombCount += 1;
	}
	
	public static void DropBomb()
	{
		inGameProperties.bombCount -= 1;
	}
	
	public static void AddFlipAll()
	{
		inGameProperties.flipAllCount += 1;
	}
	
	public static void DropFlipAll()
	{
		inGameProperties.flipAllCount -= 1;
	}
	
	/// <summary>
	/// Returns the scaled amount. Points are halved by integer division unless the doubler is on,
	/// then multiplied by the scene's combo coefficient at the current consecutiveness. The result
	/// is added to the level score and the mode total. With coefficients {1, 2, 3} and no doubler,
	/// 4 points give 2, 4, 6, then 6 again, because the index stays clamped at the last entry.
	/// </summary>
	public static int AddScore(int addingScore)
	{
		if(!inGameProperties.isCoinDoublerActive)
		{
			addingScore = addingScore / GameConfig.baseScore;
		}
		
		addingScore = inGameProperties.currentScene.sceneProperties[SceneAttributes.consecutiveCoinCoeff][inGameProperties.consecutiveness] * addingScore; 
		inGameProperties.currentScore += addingScore;
		
		if (isFreeMode()) 
		{
			freeModeProperties.themeScores[GetCurrentTheme()] += addingScore;
		} 
		else 
		{
			worldProperties.totalScore += addingScore;
		}
		
		inGameProperties.consecutiveness = Mathf.Clamp(inGameProperties.consecutiveness+1, 0, inGameProperties.currentScene.sceneProperties[SceneAttributes.consecutiveCoinCoeff].Length - 1);
		
		return addingScore;
	}

	/// <summary>
	/// Adds the time bonus for the stage the level ended in; green and yellow read the scene's
	/// value, and any other stage adds 0. Unlike AddScore, the doubler here multiplies by
	/// baseScore, and the combo neither scales the bonus nor advances.
	/// </summary>
	public static void AddEndGameScore(TimerStage stage)
	{

		int addingScore = 0;

		if(stage == TimerStage.GREEN)
		{
			addingScore = inGameProperties.currentScene.sceneProperties[SceneAttributes.coinsfortimepercentagegreen][0];
		}
		else if(stage == TimerStage.YELLOW)
		{
			addingScore = inGameProperties.currentScene.sceneProperties[SceneAttributes.coinsfortimepercentageyellow][0];
		}
		
		if(inGameProperties.isCoinDoublerActive)
		{
			addingScore = addingScore * GameConfig.baseScore;
		}
		
		inGameProperties.currentScore += addingScore;
		
		if (isFreeMode()) 
		{
			freeModeProperties.themeScores[GetCurrentTheme()] += addingScore;
		} 
		else 
		{
			worldProperties.totalScore += addingScore;
		}
	}
	
	public static void ResetConsecutiveness()
	{
		inGameProperties.consecutiveness = 0;
	}
	
	public static void AddOpenedCards(int addingCards)
	{
		inGameProperties.numberOfOpenedCards += addingCards;
	}
	
	public static int GetThemeScore(int level)
	{		
		return worldProperties.levelScores[level];
	}
	
	public static int GetFreeScore(int theme)
	{		
		return freeModeProperties.themeScores[theme];
	}
	
	/// <summary>
	/// Subtracts the level's score from the total before zeroing it, so a second call subtracts
	/// nothing.
	/// </summary>
	public static void DeleteScore(int level)
	{
		worldProperties.totalScore -= worldProperties.levelScores[level];
		worldProperties.levelScores[level] = 0;
	}
	
	
}

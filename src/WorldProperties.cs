/*
 * Holds world-mode progress, with levels numbered globally across themes and
 * numberOfLevelsInThemes giving each theme's count. Each lookup subtracts theme counts in order
 * until the remainder fits. It returns either the theme index or the index within that theme; a
 * level beyond the total logs an error and returns 0.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// As a struct it is copied on assignment, so changes must go through GameSession.worldProperties
/// itself. The array and lists inside are still shared references.
/// </summary>
public struct WorldProperties
{
	public int maxOpenedLevel;

	public int selectedLevel;

	public int numberOfThemes;

	public int[] numberOfLevelsInThemes;

	public List<int> stars;

	public List<int> levelScores;

	public int totalScore;

	public int maxUnlockedTheme;

	/// <summary>
	/// With counts {10, 10}, level 13 passes theme 0 with 3 left, so this returns theme 1.
	/// GetSelectedLevelInTheme would return 3 for the same number.
	/// </summary>
	public int GetThemeOfALevel (int level)
	{
		int calculatedLevel = level;
		for (int i = 0; i < numberOfLevelsInThemes.Length; i++) {
			if(calculatedLevel >= numberOfLevelsInThemes[i])
			{
				calculatedLevel -= numberOfLevelsInThemes[i];
			}
			else
			{
				return i;
			}
		}
		
		Debug.Log("Theme CalculationError");
		return 0;
	}

	public int GetSelectedTheme ()
	{
		int calculatedLevel = selectedLevel;
		for (int i = 0; i < numberOfLevelsInThemes.Length; i++) {
			if(calculatedLevel >= numberOfLevelsInThemes[i])
			{
				calculatedLevel -= numberOfLevelsInThemes[i];
			}
			else
			{
				return i;
			}
		}
		
		Debug.Log("Theme CalculationError");
		return 0;
	}
	
	public int GetMaxOpenedTheme ()
	{
		int calculatedLevel = maxOpenedLevel;
		for (int i = 0; i < numberOfLevelsInThemes.Length; i++) {
			if(calculatedLevel >= numberOfLevelsInThemes[i])
			{
				calculatedLevel -= numberOfLevelsInThemes[i];
			}
			else
			{
				return i;
			}
		}
		
		Debug.Log("Theme CalculationError");
		return 0;
	}
	
	public int GetSelectedLevelInTheme ()
	{
		int calculatedLevel = selectedLevel;
		for (int i = 0; i < numberOfLevelsInThemes.Length; i++) {
			if(calculatedLevel >= numberOfLevelsInThemes[i])
			{
				calculatedLevel -= numberOfLevelsInThemes[i];
			}
			else
			{
				return calculatedLevel;
			}
		}
		
		Debug.Log("Level CalculationError");
		return 0;
	}

	public int GetMaxOpenedLevelInTheme ()
	{
		int calculatedLevel = maxOpenedLevel;
		for (int i = 0; i < numberOfLevelsInThemes.Length; i++) {
			if(calculatedLevel >= numberOfLevelsInThemes[i])
			{
				calculatedLevel -= numberOfLevelsInThemes[i];
			}
			else
			{
				return calculatedLevel;
			}
		}
		
		Debug.Log("Level CalculationError");
		return 0;
	}
}

/// <summary>
/// Theme-mode progress as read from PlayerPrefs.
/// </summary>
public struct SaveGamePropertiesForTheme
{
	public int maxOpenedLevel;

	public int totalScore;

	public int[] stars;

	public int[] levelScores;

	public int maxUnlockedTheme;
}

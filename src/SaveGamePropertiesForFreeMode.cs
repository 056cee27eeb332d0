/// <summary>
/// Free-mode progress as read from PlayerPrefs.
/// </summary>
public struct SaveGamePropertiesForFreeMode
{
	public int[] maxOpenedLevel;

	public int[] themeScores;

	public bool[] dones;
}

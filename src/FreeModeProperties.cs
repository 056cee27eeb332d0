/// <summary>
/// Free-mode progress; the arrays have one entry per free-mode theme.
/// </summary>
public struct FreeModeProperties
{
	public int[] maxOpenedLevel;

	public int numberOfThemes;

	public int[] numberOfLevelsInThemes;

	public bool[] dones;

	public int[] themeScores;

	public int selectedTheme;
}

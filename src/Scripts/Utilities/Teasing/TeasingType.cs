namespace Scripts.Utilities.Teasing
{
	/// <summary>
	/// Groups of teasing lines in Strings/<language>/Teasing.xml.
	/// </summary>
	public enum TeasingType
	{
		Bomb,
		FlipAll,
		EndLevel,
		Pause,
		Potion,
		TimeOver
	}
}

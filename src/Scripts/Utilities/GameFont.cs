namespace Scripts.Utilities
{
	/// <summary>
	/// Text mesh fonts.
	/// </summary>
	public enum GameFont
	{
		Standard,
		Yellow,
		DialogTitle
	}
}

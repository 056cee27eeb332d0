namespace Scripts.Menu
{
	/// <summary>
	/// What the main menu is showing.
	/// </summary>
	public enum MenuDisplayMode
	{
		Menu,
		Story,
		Settings,
		Custom,
		Reset,
		Credits
	}
}

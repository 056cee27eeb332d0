/// <summary>
/// Power-ups and coin doubler as read from PlayerPrefs for a level.
/// </summary>
public struct SaveGamePropertiesForInGame
{
	public int bomb;

	public int flipAll;

	public bool coinDoubler;
}

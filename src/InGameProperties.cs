/// <summary>
/// State of the level being played.
/// </summary>
public struct InGameProperties
{
	public GameMode gameMode;

	public int bombCount;

	public int flipAllCount;

	public int currentScore;

	public int numberOfOpenedCards;

	public bool isCoinDoublerActive;

	public SessionState currentState;

	public SceneData currentScene;

	public int consecutiveness;

	public int currentGoal;
}

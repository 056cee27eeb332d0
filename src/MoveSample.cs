/// <summary>
/// Moves its object two units along x and back, looping through iTween.
/// </summary>
public class MoveSample : UnityEngine.MonoBehaviour
{
	private void Start ()
	{
		iTween.MoveBy (gameObject, iTween.Hash ("x", 2, "easeType", "easeInOutExpo",
		                                      "loopType", "pingPong", "delay", .1));
	}
}

/// <summary>
/// Rocks its object a quarter turn about x and back, looping, using iTween.
/// </summary>
public class RotateSample : UnityEngine.MonoBehaviour
{
	private void Start ()
	{
		iTween.RotateBy (gameObject, iTween.Hash ("x", .25, "easeType", "easeInOutBack",
		                                        "loopType", "pingPong", "delay", .4));
	}
}

/*
 * Static helpers that animate tiles, buttons, coins, menu items and text by filling an iTween
 * argument table and starting a tween on the given object. The static constructor creates one
 * hidden, persistent AnimationManager object the first time any member is used. Value tweens name
 * that object as onupdatetarget, so iTween calls ChangeTextValue and ChangeColor on it every
 * frame. Those callbacks write to whichever text mesh or sprite the latest CountAText, FadeIn or
 * FadeOut call stored in the shared static fields. Pop effects queue two ScaleTo tweens, grow then
 * shrink back, with the second one delayed by popTime.
 */
using UnityEngine;
using System.Collections;

public class AnimationManager : MonoBehaviour {
	
	private const float fadeCoeff = 1.0f;
	/// <summary>
	/// Scale multipliers for the grow half of the pop effects: 1.3 makes the object 30 percent
	/// larger at the peak.
	/// </summary>
	private const float popScaleCoeff = 1.3f;
	private const float coinScaleCoeff = 1.3f;
	private const float buttonScaleCoeff = 1.1f;
	
	private static AnimationManager instance;
	/// <summary>
	/// Sprite that ChangeColor writes to; each FadeIn or FadeOut call replaces it.
	/// </summary>
	private static tk2dSprite currentFadingObject;
	/// <summary>
	/// Text mesh that ChangeTextValue writes to; each CountAText call replaces it.
	/// </summary>
	private static tk2dTextMesh currentCountingText;
	
	/// <summary>
	/// Rest scales taken from the first object passed to ButtonEffect or CoinEffect, where zero
	/// means none taken yet. Every later call returns its object to this first captured scale.
	/// </summary>
	private static Vector3 levelSize = Vector3.zero;
	private static Vector3 coinSize = Vector3.zero;
	
	
	/// <summary>
	/// Runs once, before the first use of any static member, so instance exists before a value
	/// tween names it. DontDestroyOnLoad keeps it alive across scene loads, which the update
	/// callbacks rely on.
	/// </summary>
	static AnimationManager() { 
        GameObject go = new GameObject();
        go.name = "Animation Manager";
        instance = go.AddComponent(typeof(AnimationManager)) as AnimationManager;
		Object.DontDestroyOnLoad(instance);
    }
	
	public static void RotateTile (DORREVIKTile rTile) {
		Hashtable args= new Hashtable();
		
		// iTween's RotateBy counts amount in whole turns, so 0.5 about the up axis is a 180 degree
		// turn.
		args.Add("amount", Vector3.up * 0.5f);
		args.Add("time", GameConfig.cardAnimationTime);
		args.Add("easetype", "linear");
		
		iTween.RotateBy(rTile.tGameObject, args);
	}
	
	public static void RotateTile (GameObject rTile, Vector3 axis, float angle, float time) {
		Hashtable args= new Hashtable();
		
		// angle is in turns as well: the up axis with angle 0.25 rotates by 90 degrees.
		args.Add("amount", axis * angle);
		args.Add("time", time);
		args.Add("easetype", "linear");
		
		iTween.RotateBy(rTile, args);
	}
	
	public static void RotateTile (GameObject rTile, Vector3 axis, float angle, float time, float delay) {
		Hashtable args= new Hashtable();
		
		args.Add("amount", axis * angle);
		args.Add("time", time);
		args.Add("delay", delay);
		args.Add("easetype", "linear");
		
		iTween.RotateBy(rTile, args);		
	}
	
	public static void ButtonEffect (GameObject tile, float delay) {
		if(levelSize == Vector3.zero) {
			levelSize = tile.gameObject.transform.localScale;
		}
		
		Hashtable args= new Hashtable();
		
		args.Add("time", GameConfig.popTime);
		args.Add("delay", delay);
		args.Add("scale", levelSize * buttonScaleCoeff);
		
		iTween.ScaleTo(tile, args);
		
		// The same table is reused, so the second tween starts when the first ends and shrinks
		// back to the captured size. For example, delay 0.2 and popTime 0.1 grow the object from
		// 0.2 to 0.3 seconds and shrink it from 0.3 to 0.4.
		args["delay"] = (delay + GameConfig.popTime);
		args["scale"] = levelSize;
		
		iTween.ScaleTo(tile, args);
	}
	
	public static void CoinEffect (GameObject tile, float delay) {
		if(coinSize == Vector3.zero) {
			coinSize = tile.gameObject.transform.localScale;
		}
		
		Hashtable args= new Hashtable();
		
		args.Add("time", GameConfig.popTime);
		args.Add("delay", delay);
		args.Add("scale", coinSize * coinScaleCoeff);
		
		iTween.ScaleTo(tile, args);
		
		args["delay"] = (delay + GameConfig.popTime);
		args["scale"] = coinSize;
		
		iTween.ScaleTo(tile, args);
	}
	
	public static void PopTile (GameObject tile, float delay) {
		// Unlike ButtonEffect and CoinEffect, the rest scale is read fresh on every call.
		Vector3 oldScale = tile.gameObject.transform.localScale;
		
		Hashtable args= new Hashtable();
		
		args.Add("time", GameConfig.popTime);
		args.Add("delay", delay);
		args.Add("scale", oldScale * popScaleCoeff);
		
		iTween.ScaleTo(tile, args);
		
		args["delay"] = (delay + GameConfig.popTime);
		args["scale"] = oldScale;
		
		iTween.ScaleTo(tile, args);
	}
	
	
	public static void MoveTile (GameObject tile, Vector3 destination, bool ignoretimescale) {
		Hashtable args= new Hashtable();
		
		args.Add("position", destination);
		args.Add("time", 0.3f);
		args.Add("easetype", "easeInOutQuart");
		// When true, the move also runs while Time.timeScale is 0.
		args.Add("ignoretimescale", ignoretimescale);
		
		iTween.MoveTo(tile, args);
	}
	
	public static void MoveTile (GameObject tile, Vector3 destination, bool ignoretimescale, float time) {
		Hashtable args= new Hashtable();
		
		args.Add("position", destination);
		args.Add("time", time);
		args.Add("easetype", "easeInOutQuart");
		args.Add("ignoretimescale", ignoretimescale);
		
		iTween.MoveTo(tile, args);
	}
	
	public static void MoveTile (GameObject tile, Vector3 destination, bool ignoretimescale, float time, float delay) {
		Hashtable args= new Hashtable();
		
		args.Add("position", destination);
		args.Add("time", time);
		args.Add("delay", delay);
		args.Add("easetype", "easeInOutQuart");
		args.Add("ignoretimescale", ignoretimescale);
		
		iTween.MoveTo(tile, args);
	}
	
	public static void FlyObject (GameObject tile, Vector3 destination) {
		Hashtable args= new Hashtable();
		
		args.Add("position", destination);
		args.Add("time", GameConfig.flyAnimationTime);
		args.Add("easetype", "linear");
		
		iTween.MoveTo(tile, args);
	}
	
	public static void MoveTile (DORREVIKTile tile, Vector3 destination) {
		Hashtable args= new Hashtable();
		
		args.Add("position", destination);
		args.Add("time", 0.3f);
		args.Add("easetype", "easeInOutQuart");
		
		iTween.MoveTo(tile.tGameObject, args);
	}
	
	public static void MoveMenuItem (GameObject tile, Vector3 destination, float delay) {
		Hashtable args = new Hashtable();
		
		args.Add("position", destination);
		args.Add("time", GameConfig.menuItemAnimationTime);
		args.Add("easetype", "easeOutCirc");
		args.Add("delay", delay);
		
		iTween.MoveTo(tile, args);
	}
	
	public static void Bounce (GameObject tile, float amount, float period) {
		// Loops forever between the current local position and a point raised by amount, each leg
		// taking period seconds.
		Vector3 targetPos = tile.transform.localPosition;
		targetPos += Vector3.up * amount;
		
		Hashtable args = new Hashtable();
		
		args.Add("position", targetPos);
		args.Add("time", period);
		args.Add("looptype", iTween.LoopType.pingPong);
		args.Add("easetype", "easeOutCirc");
		args.Add("isLocal", true);
		
		iTween.MoveTo(tile, args);
	}
	
	
	public static void CountAText (tk2dTextMesh textMesh, int target, int current, float time, float delay) {
		// Stored so that ChangeTextValue knows which mesh to update as iTween steps from current
		// to target.
		currentCountingText = textMesh;
		
		Hashtable args = new Hashtable();
		
		args.Add("time", time);
		args.Add("delay", delay);
		args.Add("from", (float)current);
		args.Add("to", (float)target);
		
		args.Add("onupdate", "ChangeTextValue");
		args.Add("onupdatetarget", instance.gameObject);
		
		iTween.ValueTo(textMesh.gameObject, args);
	}
	
	
	void ChangeTextValue(float textValue) {
		// The tweened float is truncated, and values above 9 get group separators, so 12345
		// becomes 12,345 with the culture's separator. Single digits skip that format because 0,0
		// would pad 5 to 05.
		int intTextValue = (int)textValue;
		
		if(intTextValue > 9) {
			currentCountingText.text = string.Format("{0:0,0}", intTextValue);
		} else {
			currentCountingText.text = intTextValue.ToString();
		}
		
		// maxChars is sized to the new text so the mesh can show every character.
		currentCountingText.maxChars = currentCountingText.text.Length;
	}
	
	public static void Shake (GameObject shakingObject, Vector3 amount, float delay, float time) {
		Hashtable args =new Hashtable();
		args.Add("amount", amount);
		args.Add("delay", delay);
		args.Add("time", time);
		
		iTween.ShakePosition(shakingObject, args);
	}
	
	
	public static void FadeIn (GameObject sprite) {
		tk2dSprite tSprite = sprite.GetComponent<tk2dSprite>();
		currentFadingObject = tSprite;
		// Keeps the sprite's RGB, forces alpha to 0 and tweens it to 1 over 0.3 seconds, so the
		// fade starts from transparent even if the sprite was already visible.
		Color fColor = tSprite.color;
		fColor.a = 1f;
		
		Color sColor = fColor;
		sColor.a = 0f;
		
		tSprite.color = sColor;
		
		
		Hashtable args = new Hashtable();
		
		args.Add("time", 0.3f);
		args.Add("from", sColor);
		args.Add("to", fColor);
		
		args.Add("onupdate", "ChangeColor");
		args.Add("onupdatetarget", instance.gameObject);
		
		args.Add("ignoretimescale", true);
		
		
		iTween.ValueTo(sprite, args);
	}
	
	void ChangeColor(Color c) {
		currentFadingObject.color = c;
	}
	
	public static void FadeOut (GameObject sprite) {
		tk2dSprite tSprite = sprite.GetComponent<tk2dSprite>();
		currentFadingObject = tSprite;
		// Mirror of FadeIn: alpha is set to 1 first and then tweened to 0.
		Color sColor = tSprite.color;
		sColor.a = 0f;
		
		Color fColor = sColor;
		fColor.a = 1f;
		
		tSprite.color = fColor;
		
		
		Hashtable args = new Hashtable();
		
		args.Add("time", 0.3f);
		args.Add("from", fColor);
		args.Add("to", sColor);
		
		args.Add("onupdate", "ChangeColor");
		args.Add("onupdatetarget", instance.gameObject);
		args.Add("ignoretimescale", true);
		
		
		iTween.ValueTo(sprite, args);
	}
}

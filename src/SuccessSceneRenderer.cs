/// <summary>
/// Builds the success screen. Awake gets the tk2d camera, works out the native-width resolution
/// that matches the screen aspect, stretches a pooled background over it and plays the intro sound.
/// Start then plays the particle system.
/// </summary>
public class SuccessSceneRenderer : UnityEngine.MonoBehaviour {
	private UnityEngine.Vector2 realResolution;
	private tk2dSprite successBackground;
	private tk2dCamera mainCamera;

	SFXManager currentSFXManager;
	public UnityEngine.ParticleSystem particle;
	
	void Awake () {
		// Must run first, because CalculateRealResolution reads mainCamera.
		SetCamera();
		realResolution = CalculateRealResolution();
		SetSuccessSceneBackground((int)realResolution.x, (int)realResolution.y);
		currentSFXManager = UnityEngine.GameObject.Find("SFXManager").GetComponent<SFXManager>();
		UnityEngine.Debug.Log(particle.emissionRate);
		currentSFXManager.PlaySuccessIntroSound();
	}
	
	void Start() {
		particle.Play();
	}
	
	void SetCamera () {
		mainCamera = UnityEngine.Camera.main.GetComponent<tk2dCamera>();
	}
	
	void SetText () {
		
	}
	
	UnityEngine.Vector2 CalculateRealResolution () {
		UnityEngine.Vector2 screenResolution = new UnityEngine.Vector2(UnityEngine.Screen.width, UnityEngine.Screen.height);
		UnityEngine.Vector2 realResolution = mainCamera.NativeResolution;
		// Same derivation as in the store: the height is the native width scaled by the screen's
		// height-to-width ratio.
		realResolution.y = realResolution.x / screenResolution.x * screenResolution.y;
		
		return realResolution;
	}
	
	void SetSuccessSceneBackground (int screenWidth, int screenHeight) {
		successBackground = SpritePool.AllocateSuccessBackground();
		successBackground.gameObject.transform.parent = this.transform;
		UnityEngine.Vector2 bgSize = successBackground.GetBounds().size;
		successBackground.transform.localScale = new UnityEngine.Vector3(screenWidth / bgSize.x, screenHeight / bgSize.y + 0.01f);
		
		// Moves the background 500 units further along +z.
		successBackground.transform.position += UnityEngine.Vector3.forward * 500;
	}
}

/*
 * Renders the in-app purchase store: a full-screen background, an animated score and a rotating
 * carousel of purchase items placed on a circle. Awake builds everything once, and CreateIAPItems
 * must run before CreateCarousel, which divides 360 degrees by the item count. Each frame, Update
 * turns touch drag into a carousel angle or eases it toward the target item. It then rescales and
 * tints items by depth, picks a new target and starts a count-up when the stored score changes.
 * The sprites and textMeshes lists line up with iapItems by index.
 */
using UnityEngine;
using System.Collections.Generic;
using Scripts.Snippets;

public class StoreRenderer : MonoBehaviour {
	const float rotateSpeed = 0.1f;
	const float insideDamping = 3.0f;
	// Interface setting parameters
	public GameObject carouselParent;
	public tk2dTextMesh scoreText;
	const float touchMargin = 0.4f;
	/// <summary>
	/// Drag speed clamp; with rotateSpeed 0.1, the carousel turns at most 8 degrees per frame while
	/// touched.
	/// </summary>
	float maxSpeed = 80f;
	
	// Interface variables
	tk2dSprite background;
	string[] itemNames = {"IAP1", "IAP2", "IAP3", "IAP4", "IAP5", "IAP6"};
	List<GameObject> iapItems;
	tk2dCamera mainCamera;
	Vector2 realResolution;
	
	// Motion variables
	float radius;
	float baseAngle;
	/// <summary>
	/// Resting angle of each item: baseAngle times its index.
	/// </summary>
	List<float> itemAngles;
	float currentAngle;
	/// <summary>
	/// Index into iapItems of the item the carousel eases toward once released.
	/// </summary>
	int target;
	
	
	int previousScore;
	
	List<tk2dSprite[]> sprites;
	List<tk2dTextMesh[]> textMeshes;
	
	
	public StoreInteraction storeInteraction;
	
	public ParticleSystem buyingParticle;
	
	void Awake () {
		mainCamera = Camera.main.GetComponent<tk2dCamera>();
		realResolution = CalculateRealResolution();
		
		CreateBackground((int)realResolution.x, (int)realResolution.y);
		
		SetScore();
		
		CreateIAPItems();
		
		
		CreateCarousel((int)realResolution.x, (int)realResolution.y);
		IAPManager.SetParticle(buyingParticle);
		
	}
	
	void Update () {
		float rAngle = CalculateRotationAngle();
		RotateCarousel(rAngle);
		CalculateTarget();
		
		UpdateScore();
	}
	
	void SetScore () {
		previousScore = PlayerPrefOperations.GetScore();
		
		if(previousScore > 9) {
			scoreText.text = string.Format("{0:0,0}", previousScore);
		} else {
			scoreText.text = previousScore.ToString();
		}
		
		scoreText.maxChars = scoreText.text.Length;
	}
	
	void UpdateScore () {
		int newScore = PlayerPrefOperations.GetScore();
		// Polls the saved score every frame and starts a count-up from the old value whenever it
		// changes.
		if(previousScore != newScore) {
			AnimationManager.CountAText(scoreText, newScore, previousScore, GameConfig.countingTime, 0f);
			previousScore = newScore;			
		}
	}
	
	
	float CalculateRotationAngle () {
		// While touched, input.x drives the angle directly. On release, LerpAngle closes deltaTime
		// times 3 of the remaining gap to the target's resting angle each frame, going the shorter
		// way around.
		if(storeInteraction.isTouchContinue()) {
			float speed = storeInteraction.input.x;
			
			if(Mathf.Abs(speed) > maxSpeed) {
				speed = Mathf.Sign(storeInteraction.input.x) * maxSpeed;				
			}
			
			currentAngle += speed * rotateSpeed;
			
			currentAngle = Snippets.LimitAngle(currentAngle);
			
			return currentAngle;
		} else {
			
			currentAngle = Mathf.LerpAngle(currentAngle, itemAngles[target], Time.deltaTime * insideDamping);
			
			return currentAngle;
		}
	}
	
	void CreateBackground (int screenWidth, int screenHeight) {
		background = SpritePool.AllocateStoreBGSprite();
		if(background != null) {
			background.gameObject.transform.parent = transform;
			Vector2 bgSize = background.GetBounds().size;
			// Stretches the background to the real resolution; the extra 0.01 on y makes it
			// slightly taller.
			background.transform.localScale = new Vector3(screenWidth / bgSize.x, screenHeight / bgSize.y + 0.01f, 1.0f);
		}
	}
	
	void RotateCarousel(float rAngle) {
		carouselParent.transform.localRotation = Quaternion.Euler(Vector3.up * rAngle);
		
		for(int i = 0; i < iapItems.Count; i ++) {
			// Cancels the parent's rotation so every item keeps facing the same way.
			iapItems[i].gameObject.transform.rotation = Quaternion.Euler(Vector3.zero);
			// Depth scaling: a world z of -radius gives (3+1)*0.25 = 1.0, and a z of +radius gives
			// 0.5.
			iapItems[i].gameObject.transform.localScale = Vector3.one * (3 - iapItems[i].gameObject.transform.position.z / radius) * 0.25f;
			
			tk2dSprite[] tSprites = sprites[i];
			foreach(tk2dSprite tSprite in tSprites) {
				// The brightness factor runs from 1.5 at z = -radius to 0.5 at z = +radius, and it
				// multiplies alpha too.
				tSprite.color = Color.white * ((1 - iapItems[i].gameObject.transform.position.z / radius) * 0.5f + 0.5f);
			}
			
			tk2dTextMesh[] tTMeshes = textMeshes[i];
			foreach(tk2dTextMesh tTMesh in tTMeshes) {
				tTMesh.color = Color.white * ((1 - iapItems[i].gameObject.transform.position.z / radius) * 0.5f + 0.5f);	
			}
		}
	}
	void CalculateTarget () {
		float targetAngle;
		
		// Shifts the angle by three quarters or one quarter of a slot, depending on drag
		// direction, then floors it to a slot. With 6 items (60 degrees) and an angle of 40, a
		// positive drag gives 85, slot 1, and a negative drag gives 55, slot 0. With no drag, the
		// side the current target is on decides.
		if(storeInteraction.input.x > 0) {
			targetAngle = Snippets.LimitAngle(currentAngle + baseAngle * 0.75f);
		} else if(storeInteraction.input.x < 0){
			targetAngle = Snippets.LimitAngle(currentAngle + baseAngle * 0.25f);
		} else {
			if(iapItems[target].transform.position.x > 0) {
				targetAngle = Snippets.LimitAngle(currentAngle + baseAngle * 0.25f);
			} else {
				targetAngle = Snippets.LimitAngle(currentAngle + baseAngle * 0.75f);
			}
		}
		
		float targetRatio = targetAngle / baseAngle;
		target = Mathf.FloorToInt(targetRatio);
		
		// A negative slot wraps by adding the count, and the modulo maps a full-turn result back
		// into range.
		if(target < 0) {
			target += iapItems.Count;
		}
		
		target = target % iapItems.Count;
	}
	
	void CreateIAPItems () {
		iapItems = new List<GameObject>();
		
		sprites = new List<tk2dSprite[]>();
		textMeshes = new List<tk2dTextMesh[]>();
		
		bool bInfoCount = true;
		Dictionary<int, PurchaseInfo> info = IAPManager.GetIAPProperties();
		
		// Prices and titles are filled in only when exactly four purchase entries exist; entries
		// keyed 1 to 3 go to the first three items.
		if(info == null) {
			bInfoCount = false;
		} else if(info.Count != 4) {
			bInfoCount = false;
		}
		
		if(bInfoCount) {
			Debug.Log("info Count = " + info.Count);
		}
		
		for(int i = 0; i < itemNames.Length; i ++) {
			
			// The fourth item is skipped when buying with Facebook is set. That leaves five items
			// and shifts later list indices down by one.
			if(i + 1 == 4) {
				if(PlayerPrefOperations.GetBuyWithFacebook()) {
					continue;	
				}
			}
						
			string itemName = itemNames[i];
			GameObject tItem = (GameObject)Instantiate(Resources.Load(itemName));
			tItem.transform.parent = carouselParent.transform;
			
			tItem.name = itemName;
			tk2dSprite[] tSprites = tItem.GetComponentsInChildren<tk2dSprite>();
			tk2dTextMesh[] tTMeshes = tItem.GetComponentsInChildren<tk2dTextMesh>();
			sprites.Add(tSprites);
			textMeshes.Add(tTMeshes);
			
			// The buttons hit-test with the main camera.
			tItem.GetComponentInChildren<tk2dButton>().viewCamera = Camera.main;
			
			iapItems.Add(tItem);
			
			if(bInfoCount) {
				if(i + 1 < 4) {
					foreach (tk2dTextMesh tm in tTMeshes) {
						if(tm.name.Equals("ButtonText")) {
							string price = info[i + 1].price;
							// Replaces a leading currency code with its symbol, so USD0.99 becomes
							// $ 0.99.
							if(price.StartsWith("GBP")) {
								price = price.Replace("GBP", "£ ");
							} else if(price.StartsWith("EUR")) {
								price = price.Replace("EUR", "€ ");
							} else if(price.StartsWith("USD")) {
								price = price.Replace("USD", "$ ");
							}
							tm.text = price;
							tm.maxChars = tm.text.Length;
						} else if(tm.name.Equals("InfoText")) {
							tm.text = info[i + 1].title;
							tm.maxChars = tm.text.Length;
						}
							
					}
				}
				
			}
		}
	}
	
	Vector2 CalculateRealResolution () {
		Vector2 screenResolution = new Vector2(Screen.width, Screen.height);
		Vector2 realResolution = mainCamera.NativeResolution;
		// Keeps the native width and derives the height from the screen aspect: a native width of
		// 640 on a 1080x1920 screen gives a height of about 1137.8.
		realResolution.y = realResolution.x / screenResolution.x * screenResolution.y;
		
		return realResolution;
	}
	
	void CreateCarousel (int screenWidth, int screenHeight) {
		// The carousel centre sits 22.5 percent of the screen height below the origin, and the
		// radius is 80 percent of the width.
		carouselParent.transform.position = Vector3.down * screenHeight * 0.225f;
		
		radius = screenWidth * 0.8f;
		itemAngles = new List<float>();
		baseAngle = 360.0f / iapItems.Count;
		
		for(int i = 0; i < iapItems.Count; i++) {
			itemAngles.Add(baseAngle * i);
			Vector3 pos = Vector3.zero;
			// Item i sits at angle baseAngle*i on a horizontal circle, with item 0 at z = -radius.
			// For example, radius 512 and 60 degrees give x of about 443.4 and z of -256.
			pos.x = radius * Mathf.Sin(Mathf.Deg2Rad * baseAngle * i);
			pos.y = screenHeight * 0.2f;
			pos.z = -radius * Mathf.Cos(Mathf.Deg2Rad * baseAngle * i);
			
			iapItems[i].transform.localPosition = pos;
		}
	}
	
	public GameObject GetTargetItem () {
		return iapItems[target];
	}
}

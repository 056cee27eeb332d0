/// <summary>
/// Handles input on the success screen: when a press is released over an object named Button, it
/// plays the button sound. Half a second later it loads the free-mode or the world scene, depending
/// on the session's game mode. Releases are detected from the mouse in the editor and from the
/// first touch on devices. The screen point is converted to world space, and a ray is cast along +z
/// to find a collider.
/// </summary>
public class SuccessSceneController : UnityEngine.MonoBehaviour {
	SFXManager currentSFXManager;
	
	void Awake () {
		// Needs an object named SFXManager in the scene.
		currentSFXManager = UnityEngine.GameObject.Find("SFXManager").GetComponent<SFXManager>();
	}
	
	void Update () {
		
		UnityEngine.GameObject selectedGO = GetSelectedObject();
		
		if(selectedGO != null) {
			if(selectedGO.name.Equals("Button") && !IsInvoking("LoadGameSelectionScreen")) {
				currentSFXManager.PlayButtonSound();
				
				// Once the load is scheduled, further releases on the button are ignored.
				Invoke("LoadGameSelectionScreen", 0.5f);				
			}
		}
	}
	
	void LoadGameSelectionScreen () {
		if(GameSession.inGameProperties.gameMode == GameMode.FreeMode) {
			UnityEngine.Application.LoadLevel(GameConfig.freeLevelIndex);
		} else {
			UnityEngine.Application.LoadLevel(GameConfig.worldLevelIndex);
		}
	}
	
	
	UnityEngine.GameObject GetSelectedObject () {
		UnityEngine.Vector3 ClickPoint;
		
		if(UnityEngine.Application.isEditor) {
			if(UnityEngine.Input.GetMouseButtonUp(0)) {
				ClickPoint = UnityEngine.Input.mousePosition;
				ClickPoint = UnityEngine.Camera.main.ScreenToWorldPoint(ClickPoint);
				
				return GetInteractedObject3dCollider(ClickPoint);
			}
		} else {
			if(UnityEngine.Input.touches.Length > 0) {
				// Only the first touch is checked, and only in the frame in which it ends.
				if(UnityEngine.Input.touches[0].phase == UnityEngine.TouchPhase.Ended) {
					ClickPoint = UnityEngine.Input.touches[0].position;
					ClickPoint = UnityEngine.Camera.main.ScreenToWorldPoint(ClickPoint);
					
					return GetInteractedObject3dCollider(ClickPoint);
				}
			}
		}
		
		return null;
	}
	
	UnityEngine.GameObject GetInteractedObject3dCollider (UnityEngine.Vector3 interactionPoint) {
		UnityEngine.GameObject selectedObject = null;
		
		UnityEngine.RaycastHit hit;
		// When nothing is hit, hit.collider stays null and the method returns null.
		UnityEngine.Physics.Raycast(interactionPoint, UnityEngine.Vector3.forward, out hit);

		if(hit.collider != null) {
			selectedObject = hit.collider.gameObject;
		}
	
		return selectedObject;
	}
}

/*
 * Turns mouse or single-finger touch input in the store into button presses and a swipe velocity.
 * Each frame, Update checks for a release. A release over a collider goes to
 * StoreLogic.ButtonPressed; otherwise the frame's input updates the swipe state, which the input
 * property exposes. In the editor the mouse stands in for touch. The Escape key, which Unity also
 * raises for the Android back button, asks StoreLogic to leave the store.
 */
using UnityEngine;

public class StoreInteraction : MonoBehaviour {

	public tk2dCamera storeCamera;
	public StoreLogic storeLogic;
	
	private Vector3 previousMousePosition = Vector3.zero;
	/// <summary>
	/// The last computed swipe, with x negated. It is not reset when a touch ends, so it keeps its
	/// last value until the next drag.
	/// </summary>
	private Vector2 swipeSpeed = Vector2.zero;
	
	public Vector2 input{
		get { return swipeSpeed; }	
	}
	
	// Update is called once per frame
	void Update ( ) {
		if( isTouchEnded() ){
			GameObject interactedButton = GetSelectedObject();
			if( interactedButton != null ){
				storeLogic.ButtonPressed(interactedButton);
			} else {
				SwipeOperations();
			}
		} else {
			SwipeOperations();
		}
		SoftKeyInteraction();
	}
	
	private void SoftKeyInteraction ( ) {
	    if ( Input.GetKeyUp ( KeyCode.Escape) ) {
			storeLogic.ReturnToPreviousScreen();
		}
	}
	
	private void SwipeOperations(){
		if( isTouchStarted() ){
			previousMousePosition = Input.mousePosition;
		} else if ( isTouchEnded() ) {
		} else if( isTouchContinue() ) {
			swipeSpeed = GetSwipeSpeed(); 
		}
	}
	
	public bool isTouchContinue(){
		if( Application.isEditor ){
			return Input.GetMouseButton(0);
		}
		// Only a single touch counts; with two or more fingers, every touch check returns false.
		if( Input.touchCount == 1 ){
			if( Input.touches[0].phase == TouchPhase.Moved ||
				Input.touches[0].phase == TouchPhase.Stationary ){
				return true;
			}
		}
		return false;
	}	
	
	private bool isTouchStarted(){
		if( Application.isEditor ){
			return Input.GetMouseButtonDown(0);
		}
		if( Input.touchCount == 1 ){
			if( Input.touches[0].phase == TouchPhase.Began ){
				return true;
			}
		}
		return false;
	}
	
	private bool isTouchEnded(){
		if( Application.isEditor ){
			return Input.GetMouseButtonUp(0);
		}
		if( Input.touchCount == 1 ){
			if( Input.touches[0].phase == TouchPhase.Ended ||
				Input.touches[0].phase == TouchPhase.Canceled ){
				return true;
			}
		}
		return false;
	}
	
	private Vector2 GetSwipeSpeed ( ) {
		if( Application.isEditor ){
			// In the editor the swipe is the mouse movement since the last frame, with x flipped:
			// moving from (100, 200) to (130, 190) gives (-30, -10). On a device, a Moved touch
			// uses twice its frame delta, again with x flipped, and a stationary touch gives zero.
			Vector3 ds = Input.mousePosition - previousMousePosition;
			ds.x *= -1;
			previousMousePosition = Input.mousePosition;
			return ds;
		}
		Vector2 sSpeed;
		if( Input.touches[0].phase == TouchPhase.Moved ){
			sSpeed = Input.touches[0].deltaPosition * 2f;
			sSpeed.x *= -1;
		} else {
			sSpeed = Vector2.zero;
		}
		return sSpeed;
	}
	
	private Vector2 GetSwipeAcceleration ( ) {
		return Vector2.zero;	
	}
	
	private GameObject GetSelectedObject(){
		Vector3 tapPoint;
		if( Application.isEditor ){
			tapPoint = Input.mousePosition;
		} else if( Input.touches[0].phase == TouchPhase.Ended ){
			tapPoint = Input.touches[0].position;
		} else {
			return null;
		}
		// The tap is converted to world space, and a ray is cast from it along +z, so the first
		// collider in front of the store camera counts as the pressed object.
		tapPoint = storeCamera.camera.ScreenToWorldPoint(tapPoint);
		
		return GetInteractedObject3dCollider(tapPoint);
	}
	
	private GameObject GetInteractedObject3dCollider(Vector3 interactionPoint){
        RaycastHit hit;
		
		GameObject result = null;
		
		Physics.Raycast(interactionPoint, Vector3.forward, out hit);
		if(hit.collider != null)
		{
	    	result = hit.collider.gameObject;
		}
		
		return result;
	}
}

using UnityEngine;
using Scripts.Common;

/// <summary>
/// Controls pinball like mechanic.
/// </summary>
public class CarouselController : MonoBehaviour {
    /// <summary>
    /// epsilon ends the coasting phase and decides when Begin has caught up enough to become Drag.
    /// </summary>
    private const float epsilon = 0.01f;
    private const float speedTreshold = 0.1f;
    /// <summary>
    /// Lerp factors per second. At 60 fps, rapidDamping closes about 8% of the gap each frame and
    /// damping about 3%.
    /// </summary>
    private const float damping = 2.0f;
    private const float rapidDamping = 5.0f;

    
    #region Properties
    /// <summary>
    /// Returns Input of swipe
    /// </summary>
    /// <value>The input.</value>
    public Vector2 input { get{return _swipeSpeed;} }
    /// <summary>
    /// Returns is touching is touching right now.
    /// </summary>
    /// <value><c>true</c> if is touching; otherwise, <c>false</c>.</value>
    public bool isTouching { get{return state == InputState.Drag;} }
    #endregion
    #region Variables
    private InputState state = InputState.None;
    private Vector2 startPosition = Vector2.zero;
    private Vector2 previousSpeed = Vector2.zero;
    private Vector2 _swipeSpeed = Vector2.zero;
    public tk2dCamera mainCamera;
    public CarouselLogic carouselLogic;
    #endregion
    
    #region Unity Methods
    /// <summary>
    /// A press that lands on a collider clicks that object and skips swiping for that frame. Any
    /// other press feeds the swipe state machine.
    /// </summary>
    void Update() {
        //if click to something while input detection is active,
        //interract with menu objects. else, handle swiping
        if (DetectInputStart()) {
            GameObject selectedObject;
            selectedObject = GetSelectedObject();
            if (selectedObject != null) {

                // CarouselLogic acts only on objects named "Play" or "Back".
                carouselLogic.ClickButton(selectedObject.name);
            } else {
                SwipeOperations();
            }
        } else {
            SwipeOperations();
        }
        
        SoftKeyInteraction();

    }
    
    /// <summary>
    /// Manages the soft key interaction.
    /// </summary>
    private void SoftKeyInteraction() {
        // Escape is what Unity reports for the hardware back key, so back returns to the menu.
        if (Input.GetKeyUp(KeyCode.Escape)) {

            carouselLogic.ReturnToMenu();
        }
    }
    #endregion

    #region Control Methods
    
    /// <summary>
    /// HANDLE CONTROLLING FUNCTION
    /// Supports SwipeMove and DragAndDrop mechanism.
    /// 
    /// It has three main phases: Begin, Drag and End.
    /// Begin phase starts with first touch.
    /// Drag phase starts with player start to swipe.
    /// In End phase, swiping speed slowly decreases until it stops.
    /// </summary>
    private void SwipeOperations() {
        // The state machine runs None → Begin → Drag → End → None. A new press during End restarts
        // Begin.
        if (state == InputState.None) {
            if (DetectInputStart()) {
                state = InputState.Begin;
                // In the editor, mouse deltas are measured from this point. On devices the touch
                // delta is used instead.
                if (Application.isEditor) {
                    startPosition = Input.mousePosition;
                }
            }
        } else if (state == InputState.Begin && DetectInputEnd()) {
            // Released before dragging started: coast from the speed reached so far.
            state = InputState.End;
        } else if (state == InputState.Begin) {
            Vector2 swipeAcceleration = GetSwipeAcceleration();
            // In Begin the speed is in pixels per second. Drag switches to per-frame deltas, so
            // the two states use different units.
            _swipeSpeed = Vector2.Lerp(_swipeSpeed, swipeAcceleration, Time.smoothDeltaTime * rapidDamping);
            // Dragging starts once the speed is non-zero and has caught up with the measured
            // velocity to within epsilon.
            if (_swipeSpeed.magnitude > epsilon && (_swipeSpeed.magnitude - swipeAcceleration.magnitude) < epsilon) {
                state = InputState.Drag;
            }
        } else if (state == InputState.Drag) {
            if (DetectInputEnd()) {
                state = InputState.End;
            } else {
                Vector2 swipeSpeed = GetSwipeSpeed();
                // Slowing down is eased, but speeding up is taken at once so the carousel follows
                // a faster drag without lag.
                if (_swipeSpeed.magnitude > swipeSpeed.magnitude) {
                    _swipeSpeed = Vector2.Lerp(_swipeSpeed, swipeSpeed, Time.smoothDeltaTime * rapidDamping);
                } else {
                    _swipeSpeed = swipeSpeed;
                }
            }
        } else if (state == InputState.End) {
            if (DetectInputStart()) {
                // A new press during coasting stops the carousel dead before measuring again.
                _swipeSpeed = Vector2.zero;
                state = InputState.Begin;
                if (Application.isEditor) {
                    startPosition = Input.mousePosition;
                }
            } else if (_swipeSpeed.magnitude < epsilon) {
                _swipeSpeed = Vector2.zero;
                state = InputState.None;
            } else {
                // Exponential decay. At 60 fps with damping 2, each frame keeps about 97% of the
                // speed until it falls below epsilon.
                _swipeSpeed = Vector2.Lerp(_swipeSpeed, Vector2.zero, Time.smoothDeltaTime * damping);
            }
        }
    }
    /// <summary>
    /// Detects the input start.
    /// Returns true if input starts 
    /// (mouse left button pressed down and finger touched to screen)
    /// </summary>
    /// <returns><c>true</c>, if input start was detected, <c>false</c> otherwise.</returns>
    private bool DetectInputStart() {
        // In the editor this fires only on the press frame. On devices it is true on every frame
        // exactly one finger is down, and two fingers never count.
        if (Application.isEditor) {
            if (Input.GetMouseButtonDown(0)) {
                return true;
            }
        } else {
            if (Input.touchCount == 1) {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Detects the input end.
    /// Returns true if input ends 
    /// (mouse left button up down and finger not touched to screen)
    /// </summary>
    /// <returns><c>true</c>, if input end was detected, <c>false</c> otherwise.</returns>
    private bool DetectInputEnd() {
        if (Application.isEditor) {
            if (Input.GetMouseButtonUp(0))
                return true;
        } else {
            // The drag ends only when every finger is lifted.
            if (Input.touchCount == 0) {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Gets the speed of swipe.
    /// </summary>
    /// <returns>The swipe speed.</returns>
    private Vector2 GetSwipeSpeed() {
        Vector2 returnVector;
        if (Application.isEditor) {
            // The start point is reset after each reading, so each call measures one frame of
            // mouse movement.
            returnVector = new Vector2(Input.mousePosition.x - startPosition.x, Input.mousePosition.y - startPosition.y);
            startPosition = Input.mousePosition;
        } else {
            returnVector = Input.touches[0].deltaPosition;
        }
        // game will be Inverted Mouse X
        returnVector *= -1;
        return returnVector;
    }
    /// <summary>
    /// Gets the accleration of swipe.
    /// </summary>
    /// <returns>The swipe acceleration.</returns>
    private Vector2 GetSwipeAcceleration() {
        Vector2 returnVector;
        if (Application.isEditor) {
            Vector2 swipeSpeed = new Vector2(Input.mousePosition.x - startPosition.x, Input.mousePosition.y - startPosition.y);
            swipeSpeed *= -1;
            startPosition = Input.mousePosition;
            returnVector = swipeSpeed / Time.deltaTime;

        } else {
            Vector2 swipeSpeed = Input.touches[0].deltaPosition;
            swipeSpeed *= -1;
            // The touch deltaTime can be zero. Falling back to the frame time avoids dividing by
            // zero.
            if (!Mathf.Approximately(Input.GetTouch(0).deltaTime, 0)) {
                returnVector = swipeSpeed / Input.GetTouch(0).deltaTime;
            } else {
                returnVector = swipeSpeed / Time.deltaTime;
            }

        }
        return returnVector;
    }
    #endregion
    #region Interaction 
    /// <summary>
    /// Gets the selected object.
    /// </summary>
    /// <returns>The selected object.</returns>
    private GameObject GetSelectedObject() {

        Vector3 interactionPoint;
        if (Application.isEditor)
            interactionPoint = Input.mousePosition;
        else if (Input.touches[0].phase == TouchPhase.Began)
            interactionPoint = Input.touches[0].position;
        else
            return null;
        interactionPoint = mainCamera.camera.ScreenToWorldPoint(interactionPoint);
        return GetInteractedObject3dCollider(interactionPoint);
    }
    
    /// <summary>
    /// Gets the interacted object's 3d collider.
    /// </summary>
    /// <returns>The interacted object3d collider.</returns>
    private GameObject GetInteractedObject3dCollider(Vector3 interactionPoint) {
        GameObject returnObject = null;
        RaycastHit hit;
        // Casts along +Z from the touched world point, so only 3D colliders in front are found.
        Physics.Raycast(interactionPoint, Vector3.forward, out hit);
        if (hit.collider != null) {
            returnObject = hit.collider.gameObject;
        }
        return returnObject;
    }
    #endregion
}

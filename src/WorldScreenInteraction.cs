/*
 * Turns mouse input in the editor, or single-touch input on a device, into map actions and a
 * scroll speed. Each frame, Update sends taps to the dialog when one is open; otherwise it handles
 * the world map. On the release frame, GetSelectedObject casts a ray along +z from the tapped
 * world point. A hit whose name matches one of the renderer's buttons runs that button by index;
 * any other hit is read as a level marker. Frames with no hit drive a None, Begin, Drag, End state
 * machine that produces swipeSpeed. The map reads swipeSpeed through input each frame to scroll.
 */
using System;
using UnityEngine;


    public class WorldScreenInteraction : MonoBehaviour
    {
        #region Inner Variables

        /// <summary>
        /// Swipe phase. None is idle, Begin means pressed but not yet dragging, Drag follows the
        /// finger, and End coasts after release.
        /// </summary>
        private InputState state = InputState.None;
        /// <summary>
        /// Used in the editor only. It holds the mouse position at the last sample, and both swipe
        /// readers overwrite it on each call, so each reading is a one-frame delta.
        /// </summary>
        private Vector2 startPosition = Vector2.zero;
        private Vector2 previousSpeed = Vector2.zero;
        private Vector2 swipeSpeed = Vector2.zero;
        private Vector2 lastTouchPosition = Vector2.zero;

        private const float swipeSpeedCoefficient = 1f;
        /// <summary>
        /// Scales raw pixel deltas before GetSwipeAcceleration divides them by frame time.
        /// </summary>
        private const float swipeAccelerationCoefficient = 0.005f;
        private const float epsilon = 0.01f;
        private const float speedTreshold = 0.1f;
        /// <summary>
        /// These are lerp rates per second. With smoothDeltaTime near 0.016, rapidDamping gives t =
        /// 0.08 per frame and damping gives 0.032, so a coasting swipe loses about 3% of its speed
        /// each frame.
        /// </summary>
        private const float damping = 2;
        private const float rapidDamping = 5;
        private GameObject selectedObject;
        #endregion

        #region Interface Objects

        public tk2dTextMesh debug;
        public WorldSelectionRenderer worldRenderer;
        public WorldLogic worldLogic;
		public tk2dCamera mainCamera;
		/// <summary>
		/// The world map reads this every frame as its scroll speed. Its y is already negated, so
		/// dragging upward on screen gives a negative value.
		/// </summary>
		public Vector2 input { get { return swipeSpeed; } }

        #endregion

        /// <summary>
        /// Escape is checked after the mode handling, in both modes.
        /// </summary>
        void Update()
        {
            if (worldLogic.mode == WorldDisplayMode.World)
            {
                WorldModeControls();
            }
            else
            {
                DialogModeControls();
            }
            SoftKeyInteraction();
        }

        private void SoftKeyInteraction()
        {
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                if (worldLogic.mode == WorldDisplayMode.World)
                {
                    worldLogic.ReturnToMenu();
                }
                else
                {
                    worldLogic.CloseDialog();
                }
            }
        }

        /// <summary>
        /// Any tapped object goes to the dialog. The swipe is reset on every dialog frame, so world
        /// mode resumes from rest with no leftover motion.
        /// </summary>
        private void DialogModeControls()
        {
            GameObject tappedObject = GetSelectedObject();

            if (tappedObject != null)
            {
                worldLogic.OperateOnDialog(tappedObject);
            }

            ResetSwipe();
        }

        private void ResetSwipe()
        {
            state = InputState.None;
            swipeSpeed = Vector2.zero;
            lastTouchPosition = Vector2.zero;
        }

        private void WorldModeControls()
        {
            selectedObject = GetSelectedObject();

            // GetSelectedObject returns an object only on the release frame, so any other frame,
            // a release over empty space, or the release that ends a drag, feeds the swipe state
            // machine.
            if (!selectedObject || state == InputState.Drag)
            {
                SwipeOperations();
            }
            else
            {
                // A hit that matches a button object by name runs that button; anything else is
                // treated as a level marker.
                int buttonId = GetButtonId(selectedObject);

                if (buttonId == -1)
                {
                    int levelId = -1;

                    if (selectedObject != null)
                    {
                        // The parent's name must be a 1-based level number: a parent named "5"
                        // selects level index 4, and any non-numeric name makes int.Parse throw.
                        levelId = int.Parse(selectedObject.transform.parent.gameObject.name) - 1;
                    }

                    AnimationManager.ButtonEffect(selectedObject, 0);
                    worldLogic.LevelButton(levelId);
                }
                else
                {
                    worldLogic.OperateButton(buttonId);
                }
            }
        }

        /// <summary>
        /// Makes one transition or update per frame. Begin eases speed toward the finger's
        /// acceleration, Drag follows the finger's per-frame speed, and End eases the speed down to
        /// zero.
        /// </summary>
        private void SwipeOperations()
        {
            if (state == InputState.None)
            {
                if (DetectInputStart())
                {
                    state = InputState.Begin;

                    // The editor keeps a mouse start point; on a device GetSwipeAcceleration reads
                    // touch deltas instead.
                    if (Application.isEditor)
                        startPosition = Input.mousePosition;

                    if (!Application.isEditor)
                        lastTouchPosition = Input.touches[0].position;
                }
            }
            else if (state == InputState.Begin && DetectInputEnd())
            {
                // Released before dragging started: coast from the speed reached so far.
                state = InputState.End;
            }
            else if (state == InputState.Begin)
            {
                Vector2 acceleration = GetSwipeAcceleration();

                // Speed moves 8% of the way toward the acceleration per frame at 60 fps. Drag
                // starts once speed is above epsilon and does not exceed the acceleration by
                // epsilon or more.
                swipeSpeed = Vector2.Lerp(swipeSpeed, acceleration, Time.smoothDeltaTime * rapidDamping);

                if (swipeSpeed.magnitude > epsilon && swipeSpeed.magnitude - acceleration.magnitude < epsilon)
                {
                    state = InputState.Drag;
                }

                if (!Application.isEditor)
                    lastTouchPosition = Input.touches[0].position;
            }
            else if (state == InputState.Drag)
            {
                if (DetectInputEnd())
                {
                    state = InputState.End;
                }
                else
                {
                    Vector2 sampledSpeed = GetSwipeSpeed();

                    // Slowing down is smoothed while speeding up is taken at once, so a flick
                    // keeps its peak and then eases toward slower samples.
                    if (swipeSpeed.magnitude > sampledSpeed.magnitude)
                        swipeSpeed = Vector2.Lerp(swipeSpeed, sampledSpeed, Time.smoothDeltaTime * rapidDamping);
                    else
                        swipeSpeed = sampledSpeed;
                }

                // touchCount is checked because the frame that ends the drag may have no touches
                // left.
                if (!Application.isEditor && Input.touchCount > 0)
                    lastTouchPosition = Input.touches[0].position;
            }
            else if (state == InputState.End)
            {
                // A new press while coasting stops the coast and starts a fresh Begin from zero
                // speed.
                if (DetectInputStart())
                {
                    swipeSpeed = Vector2.zero;
                    state = InputState.Begin;

                    if (Application.isEditor)
                        startPosition = Input.mousePosition;
                }
                else if (swipeSpeed.magnitude < epsilon)
                {
                    // Below epsilon the remaining speed is zeroed, so the map stops exactly and
                    // the machine returns to idle.
                    swipeSpeed = Vector2.zero;
                    state = InputState.None;
                }
                else
                {
                    swipeSpeed = Vector2.Lerp(swipeSpeed, Vector2.zero, Time.smoothDeltaTime * damping);
                }
            }
        }

        /// <summary>
        /// On a device this is true on any frame with exactly one touch, not only the frame the
        /// touch begins. Two or more fingers never start a swipe.
        /// </summary>
        private bool DetectInputStart()
        {
            if (Application.isEditor)
            {
                if (Input.GetMouseButtonDown(0)) return true;
            }
            else
            {
                if (Input.touchCount == 1) return true;
            }

            return false;
        }

        /// <summary>
        /// Returns an object only on the frame the mouse button or single touch is released. The
        /// screen point is converted to world space and probed for a collider.
        /// </summary>
        private GameObject GetSelectedObject()
        {
            Vector3 interactionPoint;

            if (Application.isEditor)
            {
                if (Input.GetMouseButtonUp(0)) interactionPoint = Input.mousePosition;
                else return null;
            }
            else
            {
                if (Input.touches.Length == 1 && Input.touches[0].phase == TouchPhase.Ended) interactionPoint = Input.touches[0].position;
                else return null;
            }

            interactionPoint = mainCamera.camera.ScreenToWorldPoint(interactionPoint);

            return GetInteractedObject3dCollider(interactionPoint);
        }

        /// <summary>
        /// Searches the buttons by name in order. The first matching index wins, and the result is
        /// -1 when none matches.
        /// </summary>
        private int GetButtonId(GameObject buttonObject)
        {
            int selectedObjectId = -1;

            for (int i = 0; i < worldRenderer.buttons.Length; i++)
            {
                if (worldRenderer.buttons[i].name.Equals(buttonObject.name))
                {
                    selectedObjectId = i;
                    break;
                }
            }

            return selectedObjectId;
        }

        private GameObject GetInteractedObject3dCollider(Vector3 interactionPoint)
        {
            GameObject interactedObject = null;
            RaycastHit hit;
            // The ray starts at the converted point and runs along +z with no distance limit. On a
            // miss, hit stays at its default with a null collider, so the method returns null.
            Physics.Raycast(interactionPoint, Vector3.forward, out hit);

            if (hit.collider != null)
            {
                interactedObject = hit.collider.gameObject;
            }

            return interactedObject;
        }

        /// <summary>
        /// On a device the gesture ends only once every finger is lifted.
        /// </summary>
        private bool DetectInputEnd()
        {
            if (Application.isEditor)
            {
                if (Input.GetMouseButtonUp(0)) return true;
            }
            else
            {
                if (Input.touchCount == 0) return true;
            }

            return false;
        }

        /// <summary>
        /// In the editor this is the mouse movement since the last sample, and the sample point is
        /// then reset; on a device it is the touch's own delta. Both are pixels per frame, left
        /// unscaled because the coefficient is 1, with y flipped.
        /// </summary>
        private Vector2 GetSwipeSpeed()
        {
            Vector2 swipeSpeed;

            if (Application.isEditor)
            {
                swipeSpeed = new Vector2(Input.mousePosition.x - startPosition.x, Input.mousePosition.y - startPosition.y);
                swipeSpeed = swipeSpeed * swipeSpeedCoefficient;
                startPosition = Input.mousePosition;
            }
            else
            {
                swipeSpeed = Input.touches[0].deltaPosition;
                swipeSpeed = new Vector2(swipeSpeed.x * swipeSpeedCoefficient, swipeSpeed.y * swipeSpeedCoefficient);
            }

            swipeSpeed.y *= -1f;

            return swipeSpeed;
        }

        /// <summary>
        /// Scales the frame's delta by 0.005 and divides by its duration: 10 pixels over 0.016 s
        /// gives 0.05 / 0.016 ≈ 3.1. On a device the touch's own deltaTime is used unless it is
        /// about zero, in which case the frame time stands in.
        /// </summary>
        private Vector2 GetSwipeAcceleration()
        {
            Vector2 swipeAcceleration;

            if (Application.isEditor)
            {
                Vector2 swipeDelta = new Vector2(Input.mousePosition.x - startPosition.x, Input.mousePosition.y - startPosition.y);

                swipeDelta = new Vector2(swipeDelta.x * swipeAccelerationCoefficient, swipeDelta.y * swipeAccelerationCoefficient);
                swipeDelta.y *= -1f;
                startPosition = Input.mousePosition;
                swipeAcceleration = swipeDelta / Time.deltaTime;
            }
            else
            {
               Vector2 swipeDelta = Input.touches[0].deltaPosition;
				swipeDelta = new Vector2(swipeDelta.x * swipeAccelerationCoefficient, swipeDelta.y * swipeAccelerationCoefficient);
				swipeDelta.y *= -1f;

				if(!Mathf.Approximately(Input.GetTouch(0).deltaTime, 0f))
						swipeAcceleration = swipeDelta / Input.GetTouch(0).deltaTime;
				else
						swipeAcceleration = swipeDelta / Time.deltaTime;

            }

            return swipeAcceleration;
        }
    }

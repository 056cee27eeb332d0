/*
 * Returns the GameObject under the mouse on the frame the left button goes down. It does this by
 * casting a ray along +z from the click's world point, computed through the main camera.
 */
using UnityEngine;
using Scripts.Config;

namespace Scripts.Common
{
    public class InputHandler : MonoBehaviour
    {
        static public GameObject GetInteractedObject()
        {
            // Logs an error and returns null when no camera is tagged MainCamera.
            if (Camera.main == null)
            {
                Debug.LogError("Scene doesn't have any camera tagged as main");
                return null;
            }

            if (Input.GetMouseButtonDown(0))
            {
                Vector3 interactionPoint;
                RaycastHit hit;

                interactionPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);

                Physics.Raycast(interactionPoint, Vector3.forward, out hit);

                if (hit.collider != null)
                    return hit.collider.gameObject;
            }

            return null;
        }
    }
}

/*
 * Pauses a coin's sprite animator while the renderer is off-screen and resumes it when visible;
 * Awake turns the animator off, or turns this component off if none is assigned.
 */
using UnityEngine;

    public class tk2dTileMapDemoCoin : MonoBehaviour
	{
	    public tk2dSpriteAnimator animator;

	    private void Awake()
	    {
	        if (animator == null)
	        {
	            Debug.LogError("Coin - Assign animator in the inspector before proceeding.");
	            enabled = false;
	        }
	        else
	        {
	            animator.enabled = false;
	        }
	    }

	    private void OnBecameInvisible()
	    {
	        if (animator.enabled)
	            animator.enabled = false;
	    }

	    private void OnBecameVisible()
	    {
	        if (!animator.enabled)
	            animator.enabled = true;
	    }
	}

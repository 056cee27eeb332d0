/*
 * Each frame, routes player input to the current GameLogic according to the session's in-game
 * state. A tapped object goes to the handler for the active dialog, or to in-game handling
 * otherwise. The Escape key advances, resumes, starts or fails from the matching dialog, and
 * pauses in any other state.
 */
using UnityEngine;
using Scripts.Common;

public class Interactions : MonoBehaviour {
	
	public GameLogic currentGameLogic;
	
	// Update is called once per frame
	void Update () {
		GameObject interactedObject = InputHandler.GetInteractedObject ();
		if (interactedObject != null) {
			Interact (interactedObject);
		}
		// Checked every frame whether or not an object was tapped, so Escape works without a tap.
		SoftKeyInteraction ();
	}
	
	private void SoftKeyInteraction(){
		if (Input.GetKeyUp (KeyCode.Escape)) 
		{
			switch(GameSession.inGameProperties.currentState){
				case SessionState.EndLevelDialog:
					currentGameLogic.ProcessNextLevelButton();
					break;
				case SessionState.OnPause:
					currentGameLogic.ContinueGame();
					break;			
				case SessionState.Start:
					currentGameLogic.StartGame();
					break;			
				case SessionState.Failed:
					currentGameLogic.FailTheGame();
					break;
				default:
					currentGameLogic.PauseGame();
					break;
			}
		}
	}
	
	private void Interact(GameObject interactedObject){
		switch (GameSession.inGameProperties.currentState) {
		case SessionState.EndLevelDialog:
			currentGameLogic.ProcessEndLevelDialogInteraction(interactedObject);
			break;
		case SessionState.OnPause:
			currentGameLogic.ProcessPauseDialogInteraction(interactedObject);
			break;
		case SessionState.Start:
			currentGameLogic.ProcessStartDialogInteraction(interactedObject);
			break;		
		case SessionState.Failed:
			currentGameLogic.ProcessFailButton(interactedObject);
			break;
		default:
			currentGameLogic.ProcessInGameInteraction(interactedObject);
			break;
		}
	}
}

/*
 * Runs the store screen. At startup it loads the store's dialogs from XML, then it reacts to
 * buttons reported by StoreInteraction and starts purchases through IAPManager. The mode field
 * acts as a small state machine: in Store mode item buttons are handled, while StoreBuy and Custom
 * mean a dialog is open and only the close or confirm buttons act. Showing a dialog sets the mode,
 * and CloseDialog animates the dialog away and returns to Store.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Scripts;
using Scripts.DataLayer.Dialog;

public class StoreLogic : MonoBehaviour {
	private StoreMode mode = StoreMode.Store;
	
	private int pressedkey;
	
	private ScreenRenderer currentScreenRenderer;
	
	public StoreRenderer currentStoreRenderer;
	
	private List<DialogData> storeDialogs;
	private List<Dialog> dialogPrefabs;
	
	void Awake(){
		currentScreenRenderer = gameObject.AddComponent<ScreenRenderer>();
		storeDialogs = XMLReader.CreateDialogsFromXML(Scripts.Config.AppConfig.storeDialogs);
		dialogPrefabs = currentScreenRenderer.DeployDialogs(storeDialogs);
	}
	
	
	public void ReturnToPreviousScreen ( ) {
		this.Invoke( "LoadMenu", 0.5f );
	}
	
	private void LoadMenu(){
		Application.LoadLevel(GameConfig.menuLevelIndex);
	}
	/// <summary>
	/// Kept as a field so the index chosen when the buy dialog opened is still known when BuyOK is
	/// pressed.
	/// </summary>
	private int buyQueryIndex;
	
	public void ButtonPressed(GameObject button){
		if( mode == StoreMode.Store){
			if( button.name.Equals("Back") ){
				ReturnToPreviousScreen();
			} else if ( int.TryParse(button.transform.parent.name[button.transform.parent.name.Length - 1].ToString(), out buyQueryIndex) ) {
				string name = currentStoreRenderer.GetTargetItem().name;
				int  targetIndex = int.Parse(name[ name.Length - 1 ].ToString());
				if( buyQueryIndex == targetIndex ){
					switch(buyQueryIndex){
						case 1:
						case 2:
						case 3:
							IAPManager.BuyFromOnlineStore(buyQueryIndex);
							break;
						case 4:
							IAPManager.BuySocialItem(buyQueryIndex);
							break;
						case 5:
						case 6:
							if( IAPManager.CheckAvailability(buyQueryIndex) ){
								ShowBuyDialog();
							} else {
								ShowCustomDialog();					
							}
							break;
					}	
				}
			} else {
				Debug.Log("Button Error");
			}
		} else if ( button.name.Equals("CloseDialog") ) {
			CloseDialog();
		} else if ( button.name.Equals ("BuyOK") ) {
			IAPManager.BuyFromOfflineStore(buyQueryIndex);
			CloseDialog();
			// The completion message appears after the same 0.3 seconds that DeactivateDialog
			// waits before hiding the closed dialog.
			this.Invoke("ShowBuyCompleteDialog", 0.3f);
		}
	}
	
	private void ShowBuyDialog(){
		Dialog targetDialog = dialogPrefabs.Find( 
			delegate(Dialog d){ 
				return d.Data.Type == DialogType.StoreBuy; 
			}
		);
		if( !targetDialog.gameObject.activeSelf ){
			targetDialog.SetMessage("Are you sure\nto Purchase?");
			currentScreenRenderer.ShowDialog(targetDialog);
			mode = StoreMode.StoreBuy;
		}
	}
	
	private void ShowBuyCompleteDialog(){
		Dialog targetDialog = dialogPrefabs.Find( 
			delegate(Dialog d){ 
				return d.Data.Type == DialogType.Custom; 
			}
		);
		if( !targetDialog.gameObject.activeSelf ){
			targetDialog.SetMessage("Done!");
			currentScreenRenderer.ShowDialog(targetDialog);
		}
		mode = StoreMode.Custom;
	}
	
	private void ShowCustomDialog(){
		Dialog targetDialog = dialogPrefabs.Find( 
			delegate(Dialog d){ 
				return d.Data.Type == DialogType.Custom; 
			}
		);
		if( !targetDialog.gameObject.activeSelf ){
			targetDialog.SetMessage("Not Enough\nCoins?");
			currentScreenRenderer.ShowDialog(targetDialog);
		}
		mode = StoreMode.Custom;
	}
	
	private void CloseDialog(){
		DialogType currentType;
		// The mode tells which dialog is open: Custom maps to the Custom dialog, and any other
		// mode maps to the buy dialog.
		if( mode == StoreMode.Custom ){
			currentType = DialogType.Custom;
		} else {
			currentType = DialogType.StoreBuy;
		}
		Dialog activeDialog = dialogPrefabs.Find( 
			delegate(Dialog d){ 
				return d.Data.Type == currentType; 
			}
		);
		// Slides the dialog upward by 80% of the camera's native height; a native height of 768
		// gives 614.4.
		AnimationManager.MoveTile(
			activeDialog.gameObject, 
			Camera.main.GetComponent<tk2dCamera>().nativeResolutionHeight * 0.8f * Vector3.up, 
			false
		);
		// The dialog stays active during the slide; the coroutine removes the lightbox, waits 0.3
		// seconds and then deactivates the dialog.
		StartCoroutine("DeactivateDialog", activeDialog);
		mode = StoreMode.Store;
	}
	
	IEnumerator DeactivateDialog ( Dialog dialog ) {
		currentScreenRenderer.CloseLightbox();
		yield return new WaitForSeconds(0.3f);
		dialog.gameObject.SetActive(false);
		yield return null;
	}
	
}

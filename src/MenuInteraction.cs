/*
 * Each frame, takes the object returned by InputHandler.GetInteractedObject and sends it to a
 * handler chosen by the mode on top of controller.modeStack, then checks the Escape key. Handlers
 * recognise buttons only by exact GameObject name, play the button sound, and then either call the
 * MenuController at once or schedule one of the private methods below by name with Invoke after
 * 0.5 s. The SFXManager and MenuController are looked up by scene object name in Awake and Start,
 * so objects with those names must exist before this component runs.
 */
using UnityEngine;
using System.Collections.Generic;
using Scripts.Common;
using Scripts.DataLayer.Dialog;
using Scripts.Menu;

public class MenuInteraction : MonoBehaviour {

    /// <summary>
    /// Looked up in Awake and used by every handler that plays the button sound.
    /// </summary>
    private SFXManager currentSFXManager;

    /// <summary>
    /// Maps the modes whose Escape press closes a single dialog to that dialog's type. A mode
    /// missing here (other than Menu, Settings and Story) makes the Escape lookup throw
    /// KeyNotFoundException.
    /// </summary>
    private Dictionary<MenuDisplayMode, DialogType> menuDialogTypeHash =
         new Dictionary<MenuDisplayMode, DialogType> {
            {MenuDisplayMode.Credits, DialogType.Credits },
            {MenuDisplayMode.Custom, DialogType.Custom},
            {MenuDisplayMode.Reset, DialogType.Reset }
    };

    /// <summary>
    /// Set in Start; Update and SoftKeyControls read the top of its modeStack every frame, so that
    /// stack must never be empty or Peek throws InvalidOperationException.
    /// </summary>
    private MenuController controller;

    void Awake() {
        // If no object named "SFXManager" exists, Find returns null and the GetComponent call
        // throws NullReferenceException.
        currentSFXManager = GameObject.Find("SFXManager").GetComponent<SFXManager>();
    }

    // Use this for initialization
    private void Start() {
        controller = GameObject.Find("Controller").GetComponent<MenuController>();
    }

    // Update is called once per frame
    private void Update()
    {
        GameObject interactedObject = InputHandler.GetInteractedObject();
        // Click routing only happens when something was hit, but the Escape check below still runs
        // every frame.
        if (interactedObject != null) {
            // Only one branch runs per frame, and a mode with no branch here ignores clicks.
            MenuDisplayMode mode = controller.modeStack.Peek();
            if(mode == MenuDisplayMode.Menu) {
                MenuInteract(interactedObject);
            }
            else
            if (mode == MenuDisplayMode.Settings) {
                SettingsInteract(interactedObject);
            }
            else
            if (mode == MenuDisplayMode.Story) {
                StoryInteract(interactedObject);
            }
            else
            if (mode == MenuDisplayMode.Custom) {
                CustomInteract(interactedObject);
            }
            else
            if (mode == MenuDisplayMode.Reset) {
                ResetInteract(interactedObject);
            }
            else
            if (mode == MenuDisplayMode.Credits) {
                CreditsInteract(interactedObject);
            }
        }

        // Runs after click handling and reads the mode stack again on its own.
        SoftKeyControls();
    }

    /// <summary>
    /// Handles the Android back key, which maps to Escape. Menu quits the app, Settings and Story
    /// have their own close paths, and every other mode closes its dialog through
    /// menuDialogTypeHash.
    /// </summary>
    private void SoftKeyControls() {
        MenuDisplayMode mode = controller.modeStack.Peek();
        if (Input.GetKeyUp(KeyCode.Escape)) {
            if (mode == MenuDisplayMode.Menu) {
                Application.Quit();
            }
            else {
                if(mode == MenuDisplayMode.Settings) {
                    controller.CloseAllDialogs();
                }
                else
                if(mode == MenuDisplayMode.Story) {
                    controller.DisableStory();
                }
                else {
                    // For example, Escape in Credits mode looks up DialogType.Credits and closes
                    // only that dialog.
                    controller.CloseDialog(menuDialogTypeHash[mode]);
                }
            }
        }
    }

    private void MenuInteract(GameObject interactedObject) {
        if(IsAdventureButtonClick(interactedObject)) {
            currentSFXManager.PlayButtonSound();
            // Invoke resolves the method by its string name, so renaming LoadGame without changing
            // this string stops the call. The scene loads 0.5 s after the sound starts.
            Invoke("LoadGame", .5f);
        }
        else
        if(IsFreeModeButtonClick(interactedObject)) {
            currentSFXManager.PlayButtonSound();
            Invoke("LoadFreeMode", .5f);
        }
        else
        if(IsFacebookClick(interactedObject)) {
            // The first tap logs in when no session is connected; a later tap posts instead.
            // Neither path is delayed.
            if(!DORREVIKSocial.isFacebookConnected()) {
                DORREVIKSocial.LoginToFacebook();
            }
            else {
                DORREVIKSocial.PostToFacebook();
            }
            currentSFXManager.PlayButtonSound();
        }
        else
        if(IsSettingsClick(interactedObject)) {
            currentSFXManager.PlayButtonSound();
            Invoke("SettingsClick", .5f);
        }
    }

    private void CustomInteract(GameObject interactedObject) {
        // Closes every dialog rather than only the Custom one. ResetOperation opens a Custom
        // dialog while the Reset dialog is still open, so this one tap clears both.
        if(IsCloseDialogClick(interactedObject)) {
            currentSFXManager.PlayButtonSound();
            controller.CloseAllDialogs();
        }
    }

    private void CreditsInteract(GameObject interactedObject) {
        // Credits closes only its own dialog and leaves any dialog beneath it open.
        if(IsCloseDialogClick(interactedObject)) {
            currentSFXManager.PlayButtonSound();
            controller.CloseDialog(DialogType.Credits);
        }
    }

    private void SettingsInteract(GameObject interactedObject) {
        // The names tested in this chain are all different, so at most one branch matches a given
        // object.
        if(IsCloseDialogClick(interactedObject)) {
            currentSFXManager.PlayButtonSound();
            controller.CloseAllDialogs();
        }
        else
        if(isStoryClick(interactedObject)) {
            currentSFXManager.PlayButtonSound();
            Invoke("ShowStory", .5f);
        }
        else
        if(isResetClick(interactedObject)) {
            currentSFXManager.PlayButtonSound();
            Invoke("ShowReset", .5f);
        }
        else
        if(isCreditsClick(interactedObject)) {
            currentSFXManager.PlayButtonSound();
            Invoke("ShowCredits", .5f);
        }
        else
        if (isHelpClick(interactedObject)) {
            currentSFXManager.PlayButtonSound();
            // Help only writes a log line and changes no state.
            Debug.Log("Help!");
        }
        else
        if(isMusicClick(interactedObject)) {
            currentSFXManager.PlayButtonSound();
            // Music is handled at once with no Invoke delay, so the menu stays in Settings mode.
            controller.MusicButtonProcess();
        }
        else
        if(isStoreClick(interactedObject)) {
            currentSFXManager.PlayButtonSound();
            Invoke("ShowStore", .5f);
        }
    }

    private void ShowStore() {
        // Loads the scene whose build index is GameConfig.storeLevelIndex.
        Application.LoadLevel(GameConfig.storeLevelIndex);
    }

    private void ShowCredits() {
        controller.ShowDialog(DialogType.Credits, string.Empty, string.Empty);
    }

    private void ShowReset() {
        controller.ShowDialog(DialogType.Reset, string.Empty, string.Empty);
    }

    private void ShowStory() {
        controller.ShowStory();
    }

    private void StoryInteract(GameObject interactedObject) {
        if(isStorySkipClick(interactedObject)) {
            currentSFXManager.PlayButtonSound();
            Invoke("DisableStory", .5f);
        }
    }

    private void DisableStory() {
        controller.DisableStory();
    }

    private void ResetInteract(GameObject interactedObject) {
        // "ResetOK" confirms the reset. "CloseDialog" declines it through isResetDeclined, which
        // tests the same name as IsCloseDialogClick.
        if(isResetConfirmed(interactedObject)) {
            currentSFXManager.PlayButtonSound();
            Invoke("ResetOperation", .5f);
        }
        else
        if(isResetDeclined(interactedObject)) {
            currentSFXManager.PlayButtonSound();
            CloseResetDialog();
        }
    }

    private void ResetOperation() {
        // Clears all saved PlayerPrefs first, then opens a Custom dialog with the message and its
        // button label. The Reset dialog is not closed here.
        PlayerPrefOperations.ResetPlayerPrefs();
        controller.ShowDialog(DialogType.Custom, "Your progress has\nbeen reset!", "Done!");
    }

    private void CloseResetDialog() {
        controller.CloseDialog(DialogType.Reset);
    }

    private void LoadGame() {
        Application.LoadLevel(GameConfig.worldLevelIndex);
    }

    private void LoadFreeMode() {
        Application.LoadLevel(GameConfig.freeLevelIndex);
    }

    private void SettingsClick() {
        controller.ShowSettingsDialog();
    }

    /// <summary>
    /// Each predicate below is an exact, case-sensitive comparison with the GameObject name, so
    /// renaming a scene object breaks its routing.
    /// </summary>
    private bool IsAdventureButtonClick(GameObject interactedObject) {
        return interactedObject.name.Equals("Adventure");
    }

    private bool IsFreeModeButtonClick(GameObject interactedObject) {
        return interactedObject.name.Equals("FreeMode");
    }

    private bool IsFacebookClick(GameObject interactedObject) {
        return interactedObject.name.Equals("icon_facebook");
    }

    private bool IsSettingsClick(GameObject interactedObject) {
        return interactedObject.name.Equals("icon_settings");
    }

    private bool IsCloseDialogClick(GameObject interactedObject) {
        return interactedObject.name.Equals("CloseDialog");
    }

    private bool isCreditsClick(GameObject interactedObject) {
        return interactedObject.name.Equals("Credits");
    }

    private bool isStoryClick(GameObject interactedObject) {
        return interactedObject.name.Equals("Story");
    }

    private bool isStorySkipClick(GameObject interactedObject) {
        // The story skip button is the object named "Back".
        return interactedObject.name.Equals("Back");
    }

    private bool isResetClick(GameObject interactedObject) {
        return interactedObject.name.Equals("Reset");
    }

    private bool isResetConfirmed(GameObject interactedObject) {
        return interactedObject.name.Equals("ResetOK");
    }

    private bool isResetDeclined(GameObject interactedObject) {
        // Matches the same name as IsCloseDialogClick; it is only reached from ResetInteract.
        return interactedObject.name.Equals("CloseDialog");
    }

    private bool isHelpClick(GameObject interactedObject) {
        return interactedObject.name.Equals("Help");
    }

    private bool isMusicClick(GameObject interactedObject) {
        return interactedObject.name.Equals("Music");
    }

    private bool isStoreClick(GameObject interactedObject) {
        return interactedObject.name.Equals("Store");
    }
}

/*
 * Turns named button clicks from CarouselController into scene changes. Play and Back each play a
 * click sound and then, half a second later, either store free-mode settings for the carousel's
 * selected theme and load the game level, or load the menu level.
 */
using UnityEngine;

/// <summary>
/// Main menu logic.
/// </summary>
public class CarouselLogic : MonoBehaviour {
    #region Variables
    public CarouselRenderer carouselRenderer;
    private SFXManager currentSFXManager;
    #endregion
    #region Button Click
    
    void Awake()
    {
        // A scene object named SFXManager must exist, or this lookup throws during Awake.
        currentSFXManager = GameObject.Find("SFXManager").GetComponent<SFXManager>();
    }
    /// <summary>
    /// Clicks the button.
    /// </summary>
    /// <param name="buttonName">Button name.</param>
    public void ClickButton(string buttonName){
        if(buttonName.Equals("Play")){

            currentSFXManager.PlayButtonSound();
            // Invoke resolves the method by its string name, so renaming StartNextLevel or
            // ReturnToMenu breaks these calls without a compile error.
            Invoke("StartNextLevel", 0.5f);
        }else if(buttonName.Equals("Back")){

            currentSFXManager.PlayButtonSound();
            Invoke("ReturnToMenu", 0.5f);

        }
    }
    private void StartNextLevel(){
        GameSession.CreateInGameGameSettingsForFreeMode(carouselRenderer.GetTarget());
        Application.LoadLevel(GameConfig.gameLevelIndex);
    }
    
    public void ReturnToMenu(){
        Application.LoadLevel(GameConfig.menuLevelIndex);
    }
    #endregion
}

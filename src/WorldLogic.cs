using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Scripts;
using Scripts.DataLayer;
using Scripts.DataLayer.Dialog;
using Scripts.Config;
using Scripts.Utilities;
using Scripts.Snippets;

/// <summary>
/// Handles the world screen's buttons and dialogs. mode tracks which dialog is open so that
/// CloseDialog can close it.
/// </summary>
public class WorldLogic : MonoBehaviour {

	private List<Dialog> dialogPrefabs;

	private List<DialogData> worldDialogs;

	public WorldSelectionRenderer worldRenderer;

	// Screen Manager object where we initilaze our world
	private ScreenRenderer currentScreenRenderer;

	// this variable let us to determine which screen we are in at the moment.
	// This is changing as user clicks new buttons which lets us to determine which
	// method of screenManager to use.
	public WorldDisplayMode mode;

	private SFXManager currentSFXManager;

	//Must be references from the world scene.
	public ParticleSystem unlockParticle;
	public GameProgressBar progressBar;

	public WorldLogic()
	{


	}

	void Awake()
	{
		// Needs a GameObject named "SFXManager" in the scene.
		currentSFXManager = GameObject.Find("SFXManager").GetComponent<SFXManager>();
	}

	void Start()
	{
		// World initizations chould be done in here.
		// At first we need to get the referance of the data layer 
		// singleton class, which keeps our screen manager and it needs to
		// be a singleton class.

		currentScreenRenderer = worldRenderer.currentScreenRenderer;

		worldDialogs = XMLReader.CreateDialogsFromXML(AppConfig.WorldDialogs);

		// All Show and Close methods look up their dialogs in this list, so it must be filled
		// before any button is handled.
		dialogPrefabs = currentScreenRenderer.DeployDialogs(worldDialogs);

	}


	// We need to make hardcoded checks to determine if a level is locked or not.
	public void LevelButton(int selectedLevel)
	{

		// -1 is ignored, with no sound.
		if (-1 != selectedLevel)
		{
			currentSFXManager.PlayButtonSound();

			if (selectedLevel <= GameSession.worldProperties.maxOpenedLevel)
			{
				GameSession.worldProperties.selectedLevel = selectedLevel;
				
				// Only the newest opened level can start a new run. It needs its theme unlocked,
				// otherwise the unlock dialog is offered. Earlier levels show their saved score.
				if(GameSession.worldProperties.selectedLevel 
				       == GameSession.worldProperties.maxOpenedLevel)
				{

					if(GameSession.worldProperties.GetThemeOfALevel(GameSession.worldProperties.selectedLevel) 
					       <= GameSession.worldProperties.maxUnlockedTheme)
					{
						// We need to show the test dialog here. 
						Invoke("ShowLevelStartDialog", 0.5f);
					}
					else
					{
						Invoke("ShowUnlockThemeDialog", 0.5f);
					}
				}
				else
				{
					Invoke("ShowOpenedLevelDialog", 0.5f);
				}
			}
			else
			{
				// We need to show locked dialog so the user sees it.
				Invoke("ShowLockedLevelDialog", 0.5f);
			}
			
		}
	}

	public void OperateButton(int buttonId){
		if(0 == buttonId){
			currentSFXManager.PlayButtonSound();
			Invoke("ReturnToMenu", 0.5f);
		}
	}

	// This method is for getting events about which button on that is being
	// operated.
	public void OperateOnDialog(GameObject clickedButton)
	{
		// Buttons are told apart by their GameObject name.
		if (clickedButton.name.Equals("CloseDialog"))
		{
			currentSFXManager.PlayButtonSound();
			CloseDialog();
		}
		else if (clickedButton.name.Equals("Next"))
		{
			currentSFXManager.PlayButtonSound();
			Invoke("LoadGameLevel", 0.5f);
		}
		else if(clickedButton.name.Equals("Unlock"))
		{
			currentSFXManager.PlayButtonSound();
			Invoke("TryToUnlockTheme", 0.5f);
		}
		else if(clickedButton.name.Equals("OpenStore"))
		{
			currentSFXManager.PlayButtonSound();
			CloseDialog();
			Invoke("ShowStoreDialog", 0.5f);
		}
	}

	// We need more functionality for CloseDialos so we can 
	// find out what is the open dialog right now.
	public void CloseDialog()
	{
		if (mode == WorldDisplayMode.BuyCoins)
		{
			CloseDialog(DialogType.BuyCoins);
		}
		else if (this.mode == WorldDisplayMode.LevelStart)
		{
			CloseDialog(DialogType.LevelStartWorld);
		}
		else if (this.mode == WorldDisplayMode.Locked)
		{
			CloseDialog(DialogType.LockedLevel);
		}
		else if (this.mode == WorldDisplayMode.Opened)
		{
			CloseDialog(DialogType.OpenedLevel);
		}
		else if(this.mode == WorldDisplayMode.UnlockTheme)
		{
			CloseDialog(DialogType.UnlockTheme);
		}
		else if(this.mode == WorldDisplayMode.Unlocked)
		{
			CloseDialog(DialogType.ThemeUnlocked);
		}
	}

	private void LoadGameLevel()
	{
		// To save the previous level scores we need to delete the previous level score.
		if(GameSession.worldProperties.selectedLevel 
		   < GameSession.worldProperties.maxOpenedLevel)
		{
			GameSession.DeleteScore(GameSession.worldProperties.selectedLevel);
		}
		
		GameSession.CreateInGameGameSettingsForTheme(GameSession.worldProperties.selectedLevel);
		Application.LoadLevel(GameConfig.gameLevelIndex);

	}

	public void ReturnToMenu()
	{
		Application.LoadLevel(GameConfig.menuLevelIndex);
	}

	private void ShowStoreDialog(){
		Application.LoadLevel(GameConfig.storeLevelIndex);
	}

	private void ShowLockedLevelDialog()
	{
		// We need to show the dialog which is told that the level is locked.
		Dialog targetDialog = dialogPrefabs.Find(d => d.Data.Type == DialogType.LockedLevel);

		// Skips a dialog that is already active, so mode is not reset.
		if (!targetDialog.gameObject.activeSelf)
		{
			currentScreenRenderer.ShowDialog(targetDialog);
			mode = WorldDisplayMode.Locked;

		}
	}

	private void ShowUnlockThemeDialog()
	{
		
		Dialog targetDialog = dialogPrefabs.Find(d => d.Data.Type == DialogType.UnlockTheme);
		if(!targetDialog.gameObject.activeSelf)
		{
			// The price is for the theme that holds the max opened level.
			int unlockCoin = XMLReader.GetCoinForUnlock(GameSession.worldProperties.GetMaxOpenedTheme());
			foreach(DialogEntityBuilder builder in targetDialog.Data.DialogObjects[DialogElement.Text])
			{
				if(builder.Name.Equals("CoinValue"))
				{
					// Coin values under 10 would show as two digits with this format.
					builder.TextMesh.text = string.Format("{0:0,0}",unlockCoin) ;
					builder.TextMesh.maxChars = builder.TextMesh.text.Length;
				}
				else if(builder.Name.Equals("ThemeName")){
					builder.TextMesh.text = EnumUtil.themeNames[GameSession.worldProperties.GetMaxOpenedTheme()];
					builder.TextMesh.maxChars = builder.TextMesh.text.Length;
				}
			}
			
			currentScreenRenderer.ShowDialog(targetDialog);
			mode = WorldDisplayMode.UnlockTheme;
		}
		
	}

	private void ShowLevelStartDialog()
	{
		Dialog targetDialog = dialogPrefabs.Find(d => d.Data.Type == DialogType.LevelStartWorld);

		if (!targetDialog.gameObject.activeSelf)
		{

			foreach(DialogEntityBuilder builder in targetDialog.Data.DialogObjects[DialogElement.Image])
			{
				if(builder.Name.Equals("Pair"))
				{
					string numString = (GameSession.worldProperties.GetSelectedTheme() + 1).ToString();

					// The theme index is zero based. Index 2 becomes "theme_03".
					numString = numString.PadLeft(2, '0');

					numString = "theme_" + numString;
					builder.ChangeImage(numString);
				}
			}

			foreach (DialogEntityBuilder builder in targetDialog.Data.DialogObjects[DialogElement.Text])
			{

				if (builder.Name.Equals("Title"))
				{
					builder.TextMesh.text = Snippets.openLevelDialogTitles[GameSession.worldProperties.GetSelectedTheme()];
					builder.TextMesh.maxChars = builder.TextMesh.text.Length;
					builder.TextMesh.transform.localScale = 0.65f * Vector3.one;
				}
				else if (builder.Name.Equals("Message"))
				{

					builder.TextMesh.text = Snippets.openLevelDialogTexts[GameSession.worldProperties.GetSelectedTheme()];
					builder.TextMesh.maxChars = builder.TextMesh.text.Length;
				}
				
			}

			currentScreenRenderer.ShowDialog(targetDialog);
			mode = WorldDisplayMode.LevelStart;

		}
	}

	private void ShowBuyCoinDialog(){
		Dialog targetDialog = dialogPrefabs.Find(d => d.Data.Type == DialogType.BuyCoins);
		
		if (!targetDialog.gameObject.activeSelf)
		{
			foreach(DialogEntityBuilder builder in targetDialog.Data.DialogObjects[DialogElement.Text])
			{
				if(builder.Name.Equals("CoinValue"))
				{
					if(GameSession.worldProperties.totalScore > 9){
						builder.TextMesh.text = string.Format("{0:0,0}", GameSession.worldProperties.totalScore);
					}
					else{
						builder.TextMesh.text = GameSession.worldProperties.totalScore.ToString();
					}
					builder.TextMesh.maxChars = builder.TextMesh.text.Length;
					builder.TextMesh.transform.localScale = 0.65f * Vector3.one;
				}
			}
			currentScreenRenderer.ShowDialog(targetDialog);
			mode = WorldDisplayMode.BuyCoins;
			
		}
	}

	private void ShowOpenedLevelDialog()
	{
		Dialog targetDialog = dialogPrefabs.Find(d => d.Data.Type == DialogType.OpenedLevel);

		// The score text is refreshed even when the dialog is already active.
		foreach (DialogEntityBuilder builder in targetDialog.Data.DialogObjects[DialogElement.Text])
		{
			if (builder.Name.Equals("Score"))
			{
				builder.TextMesh.anchor = TextAnchor.MiddleLeft;

				int score = GameSession.GetThemeScore(GameSession.worldProperties.selectedLevel);

				if(score > 9){
					builder.TextMesh.text = string.Format("{0:0,0}", score);
				}
				else{
					builder.TextMesh.text = score.ToString();
				}

				builder.TextMesh.maxChars = builder.TextMesh.text.Length;
			}
		}

		if (!targetDialog.gameObject.activeSelf)
		{
			currentScreenRenderer.ShowDialog(targetDialog);
			mode = WorldDisplayMode.Opened;
		}
	}

	private void CloseDialog(DialogType type)
	{
		
		// We need to close the currently opened dialog with a cool
		// animation.

		Dialog targetDialog = dialogPrefabs.Find(d => d.Data.Type == type);

		// Slides the dialog up by 80% of the native height.
		AnimationManager.MoveTile(targetDialog.gameObject, worldRenderer.mainCamera.nativeResolutionHeight * 0.8f* Vector3.up, false);

		// The dialog is deactivated after the slide, in DeactivateDialog.
		StartCoroutine("DeactivateDialog", targetDialog);

		// Setting the mode to world screen display so we need to render our start world
		mode =  WorldDisplayMode.World;
		
	}

	//Unlock Operations.
	private void TryToUnlockTheme()
	{
		// The price is read again at click time, not taken from the shown dialog.
		int unlockCoin = XMLReader.GetCoinForUnlock(GameSession.worldProperties.GetMaxOpenedTheme());

		// The user needs to have enough money to unlock a theme.
		if (GameSession.worldProperties.totalScore >= unlockCoin)
		{
			//Reduce the spent coins.
			int oldWorldScore = GameSession.worldProperties.totalScore;
			// The old and new totals are captured around the subtraction so that the count
			// animation runs between them.
			GameSession.worldProperties.totalScore = GameSession.worldProperties.totalScore - unlockCoin;
			int newWorldScore =	GameSession.worldProperties.totalScore;

			//Unlock required Theme.
			GameSession.worldProperties.maxUnlockedTheme++;

			//Save unlocked theme and remaining totalScore in worldProperties
			PlayerPrefOperations.SaveWorldScreenUnlockTheme(
				GameSession.worldProperties.totalScore, 
				GameSession.worldProperties.maxUnlockedTheme);

			//Update Theme screen with new unlocked themes.
			progressBar.UpdateScore(newWorldScore , oldWorldScore);
			// Runs after maxUnlockedTheme is raised, so that levels in the new theme open.
			worldRenderer.UpdateOpenedLevels();

			Invoke("ShowUnlockedDialog", 0.5f);

		}
		else
		{
			Invoke("ShowBuyCoinDialog", 0.5f);
		}

		// Finally Close This Dialog
		CloseDialog(DialogType.UnlockTheme);

	}

	private void ShowUnlockedDialog()
	{
		Dialog targetDialog = dialogPrefabs.Find(d => d.Data.Type == DialogType.ThemeUnlocked);
		if(!targetDialog.gameObject.activeSelf)
		{
			currentScreenRenderer.ShowDialog(targetDialog);
			mode = WorldDisplayMode.Unlocked;
			unlockParticle.Play();
			currentSFXManager.PlayThemeUnlockedSound();
		}

	}

	private IEnumerator DeactivateDialog(Dialog dialog)
	{

		currentScreenRenderer.CloseLightbox();
		// Waits so that the slide and lightbox close can play before the dialog is hidden.
		yield return new WaitForSeconds(0.3f);

		dialog.gameObject.SetActive(false);

		yield return null;
	}
}

/*
 * Runs a card-matching round. A tile tap goes through ProcessInGameInteraction, which first checks
 * whether an on-screen item button was hit and otherwise flips the tile through SetOpenCR. Flipped
 * tiles collect in the openedTiles queue. Once two are queued they are taken as a pair and held in
 * processingTiles while a coroutine chain shows them, then either removes a match (scoring, or
 * collecting a bomb, potion or flip-all item) or closes a mismatch. Most steps move GameSession
 * through states such as Flipping, card showing, pop-ups and InGame, so coroutines are chained
 * with yield return StartCoroutine to keep that order. Pausing sets Time.timeScale to zero and
 * later restores the value saved in Awake.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Scripts.DataLayer.Dialog;
using Scripts.Utilities;

/// <summary>
/// Coroutines and delayed calls here are started by string name through StartCoroutine and Invoke,
/// so renaming any of these methods silently breaks the calls that refer to it.
/// </summary>
public class GameLogic : MonoBehaviour
{
    private const float popUpTime = 1.5f; // in seconds, for every kind of pop-up; e.g. Bomb, Potion, FlipAll
    /// <summary>
    /// Delay before RestartLevel and before WaitAndLoadNextLevel, applied through Invoke.
    /// </summary>
    public const float endLevelDialogTime = 0.5f;
	public GamePlayRenderer currentSceneRenderer;
    public Timer currentTimer;
    public ParticleSystem potionParticle;
    public ParticleSystem bombParticle;
    public tk2dSpriteAnimation cartoonBombAnimation;
    public tk2dCamera effectCamera;
	public tk2dTextMesh dimensions;
    /// <summary>
    /// Four clones of bombParticle made in Awake; BombParticleAnimation uses the clone at each
    /// bombed tile's index.
    /// </summary>
    private ParticleSystem[] bombParticleArray;
    /// <summary>
    /// Holds each flipped tile with its index in tileList, in flip order. SetOpenCR takes them two
    /// at a time, and both SetOpenCR and Flip check it to skip tiles that are already counted as
    /// open.
    /// </summary>
    private Queue<KeyValuePair<int, DORREVIKTile>> openedTiles = new Queue<KeyValuePair<int, DORREVIKTile>>();
    /// <summary>
    /// Pairs that are being shown and resolved. SetOpenCR ignores taps on any tile inside them, and
    /// FlipAllCardsLogic clears the whole list.
    /// </summary>
    private List<DORREVIKTile[]> processingTiles = new List<DORREVIKTile[]>();

    /// <summary>
    /// Saved by PauseGame and given back to GameSession by ContinueGame and BackToWorlds.
    /// </summary>
    private SessionState stateBeforePause;
    /// <summary>
    /// Saved so that unpausing restores the scene's own time scale instead of assuming 1.
    /// </summary>
    private float defaultTimeScale;
    private SFXManager currentSFXManager;

    void Awake()
    {
        // Read here, before any pause can set the time scale to zero.
        defaultTimeScale = Time.timeScale;
        bombParticleArray = new ParticleSystem[4];
        for(int i=0; i<bombParticleArray.Length; i++)
        {
            // Each clone is placed under the template's parent, so it sits in the same part of the
            // hierarchy as the original.
            bombParticleArray[i] = (ParticleSystem) Instantiate(bombParticle);
            bombParticleArray[i].transform.parent = bombParticle.transform.parent;
        }
		// Writes the screen resolution into the dimensions text, for example "1280 x 720".
		dimensions.text = Screen.width.ToString() +" x "+ Screen.height.ToString();
        // The lookup is by GameObject name; if no object named SFXManager exists, Find returns
        // null and GetComponent throws.
        currentSFXManager = GameObject.Find("SFXManager").GetComponent<SFXManager>();
    }

    public void SetOpen(GameObject openedGameObject)
    {
        // Each tap starts a separate SetOpenCR, so several can run at once and share openedTiles
        // and processingTiles.
        StartCoroutine("SetOpenCR", openedGameObject);
    }

    private IEnumerator SetOpenCR(GameObject openedGameObject)
    {
        // Scans tileList to find the tapped object; the index found becomes the key stored in
        // openedTiles.
        for(int i = 0; i < GameSession.inGameProperties.currentScene.tileList.Count; i++)
        {
            if(GameSession.inGameProperties.currentScene.tileList[i].tGameObject == openedGameObject)
            {
                bool isOpenedYet = false;
                // A tile counts as already open if its index is queued in openedTiles or its own
                // isOpened flag is set.
                foreach(KeyValuePair<int, DORREVIKTile> pair in openedTiles)
                {
                    if(pair.Key == i)
                    {
                        isOpenedYet = true;
                        break;
                    }
                }
                if(!isOpenedYet && GameSession.inGameProperties.currentScene.tileList[i].isOpened)
                {
                    isOpenedYet = true;
                }
                bool isProcessing = false;
                // A tile is also refused if it belongs to a pair still being resolved, or if it
                // has an iTween component, which this code takes to mean it is still animating.
                foreach(DORREVIKTile[] tiles in processingTiles)
                {
                    foreach(DORREVIKTile t in tiles)
                    {
                        if(t.tGameObject == openedGameObject)
                        {
                            isProcessing = true;
                            break;
                        }
                    }
                    if(isProcessing)
                        break;
                }
                if(!isProcessing && openedGameObject.GetComponent<iTween>() != null)
                {
                    isProcessing = true;
                }
                if(isOpenedYet == false && isProcessing == false)
                {
                    // The tile is queued before its flip animation starts, so a second tap during
                    // the animation already finds it in openedTiles.
                    openedTiles.Enqueue(new KeyValuePair<int, DORREVIKTile>(i, GameSession.inGameProperties.currentScene.tileList[i]));
                    currentSFXManager.PlayCardFlipSound();
                    // Waits for the whole flip, two 0.15 s waits in OpenTileAnimAndLogic, before
                    // the pair check below runs.
                    yield return StartCoroutine("OpenTile", GameSession.inGameProperties.currentScene.tileList[i]);
                }
            }
        }

        // Only pairs are resolved. With one tile queued nothing happens; with two or more, the two
        // oldest are taken. For example, taps on A, B and C resolve A with B, while C waits for a
        // partner.
        if (openedTiles.Count > 1)
        {
            KeyValuePair<int, DORREVIKTile>[] openedTilesPairs = new KeyValuePair<int, DORREVIKTile>[2];
            DORREVIKTile[] openedTilesArray = new DORREVIKTile[2];

            openedTilesPairs[0] = openedTiles.Dequeue();
            openedTilesPairs[1] = openedTiles.Dequeue();

            openedTilesArray[0] = openedTilesPairs[0].Value;
            openedTilesArray[1] = openedTilesPairs[1].Value;

            // Registering the pair makes SetOpenCR ignore taps on these two tiles until the chain
            // below finishes.
            processingTiles.Add(openedTilesArray);

            // A match gets the SameCardShowing pause and is then removed; a mismatch gets
            // DifferentCardShowing and is then closed. Both paths wait GameConfig.cardOpenDuration
            // inside ShowCards.
            if (CheckEqualityOfOpenedCards(openedTilesArray))
            {
                yield return StartCoroutine("ShowCards", false);
                yield return StartCoroutine("OperateOnSameCards", openedTilesArray);
            }
            else
            {
                yield return StartCoroutine("ShowCards", true);
                yield return StartCoroutine("OperateOnDifferentCards", openedTilesArray);
            }

            // Removes the same array instance that was added above; for arrays, List.Remove
            // compares by reference.
            processingTiles.Remove(openedTilesArray);

    }
    }

    /// <summary>
    /// Starts the rotation at once, then waits for the face change and the state reset.
    /// </summary>
    private IEnumerator OpenTile(DORREVIKTile openedTile)
    {
        OpenTileAnimation(openedTile);
        yield return StartCoroutine("OpenTileAnimAndLogic", openedTile);
    }

    /// <summary>
    /// The close logic is started without waiting, so callers such as CloseCards return before the
    /// tiles are face down.
    /// </summary>
    private void CloseTile(DORREVIKTile openedTile)
    {
        // The single flop sound is skipped during flip-all, where FlipAllCardsLogic plays one
        // flop-all sound for every card instead.
        if(!GameSession.IsInFlippingAll())
        {
            currentSFXManager.PlayCardFlopSound();
        }
        CloseTileAnimation(openedTile);
        StartCoroutine("CloseTileAnimAndLogic", openedTile);
    }

    private void CloseTileAnimation(DORREVIKTile openedTile)
    {
        // State moves to Flipping only when GameSession allows flips; the rotation runs either
        // way.
        if (GameSession.CanCardsFlippable())
        {
            GameSession.ChangeGameState(SessionState.Flipping);
        }
        AnimationManager.RotateTile(openedTile);
    }

    private IEnumerator CloseTileAnimAndLogic(DORREVIKTile openedTile)
    {
        // The face changes after the first 0.15 s, about halfway through the rotation. After
        // another 0.15 s the state goes back to InGame.
        yield return new WaitForSeconds(0.15f);
        openedTile.SetOpen(false);
        yield return new WaitForSeconds(0.15f);
        // Goes back to InGame only if GameSession still reports the flipping state, so a state
        // entered during the waits is kept.
        if (GameSession.IsInFlippingState())
        {
            GameSession.ChangeGameState(SessionState.InGame);
        }
    }

    private void OpenTileAnimation(DORREVIKTile openedTile)
    {
        if (GameSession.CanCardsFlippable())
        {
            GameSession.ChangeGameState(SessionState.Flipping);
        }

        AnimationManager.RotateTile(openedTile);
    }

    /// <summary>
    /// Same timing as CloseTileAnimAndLogic, but turns the tile face up.
    /// </summary>
    private IEnumerator OpenTileAnimAndLogic(DORREVIKTile openedTile)
    {
        yield return new WaitForSeconds(0.15f);
        openedTile.SetOpen(true);
        yield return new WaitForSeconds(0.15f);
        if (GameSession.IsInFlippingState())
        {
            GameSession.ChangeGameState(SessionState.InGame);
        }
    }

    /// <summary>
    /// Compares the tapped object with the item UI sprites by GameObject name, not by reference. It
    /// returns true on any name match, even for an item type with no case below, and that keeps the
    /// tap from reaching the tiles.
    /// </summary>
    public bool CheckForGameUIInteraction(GameObject openedGameObject)
    {
        bool isSuccess = false;
        string openedGameObjectName = openedGameObject.name;
        foreach (KeyValuePair<ItemUITypes, tk2dSprite> pair in GameUI.itemUISprites)
        {
            if(pair.Value.gameObject.name.Equals(openedGameObjectName))
            {
                isSuccess = true;
                switch (pair.Key)
                {
                    case ItemUITypes.RightCircle:
                        TryFlipAllCards();
                        break;
                    case ItemUITypes.LeftCircle:
                        TryUseBomb();
                        break;
                    case ItemUITypes.Pause:
                        currentSFXManager.PlayButtonSound();
                        // PauseGame runs 0.5 s later through Invoke. Invoke uses scaled time, and
                        // the time scale only drops to zero inside PauseGame, so the delay still
                        // runs out.
                        Invoke("PauseGame", 0.5f);
                        break;
                }
            }
        }
        return isSuccess;
    }

    public void PauseGame()
    {
        // Saving the current state lets ContinueGame return to it even if that state was a pop-up
        // or a card-showing state.
        stateBeforePause = GameSession.inGameProperties.currentState;
        GameSession.ChangeGameState(SessionState.OnPause);

        // A zero time scale freezes WaitForSeconds coroutines and Invoke timers until ContinueGame
        // or BackToWorlds restores defaultTimeScale.
        Time.timeScale = 0f;
    }

    public void ContinueGame()
    {
        // Looks for the pause dialog instance by its data type among the renderer's dialogs; Find
        // returns null if none matches.
        Dialog pausegameDialog =
            currentSceneRenderer.dialogPrefabs.Find(
                delegate(Dialog d)
                {
                    return d.Data.Type == DialogType.Pause;
                });

        currentSceneRenderer.CloseDialog(pausegameDialog);
        // Returns to the state saved by PauseGame before time starts running again.
        GameSession.ChangeGameState(stateBeforePause);

        Time.timeScale = defaultTimeScale;
    }

    public void FailTheGame()
    {
		// RestartLevel runs after endLevelDialogTime, 0.5 s.
		Invoke("RestartLevel", endLevelDialogTime);
    }

    public void ProcessFailButton(GameObject InteractedObject)
    {
        string gameObjectName = InteractedObject.name;
        // The level-failed dialog data is read from the scene; its button entries are matched to
        // the tapped object by name.
        DialogData levelFailedData =
            GameSession.inGameProperties.currentScene.Dialogs.Find(
            delegate(DialogData d)
            {
                return d.Type == DialogType.LevelFailed;
            });

        List<DialogEntityBuilder> buttonsData = levelFailedData.DialogObjects[DialogElement.Button];
        foreach (DialogEntityBuilder buttonData in buttonsData)
        {
            if (buttonData.Name.Equals(gameObjectName))
            {
                currentSFXManager.PlayButtonSound();
                // Only the LevelFailed button type does anything; any other matched button just
                // plays the click sound.
                switch (buttonData.buttonType)
                {
                    case ButtonType.LevelFailed:
                        FailTheGame();
                        break;
                }
            }
        }
    }

    private void RestartLevel()
    {
        GameSession.RestartLevel();
    }

    public void StartGame()
    {
        Dialog startgameDialog =
            currentSceneRenderer.dialogPrefabs.Find(
                delegate(Dialog d)
                {
                    return d.Data.Type == DialogType.InGameStart;
                });

        currentSceneRenderer.CloseDialog(startgameDialog);
        GameSession.ChangeGameState(SessionState.InGame);
    }

    private void BackToWorlds()
    {
        // Time scale is restored before the Invoke calls below, because with a zero time scale
        // those Invoke timers would never run out.
        GameSession.ChangeGameState(stateBeforePause);

        Time.timeScale = defaultTimeScale;
        // Resets the sprite pool's tile index before the scene changes.
        SpritePool.ResetTileIndex();
        // Free mode loads the free-level scene and any other mode loads the world scene, each by
        // its build index in GameConfig, 0.5 s later.
        if(GameSession.isFreeMode())
        {
            Invoke("LoadFreeLevel", 0.5f);
        }
        else
        {
            Invoke("LoadWorldLevel", 0.5f);
        }
    }

    private void LoadWorldLevel()
    {
        Application.LoadLevel(GameConfig.worldLevelIndex);
    }

    private void LoadFreeLevel()
    {
        Application.LoadLevel(GameConfig.freeLevelIndex);
    }

    public void ProcessInGameInteraction(GameObject openedGameObject)
    {
        if(!CheckForGameUIInteraction(openedGameObject))
            // If the player doesn't collect an item, flip cards normally.
        {
            // Tiles flip only when GameSession allows it; otherwise the tap is dropped.
            if (GameSession.CanCardsFlippable())
            {
                SetOpen(openedGameObject);
            }
        }
    }

    public void ProcessPauseDialogInteraction(GameObject openedGameObject)
    {
        string gameObjectName = openedGameObject.name;
        DialogData pauseData =
            GameSession.inGameProperties.currentScene.Dialogs.Find(
            delegate(DialogData d)
            {
                return d.Type == DialogType.Pause;
            });

        // Pause buttons are matched by name against the pause dialog's data. Continue resumes the
        // game; Menu leaves for the world or free-level scene.
        List<DialogEntityBuilder> buttonsData = pauseData.DialogObjects[DialogElement.Button];
        foreach (DialogEntityBuilder buttonData in buttonsData)
        {
            if (buttonData.Name.Equals(gameObjectName))
            {
                currentSFXManager.PlayButtonSound();
                switch (buttonData.buttonType)
                {
                    case ButtonType.PauseContinue:
                        ContinueGame();
                        break;
                    case ButtonType.Menu:
                        BackToWorlds();
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Matches the tapped object against the end-level dialog's buttons. The share button posts the
    /// current theme name and score and leaves the dialog open, and the next-level button ends the
    /// level.
    /// </summary>
    public void ProcessEndLevelDialogInteraction(GameObject openedGameObject)
    {
        string gameObjectName = openedGameObject.name;
        DialogData endData =
            GameSession.inGameProperties.currentScene.Dialogs.Find(
                delegate(DialogData d)
                {
                    return d.Type == DialogType.EndLevel;
                });

        List<DialogEntityBuilder> buttonsData = endData.DialogObjects[DialogElement.Button];
        foreach (DialogEntityBuilder buttonData in buttonsData)
        {
            if (buttonData.Name.Equals(gameObjectName))
            {
                currentSFXManager.PlayButtonSound();
                switch (buttonData.buttonType)
                {
                    case ButtonType.Facebook:
                        DORREVIKSocial.PostEndGameToFacebook(EnumUtil.themeNames[GameSession.GetCurrentTheme()], GameSession.inGameProperties.currentScore.ToString());
                        break;
                    case ButtonType.NextLevel:
                        ProcessNextLevelButton();
                        break;
                }
            }
        }
    }

    public void ProcessStartDialogInteraction(GameObject openedGameObject)
    {
        string gameObjectName = openedGameObject.name;

        // The start dialog is checked against the fixed name "OKButton" rather than its dialog
        // data.
        if(gameObjectName.Equals("OKButton"))
        {
            currentSFXManager.PlayButtonSound();
            StartGame();
        }
    }

    void GameSucceed()
    {
        StartCoroutine("GameSucceedTeasing");
    }

    /// <summary>
    /// Enters kingPopUp, waits popUpTime (1.5 s), and then ClosePopUp moves the session to
    /// EndLevelDialog.
    /// </summary>
    private IEnumerator GameSucceedTeasing()
    {
        GameSession.ChangeGameState(SessionState.kingPopUp);
        yield return new WaitForSeconds(popUpTime);
        yield return StartCoroutine("ClosePopUp");
    }

    public void ProcessNextLevelButton()
    {
        Dialog endLevelDialog =
            currentSceneRenderer.dialogPrefabs.Find(
                delegate(Dialog d)
                {
                    return d.Data.Type == DialogType.EndLevel;
                });

        // Closes the end-level dialog, marks the session as succeeded, and loads the next level
        // 0.5 s later.
        currentSceneRenderer.CloseDialog(endLevelDialog);
        
		GameSession.ChangeGameState(SessionState.succeed);
		Invoke("WaitAndLoadNextLevel", endLevelDialogTime);
    }

    private void WaitAndLoadNextLevel()
    {
		// The star count comes from the renderer's timer at load time, not at the moment of the
		// tap.
		GameSession.StartNextLevel(currentSceneRenderer.currentTimer.GetStarCount());
    }

    #region OperateOnCards
    private IEnumerator OperateOnSameCards(DORREVIKTile[] openedTilesArray)
    {
        if (areCardsSpecial(openedTilesArray))
        {
			yield return StartCoroutine("OperateOnSpecialCards", openedTilesArray);
        }
        else
        {
            yield return StartCoroutine("OperateOnNormalCards", openedTilesArray);
        }
    }

    private IEnumerator OperateOnDifferentCards(DORREVIKTile[] openedTilesArray)
    {
        // A mismatch breaks the combo streak before the two cards are turned back over.
        GameSession.ResetConsecutiveness();
        yield return StartCoroutine("CloseCards", openedTilesArray);
    }

    /// <summary>
    /// Cards can match only if both are special or both are normal. In Flags free mode, normal
    /// cards have numeric sprite names and pair with a neighbour: an even index n matches n-1, and
    /// an odd n matches n+1. For example, 4 pairs with 3 and 7 with 8. In every other case the
    /// sprite names must be equal.
    /// </summary>
    private bool CheckEqualityOfOpenedCards(DORREVIKTile[] openedTilesArray)
    {
        if(openedTilesArray[0].isSpecial == openedTilesArray[1].isSpecial)
        {
            if (GameSession.isFreeMode())
            {
                if( GameSession.GetFreeMode() == FreeModeTypes.Flags )
                {
                    if (areCardsSpecial(openedTilesArray))
                    {
                        return openedTilesArray[0].tileFG.CurrentSprite.name.Equals(openedTilesArray[1].tileFG.CurrentSprite.name);
                    }
                    int[] indices = new int[openedTilesArray.Length];
                    // int.Parse throws a FormatException if a normal card's sprite name in Flags
                    // mode is not a whole number.
                    indices[0] = int.Parse(openedTilesArray[0].tileFG.CurrentSprite.name);
                    indices[1] = int.Parse(openedTilesArray[1].tileFG.CurrentSprite.name);

                    if(indices[0]%2 == 0)
                    {
                        return (indices[0]-1 == indices[1]);
                    }
                    else
                    {
                        return (indices[0]+1 == indices[1]);
                    }

                }
                else
                {
                    return openedTilesArray[0].tileFG.CurrentSprite.name.Equals(openedTilesArray[1].tileFG.CurrentSprite.name);
                }
            }
            else
            {
                return openedTilesArray[0].tileFG.CurrentSprite.name.Equals(openedTilesArray[1].tileFG.CurrentSprite.name);
            }
        }
        return false;
    }

    private bool areCardsSpecial(DORREVIKTile[] openedTilesArray)
    {
        return (openedTilesArray[0].isSpecial && openedTilesArray[1].isSpecial);
    }

    private IEnumerator OperateOnSpecialCards(DORREVIKTile[] openedTilesArray)
    {
        // Only the first card's type is checked, because equality has already been confirmed. An
        // unlisted type does nothing beyond the one-frame yield at the end.
        switch (openedTilesArray[0].type)
        {
            case TileType.BOMB:
                yield return StartCoroutine("CollectBomb", openedTilesArray);
                break;
            case TileType.POTION:
                yield return StartCoroutine("CollectPotion", openedTilesArray);
                break;
            case TileType.FLIPALL:
                yield return StartCoroutine("CollectFlipAll", openedTilesArray);
                break;
        }
        yield return null;
    }

    private void TryUseBomb()
    {
        // A bomb needs both stock and the InGame state. The failure sound plays only when the
        // count is zero, so a tap in another state with bombs in stock is ignored without a sound.
        if (GameSession.inGameProperties.bombCount > 0 && GameSession.inGameProperties.currentState == SessionState.InGame)
        {
            StartCoroutine("UseBomb");
            // StartCoroutine runs UseBomb up to its first wait before this line, so the tiles are
            // already chosen and the state is Bombing when the bomb count drops.
            GameSession.DropBomb();
        }
        else if (GameSession.inGameProperties.bombCount == 0)
        {
            currentSFXManager.PlayBombFailedSound();
        }
    }

    private void TryFlipAllCards()
    {
        // Flip-all likewise needs stock and InGame; when it is refused, no sound plays.
        if(GameSession.inGameProperties.flipAllCount > 0 && GameSession.inGameProperties.currentState == SessionState.InGame)
        {
            StartCoroutine("FlipAllCards");
            GameSession.DropFlipAll();
        }
    }

    #region CollectBomb
    /// <summary>
    /// Order of steps: the pop-up, then the flying bombs, coins and hidden cards, then the bomb is
    /// added and the pair is scored.
    /// </summary>
    private IEnumerator CollectBomb(DORREVIKTile[] openedTilesArray)
    {
        yield return StartCoroutine("CollectBombTeasing");
        yield return StartCoroutine("CollectBombAnimation", openedTilesArray);
        CollectBombLogic(openedTilesArray);
    }

    private IEnumerator CollectBombAnimation(DORREVIKTile[] operatingCards)
    {
        FlyingBomb(operatingCards);
        yield return StartCoroutine("AnimateOnNormalCards", operatingCards);
    }

    /// <summary>
    /// Each tile sends out one bomb sprite from the pool, flying to the bomb UI icon;
    /// RemoveFlyingObject releases it 0.3 s later, and the icon pops.
    /// </summary>
    private void FlyingBomb(DORREVIKTile[] operatingCards)
    {
        foreach (DORREVIKTile tile in operatingCards)
        {
            tk2dSprite newFlyingObject = SpritePool.AllocateFlyingObject(UISpriteTypes.Bomb);
            GameSession.inGameProperties.currentScene.AddFlyingObject(UISpriteTypes.Bomb, newFlyingObject);

            currentSceneRenderer.InitializeFlyingObject(newFlyingObject, tile, ItemUITypes.Bomb);

            Vector3 uiBombPosition = GameUI.itemUISprites[ItemUITypes.Bomb].transform.position;

            AnimationManager.FlyObject(newFlyingObject.gameObject, uiBombPosition);
            StartCoroutine("RemoveFlyingObject", newFlyingObject);
        }
        AnimationManager.PopTile(GameUI.itemUISprites[ItemUITypes.Bomb].gameObject, 0.3f);
    }

    private IEnumerator CollectBombTeasing()
    {
        GameSession.ChangeGameState(SessionState.bombPopUp);
        yield return new WaitForSeconds(popUpTime);
        yield return StartCoroutine("ClosePopUp");
    }

    private void CollectBombLogic(DORREVIKTile[] openedTilesArray)
    {
        GameSession.AddBomb();
        OperateOnNormalCardsLogic(openedTilesArray);
    }
    #endregion

    #region CollectPotion
    /// <summary>
    /// Unlike bomb and flip-all, a potion pair adds no score. It only counts two opened cards
    /// before the success check.
    /// </summary>
    private IEnumerator CollectPotion(DORREVIKTile[] openedTilesArray)
    {
        yield return StartCoroutine("CollectPotionTeasing");
        yield return StartCoroutine("CollectPotionAnimAndLogic", openedTilesArray);
        yield return StartCoroutine("CollectPotionEndingAnimation", openedTilesArray);
        
        GameSession.AddOpenedCards(2);
        if (CheckGameSuccess())
        {
            GameSucceed();
        }
    }
  
    private IEnumerator CollectPotionAnimAndLogic(DORREVIKTile[] operatingCards)
    {
        // The layout is shuffled unless the potion pair is the last two cards left, for example
        // goal 20 with 18 already opened.
        if (GetNumberOfRemainingCards() != 2)
        {
            currentSceneRenderer.ShuffleTileSlotLayouts();
        }
        yield return new WaitForSeconds(0.3f);
    }

    private IEnumerator CollectPotionEndingAnimation(DORREVIKTile[] operatingCards)
    {
        yield return StartCoroutine("AnimateOnNormalCards", operatingCards);
    }

    private IEnumerator CollectPotionTeasing()
    {
        // The potion pop-up, particles and sound are also skipped for the last pair, so the final
        // match ends the level without a pop-up.
        if (GetNumberOfRemainingCards() != 2)
        {
            GameSession.ChangeGameState(SessionState.potionPopUp);
            yield return new WaitForSeconds(popUpTime);
            PlayPotionParticle();
            currentSFXManager.PlayPotionSound();
            yield return StartCoroutine("ClosePopUp");
        }
    }

    private void PlayPotionParticle()
    {
        potionParticle.Play();
        // Particles run for 2 s of scaled time, then StopPotionParticle ends them.
        Invoke("StopPotionParticle", 2f);
    }

    private void StopPotionParticle()
    {
        potionParticle.Stop();
    }
    #endregion

    #region CollectFlipAll
    /// <summary>
    /// Same order as CollectBomb: pop-up, then animation, then the flip-all is added and the pair
    /// is scored.
    /// </summary>
    private IEnumerator CollectFlipAll(DORREVIKTile[] openedTilesArray)
    {
        yield return StartCoroutine("CollectFlipAllTeasing");
        yield return StartCoroutine("CollectFlipAllAnimation", openedTilesArray);
        CollectFlipAllLogic(openedTilesArray);
    }

    private IEnumerator CollectFlipAllTeasing()
    {
        GameSession.ChangeGameState(SessionState.flipAllPopUp);
        yield return new WaitForSeconds(popUpTime);
        yield return StartCoroutine("ClosePopUp");
    }

    private IEnumerator CollectFlipAllAnimation(DORREVIKTile[] operatingCards)
    {
        OracleAnimation(operatingCards);
        yield return StartCoroutine("AnimateOnNormalCards", operatingCards);
    }

    /// <summary>
    /// Each matched tile sends a pooled Oracle sprite to the Oracle UI icon, which pops once all
    /// are launched.
    /// </summary>
    private void OracleAnimation(DORREVIKTile[] operatingCards)
    {
        foreach (DORREVIKTile tile in operatingCards)
        {
            tk2dSprite newFlyingObject = SpritePool.AllocateFlyingObject(UISpriteTypes.Oracle);
            GameSession.inGameProperties.currentScene.AddFlyingObject(UISpriteTypes.Oracle, newFlyingObject);

            currentSceneRenderer.InitializeFlyingObject(newFlyingObject, tile, ItemUITypes.Oracle);

            Vector3 uiOraclePosition = GameUI.itemUISprites[ItemUITypes.Oracle].transform.position;

            AnimationManager.FlyObject(newFlyingObject.gameObject, uiOraclePosition);
            StartCoroutine("RemoveFlyingObject", newFlyingObject);
        }
        AnimationManager.PopTile(GameUI.itemUISprites[ItemUITypes.Oracle].gameObject, 0.3f);
    }

    private void CollectFlipAllLogic(DORREVIKTile[] openedTilesArray)
    {
        GameSession.AddFlipAll();
        OperateOnNormalCardsLogic(openedTilesArray);
    }
    #endregion
    #endregion

    private IEnumerator UseBomb()
    {
        DORREVIKTile[] bombedTiles;
        // Flags free mode picks tiles with SelectRandomFlags; every other mode uses
        // SelectRandomPairs. Both use GameConfig.bombPower.
        if(GameSession.isFreeMode() && GameSession.GetFreeMode() == FreeModeTypes.Flags)
        {
            bombedTiles = GameSession.inGameProperties.currentScene.SelectRandomFlags(GameConfig.bombPower);
        }
        else
        {
            bombedTiles = GameSession.inGameProperties.currentScene.SelectRandomPairs(GameConfig.bombPower);
        }

        GameSession.ChangeGameState(SessionState.Bombing);
        yield return StartCoroutine("UseBombAnimation", bombedTiles);
        // State returns to InGame before scoring, so if UseBombLogic finishes the level,
        // GameSucceed's kingPopUp state comes after it.
        GameSession.ChangeGameState(SessionState.InGame);
        UseBombLogic(bombedTiles);

    }

    IEnumerator UseBombAnimation(DORREVIKTile[] bombedTiles)
    {
        currentSFXManager.PlayBombSound();
        // The cartoon explosion is not waited on; the 0.6 s shake matches the wait that follows.
        StartCoroutine("BombCartoonAnimation", bombedTiles);
        foreach(DORREVIKTile bTile in bombedTiles)
        {
            AnimationManager.Shake(bTile.tGameObject, GameConfig.shakeAmount, 0f, 0.6f);
        }
        yield return new WaitForSeconds(0.6f);
        yield return StartCoroutine("CoinAnimation", bombedTiles);

        foreach(DORREVIKTile bTile in bombedTiles)
        {
            // The bombed tiles are hidden only after their coins have flown.
            bTile.tGameObject.SetActive(false);
        }
    }

    private IEnumerator BombParticleAnimation(DORREVIKTile[] bombedTiles)
    {
        for (int i = 0; i < bombedTiles.Length; i++)
        {
            Vector3 tilePosition = bombedTiles[i].tGameObject.transform.position;
            tilePosition = Camera.main.WorldToScreenPoint(tilePosition);
            // The tile's world position is mapped to screen space through the main camera, then
            // back to world space through effect camera, so the particle shows over the tile in
            // the effect view.
            tilePosition = effectCamera.camera.ScreenToWorldPoint(tilePosition);
            bombParticleArray[i].transform.position = tilePosition;
            bombParticleArray[i].Play();
        }
        yield return new WaitForSeconds(bombParticle.startLifetime);
        foreach (ParticleSystem bombPart in bombParticleArray)
        {
            bombPart.Stop();
        }
    }

    private IEnumerator BombCartoonAnimation(DORREVIKTile[] bombedTiles)
    {
        // Each bombed tile gets a new GameObject holding a sprite and an animator, drawn one
        // sorting step above the tile's foreground. DeleteAnimation destroys it when its clip
        // completes.
        tk2dSpriteAnimator[] anim = new tk2dSpriteAnimator[bombedTiles.Length];
        for (int i = 0; i < bombedTiles.Length; i++)
        {
            Vector3 tilePosition = bombedTiles[i].tGameObject.transform.position;
            GameObject go = new GameObject();
            tk2dSprite sprite = go.AddComponent<tk2dSprite>();
            anim[i] = go.AddComponent<tk2dSpriteAnimator>();
            go.transform.position = tilePosition;
            sprite.SortingOrder = bombedTiles[i].tileFG.SortingOrder + 1;
            
            anim[i].Library = cartoonBombAnimation;
            anim[i].Play();
            anim[i].AnimationCompleted = DeleteAnimation;
        }
        yield return null;
    }

    void DeleteAnimation(tk2dSpriteAnimator anim, tk2dSpriteAnimationClip clip)
    {
        Destroy(anim.gameObject);
    }

    private void UseBombLogic(DORREVIKTile[] openedTilesArray)
    {
        // Entries are scored two at a time: six tiles give the pairs (0,1), (2,3) and (4,5). A
        // trailing odd entry is not scored.
        for(int i=0; i<openedTilesArray.Length/2; i++)
        {
            DORREVIKTile[] tilePair = new DORREVIKTile[2];
            tilePair[0] = openedTilesArray[2*i];
            tilePair[1] = openedTilesArray[2*i+1];
            OperateOnNormalCardsLogic(tilePair);
        }
    }

    private IEnumerator FlipAllCards()
    {
        GameSession.ChangeGameState(SessionState.FlippingAll);
        yield return StartCoroutine("FlipAllCardsLogic");
        GameSession.ChangeGameState(SessionState.InGame);
    }

    private IEnumerator FlipAllCardsLogic()
    {
        // tileSlots sets the staggered flip order, while tileList supplies the full list of cards
        // to close.
        DORREVIKTile[][] allTileSlots = GameSession.inGameProperties.currentScene.tileSlots;

        DORREVIKTile[] allCards = new DORREVIKTile[GameSession.inGameProperties.currentScene.tileList.Count];
        for (int i=0; i<allCards.Length; i++)
        {
            allCards[i] = GameSession.inGameProperties.currentScene.tileList[i];
        }

        for(int i=0; i<allTileSlots.Length; i++)
        {
            for(int j=0; j<allTileSlots[i].Length; j++)
            {
                // The inner-array position j sets each tile's delay, so tiles that share the same
                // j in every slot array flip together.
                StartCoroutine(Flip(allTileSlots[i][j], j));
            }
        }
        currentSFXManager.PlayFlipAllSound();
        yield return new WaitForSeconds(FlipAll.flippingTime);
        // Closes every card, including any that were open before flip-all began, then clears both
        // queues.
        yield return StartCoroutine("CloseCards", allCards);
        
        currentSFXManager.PlayFlopAllSound();
        yield return new WaitForSeconds(FlipAll.flippingTime * 0.1f);
        processingTiles.Clear(); // Animasyon o kadar hızlı gösteriliyor ki, CloseTile ve TilClick'de takılan kartlar unutulup, aktif hale getiriliyor.
        openedTiles.Clear();
    }

    private IEnumerator Flip(DORREVIKTile tile, int delayCoeff)
    {
        // The delay is flippingTime × j × 0.03; for example, if flippingTime were 1, j = 5 would
        // wait 0.15 s.
        yield return new WaitForSeconds(FlipAll.flippingTime * delayCoeff * 0.03f);
        bool isOpened = false;
        foreach (KeyValuePair<int, DORREVIKTile> pair in openedTiles)
        {
            if (pair.Value.tGameObject == tile.tGameObject)
            {
                isOpened = true;
                break;
            }
        }
        // Tiles already face up or already queued are left alone, so they are not rotated a second
        // time.
        if(!isOpened && !tile.isOpened)
        {
            StartCoroutine("OpenTile", tile);
        }
    }

    private IEnumerator OperateOnNormalCards(DORREVIKTile[] openedTilesArray)
    {
        yield return StartCoroutine("AnimateOnNormalCards", openedTilesArray);
        OperateOnNormalCardsLogic(openedTilesArray);
    }

    private IEnumerator AnimateOnNormalCards(DORREVIKTile[] openedTilesArray)
    {
        currentSFXManager.PlayMatchSound();
        currentSFXManager.PlayComboSound(GameSession.GetComboIndex());
        // Potion pairs skip the coin flight, which matches their lack of score; other pairs wait
        // 0.3 s for coins.
        if (openedTilesArray[0].type != TileType.POTION)
        {
            yield return StartCoroutine("CoinAnimation", openedTilesArray);
        }
        // DisableCards also ends a card-showing state before hiding the pair.
        DisableCards(openedTilesArray);
    }

    private IEnumerator CoinAnimation(DORREVIKTile[] openedTilesArray)
    {
        currentSFXManager.PlayCoinSound();
        foreach (DORREVIKTile tile in openedTilesArray)
        {
            tk2dSprite newFlyingObject =
                SpritePool.AllocateFlyingObject(UISpriteTypes.Coin);
            // Each coin is registered with the scene and is removed from it 0.3 s later by
            // RemoveFlyingObject.
            GameSession.inGameProperties.currentScene.AddFlyingObject(UISpriteTypes.Coin, newFlyingObject);

            currentSceneRenderer.InitializeFlyingObject(newFlyingObject, tile, ItemUITypes.Coin);

            Vector3 uiCoinPosition = GameUI.itemUISprites[ItemUITypes.Coin].transform.position;

            AnimationManager.FlyObject(newFlyingObject.gameObject, uiCoinPosition);
            StartCoroutine("RemoveFlyingObject", newFlyingObject);
        }
		AnimationManager.CoinEffect (GameUI.itemUISprites [ItemUITypes.Coin].gameObject, 0.3f);
        yield return new WaitForSeconds(0.3f);
    }

    private IEnumerator RemoveFlyingObject(tk2dSprite flyingObject)
    {
        yield return new WaitForSeconds(0.3f);
        GameSession.inGameProperties.currentScene.RemoveFlyingObject(flyingObject);
    }

    private void OperateOnNormalCardsLogic(DORREVIKTile[] openedTilesArray)
    {
        // The score shown is the value AddScore returns, not the 2 passed in; a return above 2
        // also adds a "Combo" label.
        int score = GameSession.AddScore(2);
        GameSession.AddOpenedCards(2);

        StartCoroutine(AddFlyingText(openedTilesArray, score));

        if (CheckGameSuccess())
        {
            GameSucceed();
        }
    }

    private IEnumerator AddFlyingText(DORREVIKTile[] openedTilesArray, int score)
    {
        foreach(DORREVIKTile tile in openedTilesArray)
        {
            tk2dTextMesh newFlyingObjectScore = SpritePool.AllocateTextMesh(score.ToString());
            newFlyingObjectScore.name = "FlyingScore";
            currentSceneRenderer.InitializeFlyingText(newFlyingObjectScore, tile);
            // The text rises by 10% of the renderer's height, for example 72 units when
            // realResolution.y is 720.
            AnimationManager.FlyObject(newFlyingObjectScore.gameObject, newFlyingObjectScore.transform.position + (Vector3.up * currentSceneRenderer.realResolution.y * 0.1f));
            StartCoroutine("RemoveFlyingText", newFlyingObjectScore);

            if (score > 2)
            {
                tk2dTextMesh newFlyingObjectCombo = SpritePool.AllocateTextMesh("Combo", GameFont.Yellow);
                newFlyingObjectCombo.name = "FlyingCombo";
                currentSceneRenderer.InitializeFlyingText(newFlyingObjectCombo, tile);
                // The combo label starts 5% of the height above the score text and rises the same
                // distance.
                newFlyingObjectCombo.transform.position = newFlyingObjectScore.transform.position + currentSceneRenderer.realResolution.y * 0.05f * Vector3.up;
                AnimationManager.FlyObject(newFlyingObjectCombo.gameObject, newFlyingObjectCombo.transform.position + (Vector3.up * currentSceneRenderer.realResolution.y * 0.1f));
                StartCoroutine("RemoveFlyingText", newFlyingObjectCombo);
            }
        }
        yield return new WaitForSeconds(0.3f);
    }

    private IEnumerator RemoveFlyingText(tk2dTextMesh unknownFlyingObject)
    {
        yield return new WaitForSeconds(0.3f);
        GameObject flyingObject = unknownFlyingObject.gameObject;
        // Destroys the text component first, then its GameObject, 0.3 s after launch.
        Destroy(unknownFlyingObject);
        Destroy(flyingObject);
    }

    private bool CheckGameSuccess()
    {
        // Success needs exact equality, checked after each pair adds 2 opened cards.
        return GameSession.inGameProperties.numberOfOpenedCards == GameSession.inGameProperties.currentGoal;
    }

    private int GetNumberOfRemainingCards()
    {
        // Cards still to open: for example, goal 20 with 18 opened leaves 2.
        return GameSession.inGameProperties.currentGoal - GameSession.inGameProperties.numberOfOpenedCards;
    }

    private IEnumerator ShowCards(bool isDifferent)
    {
        // Whether or not GameSession allows the showing state, both branches still wait
        // cardOpenDuration.
        if (isDifferent)
        {
            if (GameSession.canCardsShowable())
            {
                GameSession.ChangeGameState(SessionState.DifferentCardShowing);
            }
        }
        else
        {
            if (GameSession.canCardsShowable())
            {
                GameSession.ChangeGameState(SessionState.SameCardShowing);
            }
        }
        yield return new WaitForSeconds(GameConfig.cardOpenDuration);
    }

    private IEnumerator CloseCards(DORREVIKTile[] closingCards)
    {
        foreach(DORREVIKTile card in closingCards)
        {
            CloseTile(card);
        }
        // Yields one frame; the tiles are still turning over when this returns.
        yield return null;
    }

    private void DisableCards(DORREVIKTile[] rCards)
    {
        // Leaves the card-showing state before the cards are hidden, so play can resume.
        if (GameSession.IsInCardShowingState())
        {
            GameSession.ChangeGameState(SessionState.InGame);
        }
        foreach (DORREVIKTile tile in rCards)
        {
            tile.tGameObject.SetActive(false);
        }
    }

    private IEnumerator ClosePopUp()
    {
        DialogType type;
        // Maps the current pop-up state to its dialog type through DialogSessionHash, then finds
        // that dialog to close.
        type = EnumUtil.DialogSessionHash[GameSession.inGameProperties.currentState];

        Dialog dialog =
            currentSceneRenderer.dialogPrefabs.Find(
                delegate(Dialog d)
                {
                    return d.Data.Type == type;
                });

        currentSceneRenderer.CloseDialog(dialog);
        // The king pop-up leads to the end-level dialog; every other pop-up returns play to
        // InGame.
        if (GameSession.IsInKingPopUp())
        {
            GameSession.ChangeGameState(SessionState.EndLevelDialog);
        }
        else
        {
            GameSession.ChangeGameState(SessionState.InGame);
        }
        // Holds the caller for 0.9 s (0.6 × popUpTime) after the dialog closes.
        yield return new WaitForSeconds(popUpTime * 0.6f);
    }
}

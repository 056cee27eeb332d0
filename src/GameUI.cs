using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Game user interface primary backing class
/// Contains dictionaries for UI components, such as Timer, Shuffle Button, Flip-All powerup Button
/// This backer class is utilized by <see cref="GamePlayRenderer"/> and <see cref="GameManager"/>.
/// 
/// Requires a service registration before the Start method.
/// </summary>
public class GameUI : MonoBehaviour
{
	/// <summary>
	/// Holds game Button User Interface Sprites. Three circles, shuffle, flipall
	/// </summary>
	private static Dictionary<ItemUITypes, tk2dSprite> _itemUISprites;
	/// <summary>
	/// Only the setters below assign itemUISprites and uiNotifiers.
	/// </summary>
	private static Dictionary<UINotifierTypes, tk2dTextMesh> _uiNotifiers;

    // Getter and setter methods
    public static Dictionary<ItemUITypes, tk2dSprite> itemUISprites
    {
        get
        {
            return _itemUISprites;
        }
        private set
        {
            _itemUISprites = value;
        }
    }

    /// <summary>
    /// Gets the user interface notifiers.
    /// </summary>
    /// <value>The user interface notifiers.</value>
    public static Dictionary<UINotifierTypes, tk2dTextMesh> uiNotifiers
    {
        get
        {
            return _uiNotifiers;
        }
    }

    /// <summary>
    /// Sets the item user interface sprites and registers the three circles of UI to the ButtonManager service of game
    /// </summary>
    /// <param name="newItemUISprites">New item user interface sprites.</param>
    public static void SetItemUISprites(Dictionary<ItemUITypes, tk2dSprite> newItemUISprites)
    {
        itemUISprites = newItemUISprites;

        // Registering UI Game objects to ButtonManager service
        foreach(KeyValuePair<ItemUITypes, tk2dSprite> item in itemUISprites)
        {
            // Only the two circles and pause are registered as buttons. The bomb, oracle and coin
            // sprites are not.
            if (item.Key == ItemUITypes.LeftCircle || item.Key == ItemUITypes.RightCircle || item.Key == ItemUITypes.Pause)
            {
                SpritePool.AddUIButton (item.Value);
            }
        }
    }

    /// <summary>
    /// Sets the user interface notifiers.
    /// </summary>
    /// <param name="newUINotifiers">New user interface notifiers.</param>
    public static void SetUINotifiers(Dictionary<UINotifierTypes, tk2dTextMesh> newUINotifiers)
    {
        _uiNotifiers = newUINotifiers;
        foreach(KeyValuePair<UINotifierTypes, tk2dTextMesh> notifier in uiNotifiers)
        {
            notifier.Value.name = "Notifier : " + notifier.Key.ToString();
        }
        // The score text can hold up to 10 characters and grows to the right from its left anchor,
        // so it stays beside the coin icon.
        _uiNotifiers[UINotifierTypes.Score].maxChars = 10;
        _uiNotifiers[UINotifierTypes.Score].anchor = TextAnchor.MiddleLeft;
    }

    /* These members are used to control score notifier by the help of flying UI Text score objects 
    * because of the delayed manner, old score doesn't stay constant even after score destroy */

    float previousScore;
    int previousBombCount;
    int previousFlipAllCount;

    /// <summary>
    /// Monobehaviour start method. 
    /// </summary>
    void Start()
    {
		//load different content depending on game mode. 
		if (GameSession.isFreeMode ()) {
			previousScore = GameSession.GetFreeScore (GameSession.GetCurrentTheme ());
		} else {
			previousScore = GameSession.worldProperties.totalScore;
		}
        previousBombCount = GameSession.inGameProperties.bombCount;
        previousFlipAllCount = GameSession.inGameProperties.flipAllCount;

		string scoreString;

		// The "0,0" format adds group separators but pads single digits with a leading zero, so
		// scores under 10 are printed plain.
		if (previousScore > 9)
        {
            scoreString = string.Format("{0:0,0}", previousScore);
        }
        else
        {
            scoreString = previousScore.ToString();
        }

        GameSession.inGameProperties.currentScene.uiNotifiers[UINotifierTypes.Score].text = scoreString;
        GameSession.inGameProperties.currentScene.uiNotifiers[UINotifierTypes.Bomb].text = previousBombCount.ToString();
        GameSession.inGameProperties.currentScene.uiNotifiers[UINotifierTypes.Oracle].text = previousFlipAllCount.ToString();
    }

    // Update is called once per frame
    void Update()
    {
		
		//control shown score. 
        int score;
		if (GameSession.isFreeMode ()) {
			score = GameSession.GetFreeScore (GameSession.GetCurrentTheme ());
		} else {
			score = GameSession.worldProperties.totalScore;
		}
		//"if previous score meets with target score , its the time to stop "		

        if (score != Mathf.CeilToInt(previousScore))
        {
            previousScore = Mathf.Lerp(previousScore, score, Time.smoothDeltaTime * 5.0f);
            if (Mathf.Abs(previousScore - score) < 1f)
            {
                previousScore = score;
            }

            string scoreString;

            if (Mathf.CeilToInt(previousScore) > 9)
            {
                scoreString = string.Format("{0:0,0}", Mathf.CeilToInt(previousScore));
            }
            else
            {
                scoreString = Mathf.CeilToInt(previousScore).ToString();
            }

            GameSession.inGameProperties.currentScene.uiNotifiers[UINotifierTypes.Score].text = scoreString;
        }
        //flip all count 

        if (GameSession.inGameProperties.flipAllCount != previousFlipAllCount)
        {
            GameSession.inGameProperties.currentScene.uiNotifiers[UINotifierTypes.Oracle].text = GameSession.inGameProperties.flipAllCount.ToString();
            previousFlipAllCount = GameSession.inGameProperties.flipAllCount;
        }
        //bombcount
        if (GameSession.inGameProperties.bombCount != previousBombCount)
        {
            GameSession.inGameProperties.currentScene.uiNotifiers[UINotifierTypes.Bomb].text = GameSession.inGameProperties.bombCount.ToString();
            previousBombCount = GameSession.inGameProperties.bombCount;
        }
    }
}

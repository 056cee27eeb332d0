/*
 * Runs the level countdown and draws it as a bar in three segments. Awake moves the scene's timer
 * sprites under this object and splits 100 percent into green, yellow and red shares from scene
 * attributes. It then turns those shares into seconds and segment lengths. Each frame while
 * GameSession reports time as active, elapsed time grows, the stage moves from green to yellow to
 * red with a sound at each change, and the current segment shrinks. At zero, the session becomes
 * Failed if it is still InGame, and the final stage decides the star count.
 */
using System.Collections.Generic;
using UnityEngine;

public class Timer : MonoBehaviour
{
    public static int timerSpriteCount = 4;
    
    private float _remainingTime;
    private float _elapsedTime;
    
    private float totalLength;
    private float unitLength;

    private float levelStartingTime;
    private float levelTotalTime;
    
    private TimerStage _currentTimerStage;

    private Dictionary<TimerStage, tk2dTiledSprite> timerTiledSprites = new Dictionary<TimerStage, tk2dTiledSprite>();

    /// <summary>
    /// Each stage's share of the bar in percent, summing to 100. A finished stage's share is set to
    /// 0 during play.
    /// </summary>
    private Dictionary<TimerStage, float> percentagesOfColors = new Dictionary<TimerStage, float>();
    private Dictionary<TimerStage, float> timeOfColors = new Dictionary<TimerStage, float>();

    private SFXManager currentSFXManager;

    public float remainingTime
    {
        get
        {
            return _remainingTime;
        }
    }

    public float elapsedTime
    {
        get
        {
            return _elapsedTime;
        }
    }

    public TimerStage currentTimerStage
    { 
    	get
    	{
    		return _currentTimerStage;
    	}
    }

    public static Vector3 relativePosition = new Vector3(0.0f, 0.4f, 1.0f);
    // Use this for initialization
    void Awake()
    {
        // GameObject.Find returns null when no object has this name, and GetComponent on null then
        // throws.
        currentSFXManager = GameObject.Find("SFXManager").GetComponent<SFXManager>();

        foreach (KeyValuePair<TimerParts, tk2dTiledSprite> timerPart in GameSession.inGameProperties.currentScene.timerTileSprites)
        {
            timerPart.Value.gameObject.transform.parent = this.transform;
        }

        GameSession.inGameProperties.currentScene.timerBarSprite.gameObject.transform.parent = this.transform;
        
        percentagesOfColors[TimerStage.GREEN] = (float) GameSession.inGameProperties.currentScene.sceneProperties[SceneAttributes.timepercentagegreen][0];
        percentagesOfColors[TimerStage.YELLOW] = (float) GameSession.inGameProperties.currentScene.sceneProperties[SceneAttributes.timepercentageyellow][0];
        // Red takes whatever remains, so green 50 and yellow 30 leave red 20.
        percentagesOfColors[TimerStage.RED] = 100.0f - percentagesOfColors[TimerStage.YELLOW] - percentagesOfColors[TimerStage.GREEN];

        InitTimer();
        InitTimerUI();
    }

    void InitTimer()
    {
        // Elapsed time is accumulated from Time.deltaTime only on active frames, so paused time is
        // not consumed.
        levelStartingTime = Time.time;
        levelTotalTime = GameConfig.levelTime;
        _elapsedTime = 0.0f;
        _remainingTime = levelTotalTime;

        // With levelTime 20 and shares 50/30/20, the stages last 10, 6 and 4 seconds.
        timeOfColors[TimerStage.GREEN] = levelTotalTime * percentagesOfColors[TimerStage.GREEN] * 0.01f;
        timeOfColors[TimerStage.YELLOW] = levelTotalTime * percentagesOfColors[TimerStage.YELLOW] * 0.01f;
        timeOfColors[TimerStage.RED] = levelTotalTime * percentagesOfColors[TimerStage.RED] * 0.01f;
    }

    void InitTimerUI()
    {
        tk2dSprite timeBar = GameSession.inGameProperties.currentScene.timerBarSprite;
        timerTiledSprites[TimerStage.RED] = GameSession.inGameProperties.currentScene.timerTileSprites[TimerParts.TimerRed];
        timerTiledSprites[TimerStage.YELLOW] = GameSession.inGameProperties.currentScene.timerTileSprites[TimerParts.TimerYellow];
        timerTiledSprites[TimerStage.GREEN] = GameSession.inGameProperties.currentScene.timerTileSprites[TimerParts.TimerGreen];
        
        Vector3 timeBarPosition = timeBar.transform.position;
        float scaleFactor = 0.98f;
        //convert it to unity metrics
        totalLength = timeBar.GetBounds().size.x * timeBar.transform.localScale.x * scaleFactor;
        unitLength = totalLength / 100f;

        // unitLength is one percent of 98 percent of the bar's scaled width. Red starts at the
        // left edge, yellow after red's share and green after both. With totalLength 10 and shares
        // 50/30/20, red starts at -5, yellow at -3 and green at 0.
        timerTiledSprites[TimerStage.RED].transform.position = timeBarPosition - totalLength * 0.5f * Vector3.right;
        
        Vector2 timerRedDimension = timerTiledSprites[TimerStage.RED].dimensions;
        timerRedDimension.x = unitLength * percentagesOfColors[TimerStage.RED] / timerTiledSprites[TimerStage.RED].transform.localScale.x;
        timerTiledSprites[TimerStage.RED].dimensions = timerRedDimension;
        
        
        timerTiledSprites[TimerStage.YELLOW].transform.position = timeBarPosition - totalLength * 0.5f * Vector3.right + unitLength * percentagesOfColors[TimerStage.RED] * Vector3.right;
        
        Vector2 timerYellowDimension = timerTiledSprites[TimerStage.YELLOW].dimensions;
        timerYellowDimension.x = unitLength * percentagesOfColors[TimerStage.YELLOW] / timerTiledSprites[TimerStage.YELLOW].transform.localScale.x;
        timerTiledSprites[TimerStage.YELLOW].dimensions = timerYellowDimension;
        
        timerTiledSprites[TimerStage.GREEN].transform.position = timeBarPosition - totalLength * 0.5f * Vector3.right + unitLength * (percentagesOfColors[TimerStage.RED] + percentagesOfColors[TimerStage.YELLOW]) * Vector3.right;
        
        Vector2 timerGreenDimension = timerTiledSprites[TimerStage.GREEN].dimensions;
        timerGreenDimension.x = unitLength * percentagesOfColors[TimerStage.GREEN] / timerTiledSprites[TimerStage.GREEN].transform.localScale.x;
        timerTiledSprites[TimerStage.GREEN].dimensions = timerGreenDimension;
        
        _currentTimerStage = TimerStage.GREEN;
    }

    // Update is called once per frame
    void Update()
    {
        if(GameSession.IsTimeActive()) {
    
			TimeCalc();
    
		}
    }

    /// <summary>
    /// The stage comes from elapsed time against the cumulative stage durations. With 10/6/4
    /// seconds and 12 seconds elapsed, the stage is yellow and 2 seconds into it, so yellow's width
    /// becomes 30 × (6 − 2) / 6 = 20 percent units.
    /// </summary>
    void TimeCalc()
    {
        _elapsedTime += Time.deltaTime;
        _remainingTime = levelTotalTime - elapsedTime;

        if (remainingTime > 0)
        {
            float elapsed;
            
            if (elapsedTime < timeOfColors[TimerStage.GREEN])
            {
                _currentTimerStage = TimerStage.GREEN;
                elapsed = elapsedTime;
            }
            else if((elapsedTime - timeOfColors[TimerStage.GREEN]) < timeOfColors[TimerStage.YELLOW])
            {
                // The stage still holds the previous frame's value, so the sound plays only on the
                // frame the stage changes. A frame that jumps from green straight into red plays
                // neither sound.
                if (_currentTimerStage == TimerStage.GREEN)
                {
                    currentSFXManager.PlayYellowTimeSound();
                }

                _currentTimerStage = TimerStage.YELLOW;
                Vector2 timerGreenDimension;
                // Green's share and width are zeroed, which empties that segment even if its last
                // frame left some length.
                percentagesOfColors[TimerStage.GREEN] = 0.0f;
                elapsed = elapsedTime - timeOfColors[TimerStage.GREEN];
                
                timerGreenDimension = timerTiledSprites[TimerStage.GREEN].dimensions;
                timerGreenDimension.x = 0;
                timerTiledSprites[TimerStage.GREEN].dimensions = timerGreenDimension;
            }
            else
            {
                if (_currentTimerStage == TimerStage.YELLOW)
                {
                    currentSFXManager.PlayRedTimeSound();
                }

                _currentTimerStage = TimerStage.RED;
                percentagesOfColors[TimerStage.YELLOW] = 0.0f;
                elapsed = elapsedTime - timeOfColors[TimerStage.GREEN] - timeOfColors[TimerStage.YELLOW];
            }

            float remainingPercent = percentagesOfColors[_currentTimerStage] * ((timeOfColors[_currentTimerStage] - elapsed) / (timeOfColors[_currentTimerStage]));
                   
            Vector2 currentSizeofBar = timerTiledSprites[_currentTimerStage].dimensions;
            currentSizeofBar.x = unitLength * remainingPercent / timerTiledSprites[_currentTimerStage].transform.localScale.x;
            timerTiledSprites[_currentTimerStage].dimensions = currentSizeofBar;
        }
        else
        {
            // Only the InGame state switches to Failed. In card-showing or flipping states, the
            // check repeats on each active frame until the state returns to InGame.
            if (GameSession.inGameProperties.currentState == SessionState.InGame)
            {
                GameSession.ChangeGameState(SessionState.Failed);
            }
        }
    }

	/// <summary>
	/// Uses the stage from the last TimeCalc: green gives 3 stars, yellow 2 and red 1.
	/// </summary>
	public int GetStarCount()
	{
		if (_currentTimerStage == TimerStage.GREEN) 
		{
			return 3;
		}
		else if(_currentTimerStage == TimerStage.YELLOW)
		{
			return 2;
		}
		return 1;
	}
}

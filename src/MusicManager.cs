/*
 * Keeps one background-music track going across scene loads and chooses it from the name of the
 * loaded scene. Each frame while music is enabled, Update calls SetCurrentMusic. Entering the
 * menu, world or free scene group plays the menu clip once, and entering the in-game scene plays
 * the in-game clip once. When that one-shot finishes, the same clip restarts on loop. SetPlay is
 * the on/off switch for both music and sound effects and passes its flag on to the SFXManager.
 */
using UnityEngine;

using Scripts.DataLayer.Dialog;

public class MusicManager : MonoBehaviour {

	public SFXManager sfxManager;
	
	private AudioSource currentAudioSource;
	private MusicSession currentMusicSession;
	
	public AudioClip[] menuMusic;
	public AudioClip[] inGameMusic;
	
	/// <summary>
	/// Whether music is enabled. It starts from PlayerPrefOperations.GetMusic and is changed only
	/// through SetPlay.
	/// </summary>
	private bool isPlaying;

	void Awake () {
		DontDestroyOnLoad( this );
		currentAudioSource = gameObject.GetComponent<AudioSource>();
		currentMusicSession = MusicSession.None;
		isPlaying = PlayerPrefOperations.GetMusic();
	}
	
	private void PlayMenuMusic(){
		currentAudioSource.clip = menuMusic[0];
		currentAudioSource.loop = false;
		currentAudioSource.Play();
	}
	
	private void ChangeToMenuLoopMusic(){
		currentAudioSource.clip = menuMusic[0];
		currentAudioSource.loop = true;
		currentAudioSource.Play();
	}
	
	private void PlayInGameMusic(){
		currentAudioSource.clip = inGameMusic[0];
		currentAudioSource.loop = false;
		currentAudioSource.Play();
	}
	
	private void ChangeToInGameLoopMusic(){
		currentAudioSource.clip = inGameMusic[0];
		currentAudioSource.loop = true;
		currentAudioSource.Play();
	}
	
	public bool IsPlaying( ){
		return isPlaying;
	}
	
	public void SetPlay( bool isActive ){
		isPlaying = isActive;
		if( !isPlaying && currentAudioSource.clip != null ){
			currentAudioSource.Stop();
			currentAudioSource.clip = null;
			// Resetting the session makes the next enabled frame treat the scene as new, so the
			// clip starts again from the beginning.
			currentMusicSession = MusicSession.None;
		} 
		sfxManager.SetSFXPlay(isActive);
	}
	
	private void SetCurrentMusic(){
		// The three menu-side scenes share one session, so moving between them keeps the current
		// clip playing without a restart.
		if( Application.loadedLevelName.Equals(GameConfig.menuLevelName) || 
			Application.loadedLevelName.Equals(GameConfig.worldLevelName) ||
			Application.loadedLevelName.Equals(GameConfig.freeLevelName) ){
			if( currentMusicSession != MusicSession.Menu ){
				PlayMenuMusic();
				currentMusicSession = MusicSession.Menu;
			} else if ( !currentAudioSource.isPlaying ){
				ChangeToMenuLoopMusic();
			}
		} else if ( Application.loadedLevelName.Equals(GameConfig.inGameLevelName) ) {
			if( currentMusicSession != MusicSession.InGame ){
				PlayInGameMusic();
				currentMusicSession = MusicSession.InGame;
			} else if ( !currentAudioSource.isPlaying ){
				ChangeToInGameLoopMusic();
			}
		}
	}
	
	void Update () {
		if( isPlaying ){
			SetCurrentMusic();
		}
	}
}

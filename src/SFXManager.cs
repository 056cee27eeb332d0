/*
 * Plays short sound effects through one AudioSource that survives scene loads. Each public Play
 * method passes its clip array to PlaySound, which picks one clip at random and fires it with
 * PlayOneShot, so effects can overlap. The combo sound instead picks its clip by index. Playback
 * is gated by isPlaying, which starts from PlayerPrefOperations.GetMusic and is switched by
 * MusicManager.SetPlay through SetSFXPlay.
 */
using UnityEngine;

using Scripts.DataLayer.Dialog;



public class SFXManager : MonoBehaviour {

	private AudioSource currentAudioSource;
	
	private bool isPlaying;
	
	public AudioClip[] cardFlipSounds;
	public AudioClip[] cardFlopSounds;
	public AudioClip[] bombSound;
	public AudioClip[] flipAllSound;
	public AudioClip[] flopAllSound;
	public AudioClip[] potionSound;
	public AudioClip[] trueMatchSound;
	
	public AudioClip[] coinSound;
	public AudioClip[] countSound;
	public AudioClip[] starSound;
	
	public AudioClip[] buttonSound;
	public AudioClip[] successIntroSound;
	public AudioClip[] themeUnlockedSound;
	
	public AudioClip[] yellowTimeSound;
	public AudioClip[] redTimeSound;
	public AudioClip[] bombFailedSound;
	public AudioClip[] comboSound;
	
	void Awake () {
		DontDestroyOnLoad(this);
		currentAudioSource = gameObject.GetComponent<AudioSource>();
		isPlaying = PlayerPrefOperations.GetMusic();
	}
	
	public void SetSFXPlay(bool isActive){
		isPlaying = isActive;
		if( !isPlaying && currentAudioSource.clip != null ){
			currentAudioSource.Stop();
			currentAudioSource.clip = null;
		} 
	}
	
	private void PlaySound( AudioClip[] clipArray ){
		if ( isPlaying ) {
			// The int overload of Random.Range excludes its upper bound, so an array of 3 clips
			// gives an index of 0, 1 or 2.
			int randomIndex = Random.Range( 0, clipArray.Length );
			currentAudioSource.PlayOneShot( clipArray[randomIndex], 1.0f );
		}
	}
	
	private void PlaySingleSound( AudioClip clip ){
		if ( isPlaying ) {
			currentAudioSource.PlayOneShot( clip, 1.0f );
		}
	}
	
	public void PlayCardFlipSound(){
		PlaySound(cardFlipSounds);
	}
	
	public void PlayCardFlopSound(){
		PlaySound(cardFlopSounds);
	}
	
	public void PlayBombSound(){
		PlaySound(bombSound);	
	}
	
	public void PlayFlipAllSound(){
		PlaySound(flipAllSound);
	}
	
	public void PlayFlopAllSound(){
		PlaySound(flopAllSound);
	}
	
	public void PlayPotionSound(){
		PlaySound(potionSound);
	}
	
	public void PlayMatchSound(){
		PlaySound(trueMatchSound);
	}
	
	public void PlayCoinSound(){
		PlaySound(coinSound);
	}
	
	public void PlayButtonSound(){
		PlaySound(buttonSound);
	}
	
	private void PlayCountSound(){
		PlaySound(countSound);
	}
	
	public void PlayCountSoundDelayed(float delay){
		// Invoke finds the method by its name, so renaming PlayCountSound or PlayStarSound
		// silently stops these delayed calls. The enabled flag is checked when the sound fires,
		// not when it is scheduled.
		this.Invoke("PlayCountSound",delay);
	}
	
	private void PlayStarSound(){
		PlaySound(starSound);
	}
	
	public void PlayStarSoundDelayed(float delay){
		this.Invoke("PlayStarSound",delay);
	}
	
	public void PlaySuccessIntroSound(){
		PlaySound(successIntroSound);
	}
	
	public void PlayThemeUnlockedSound(){
		PlaySound(themeUnlockedSound);
	}
	
	public void PlayYellowTimeSound(){
		PlaySound(yellowTimeSound);
	}
	
	public void PlayRedTimeSound(){
		PlaySound(redTimeSound);
	}
	
	public void PlayBombFailedSound(){
		PlaySound(bombFailedSound);
	}
	
	public void PlayComboSound(int comboIndex){
		// comboIndex selects the clip directly and must lie within the bounds of comboSound.
		PlaySingleSound(comboSound[comboIndex]);
	}
}

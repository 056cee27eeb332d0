/*
 * Wraps the Android Facebook and Twitter plugins for logging in, sharing and granting coin
 * rewards, as one instance that survives scene loads. When no session exists, the static entry
 * points record the pending action in facebookCaller or twitterCaller, plus any data they need,
 * and then start a login. The plugins' login-success events read that state and retry the post.
 * Facebook coins are added when the page is opened, while Twitter coins are added only when the
 * tweet sheet completes successfully.
 */
using UnityEngine;
using System.Collections.Generic;

public class DORREVIKSocial : MonoBehaviour {

	private string twitterKey = "YOUR_TWITTER_CONSUMER_KEY";
	private string twitterSecret = "YOUR_TWITTER_CONSUMER_SECRET";

	private int coinForFacebook = 1000;

	private int coinForTwitter = 1000;

	/// <summary>
	/// Set in Awake; every static method dereferences it, so none of them can run before Awake.
	/// </summary>
	private static DORREVIKSocial singleton;

	/// <summary>
	/// Pending action that FacebookLoginSuccessEvent resumes after login; Init means there is
	/// nothing to resume.
	/// </summary>
	private FacebookSocialCaller facebookCaller;

	private TwitterSocialCaller twitterCaller;

	private string lastEndGameTheme;

	private string lastEndGameScore;

	private string lastPost;

	/// <summary>
	/// Set by BuyWithTweet, and coins are granted only when a tweet completes while this is set.
	/// </summary>
	private bool isBuyingWithTwitter = false;

	void Awake(){
		DontDestroyOnLoad (this);
		singleton = this;

		FacebookManager.preLoginSucceededEvent += FacebookLoginSuccessEvent;
		FacebookManager.shareDialogSucceededEvent += FacebookShareSuccessEvent;

		TwitterManager.loginSucceededEvent += TwitterLoginSuccessEvent;
		TwitterManager.tweetSheetCompletedEvent += TwitterPostCompleteEvent;

		FacebookAndroid.init(false);
		facebookCaller = FacebookSocialCaller.Init;

		TwitterAndroid.init(twitterKey, twitterSecret);

	}

	public static void LoginToFacebook(){
		FacebookAndroid.loginWithReadPermissions(new string[]{"public_profile", "email "});
		singleton.facebookCaller = FacebookSocialCaller.Login;
	}

	public static void PostToFacebook(){
		if(FacebookAndroid.isSessionValid()){

			Dictionary<string, object> options = new Dictionary<string, object>
			{
				{ "link", "http://game-site.example/" },
				{ "name", "Save The King" },
				{ "picture", "http://game-site.example/wp-content/uploads/2014/02/pu_king-284x300.png" },
				{ "caption", "Save The King" },
				{ "description", "Play 4 Fun!" }
			};
			
			FacebookAndroid.showFacebookShareDialog(options);
		}
		else{
			LoginToFacebook();
			// Must follow LoginToFacebook, which sets the caller to Login; the login event then
			// shows this same dialog again.
			singleton.facebookCaller = FacebookSocialCaller.Post;
		}
	}

	public static bool isFacebookConnected(){
		return FacebookAndroid.isSessionValid();
	}

	public static void PostEndGameToFacebook(string theme, string score){
		if(FacebookAndroid.isSessionValid()){
			
			Dictionary<string, object> options = new Dictionary<string, object>
			{
				{ "link", "http://game-site.example/" },
				{ "name", "Save The King" },
				{ "picture", "http://game-site.example/wp-content/uploads/2014/02/pu_king-284x300.png" },
				{ "caption", "Save The King" },
				{ "description", "I have done " + score + " in " + theme }
			};
			
			FacebookAndroid.showFacebookShareDialog(options);
		}
		else{
			LoginToFacebook();
			singleton.lastEndGameTheme = theme;
			singleton.lastEndGameScore = score;
			singleton.facebookCaller = FacebookSocialCaller.EndGame;
		}
	}

	public static void BuyWithFacebook(){
		Application.OpenURL("http://www.facebook.com/examplegamepage");
		// Coins are added as soon as the page is opened, and the flag records the purchase in
		// player prefs.
		PlayerPrefOperations.SetTotalScore(PlayerPrefOperations.GetScore() + singleton.coinForFacebook);
		PlayerPrefOperations.SetBuyWithFacebook(true);
		singleton.BuyWithFacebook_Internal();
	}

	/// <summary>
	/// Delays the scene load by 0.1 seconds through Invoke, which looks up ReloadStore by name, so
	/// renaming that method breaks the call.
	/// </summary>
	private void BuyWithFacebook_Internal(){
		//Little bit dirty but cool hack to unload all previously loaded assets.
		Invoke("ReloadStore",0.1f);
	}

	private void ReloadStore(){
		Application.LoadLevel(7);
	}

	private void FacebookShareSuccessEvent(Dictionary<string, object> args){

	}

	private void FacebookLoginSuccessEvent(){
		// A plain LoginToFacebook also ends in the generic share dialog once login succeeds.
		if(singleton.facebookCaller == FacebookSocialCaller.Login || singleton.facebookCaller == FacebookSocialCaller.Post){
			DORREVIKSocial.PostToFacebook();
		}
		else if(singleton.facebookCaller == FacebookSocialCaller.EndGame){
			DORREVIKSocial.PostEndGameToFacebook(lastEndGameTheme, lastEndGameScore);
		}
	}

	public static void LogingToTwitter(){
		TwitterAndroid.showLoginDialog();
		singleton.twitterCaller = TwitterSocialCaller.Login;
	}

	public static void PostTweet(string post){
		if(!TwitterAndroid.isLoggedIn()){
			singleton.lastPost = post;
			TwitterAndroid.showLoginDialog();
			singleton.twitterCaller = TwitterSocialCaller.Post;
		}
		else{
			TwitterAndroid.postStatusUpdate(post);
		}
	}

	public static void BuyWithTweet(){
		PostTweet("Hey Play Save The King!");
		singleton.isBuyingWithTwitter = true;
	}

	private void TwitterPostCompleteEvent(bool isSucceed){
		if(isBuyingWithTwitter){
			// Cleared on failure too, so a cancelled tweet grants no coins until BuyWithTweet is
			// called again.
			isBuyingWithTwitter = false;
			if(isSucceed){
				PlayerPrefOperations.SetBuyWithTwitter(true);
				PlayerPrefOperations.SetTotalScore(PlayerPrefOperations.GetScore() + coinForTwitter);
			}
		}
	}

	private void TwitterLoginSuccessEvent(string name){
		// A Login request stops here; only a pending post is sent, using the text that PostTweet
		// saved.
		if(singleton.twitterCaller == TwitterSocialCaller.Post){		
			TwitterAndroid.postStatusUpdate(lastPost);
		}
	}
}

/*
 * Shared constants and helpers. The constants cover paths for reading level, world, dialog and
 * story XML, names of sprite collections, meshes and buttons, and fixed titles and texts for the
 * opening-level dialogs. The helpers shuffle, log, parse and compare values. The shuffling helpers
 * rest on GetRangedRandomList, which produces a random ordering of indices; SelectRandom and
 * Randomize use it to pick or reorder elements without repeats.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Globalization;


namespace Scripts.Snippets {
    public static class Snippets {
    
        /// <summary>
        /// Integer flags for stored on/off values; IntegerToBool treats only ON as true, so 2 reads
        /// as false.
        /// </summary>
        public const Int32 ON = 1;
        public const Int32 OFF = 0;
		public const string xmlFileLocation = "Levels/Theme";
		public const string xmlFileName = "Theme";
		
		public const string xmlWorldFolderName = "World/";
		public const string xmlWorldFileName = "World";
		public const string xmlWorldThemePath = "World>0>Themes>0>Theme";
		public const string xmlWorldLevelsPath = "Levels>0>Level";
		public const string xmlWorldImagesPath = "Images>0>Image";
		
		public const string xmlDialogFolderName = "Dialogs";
		public const string xmlDialogFileName = "Dialog";
		public const string xmlTeasingFileName = "Teasing";
		public const string xmlTeasingPath = "Teasings>0>Dialog";
		
		public const string xmlStoryFolderName = "Stories";
		public const string xmlStoryFileName = "Story";
		public const string xmlStoryParentPath = "Stories>0>Story";
		public const string xmlStoryButtonPath = "button";
		public const string xmlStoryBackgroundPath = "Background>0";
		public const string xmlStoryPagePath = "Page";
		public const string xmlPageImagePath = "image";
		public const string xmlPageTextPath = "text";
		
		/// <summary>
		/// Parallel arrays with eight entries each: entry i of the titles goes with entry i of the
		/// texts.
		/// </summary>
		public static string[] openLevelDialogTitles = {	"The Castle",
															"Forest of Mystery",
															"Wicked River",
															"Ice Age",
															"Sizzling Desert",
															"Cloud Kingdom",
															"Evil Lair Of Fire",
															"Dragons Den"
														};
		public static string[] openLevelDialogTexts =  {	"Rub elbows with nobility\nand attend a feast\nin the home of\nthe king!",
															"Search for majestic moose\nand avoid creepy\ncaterpillars on\nthe forest floor.",
															"Will you meet a\nfriendly frog or a\nhungry piranha in\nthis river of mysteries?",
															"Brave the frigid\ncold and escape\nvicious yetis in\nthis frozen snowscape.",
															"You could find a fluffy\nkit fox or a deadly\nsidewinder in the\ndesert wasteland!",
															"Soar through the\nair with pixies\nand eagles as you\nnavigate the clouds!",
															"Beware the fiery\nbeasts and phoenixes\nwho prowl this\nsuperheated world.",
															"Be on the lookout!\nThis dark cave is\nfull of nasty spiders\nand hungry dragons!"
														 };
		
		
		public const string sharedCollectionName = "Shared";
		public const string thematicCollectionName = "Theme";
		public const string uiCollectionName = "GameUI";
		public const string dialogCollectionName = "Dialog";
		public const string backgroundCollectionName = "Background";
		public const string menuBackgroundCollectionName = "MenuBackground";
		public const string carouselBackgroundCollectionName = "CarouselBackground";
		public const string menuElementsCollectionName = "MenuElements";
		public const string splashCollectionName = "SplashScreens";
		public const string worldSpriteCollectionName = "WorldSpriteTheme";
		
		public const string xmlLevelPath = "theme>0>levels>0>level";
		public const string xmlThemePath = "theme>0";
		public const string levelsDataPath = "theme>0>levels";
		public const string xmlDialogPath = "Dialogs>0>Dialog";
		
		public const string dragonMeshPath = "PU_MainMenu_Dragon";
		public const string facebookMeshPath = "icon_facebook";
		public const string settingsMeshPath = "icon_settings";
		
		public const string adventureMeshPath = "PU_MainMenu_ButtonA";
		public const string freeModeMeshPath = "PU_MainMenu_ButtonB";
		public const string versusMeshPath = "PU_MainMenu_ButtonC";
		
		public const string adventurePath = "Adventure";
		public const string freeModePath = "FreeMode";
		public const string versusPath = "Versus";
		
		public const string CloseFacebookConnectDialogButtonName = "CloseFacebookConnectDialog";
		public const string CloseSettingsDialogButtonName = "CloseSettingsDialog";
		public const string CloseCustomDialogButtonName = "CloseCustomDialog";
		public const string CloseDialogButtonName = "CloseDialog";
		public const string settingsStoryButtonName = "Story";
		public const string settingsCreditsButtonName = "Credits";
		public const string settingsHelpButtonName = "Help";
		public const string settingsMusicButtonName = "Music";
		public const string settingsResetButtonName = "Reset";
		public const string settingsStoreButtonName = "Store";
		
		public const string resetConfirmationButtonName = "ResetOK";
		public const string skipStoryButtonName = "Back";
		
		/// <summary>
		/// Builds multi-line text from the dictionary for logging, one line per key. The formation
		/// entry lists every value separated by spaces, and any other entry shows only its first
		/// value. For example, formation mapped to {2, 0, 1} yields "formation : 2 0 1 ". Every
		/// entry other than formation needs at least one value.
		/// </summary>
		public static string LogAttributeDictionary ( Dictionary<SceneAttributes, int[]> dictionary ) {
			string resultString = string.Empty;
			foreach(KeyValuePair<SceneAttributes, int[]> data in dictionary){
				resultString += data.Key.ToString() + " : ";
				if ( data.Key == SceneAttributes.formation ) {
					foreach ( int formationIndex in data.Value ) {
						resultString += formationIndex + " ";
					}
				} else {
					resultString += data.Value[0];
				}
				resultString += "\n";
			}
			return resultString;
		}
		
		/// <summary>
		/// Returns count elements chosen without repetition, in random order; if the array is
		/// shorter than count, the result holds every element shuffled. Example: a 5-element array
		/// with count 3 takes the elements at the first three positions of a random permutation of
		/// 0..4.
		/// </summary>
		public static T[] SelectRandom<T> ( this T[] list, int count ) {
			int selectCount = count;
			if ( list.Length < count ) {
				selectCount = list.Length;
			} 
			int[] randomList = GetRangedRandomList ( list.Length );
			T[] result = new T[selectCount];
			for ( int i = 0; i < result.Length; i++ ) {
				result[i] = list[randomList[i]];
			}
			return result;
		}
		
		/// <summary>
		/// Appends each element's ToString followed by a newline; a null element would throw.
		/// </summary>
		public static string LogArray<T>(T[] loggingObject){
			string resultString = string.Empty;
			
			foreach(T data in loggingObject){
				resultString += data.ToString() + "\n";
			}
			
			return resultString;
		}
		
		/// <summary>
		/// Returns a new shuffled list with the same elements and leaves the input list unchanged.
		/// </summary>
		public static List<T> Randomize<T>(this List<T> rList){
			int[] randomArray = Snippets.GetRangedRandomList(rList.Count);
			
			List<T> newList = new List<T>(rList.Count);
			
			for( int i = 0 ; i < rList.Count ; i++){
				newList.Insert(i, rList[randomArray[i]]);
			}
			
			return newList;
		}
		
		/// <summary>
		/// Produces a random ordering of 0..length-1. Each index gets a random key from 0 to
		/// length*length-1, and sorting the indices by key gives the permutation. For length 3,
		/// keys {0:7, 1:2, 2:5} sort to 1, 2, 0. Equal keys can occur, and List.Sort is not stable,
		/// so the order among them is arbitrary. A length of 0 gives an empty array.
		/// </summary>
		public static int[] GetRangedRandomList ( int length ) {
			var dict = new Dictionary<int, int>();
			
			for ( var i = 0; i < length; i++ ) {
				dict.Add (i, UnityEngine.Random.Range(0,length*length));
			}
			
			var list = new List<KeyValuePair<int, int>>(dict.Count);
		
			foreach ( var pair in dict ) {
				list.Add(pair);
			}
	
			list.Sort( delegate( KeyValuePair<int, int> firstPair, 
				    	KeyValuePair<int, int> nextPair ){
				    return firstPair.Value.CompareTo(nextPair.Value);
				} 
			);
			
			var result = new int[length];
			for ( int j = 0; j < length; j++ ) {
				result[j] = list[j].Key;
			}
			return result;
		}
		
		/// <summary>
		/// Parses "x,y,z" with the invariant culture, so the decimal separator is '.'; for example,
		/// "1.5,0,-2" gives (1.5, 0, -2). A null string, or a count of parts other than three, logs
		/// a message and returns Vector3.zero. A part that is not a number makes float.Parse throw.
		/// </summary>
		public static Vector3 StringToVector3 ( string str ) {
			if ( str != null ) {
				var xyz = str.Split ( new char[]{ ',' } );
				if ( xyz.Length != 3 ) {
					Debug.Log ( "ERROR : Vector3 parsing error!" );
					return Vector3.zero;
				}
		
				var val = new float[3];
				for ( int i = 0; i < val.Length; i++ ) {
					val[i] = float.Parse ( xyz[i], CultureInfo.InvariantCulture );
				}
		
				return new Vector3( val[0], val[1], val[2] );
			} else {
				Debug.Log ( "Null String" );
				return Vector3.zero;
			}
		}
		
		/// <summary>
		/// True only when the two values differ by strictly less than delta, so a delta of zero is
		/// never met.
		/// </summary>
		public static bool CompareFloat(this float a, float b, float delta){
			return Mathf.Abs(a - b) < delta;
		}
		
		public static bool IntegerToBool(int value){
			return value == Snippets.ON;
		}
		
		/// <summary>
		/// The C# remainder keeps the sign of the angle, so 370 maps to 10 and -370 maps to -10,
		/// not 350.
		/// </summary>
		public static float LimitAngle(float angle){
			return angle % 360;
		}
		
	}
}

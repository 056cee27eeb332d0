/*
 * Holds static configuration: lists of the dialog types each scene kind uses, web and Facebook
 * sharing constants, and a startup component. That component sets the screen sleep policy,
 * optionally wipes saved preferences in Awake, and then loads the splash level in Start.
 */
using UnityEngine;
using System.Collections.Generic;
using Scripts.DataLayer.Dialog;

namespace Scripts.Config
{
    public class AppConfig
    {
        /// <summary>
        /// These are mutable static lists, so anything that adds to or removes from one changes it
        /// for every later reader.
        /// </summary>
        public static List<DialogType> GamePlayDialogs = new List<DialogType>
        {
            DialogType.Custom,
            DialogType.BombPopUp,
            DialogType.EndLevel,
            DialogType.FlipAllPopUp,
            DialogType.KingPopUp,
            DialogType.Pause,
            DialogType.PotionPopUp,
            DialogType.InGameStart,
            DialogType.LevelFailed
        };

        public static List<DialogType> MenuDialogs = new List<DialogType>
        {
            DialogType.Custom,
            DialogType.Settings,
            DialogType.Reset,
            DialogType.Credits
        };

        public static List<DialogType> storeDialogs = new List<DialogType>
        {
            DialogType.StoreBuy,
            DialogType.Custom
        };

        public static List<DialogType> WorldDialogs = new List<DialogType>
        {
            DialogType.LockedLevel,
            DialogType.OpenedLevel,
            DialogType.LevelStartWorld,
            DialogType.UnlockTheme,
            DialogType.BuyCoins,
            DialogType.Custom,
            DialogType.ThemeUnlocked
        };

        public class General
        {
            /// <summary>
            /// Base website address of the game.
            /// </summary>
            public const string APP_WEBSITE = "http://www.tilegame.example";
        }

        public class Facebook
        {            
            /// <summary>
            /// Facebook page and image addresses, plus share text, used when posting to Facebook.
            /// </summary>
            public const string APP_FACEBOOK_PAGE = "http://www.facebook.com/tilegamepage";
            public const string IMAGE_KING = "http://tilegame.example/images/king.png";
            public const string IMAGE_ORACLE = "http://tilegame.example/images/oracle.png";
            public const string IMAGE_LOGO = "http://tilegame.example/images/logo.png";
            public const string IMAGE_THEME_01_TILE = "http://tilegame.example/images/tile_theme_01.png";
            public const string IMAGE_THEME_02_TILE = "http://tilegame.example/images/tile_theme_02.png";
            public const string IMAGE_THEME_03_TILE = "http://tilegame.example/images/tile_theme_03.png";
            public const string IMAGE_THEME_04_TILE = "http://tilegame.example/images/tile_theme_04.png";
            public const string IMAGE_THEME_05_TILE = "http://tilegame.example/images/tile_theme_05.png";
            public const string IMAGE_THEME_06_TILE = "http://tilegame.example/images/tile_theme_06.png";
            public const string IMAGE_THEME_07_TILE = "http://tilegame.example/images/tile_theme_07.png";
            public const string IMAGE_THEME_08_TILE = "http://tilegame.example/images/tile_theme_08.png";
            public const string SHARE_GENERAL = "Hey! Help me to save that rotund King Borley!";
        }
    }
}

namespace Scripts.App
{
    public class App
    {
    }

    public class ApplicationStarter : MonoBehaviour
    {
        /// <summary>
        /// Set in the inspector. When true, every launch clears the stored preferences before
        /// anything else runs.
        /// </summary>
        public bool ResetPlayerPrefs = false;
        void Awake()
        {
            // Lets the device's own sleep setting decide when the screen dims.
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
            if(ResetPlayerPrefs)
               PlayerPrefOperations.ResetPlayerPrefs();
        }

        void Start()
        {
            // Start runs after every Awake in the scene, so any preference reset is complete
            // before the splash level loads.
            Application.LoadLevel(GameConfig.splashLevelIndex);
        }
    }
}

/*
 * Static lookup tables that turn string keys from data into game enums and enums into keys, and
 * link dialogs to teasing types and session states. They are public mutable static fields, so a
 * change made by one caller is seen by all others. Lookups through the dictionary indexer throw
 * KeyNotFoundException for missing keys, and several string keys are spelled differently from
 * their enum members, so keys must match these tables exactly.
 */
using UnityEngine;
using System.Collections.Generic;
using Scripts.DataLayer.Dialog;
using Scripts.Utilities.Teasing;

namespace Scripts.Utilities
{
    public class EnumUtil
    {
        /// <summary>
        /// Eight theme display names in a fixed order; any positional read must stay within 0 to 7.
        /// </summary>
        public static string[] themeNames =
            { "The Castle", "Forest of Mystery", "Wicked River", 
            "Ice Age", "Sizzling Desert", "Cloud Kingdom", "Evil Lair Of Fire", "Dragons Den" };

        /// <summary>
        /// Dialog types grouped for random messages; not every DialogType is included, e.g.
        /// Settings and Custom are absent.
        /// </summary>
        public static List<DialogType> DialogsWithRandomMessage = new List<DialogType>()
        {
            DialogType.BombPopUp,
            DialogType.FlipAllPopUp,
            DialogType.KingPopUp,
            DialogType.Pause,
            DialogType.PotionPopUp,
            DialogType.EndLevel,
            DialogType.LockedLevel,
            DialogType.Reset,
            DialogType.Credits,
            DialogType.StoreBuy
        };

        /// <summary>
        /// Dialog to teasing type for six dialogs only. KingPopUp and EndLevel both map to
        /// TeasingType.EndLevel, so the table cannot be reversed one to one.
        /// </summary>
        public static Dictionary<DialogType, TeasingType> TeasingDialogTypeHash = new Dictionary<DialogType, TeasingType>()
        {
            { DialogType.BombPopUp, TeasingType.Bomb },
            { DialogType.FlipAllPopUp, TeasingType.FlipAll },
            { DialogType.KingPopUp,TeasingType.EndLevel },
            { DialogType.Pause, TeasingType.Pause },
            { DialogType.PotionPopUp, TeasingType.Potion },
            { DialogType.EndLevel, TeasingType.EndLevel }
        };


        /// <summary>
        /// Session state to the dialog it opens, e.g. Start gives InGameStart and Failed gives
        /// LevelFailed; states without an entry have no dialog here.
        /// </summary>
        public static Dictionary<SessionState, DialogType> DialogSessionHash = new Dictionary<SessionState, DialogType>()
        {
            { SessionState.bombPopUp, DialogType.BombPopUp },
            { SessionState.flipAllPopUp, DialogType.FlipAllPopUp },
            { SessionState.kingPopUp, DialogType.KingPopUp },
            { SessionState.potionPopUp, DialogType.PotionPopUp },
            { SessionState.EndLevelDialog,DialogType.EndLevel },
            { SessionState.OnPause, DialogType.Pause },
            { SessionState.Start, DialogType.InGameStart },
            { SessionState.Failed, DialogType.LevelFailed }
        };


        public static Dictionary<SceneAttributes, string> AttributeKeyList = new Dictionary<SceneAttributes, string>() {
        { SceneAttributes.index, "@index" },
        { SceneAttributes.tiles,"@tiles" },
        { SceneAttributes.formation,"@formation" },
        { SceneAttributes.potion,"@potion" },
        { SceneAttributes.bombs,"@bombs" },
        { SceneAttributes.flipall,"@flipall" },
        { SceneAttributes.leveltime,"@leveltime" },
        { SceneAttributes.timepercentagegreen,"@timepercentagegreen" },
        { SceneAttributes.timepercentageyellow,"@timepercentageyellow" },
        { SceneAttributes.coinsfortimepercentagegreen, "@coinsfortimepercentagegreen"},
        { SceneAttributes.coinsfortimepercentageyellow, "@coinsfortimepercentageyellow"}
        };

        /// <summary>
        /// Keys are case-sensitive: "DialogTitle" keeps its capitals while the other two are
        /// lowercase.
        /// </summary>
        public static Dictionary<string, GameFont> GameFontKeyList = new Dictionary<string, GameFont>()
        {
            { "standard", GameFont.Standard },
            { "yellow", GameFont.Yellow },
            { "DialogTitle", GameFont.DialogTitle }
        };

        public static Dictionary<DialogElement, string> DialogElementsKeyList = new Dictionary<DialogElement, string>()
        {
            { DialogElement.Button, "button"},
            { DialogElement.Image, "image" },
            { DialogElement.Text, "text" }
        };

        /// <summary>
        /// "LevelEnd" maps to EndLevel, not a same-named member, and TimeOver appears here but has
        /// no dialog in TeasingDialogTypeHash.
        /// </summary>
        public static Dictionary<string, TeasingType> TeasingTypesHash = new Dictionary<string, TeasingType>()
        {
            { "Bomb", TeasingType.Bomb},
            { "FlipAll", TeasingType.FlipAll },
            { "LevelEnd", TeasingType.EndLevel },
            { "Pause", TeasingType.Pause },
            { "Potion", TeasingType.Potion },
            { "TimeOver", TeasingType.TimeOver }
        };


        /// <summary>
        /// Keys are case- and space-sensitive, e.g. "Locked Level", "Opened Level" and "Level Start
        /// World" contain spaces, so "LockedLevel" would not be found.
        /// </summary>
        public static Dictionary<string, DialogType> DialogTypesHash = new Dictionary<string, DialogType>() {
        { "EndLevel", DialogType.EndLevel },
        { "PotionPopUp", DialogType.PotionPopUp },
        { "FlipAllPopUp", DialogType.FlipAllPopUp },
        { "BombPopUp", DialogType.BombPopUp },
        { "KingPopUp", DialogType.KingPopUp },
        { "Pause", DialogType.Pause },
        { "Custom", DialogType.Custom },
        { "Settings", DialogType.Settings },
        { "Locked Level", DialogType.LockedLevel },
        { "Reset", DialogType.Reset },
        { "Credits", DialogType.Credits },
        { "Opened Level", DialogType.OpenedLevel },
        { "InGameStart", DialogType.InGameStart },
        { "Level Start World", DialogType.LevelStartWorld },
        { "BuyCoins", DialogType.BuyCoins },
        { "UnlockTheme", DialogType.UnlockTheme},
        { "LevelFailed", DialogType.LevelFailed},
        { "ThemeUnlocked", DialogType.ThemeUnlocked},
        { "StoreBuy",  DialogType.StoreBuy}
        };
        /// <summary>
        /// Element names are spelled exactly like their enum members.
        /// </summary>
        public static Dictionary<WorldElements, string> WorldElementsHash = new Dictionary<WorldElements,string>()
        {
        { WorldElements.Level , "Level" },
        { WorldElements.Image , "Image" },
        { WorldElements.Character, "Character" },
        { WorldElements.Tracker , "Tracker" }
        };
    }
}

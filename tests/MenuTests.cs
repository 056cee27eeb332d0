/*
 * Drives the booted game through the main menu and its Settings dialog by tapping named objects
 * and advancing simulated time through the shared Play base. It then checks scene names, object
 * positions, which dialogs are shown, saved preferences and printed output. Each test starts from
 * Boot or BootToMenu on the base's per-test preferences file, so a setting saved in one test never
 * reaches another, but it does survive a second Boot inside the same test. Sub-dialogs (Credits,
 * Reset, the Custom notice) stack over Settings, and the tests check their sorting order and that
 * a close or back removes only the top one.
 */
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class MenuTests : Play
    {
        [Fact]
        public void BootShowsTheSplashThenTheMenuWithItsItemsInPlace()
        {
            Boot();
            // Right after Boot the splash scene is already loaded and its splash object is active.
            Assert.Equal("Splash", Application.loadedLevelName);
            Assert.NotNull(Find("splash"));
            // After five simulated seconds the splash has handed over to the menu scene.
            Program.Wait(5f);
            Assert.Equal(GameConfig.menuLevelName, Application.loadedLevelName);
            // The menu is laid out on the native width 1536 and the height the 1080 x 1920 screen gives it, in whole units.
            float height = (int)(1536f / 1080f * 1920f);
            // With height 2730, Adventure sits at y -273, FreeMode at -546 and the dragon at +546,
            // all centred on x 0.
            Assert.Equal(new Vector3(0, -height * 0.1f, 0), Find("Adventure").transform.position);
            Assert.Equal(new Vector3(0, -height * 0.2f, 0), Find("FreeMode").transform.position);
            Assert.Equal(new Vector3(0, height * 0.2f, 0), Find("PU_MainMenu_Dragon").transform.position);
            // The two corner icons sit on opposite sides of centre, and the social icon is lower
            // than -1092 (0.4 × 2730).
            Assert.True(Find("icon_facebook").transform.position.x < 0 && Find("icon_settings").transform.position.x > 0);
            Assert.True(Find("icon_facebook").transform.position.y < -height * 0.4f);
        }

        [Fact]
        public void BackOnTheBareMenuQuitsAndTheMusicSettingIsKept()
        {
            BootToMenu();
            // The music setting is changed before quitting so the reboot below can show it was
            // written to the prefs file.
            PlayerPrefOperations.SetMusic(false);
            // With no dialog open, back quits instead of closing anything.
            Program.Run("back");
            Assert.True(Engine.quit);
            // Rebooting reuses the same prefs file, so the music setting read here comes from the
            // earlier session.
            Boot();
            Assert.False(PlayerPrefOperations.GetMusic());
        }
    }
}

namespace Tests
{
    public class SettingsTests : Play
    {
        /// <summary>
        /// Returns the Music button's current sprite name: "icon_sound" while music is on,
        /// "icon_sound_off" while it is off.
        /// </summary>
        static string MusicIcon()
        {
            return Component<tk2dSprite>("Music").CurrentSprite.name;
        }

        /// <summary>The sorting order of a dialog's part.</summary>
        static int Order(string dialog, string part)
        {
            // A higher SortingOrder draws above a lower one. This throws if the dialog is not
            // shown or has no such part, because ShownDialog returns null.
            return ShownDialog(dialog).transform.Find(part).GetComponent<tk2dBaseSprite>().SortingOrder;
        }

        [Fact]
        public void SettingsOpensOverTheLightboxAndClosesWithIt()
        {
            BootToMenu();
            Tap("icon_settings");
            Assert.NotNull(Find("Lightbox"));
            Assert.True(Shown("Settings"));
            // Settings is placed at z -1, in front of the menu.
            Assert.Equal(Vector3.back, Find("Settings").transform.position);
            Assert.Equal("icon_sound", MusicIcon());
            Tap("CloseDialog");
            Assert.False(Shown("Settings"));
            Assert.Null(Find("Lightbox"));
        }

        [Fact]
        public void MusicButtonStopsMusicAndSoundsAndTheSettingOutlivesARestart()
        {
            BootToMenu();
            Tap("icon_settings");
            // Output captures everything printed during the tap, including the line for stopping
            // the menu music.
            string stopped = Output(() => Tap("Music"));
            Assert.Contains("sound MenuMusic stopped", stopped);
            Assert.Equal("icon_sound_off", MusicIcon());
            Assert.DoesNotContain("sound", Output(() => Assert.Contains("Help!", Output(() => Tap("Help")))));
            Program.Run("back");
            Program.Run("back");
            // Booting again on the same prefs file shows that the off state was saved, not just
            // held in memory.
            BootToMenu();
            Tap("icon_settings");
            Assert.Equal("icon_sound_off", MusicIcon());
            // Turning music back on starts MenuMusic again and restores the on icon.
            Assert.Contains("sound MenuMusic", Output(() => Tap("Music")));
            Assert.Equal("icon_sound", MusicIcon());
        }

        [Fact]
        public void StoryPagesSlideInWithTheirTextsAndBackHidesIt()
        {
            BootToMenu();
            Tap("icon_settings");
            // The Story tap waits two seconds instead of the default one so the first page is
            // fully shown.
            Tap("Story", 2f);
            tk2dTextMesh text = Component<tk2dTextMesh>("text");
            Assert.StartsWith("Once upon a time", text.text);
            // Page "2" starts one native width (1536) to the left and slides to the origin over
            // the next six seconds, when the shared text switches to its page.
            Assert.Equal(new Vector3(-1536, 0, 0), Find("2").transform.localPosition);
            Program.Wait(6f);
            Assert.Equal(Vector3.zero, Find("2").transform.localPosition);
            Assert.StartsWith("Match the tiles", text.text);
            // Back removes the story and its text and returns to Settings, which stays open.
            Tap("Back");
            Assert.Null(Find("text"));
            Assert.True(Shown("Settings"));
        }

        [Fact]
        public void CreditsCloseBackToSettingsAndBackClosesTheTopDialogFirst()
        {
            BootToMenu();
            Tap("icon_settings");
            Tap("Credits");
            Assert.True(Shown("Credits"));
            // The Credits background must sort above the Settings Store button, or Settings would
            // draw over it.
            Assert.True(Order("Credits", "Background") > Order("Settings", "Store"));
            // "CloseDialog 2" taps the second active CloseDialog, which belongs to Credits because
            // the first belongs to Settings.
            Tap("CloseDialog 2");
            Assert.False(Shown("Credits"));
            Assert.True(Shown("Settings"));
            Tap("Credits");
            // The first back closes only Credits. The second closes Settings but does not quit,
            // unlike back on the bare menu.
            Program.Run("back");
            Program.Wait(1f);
            Assert.False(Shown("Credits"));
            Assert.True(Shown("Settings"));
            Program.Run("back");
            Program.Wait(1f);
            Assert.False(Shown("Settings"));
            Assert.False(Engine.quit);
        }

        [Fact]
        public void ResetWipesProgressButKeepsBoughtItemsAndDecliningKeepsIt()
        {
            BootToMenu();
            PlayerPrefOperations.SetTotalScore(700);
            // Bought items are seeded alongside the score to show that Reset treats them
            // differently.
            PlayerPrefOperations.SavePurchasedBombCount(20);
            Tap("icon_settings");
            Tap("Reset");
            Assert.True(Order("Reset", "Background") > Order("Settings", "Store"));
            // Declining the reset leaves the score of 700 and closes only the Reset dialog.
            Tap("CloseDialog 2");
            Assert.Equal(700, PlayerPrefOperations.GetScore());
            Assert.False(Shown("Reset"));
            Assert.True(Shown("Settings"));
            Tap("Reset");
            // Confirming zeroes the score but keeps the 20 bought bombs, then stacks a Custom
            // notice above Reset.
            Tap("ResetOK");
            Assert.Equal(0, PlayerPrefOperations.GetScore());
            Assert.Equal(20, PlayerPrefOperations.GetPurchasedBombCount());
            Assert.Equal("Your progress has\nbeen reset!", Find("Custom").GetComponentInChildren<tk2dTextMesh>().text);
            Assert.Equal("Done!", Find("Custom").transform.Find("Title").GetComponent<tk2dTextMesh>().ShownText);
            Assert.True(Order("Custom", "Background") > Order("Reset", "ResetOK"));
            // The third CloseDialog belongs to Custom, and tapping it closes the whole stack down
            // to the menu.
            Tap("CloseDialog 3");
            Assert.False(Shown("Custom"));
            Assert.False(Shown("Reset"));
            Assert.False(Shown("Settings"));
        }

        [Fact]
        public void FacebookLogsInThenSharesAndStoreLoadsTheStore()
        {
            BootToMenu();
            // The short 0.2 s wait is enough for the login, and then the share, to print their
            // lines.
            string shared = Output(() => Tap("icon_facebook", 0.2f));
            Assert.Contains("logged in", shared);
            Assert.Contains("would share", shared);
            Assert.Contains("Play 4 Fun!", shared);
            Tap("icon_settings");
            Tap("Store");
            Assert.Equal(GameConfig.storeLevelIndex, Application.loadedLevel);
        }
    }
}

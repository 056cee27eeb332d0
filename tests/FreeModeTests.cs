/*
 * Drives the free-mode carousel and the levels it starts, using simulated taps, swipes and elapsed
 * time, and then checks the scene, the session and the saved PlayerPrefs. Each test boots to the
 * menu first and opens the carousel after that, so any preferences set in between are already in
 * place when the carousel reads them. Ring items are looked up by theme index under "Carousel".
 * Their text meshes come back in child order, score first and percent second. Finish plays a level
 * by tapping pairs of faces and then moves on with Next.
 */
using System.Collections.Generic;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class FreeModeTests : Play
    {
        /// <summary>Menu, then FreeMode: the carousel of scene 4.</summary>
        void OpenCarousel()
        {
            Tap("FreeMode");
            Assert.Equal(GameConfig.freeLevelName, Application.loadedLevelName);
        }

        /// <summary>The ring's item of that theme: its sprite, tick, score and percent are its children.</summary>
        static GameObject Item(int theme)
        {
            return Find("Carousel").transform.FindChild(theme.ToString()).gameObject;
        }

        /// <summary>The theme whose item is nearest the camera.</summary>
        static int Front()
        {
            // The smallest z counts as nearest the camera; OrderBy is stable, so on a tie the
            // lower theme index wins.
            return Enumerable.Range(0, 3).OrderBy(i => Item(i).transform.position.z).First();
        }

        static string[] Texts(int theme)
        {
            return Item(theme).GetComponentsInChildren<tk2dTextMesh>().Select(t => t.text).ToArray();
        }

        static bool Ticked(int theme)
        {
            // Reads the "Done" child's own active flag, not whether it shows in the hierarchy.
            return Item(theme).transform.FindChild("Done").gameObject.activeSelf;
        }

        /// <summary>Plays the level: OK, then each pair of faces in turn, then Next on the end dialog.</summary>
        static void Finish(params string[] pairs)
        {
            Tap("OKButton", 0.5f);
            for (int i = 0; i < pairs.Length; i += 2)
            {
                // Taking the first and the last tile of a face gives two different tiles whenever
                // that face has two on the board.
                TapCard(Cards(pairs[i])[0]);
                TapCard(Cards(pairs[i + 1]).Last());
                // Two-character names are numbered faces; longer ones, such as "oracle", get 4 s
                // instead of 1.5 s before the next pair.
                Program.Wait(pairs[i].Length > 2 ? 4f : 1.5f);
            }
            // After the last pair, 4.5 s passes so the end dialog with NextLevelButton is up
            // before it is tapped.
            Program.Wait(4.5f);
            Tap("NextLevelButton");
        }

        static string Text(string name)
        {
            return Component<tk2dTextMesh>(name).text;
        }

        [Fact]
        public void TheRingShowsEachThemeWithItsScorePercentAndTickTheFrontOneDescribed()
        {
            BootToMenu();
            // One level played gives theme 0, which has three levels, 33%; the middle "1" of Dones
            // ticks Flags and shows it at 100% with no level saved; the first dot-separated score,
            // 40, shows on theme 0.
            PlayerPrefs.SetInt("savedColours", 1);
            PlayerPrefs.SetString("FreeScores", "40.0.0");
            PlayerPrefs.SetString("Dones", "010");
            OpenCarousel();
            Assert.Equal(0, Front());
            Assert.Equal(new[] { "ColoursForKids", "Flags", "Abstract" }, Enumerable.Range(0, 3).Select(i => Item(i).GetComponent<tk2dSprite>().CurrentSprite.name));
            Assert.Equal(new[] { "40", "33%" }, Texts(0));
            Assert.Equal(new[] { "0", "100%" }, Texts(1));
            Assert.Equal(new[] { "0", "0%" }, Texts(2));
            Assert.Equal(new[] { false, true, false }, Enumerable.Range(0, 3).Select(Ticked));
            // The description follows the front theme: its title, a line break, then its rule.
            Assert.Equal("Colours for Kids\nMatch the same colours", Text("Description"));
        }

        [Fact]
        public void ASwipeTurnsTheRingWhichSettlesOnATheme()
        {
            BootToMenu();
            OpenCarousel();
            // A tap on empty space, then one elsewhere, turn nothing: the first tap's release ends its swipe.
            Program.Run("click 100 1500");
            Program.Run("click 900 1700");
            Assert.Equal(0f, Item(0).transform.position.x, 0);
            // A 300-pixel swipe sets the ring turning, so right afterwards the front item is still
            // off centre.
            Program.Run("swipe -300 0");
            Assert.NotEqual(0f, Item(Front()).transform.position.x, 0);
            // Within 3 s the ring settles with its front item back at x 0.
            Program.Wait(3f);
            Assert.Equal(0f, Item(Front()).transform.position.x, 0);
            // A shorter swipe moves just one step and brings Flags, theme 1, to the front.
            Program.Run("swipe -100 0");
            Program.Wait(3f);
            Assert.Equal(1, Front());
            Assert.Equal(0f, Item(1).transform.position.x, 0);
            Assert.Equal("Flags\nMatch each flag with its pair", Text("Description"));
        }

        [Fact]
        public void BackAndTheBackKeyReturnToTheMenu()
        {
            BootToMenu();
            OpenCarousel();
            Tap("Back");
            Assert.Equal(GameConfig.menuLevelName, Application.loadedLevelName);
            OpenCarousel();
            // The back key is handled on a later frame, hence the one-frame step before the scene
            // is checked.
            Program.Run("back");
            Program.Frames(1);
            Assert.Equal(GameConfig.menuLevelName, Application.loadedLevelName);
        }

        [Fact]
        public void FinishingALevelSavesTheThemesLevelAndScoreAndLoadsItsNext()
        {
            BootToMenu();
            OpenCarousel();
            // With nothing saved, Play starts ColoursForKids at the first of its three levels.
            Tap("Play");
            Assert.Equal(GameConfig.inGameLevelName, Application.loadedLevelName);
            Assert.True(GameSession.isFreeMode());
            Assert.Equal("1 / 3", Text("LevelValue"));
            // Each face is listed twice so that both of its tiles get tapped; four numbered pairs
            // clear this level.
            Finish("01", "01", "02", "02", "03", "03", "04", "04");
            Assert.Equal("2 / 3", Text("LevelValue"));
            SaveGamePropertiesForFreeMode saved = PlayerPrefOperations.ReadPlayerPrefsForFreeMode();
            // The saved level is zero-based: 1 means the second level is open, and only theme 0
            // changes.
            Assert.Equal(new[] { 1, 0, 0 }, saved.maxOpenedLevel);
            // 1 + 2 + 3 + 4 for the pairs and 20 for finishing in green.
            Assert.Equal(new[] { 30, 0, 0 }, saved.themeScores);
        }

        [Fact]
        public void PlayStartsTheFrontThemeAtItsSavedLevelWithTheSavedItemsOnlyForTheFirst()
        {
            BootToMenu();
            // savedColours 1 starts ColoursForKids at 2 / 3, and ColorBomb 2 and ColorFlipAll 1
            // show as the bomb and oracle counts.
            PlayerPrefs.SetInt("savedColours", 1);
            PlayerPrefs.SetInt("ColorBomb", 2);
            PlayerPrefs.SetInt("ColorFlipAll", 1);
            OpenCarousel();
            Tap("Play");
            Assert.Equal(GameConfig.inGameLevelName, Application.loadedLevelName);
            Assert.True(GameSession.isFreeMode());
            Assert.Equal(FreeModeTypes.ColoursForKids, GameSession.GetFreeMode());
            Assert.Equal("2 / 3", Text("LevelValue"));
            Assert.Equal("2", Text("Notifier : Bomb"));
            Assert.Equal("1", Text("Notifier : Oracle"));
            Tap("OKButton", 0.5f);
            Tap("PauseButton");
            // In free mode, Menu from the pause dialog returns to the carousel and not to the main
            // menu.
            Tap("Menu");
            Assert.Equal(GameConfig.freeLevelName, Application.loadedLevelName);
            // One step brings Flags to the front; it starts at its first level with no items,
            // because the saved level and items belong to the first theme only.
            Program.Run("swipe -100 0");
            Program.Wait(2f);
            Tap("Play");
            Assert.Equal(FreeModeTypes.Flags, GameSession.GetFreeMode());
            Assert.Equal("1 / 3", Text("LevelValue"));
            Assert.Equal("0", Text("Notifier : Bomb"));
            Assert.Equal("0", Text("Notifier : Oracle"));
        }

        [Fact]
        public void InFlagsAnOddFlagPairsWithTheNextEvenOneOnly()
        {
            BootToMenu();
            OpenCarousel();
            Program.Run("swipe -100 0");
            Program.Wait(2f);
            Tap("Play");
            Tap("OKButton", 0.5f);
            // Flags uses faces 1 to 8. Sorting them numerically makes the check independent of
            // where each face lies.
            Assert.Equal(new[] { "1", "2", "3", "4", "5", "6", "7", "8" }, GameSession.inGameProperties.currentScene.tileList.Select(t => t.tileFG.name).OrderBy(int.Parse));
            // Faces 2 and 3 do not pair, so once they turn back all eight face-down fronts are
            // active again.
            TapCard(Cards("2")[0]);
            TapCard(Cards("3")[0]);
            Program.Wait(1.5f);
            Assert.Equal(8, Engine.objects.Count(o => o.name == "00_Front" && o.activeInHierarchy));
            // 2 with 1 does pair, so both leave the board and two fronts are gone.
            TapCard(Cards("2")[0]);
            TapCard(Cards("1")[0]);
            Program.Wait(1.5f);
            Assert.Empty(Cards("1"));
            Assert.Empty(Cards("2"));
            Assert.Equal(6, Engine.objects.Count(o => o.name == "00_Front" && o.activeInHierarchy));
        }

        [Fact]
        public void TheLastLevelMarksTheThemeDoneAndTheSuccessButtonReturnsToTheCarousel()
        {
            BootToMenu();
            // Two levels played with 30 points starts the last of the three levels, and the ring
            // shows 66%.
            PlayerPrefs.SetInt("savedColours", 2);
            PlayerPrefs.SetString("FreeScores", "30.0.0");
            OpenCarousel();
            Assert.Equal(new[] { "30", "66%" }, Texts(0));
            Tap("Play");
            Assert.Equal("3 / 3", Text("LevelValue"));
            // The oracle pair goes first, then five numbered pairs clear the theme's last level.
            Finish("oracle", "oracle", "01", "01", "02", "02", "03", "03", "04", "04", "05", "05");
            // Finishing a theme's last level loads the success scene instead of a next level.
            Assert.Equal(GameConfig.successLevelIndex, Application.loadedLevel);
            Tap("Button");
            Assert.Equal(GameConfig.freeLevelName, Application.loadedLevelName);
            // Back on the ring, theme 0 is ticked, shows 0 and 100%, and is the only theme saved
            // as done.
            Assert.True(Ticked(0));
            Assert.Equal(new[] { "0", "100%" }, Texts(0));
            Assert.Equal(new[] { true, false, false }, PlayerPrefOperations.ReadPlayerPrefsForFreeMode().dones);
        }
    }
}

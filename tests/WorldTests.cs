/*
 * Seeds saved progress through PlayerPrefOperations, opens the adventure map and checks its
 * layout, level and star materials, scrolling, character position, the progress bar, and the
 * dialogs a level tap opens: start, replay, locked, theme unlock and buy coins. World writes one
 * save per star count it is given and then taps Adventure, so any map state a test reads comes
 * from those saves. Positions are written as fractions of W and H, the map page size, and text
 * helpers read the last matching text in a dialog or the cloned bar texts.
 */
using System;
using System.IO;
using System.Linq;
using Host;
using Scripts.Snippets;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class WorldTests : Play
    {
        // The map is laid out on the native width and the height the 1080 x 1920 screen gives it.
        const float W = 1536f, H = 2730f;

        /// <summary>Boots to the menu, saves the given levels as finished (their stars in order) and the coins, then opens the map.</summary>
        void World(int coins, params int[] stars)
        {
            BootToMenu();
            for (int i = 0; i < stars.Length; i++)
                PlayerPrefOperations.SaveToPlayerPrefsTheme(i + 1, (i + 1) / 5, 100 + 10 * i, 0, 0, stars[i], i, coins, 0);
            Tap("Adventure");
            Assert.Equal(GameConfig.worldLevelName, Application.loadedLevelName);
        }

        static string Material(GameObject go, string child)
        {
            return go.transform.FindChild(child).GetComponent<Renderer>().sharedMaterial.name;
        }

        /// <summary>The level labelled n (the stars of a finished level have children named "1" to "3" too).</summary>
        static GameObject Level(int n)
        {
            // A finished level's stars also have children named "1" to "3", so the text mesh check
            // picks the label. First throws if no level has that number.
            return Engine.objects.First(o => o.name == n.ToString() && o.GetComponent<tk2dTextMesh>() != null);
        }

        /// <summary>The last text of that name in the dialog (the dialog prefab has a "Message" of its own before the data's).</summary>
        static string Text(string dialog, string name)
        {
            return Find(dialog).GetComponentsInChildren<tk2dTextMesh>().Last(t => t.name == name).text;
        }

        /// <summary>What a text of the bar shows: the coins (TextMeshPrefab) or the completion (TextMeshYellowPrefab).</summary>
        static string Bar(string prefab)
        {
            // The bar texts are instantiated clones, so their names carry the "(Clone)" suffix.
            return Find(prefab + "(Clone)").GetComponent<tk2dTextMesh>().text;
        }

        [Fact]
        public void MapShowsLevelsStarsImagesCharacterAndProgressFromSavedGame()
        {
            // Level 1 is saved with three stars and level 2 with one, with 250 coins.
            World(250, 3, 1);
            // Level 1 sits at y -682.5 (a quarter of H below centre), and level 7 at x -384, y
            // 2593.5.
            Assert.Equal(new Vector3(0, -0.25f * H, 0), Level(1).transform.localPosition);
            Assert.Equal(new Vector3(-0.25f * W, 0.95f * H, 0), Level(7).transform.localPosition);
            // Level 3, the one after the last finished, is open, and level 4 is still closed.
            Assert.Equal("LevelOpen", Material(Level(3), "Level"));
            Assert.Equal("LevelClosed", Material(Level(4), "Level"));
            // Star0 and Star1 belong to the two finished levels. Their open stars match the saved
            // counts, and the unfinished level 3 has no Star2.
            Assert.Equal(new[] { "StarOpen", "StarOpen", "StarOpen" }, new[] { "1", "2", "3" }.Select(s => Material(Find("Star0"), s)));
            Assert.Equal(new[] { "StarOpen", "StarClosed" }, new[] { "1", "2" }.Select(s => Material(Find("Star1"), s)));
            Assert.Null(Find("Star2"));
            Assert.Equal(-0.35f * W, Find("I0-0").transform.position.x, 0.01f);
            // The view starts two fifths up the first theme's page; the character bounces over level 3.
            Assert.Equal(-0.41f * H, Find("Foreground").transform.position.y, 0.5f);
            Vector3 level = Level(3).transform.position, character = Find("Character").transform.position;
            Assert.Equal(level.x, character.x);
            // The character hovers between 0.06 H and 0.09 H (about 164 to 246 units) above level
            // 3, with a 0.5 margin.
            Assert.InRange(character.y - level.y, 0.06f * H - 0.5f, 0.09f * H + 0.5f);
            Assert.Equal("5% Completed!", Bar("TextMeshYellowPrefab"));
            Assert.Equal("250", Bar("TextMeshPrefab"));
        }

        [Fact]
        public void SwipeScrollsTheMapEasesBackIntoItsLimitsAndBackReturnsToTheMenu()
        {
            World(0);
            Transform foreground = Find("Foreground").transform;
            float rest = foreground.position.y;
            // A tap on empty map, then one elsewhere, scroll nothing: the first tap's release ends its swipe.
            Program.Run("click 900 1000");
            Program.Run("click 900 200");
            Program.Wait(3f);
            // Neither click moved the map beyond half a unit once it settled.
            Assert.Equal(rest, foreground.position.y, 0.5f);
            Program.Run("swipe 0 600");
            // Right after an upward swipe the map is above 100, beyond its limit. Five seconds
            // later it has eased back to 0.
            Assert.True(foreground.position.y > 100f);
            Program.Wait(5f);
            Assert.InRange(foreground.position.y, -1f, 1f);
            Program.Run("swipe 0 -600");
            Program.Wait(1f);
            // A downward swipe scrolls past -1000 within a second.
            Assert.True(foreground.position.y < -1000f);
            Tap("Back");
            Assert.Equal(GameConfig.menuLevelName, Application.loadedLevelName);
            // The menu needs its slide-in time before Adventure can be tapped.
            Program.Wait(4f);
            Tap("Adventure");
            // A drag released over level 2 scrolls and opens nothing.
            Program.Run("swipe 270 -400");
            Program.Wait(1f);
            Assert.Null(Find("Lightbox"));
            Program.Run("back");
            Program.Wait(1f);
            Assert.Equal(GameConfig.menuLevelName, Application.loadedLevelName);
        }

        [Fact]
        public void FirstLevelShowsTheCastleDialogWhichClosesAndStartsTheLevel()
        {
            World(0);
            Tap("1");
            Assert.Equal("The Castle", Text("Level Start World", "Title"));
            // Level 1's start dialog shows the first theme's name, the first snippet text and the
            // theme_01 pair image.
            Assert.Equal(Snippets.openLevelDialogTexts[0], Text("Level Start World", "Message"));
            Assert.Equal("theme_01", Find("Pair").GetComponent<tk2dSprite>().CurrentSprite.name);
            Tap("CloseDialog");
            Assert.Null(Find("Level Start World"));
            Tap("1");
            Tap("Next");
            // Next starts the in-game scene with selectedLevel 0 for the level labelled 1.
            Assert.Equal(GameConfig.inGameLevelName, Application.loadedLevelName);
            Assert.Equal(0, GameSession.worldProperties.selectedLevel);
        }

        [Fact]
        public void BackClosesTheOpenDialogAndStaysOnTheMap()
        {
            World(0);
            Tap("1");
            // Back on the map closes the open dialog and leaves the map scene loaded.
            Program.Run("back");
            Program.Wait(1f);
            Assert.Null(Find("Level Start World"));
            Assert.Equal(GameConfig.worldLevelName, Application.loadedLevelName);
        }

        [Fact]
        public void LockedLevelIsRefusedAndAFinishedOneIsReplayedWithItsScoreTakenFromTheTotal()
        {
            // Only level 1 is finished, so level 4 is beyond the open levels and gets the locked
            // dialog.
            World(250, 2);
            Tap("4");
            Assert.NotNull(Find("Locked Level"));
            Tap("CloseDialog");
            Tap("1");
            // The replay dialog shows the saved score of 100.
            Assert.Equal("100", Text("Opened Level", "Score"));
            Tap("Next");
            Assert.Equal(GameConfig.inGameLevelName, Application.loadedLevelName);
            // Replaying takes that score back out of the total: 250 - 100 = 150.
            Assert.Equal(150, GameSession.worldProperties.totalScore);
        }

        [Fact]
        public void UnlockingTheNextThemeTakesItsPriceSavesItAndOpensItsLevel()
        {
            // Five finished levels open level 6, which needs the next theme, priced at 500. 700
            // coins cover it.
            World(700, 3, 3, 3, 3, 3);
            Tap("6");
            Assert.Equal("Forest of Mystery", Text("UnlockTheme", "ThemeName"));
            Assert.Equal("500", Text("UnlockTheme", "CoinValue"));
            StringWriter output = new StringWriter();
            TextWriter console = Console.Out;
            Console.SetOut(output);
            try
            {
                // The unlock waits 1.5 s so its particles and sound print while the console is
                // captured.
                Tap("Unlock", 1.5f);
            }
            finally
            {
                Console.SetOut(console);
            }
            Assert.Contains("particles UnlockParticle", output.ToString());
            Assert.Contains("sound ThemeUnlocked", output.ToString());
            Assert.NotNull(Find("ThemeUnlocked"));
            // The coins count down from 700 to 200 on the bar.
            int shown = int.Parse(Bar("TextMeshPrefab"));
            // Mid-count the bar shows a value strictly between the old 700 and the new 200. One
            // second later it settles at 200.
            Assert.InRange(shown, 201, 699);
            Program.Wait(1f);
            Assert.Equal("200", Bar("TextMeshPrefab"));
            Assert.Equal("LevelOpen", Material(Level(6), "Level"));
            Assert.Equal(200, PlayerPrefOperations.GetScore());
            // maxUnlockedTheme rises to 1 after the unlock, while a refused unlock leaves it at 0.
            Assert.Equal(1, PlayerPrefOperations.ReadPlayerPrefsForTheme().maxUnlockedTheme);
        }

        [Fact]
        public void UnlockingWithoutEnoughCoinsOffersTheStore()
        {
            World(300, 3, 3, 3, 3, 3);
            Tap("6");
            // With 300 coins the unlock dialog is swapped for BuyCoins, which shows the current
            // 300.
            Tap("Unlock", 1.5f);
            Assert.Null(Find("UnlockTheme"));
            Assert.Equal("300", Text("BuyCoins", "CoinValue"));
            // OpenStore leaves the map for the store scene without saving any theme unlock.
            Tap("OpenStore");
            Assert.Equal(GameConfig.storeLevelIndex, Application.loadedLevel);
            Assert.Equal(0, PlayerPrefOperations.ReadPlayerPrefsForTheme().maxUnlockedTheme);
        }
    }
}

/*
 * Plays thematic levels end to end. Each test boots to the menu with the earlier levels saved as
 * finished, opens one level from the adventure map, and drives it with pairs of faces, HUD taps
 * and simulated waits. Assertions read the live session in GameSession.inGameProperties, the
 * scene's text meshes and sprites, the sound and particle lines captured from output, and the
 * PlayerPrefs written on the way out. Level indexes count across all themes: 0 to 4 are theme 0's
 * five levels, and 5 is the next theme's first. One test only checks every theme's level XML
 * against its sprite collection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Host;
using Scripts.Utilities.Teasing;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>Level play (scene 5) and the success scene (scene 6).</summary>
    public class LevelTests : Play
    {
        /// <summary>Boots to the menu with the levels before this one (its index over all themes) finished, then taps it on the map and Next.</summary>
        void StartLevel(int level)
        {
            BootToMenu();
            for (int i = 0; i < level; i++)
                PlayerPrefOperations.SaveToPlayerPrefsTheme(i + 1, 0, 0, 0, 0, 3, i, 0, 0);
            Tap("Adventure");
            // The label is matched by its one-based number and by having a text mesh, because
            // other objects may share that name; its Level child is the point that gets clicked.
            GameObject label = Engine.objects.First(o => o.name == (level + 1).ToString() && o.GetComponent<tk2dTextMesh>() != null);
            Program.Click(Camera.main.WorldToScreenPoint(label.transform.FindChild("Level").position));
            Program.Wait(1f);
            Tap("Next");
            Assert.Equal(GameConfig.inGameLevelName, Application.loadedLevelName);
        }

        /// <summary>Starts play and waits until the start dialog has moved away.</summary>
        static void PressOK()
        {
            Tap("OKButton", 0f);
            Program.Wait(0.5f);
        }

        static InGameProperties Game
        {
            get { return GameSession.inGameProperties; }
        }

        static string Text(string name)
        {
            return Find(name).GetComponent<tk2dTextMesh>().text;
        }

        /// <summary>The lines a pop-up may show for that type, as shown (\n a line break).</summary>
        static IEnumerable<string> Teasings(TeasingType type)
        {
            // Stored teasings hold a literal backslash-n, which is replaced so they compare with
            // the real line breaks in the text mesh.
            return TeasingProvider.GetTeasingsByType(type).Select(t => t.Replace("\\n", "\n"));
        }

        static float Width(string timerPart)
        {
            // The width of the tiled sprite is read as how much of that timer part is left.
            return Find(timerPart).GetComponent<tk2dTiledSprite>().dimensions.x;
        }

        static Timer Clock
        {
            get { return Find("Timer").GetComponent<Timer>(); }
        }

        [Fact]
        public void EveryThemeLevelFillsItsFormationWithPairsTheThemeHasFacesFor()
        {
            // Eight themes are checked, each with its level XML at Levels/ThemeN/ThemeN and a
            // sprite collection of the same name.
            for (int theme = 0; theme < 8; theme++)
            {
                string name = "Theme" + theme;
                XMLNode root = new XMLParser().Parse(Resources.Load<TextAsset>("Levels/" + name + "/" + name).text);
                // The collection's sprite count minus two is taken as the number of faces a level
                // can draw pairs from.
                int faces = tk2dSystem.LoadResourceByName<tk2dSpriteCollectionData>(name).Count - 2;
                XMLNodeList levels = root.GetNodeList("theme>0>levels>0>level");
                Assert.Equal(5, levels.Count);
                foreach (XMLNode level in levels)
                {
                    Func<string, int> value = key => int.Parse(level.GetValue("@" + key));
                    // Bombs, potion and flip-all are the special tiles, and each count must be
                    // even so they come in pairs.
                    int tiles = value("tiles"), specials = value("bombs") + value("potion") + value("flipall");
                    // The formation lists row sizes joined by colons, such as "4:4", and they must
                    // add up to tiles.
                    Assert.Equal(tiles, level.GetValue("@formation").Split(':').Sum(int.Parse));
                    Assert.All(new[] { "bombs", "potion", "flipall" }, k => Assert.Equal(0, value(k) % 2));
                    Assert.Equal(0, tiles % 2);
                    // The rest are face pairs. For example, 12 tiles with 2 specials leave (12 -
                    // 2) / 2 = 5 pairs, so the collection needs at least 5 faces.
                    Assert.InRange((tiles - specials) / 2, 1, faces);
                }
            }
        }

        [Fact]
        public void LevelOpensFaceDownWithTheStartDialogAndOKStartsTheClock()
        {
            StartLevel(0);
            // Face-down cards are counted by their front object, named 00_Front and active in the
            // hierarchy.
            List<GameObject> cards = Engine.objects.Where(o => o.name == "00_Front" && o.activeInHierarchy).ToList();
            Assert.Equal(8, cards.Count);
            Assert.All(cards, c => Assert.Equal("00_Front", c.GetComponent<tk2dSprite>().CurrentSprite.name));
            // Formation 4:4: two rows of four.
            Assert.All(cards.GroupBy(c => c.transform.position.y), row => Assert.Equal(4, row.Count()));
            foreach (string part in new[] { "TimeBar", "Timer_Green", "LeftCircle", "RightCircle", "Coin", "bomb", "oracle", "Notifier : Score", "Notifier : Bomb", "Notifier : Oracle" })
                Assert.NotNull(Find(part));
            // The Castle's foreground hangs from the top of the screen.
            tk2dSprite foreground = Component<tk2dSprite>("Foreground");
            // The top edge is the centre plus half the bounds height times the local y scale; in
            // screen space it must land on Screen.height within one pixel.
            float top = foreground.transform.position.y + foreground.GetBounds().size.y * foreground.transform.localScale.y * 0.5f;
            Assert.Equal(Screen.height, Camera.main.WorldToScreenPoint(Vector3.up * top).y, 1f);
            Assert.Equal(SessionState.Start, Game.currentState);
            // The first level of five has eight cards; green lasts until 20 s and yellow until 30
            // s, worth 20 and 10 coins.
            Assert.Equal("1 / 5", Text("LevelValue"));
            Assert.Equal("8", Text("CardCountValue"));
            Assert.Equal("00:20", Text("FinishInGreenValue"));
            Assert.Equal("00:30", Text("FinishInYellowValue"));
            Assert.Equal("20", Text("CoinValueGreen"));
            Assert.Equal("10", Text("CoinValueYellow"));
            // The clock stays at zero until OK; after one simulated second it reads about one
            // second, and the OK button has been removed.
            Assert.Equal(0f, Clock.elapsedTime);
            Tap("OKButton", 0f);
            Program.Wait(1f);
            Assert.Equal(SessionState.InGame, Game.currentState);
            Assert.InRange(Clock.elapsedTime, 0.9f, 1.1f);
            Assert.Null(Find("OKButton"));
        }

        [Fact]
        public void PairsFlyCoinsAndScoreByTheCoinsmatchStepsWithCombos()
        {
            StartLevel(0);
            PressOK();
            // The first pair sends two coins flying and adds 1 to the score once they have landed.
            Pair("01");
            Program.Wait(1f);
            Assert.Equal(2, Game.currentScene.FlyingObjects.Count(f => f.Key == UISpriteTypes.Coin));
            Program.Wait(0.5f);
            Assert.Empty(Cards("01"));
            Assert.Equal(1, GameSession.worldProperties.totalScore);
            Pair("02");
            Program.Wait(1.3f);
            // Consecutive pairs score the coinsmatch steps 1, then 2, then 3, so after two pairs
            // the total is 1 + 2 = 3 and no combo shows yet.
            Assert.Equal(1 + 2, GameSession.worldProperties.totalScore);
            Assert.Null(Find("FlyingCombo"));
            Pair("03");
            Program.Wait(1.3f);
            // The third pair in a row shows the Combo text, and the score notifier catches up a
            // second later.
            Assert.Equal("Combo", Text("FlyingCombo"));
            Assert.Equal(1 + 2 + 3, Game.currentScore);
            Program.Wait(1f);
            Assert.Equal("6", Text("Notifier : Score"));
        }

        [Fact]
        public void AMismatchTurnsBothBackAndAThirdTapWaitsItsTurn()
        {
            StartLevel(0);
            PressOK();
            // a and c share face 01 and b is 02, so a followed by b is a mismatch.
            DORREVIKTile a = Cards("01")[0], b = Cards("02")[0], c = Cards("01")[1];
            TapCard(a);
            TapCard(b);
            Program.Wait(0.4f);
            // c is tapped while a and b are still turning back; it stays up and waits for a
            // partner.
            TapCard(c);
            Program.Wait(1.5f);
            Assert.False(a.isOpened);
            Assert.False(b.isOpened);
            Assert.True(c.isOpened);
            Assert.Equal(0, Game.currentScore);
            // Tapping a again now pairs it with c, so both go and the score becomes 1.
            TapCard(a);
            Program.Wait(1.5f);
            Assert.False(a.tGameObject.activeSelf || c.tGameObject.activeSelf);
            Assert.Equal(1, Game.currentScore);
        }

        [Fact]
        public void ATapOnACardAlreadyUpNeverPairsItWithItself()
        {
            StartLevel(0);
            PressOK();
            DORREVIKTile a = Cards("01")[0];
            TapCard(a);
            Program.Wait(0.5f);
            // A second tap on the card already up must not count as a pair: the card stays up and
            // visible.
            TapCard(a);
            Program.Wait(1.5f);
            Assert.True(a.isOpened && a.tGameObject.activeSelf);
            Assert.Equal(0, Game.numberOfOpenedCards);
        }

        [Fact]
        public void TheTimerDrainsGreenYellowRedWithItsSoundsAndTheStarsFollow()
        {
            StartLevel(0); // 40 s: green 50 %, yellow 25 %
            PressOK();
            // Full green width is the yardstick. Green covers half of 40 s, so after 10 s about
            // half of it is left.
            float full = Width("Timer_Green");
            Program.Wait(10f);
            Assert.InRange(Width("Timer_Green"), full * 0.45f, full * 0.55f);
            Assert.Equal(3, Clock.GetStarCount());
            // At 20.5 s green is spent, yellow starts with its sound, and the stars drop from 3 to
            // 2.
            string yellow = Output(() => Program.Wait(10.5f));
            Assert.Contains("sound YellowTime", yellow);
            Assert.Equal(0f, Width("Timer_Green"));
            Assert.Equal(2, Clock.GetStarCount());
            // A further 15 s reaches 35.5 s: yellow ran out at 30 s, red has played its sound, and
            // one star is left.
            string red = Output(() => Program.Wait(15f));
            Assert.Contains("sound RedTime", red);
            // Yellow is left at what its last frame drained to, a sliver.
            Assert.InRange(Width("Timer_Yellow"), 0f, full * 0.01f);
            // Red, a quarter of the bar against green's half, has 4.5 of its 10 s left.
            Assert.InRange(Width("Timer_Red"), full * 0.5f * 0.4f, full * 0.5f * 0.5f);
            Assert.Equal(1, Clock.GetStarCount());
        }

        [Fact]
        public void ABombPairAddsABombThatBlowsTwoPairsOrFailsWithNone()
        {
            // Level 1 holds a bomb pair; taking it shows the bomb pop-up with one of the bomb
            // teasings.
            StartLevel(1);
            PressOK();
            Pair("bomb");
            Program.Wait(1.2f);
            Assert.NotNull(Find("BombPopUp"));
            Assert.Contains(Text("Message"), Teasings(TeasingType.Bomb));
            Program.Wait(3f);
            Assert.Equal(1, Game.bombCount);
            Assert.Equal("1", Text("Notifier : Bomb"));
            int score = Game.currentScore;
            string blast = Output(() =>
            {
                Tap("LeftCircle", 0f);
                Program.Wait(1.5f);
            });
            Assert.Contains("sound Bomb", blast);
            // 12 - 6 counts the bomb pair already gone (2) plus the two pairs the bomb blows (4).
            Assert.Equal(12 - 6, Game.currentScene.tileList.Count(t => t.tGameObject.activeSelf));
            Assert.Equal(6, Game.numberOfOpenedCards);
            Assert.True(Game.currentScore > score);
            Assert.Equal(0, Game.bombCount);
            // With no bomb left, the same tap only plays BombFailed.
            Assert.Contains("sound BombFailed", Output(() => Tap("LeftCircle", 0f)));
        }

        [Fact]
        public void AnOraclePairAddsAFlipAllThatShowsEveryCardAndTurnsThemBack()
        {
            // Level 2 holds an oracle pair; once it is taken, the right circle turns every
            // remaining card face up.
            StartLevel(2);
            PressOK();
            Pair("oracle");
            Program.Wait(4f);
            Assert.Equal(1, Game.flipAllCount);
            Tap("RightCircle", 0f);
            Program.Wait(1f);
            List<DORREVIKTile> left = Game.currentScene.tileList.Where(t => t.tGameObject.activeSelf).ToList();
            Assert.Equal(10, left.Count);
            Assert.All(left, t => Assert.True(t.isOpened));
            // After about five more seconds every card is face down again, the flip-all is used
            // up, and play carries on.
            Program.Wait(5.5f);
            Assert.All(left, t => Assert.False(t.isOpened));
            Assert.Equal(0, Game.flipAllCount);
            Assert.Equal(SessionState.InGame, Game.currentState);
        }

        [Fact]
        public void APotionPairShufflesTheBoard()
        {
            StartLevel(3);
            PressOK();
            // board lists card positions in tileList order, so a shuffle changes it; slots sorts
            // every tile's position, so it changes only if the formation itself moves.
            Func<string> board = () => string.Join(" ", Game.currentScene.tileList.Where(t => t.type == TileType.CARD)
                .Select(t => Math.Round(t.tGameObject.transform.position.x) + "," + Math.Round(t.tGameObject.transform.position.y)));
            Func<string> slots = () => string.Join(" ", Game.currentScene.tileList
                .Select(t => Math.Round(t.tGameObject.transform.position.x) + "," + Math.Round(t.tGameObject.transform.position.y)).OrderBy(p => p));
            string before = board(), slotsBefore = slots();
            string shown = Output(() =>
            {
                Pair("potion");
                Program.Wait(1.2f);
                Assert.NotNull(Find("PotionPopUp"));
                Program.Wait(3f);
            });
            Assert.Contains("particles PotionParticle", shown);
            Assert.NotEqual(before, board());
            // The cards only trade places: the formation's slots stay the same.
            Assert.Equal(slotsBefore, slots());
        }

        [Fact]
        public void PauseStopsTheClockUntilContinueAndMenuReturnsToTheMap()
        {
            StartLevel(0);
            PressOK();
            // While paused the clock holds still; after Continue it runs again.
            Tap("PauseButton", 0f);
            Program.Wait(1f);
            Assert.Equal(SessionState.OnPause, Game.currentState);
            Assert.NotNull(Find("Continue"));
            float stopped = Clock.elapsedTime;
            Program.Wait(2f);
            Assert.Equal(stopped, Clock.elapsedTime);
            Tap("Continue", 0f);
            Program.Wait(1f);
            Assert.Equal(SessionState.InGame, Game.currentState);
            Assert.True(Clock.elapsedTime > stopped + 0.5f);
            // The back key pauses the game as well.
            Program.Run("back");
            Program.Wait(0.5f);
            Assert.Equal(SessionState.OnPause, Game.currentState);
            Tap("Menu", 0f);
            Program.Wait(1f);
            // Menu returns to the world map and leaves the time scale at 1; a scale left at 0
            // would stop all time-driven play.
            Assert.Equal(GameConfig.worldLevelIndex, Application.loadedLevel);
            Assert.Equal(1f, Time.timeScale);
        }

        [Fact]
        public void TheClockRunningOutFailsAndTheButtonRestartsWithTheItemsSaved()
        {
            StartLevel(1); // 50 s
            PressOK();
            Pair("bomb");
            Program.Wait(52f); // the clock stands still while the bomb pop-up shows
            Assert.Equal(SessionState.Failed, Game.currentState);
            // When time runs out the level fails; the dialog's button restarts the same level with
            // all 12 cards face down.
            Assert.NotNull(Find("LevelFailed"));
            Tap("LevelFailedButton", 0f);
            Program.Wait(1f);
            Assert.Equal(SessionState.Start, Game.currentState);
            Assert.Equal("2 / 5", Text("LevelValue"));
            Assert.Equal(12, Game.currentScene.tileList.Count(t => t.tGameObject.activeSelf && !t.isOpened));
            // The bomb collected before failing is kept, both in the session and in theme 0's
            // saved items.
            Assert.Equal(1, Game.bombCount);
            Assert.Equal(1, PlayerPrefOperations.ReadPlayerPrefsForInGame(GameMode.Thematic, 0).bomb);
        }

        [Fact]
        public void TheLastPairShowsTheKingThenTheEndDialogWhoseNextSavesAndLoadsTheNextLevel()
        {
            StartLevel(0);
            PressOK();
            foreach (string face in new[] { "01", "02", "03", "04" })
            {
                Pair(face);
                Program.Wait(1.5f);
            }
            // The king pop-up with an end-level teasing comes first, then the end dialog.
            Assert.NotNull(Find("KingPopUp"));
            Assert.Contains(Text("Message"), Teasings(TeasingType.EndLevel));
            Program.Wait(2.5f);
            Assert.NotNull(Find("EndLevel"));
            // The score counts up: read early it is below the total, and two seconds later it
            // reads the full 30.
            int counted = int.Parse(Text("score"));
            Program.Wait(2f);
            // 1 + 2 + 3 + 4 for the pairs and 20 for finishing in green, counted up.
            Assert.True(counted < 30);
            Assert.Equal("30", Text("score"));
            // The time shows 5 to 9 seconds, and all three stars are lit because the level ended
            // in green.
            Assert.Matches("^00:0[5-9]$", Text("time"));
            Assert.All(new[] { "1", "2", "3" }, s => Assert.Equal("Star", Find(s).GetComponent<tk2dSprite>().CurrentSprite.name));
            Dictionary<string, object> shared = null;
            // The share tap raises shareDialogSucceededEvent, whose description names the score
            // and the theme.
            FacebookManager.shareDialogSucceededEvent += p => shared = p;
            Tap("Facebook", 0f);
            Program.Wait(0.5f);
            Assert.Equal("I have done 30 in The Castle", shared["description"]);
            // Next loads level 2 of 5. It saves one opened level, 3 stars and 30 points for level
            // 0, and a total of 30.
            Tap("NextLevelButton", 0f);
            Program.Wait(1f);
            Assert.Equal("2 / 5", Text("LevelValue"));
            SaveGamePropertiesForTheme saved = PlayerPrefOperations.ReadPlayerPrefsForTheme();
            Assert.Equal(1, saved.maxOpenedLevel);
            Assert.Equal(new[] { 3 }, saved.stars);
            Assert.Equal(new[] { 30 }, saved.levelScores);
            Assert.Equal(30, saved.totalScore);
        }

        [Fact]
        public void AThemesLastLevelLeadsToTheSuccessSceneWhoseButtonReturnsToTheMap()
        {
            // Level 4 is theme 0's last: its three specials come first, with a 4 s wait each, then
            // seven numbered pairs.
            StartLevel(4);
            PressOK();
            foreach (string face in new[] { "bomb", "oracle", "potion", "01", "02", "03", "04", "05", "06", "07" })
            {
                Pair(face);
                Program.Wait(face.Length > 2 ? 4f : 1.3f);
            }
            Program.Wait(4f);
            // Next after a theme's last level goes to the success scene, whose button returns to
            // the world map.
            Tap("NextLevelButton", 0f);
            Program.Wait(1f);
            Assert.Equal(GameConfig.successLevelIndex, Application.loadedLevel);
            Tap("Button", 0f);
            Program.Wait(1f);
            Assert.Equal(GameConfig.worldLevelIndex, Application.loadedLevel);
            // The next level opened is the next theme's first, which is still to unlock.
            SaveGamePropertiesForTheme saved = PlayerPrefOperations.ReadPlayerPrefsForTheme();
            Assert.Equal(5, saved.maxOpenedLevel);
            Assert.Equal(0, saved.maxUnlockedTheme);
            // The bomb and the flip-all collected on the way are kept.
            SaveGamePropertiesForInGame items = PlayerPrefOperations.ReadPlayerPrefsForInGame(GameMode.Thematic, 1);
            Assert.Equal(1, items.bomb);
            Assert.Equal(1, items.flipAll);
        }
    }
}

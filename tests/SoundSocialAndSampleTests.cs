/*
 * Checks which music and sound lines the game prints across boots and scenes, the social login,
 * tweet and tweet-reward flows, and a few sample behaviours attached to new objects. Audio is
 * observed only as console text captured with Output, so a count of exact lines stands for how
 * often a clip started. Preferences written in one Boot are read by a later Boot on the same
 * per-test file. The sample tests Boot first so the engine loop exists, add a component to a fresh
 * object, then step Program.Wait or Program.Frames and read its transform, GUI record or animator.
 */
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class SoundSocialAndSampleTests : Play
    {
        [Fact]
        public void MenuMusicPlaysItsIntroOnceThenLoopsAcrossMenuScenesAndALevelHasItsOwn()
        {
            string menu = Output(() =>
            {
                BootToMenu();
                Program.Wait(7f);
                Tap("Adventure");
            });
            // The intro pattern ends in "\n" so it does not also match the "(loop)" line. One
            // intro and one loop across seven seconds and a scene change means the menu scenes do
            // not restart the music.
            Assert.Equal(1, Count(menu, "sound MenuMusic\n"));
            Assert.Equal(1, Count(menu, "sound MenuMusic (loop)"));
            string level = Output(() =>
            {
                Tap("1");
                Tap("Next");
                Program.Wait(9f);
            });
            // The level starts its own music, again once as intro and once as loop.
            Assert.Equal(1, Count(level, "sound InGameMusic\n"));
            Assert.Equal(1, Count(level, "sound InGameMusic (loop)"));
            Assert.Contains("sound Button", level);
        }

        static int Count(string text, string line)
        {
            // Carriage returns are stripped so "\n"-terminated patterns match either line ending.
            // Escape makes "(loop)" match literally rather than as a regex group. Matches counts
            // non-overlapping hits.
            return System.Text.RegularExpressions.Regex.Matches(text.Replace("\r", ""), System.Text.RegularExpressions.Regex.Escape(line)).Count;
        }

        [Fact]
        public void WithMusicOffNeitherMusicNorSoundsPlayAfterARestart()
        {
            Boot();
            PlayerPrefOperations.SetMusic(false);
            // The first Boot only writes the setting, and Save flushes it before BootToMenu boots
            // again and reads it.
            PlayerPrefs.Save();
            string played = Output(() =>
            {
                BootToMenu();
                Tap("Adventure");
                Tap("1");
                Tap("Next");
                Tap("OKButton", 0.5f);
                Pair("01");
                Program.Wait(2f);
                // One matched pair scores 1, which shows a level really ran while nothing printed
                // a sound.
                Assert.Equal(1, GameSession.worldProperties.totalScore);
            });
            Assert.DoesNotContain("sound", played);
        }

        [Fact]
        public void TweetLogsInFirstThenPosts()
        {
            Boot();
            string output = Output(() =>
            {
                DORREVIKSocial.PostTweet("hello");
                Program.Frames(3);
            });
            // The output is passed as the failure message. Login must be printed before the tweet
            // text.
            Assert.True(output.IndexOf("logged in") < output.IndexOf("hello"), output);
            Assert.Contains("hello", output);
        }

        [Fact]
        public void BuyWithTweetAddsItsCoinsOnceAndSavesIt()
        {
            Boot();
            DORREVIKSocial.BuyWithTweet();
            Program.Frames(3);
            // The tweet reward adds 1000 coins to an empty score.
            Assert.Equal(1000, PlayerPrefOperations.GetScore());
            DORREVIKSocial.PostTweet("again");
            Program.Frames(3);
            // A later tweet adds nothing, because the reward is flagged as used in the
            // preferences.
            Assert.Equal(1000, PlayerPrefOperations.GetScore());
            Assert.True(PlayerPrefOperations.GetBuyWithTwitter());
        }

        static GameObject Attach<T>() where T : MonoBehaviour
        {
            // Each sample gets a new object named "sample" at the origin, so motion is read from
            // zero.
            GameObject go = new GameObject("sample");
            go.AddComponent<T>();
            return go;
        }

        [Fact]
        public void MoveSampleGoesTwoUnitsAlongXAndBack()
        {
            Boot();
            Transform t = Attach<MoveSample>().transform;
            Program.Wait(0.1f);
            Assert.Equal(0f, t.position.x);
            Program.Wait(1.05f);
            // Precision 2 compares to two decimals: x reaches 2 about a second after the move
            // begins and returns to 0 a second later.
            Assert.Equal(2f, t.position.x, 2);
            Program.Wait(1f);
            Assert.Equal(0f, t.position.x, 2);
        }

        [Fact]
        public void RotateSampleRocksAQuarterTurnAboutXAndBack()
        {
            Boot();
            Transform t = Attach<RotateSample>().transform;
            Program.Wait(0.4f);
            Assert.Equal(0f, t.eulerAngles.x, 1);
            Program.Wait(1f);
            Assert.Equal(90f, t.eulerAngles.x, 0);
            Program.Wait(1f);
            // eulerAngles lies in [0, 360), so a near-zero angle can read as 359.8. Shifting by
            // 180, taking % 360 and subtracting 180 maps that to -0.2, which rounds to 0.
            Assert.Equal(0f, (t.eulerAngles.x + 180f) % 360f - 180f, 0);
        }

        [Fact]
        public void SampleInfoShowsItsLabelsAndItsButtonOpensThePage()
        {
            Boot();
            Attach<SampleInfo>();
            Program.Frames(1);
            // One frame of the sample's GUI records three labels or buttons.
            Assert.Equal(3, GUILayout.shown.Count);
            Assert.StartsWith("iTween can spin", GUILayout.shown[0]);
            // Setting pressed makes the next frame's button report a press, and the page open is
            // printed as an OpenURL line.
            GUILayout.pressed = "http://itween.pixelplacement.com";
            Assert.Contains("OpenURL http://itween.pixelplacement.com", Output(() => Program.Frames(1)));
        }

        [Fact]
        public void DemoCoinAnimatesOnlyWhileInView()
        {
            Boot();
            GameObject go = new GameObject("coin");
            go.SetActive(false);
            // x 5000 is far outside the view, so the coin starts out of sight.
            go.transform.position = new Vector3(5000, 0, 0);
            go.AddComponent<tk2dSprite>().SetSprite(tk2dSystem.LoadResourceByName<tk2dSpriteCollectionData>("Dialog"), 0);
            tk2dSpriteAnimator animator = go.AddComponent<tk2dSpriteAnimator>();
            go.AddComponent<tk2dTileMapDemoCoin>().animator = animator;
            go.SetActive(true);
            Program.Frames(1);
            // Out of view the coin keeps its animator disabled. Moving it to the origin enables
            // it, and y -5000 disables it again.
            Assert.False(animator.enabled);
            go.transform.position = Vector3.zero;
            Program.Frames(1);
            Assert.True(animator.enabled);
            go.transform.position = new Vector3(0, -5000, 0);
            Program.Frames(1);
            Assert.False(animator.enabled);
        }
    }
}

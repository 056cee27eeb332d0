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
            return Enumerable.Range(0, 3).OrderBy(i => Item(i).transform.position.z).First();
        }

        static string[] Texts(int theme)
        {
            return Item(theme).GetComponentsInChildren<tk2dTextMesh>().Select(t => t.text).ToArray();
        }

        static bool Ticked(int theme)
        {
            return Item(theme).transform.FindChild("Done").gameObject.activeSelf;
        }

        static string Description()
        {
            return Component<tk2dTextMesh>("Description").text;
        }

        [Fact]
        public void TheRingShowsEachThemeWithItsScorePercentAndTickTheFrontOneDescribed()
        {
            BootToMenu();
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
            Assert.Equal("Colours for Kids\nMatch the same colours", Description());
        }

        [Fact]
        public void ASwipeTurnsTheRingWhichSettlesOnATheme()
        {
            BootToMenu();
            OpenCarousel();
            Program.Run("swipe -300 0");
            Assert.NotEqual(0f, Item(Front()).transform.position.x, 0);
            Program.Wait(3f);
            Assert.Equal(0f, Item(Front()).transform.position.x, 0);
            Program.Run("swipe -100 0");
            Program.Wait(3f);
            Assert.Equal(1, Front());
            Assert.Equal(0f, Item(1).transform.position.x, 0);
            Assert.Equal("Flags\nMatch each flag with its pair", Description());
        }

        [Fact]
        public void BackAndTheBackKeyReturnToTheMenu()
        {
            BootToMenu();
            OpenCarousel();
            Tap("Back");
            Assert.Equal(GameConfig.menuLevelName, Application.loadedLevelName);
            OpenCarousel();
            Program.Run("back");
            Program.Frames(1);
            Assert.Equal(GameConfig.menuLevelName, Application.loadedLevelName);
        }
    }
}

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
            Assert.Equal("Splash", Application.loadedLevelName);
            Assert.NotNull(Find("splash"));
            Program.Wait(5f);
            Assert.Equal(GameConfig.menuLevelName, Application.loadedLevelName);
            // The menu is laid out on the native width 1536 and the height the 1080 x 1920 screen gives it, in whole units.
            float height = (int)(1536f / 1080f * 1920f);
            Assert.Equal(new Vector3(0, -height * 0.1f, 0), Find("Adventure").transform.position);
            Assert.Equal(new Vector3(0, -height * 0.2f, 0), Find("FreeMode").transform.position);
            Assert.Equal(new Vector3(0, height * 0.2f, 0), Find("PU_MainMenu_Dragon").transform.position);
            Assert.True(Find("icon_facebook").transform.position.x < 0 && Find("icon_settings").transform.position.x > 0);
            Assert.True(Find("icon_facebook").transform.position.y < -height * 0.4f);
        }

        [Fact]
        public void BackOnTheBareMenuQuitsAndTheMusicSettingIsKept()
        {
            BootToMenu();
            PlayerPrefOperations.SetMusic(false);
            Program.Run("back");
            Assert.True(Engine.quit);
            Boot();
            Assert.False(PlayerPrefOperations.GetMusic());
        }
    }
}

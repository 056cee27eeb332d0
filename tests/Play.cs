using System;
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>Boots the game as the start program does, on a preferences file of the test's own.</summary>
    public abstract class Play : IDisposable
    {
        protected readonly string prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".txt");

        protected void Boot()
        {
            Program.Boot(prefs);
        }

        /// <summary>Boots and waits until the menu has slid into place.</summary>
        protected void BootToMenu()
        {
            Boot();
            Program.Wait(5f);
            Assert.Equal(GameConfig.menuLevelName, Application.loadedLevelName);
        }

        protected static GameObject Find(string name)
        {
            return Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        }

        protected static void Tap(string name)
        {
            Program.Run("tap " + name);
        }

        public void Dispose()
        {
            File.Delete(prefs);
        }
    }
}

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

        /// <summary>Taps an object and lets the game answer (menu buttons act after half a second, dialogs slide in 0.3 s).</summary>
        protected static void Tap(string name, float wait = 1f)
        {
            Program.Run("tap " + name);
            Program.Wait(wait);
        }

        /// <summary>What the game prints while an action runs.</summary>
        protected static string Output(Action action)
        {
            TextWriter was = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            try
            {
                action();
            }
            finally
            {
                Console.SetOut(was);
            }
            return output.ToString();
        }

        /// <summary>Whether the dialog of that name is on screen (buttons may share a dialog's name).</summary>
        /// <summary>The shown dialog of that name, or null.</summary>
        protected static GameObject ShownDialog(string dialog)
        {
            return Engine.objects.FirstOrDefault(o => o.name == dialog && o.activeInHierarchy && o.GetComponent<Scripts.DataLayer.Dialog.Dialog>() != null);
        }

        protected static bool Shown(string dialog)
        {
            return ShownDialog(dialog) != null;
        }

        protected static T Component<T>(string name) where T : Component
        {
            return Find(name).GetComponent<T>();
        }

        public void Dispose()
        {
            File.Delete(prefs);
        }
    }
}

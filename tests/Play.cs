using System;
using System.Collections.Generic;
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

        /// <summary>The shown dialog of that name, or null.</summary>
        protected static GameObject ShownDialog(string dialog)
        {
            return Engine.objects.FirstOrDefault(o => o.name == dialog && o.activeInHierarchy && o.GetComponent<Scripts.DataLayer.Dialog.Dialog>() != null);
        }

        /// <summary>Whether the dialog of that name is on screen (buttons may share a dialog's name).</summary>
        protected static bool Shown(string dialog)
        {
            return ShownDialog(dialog) != null;
        }

        protected static T Component<T>(string name) where T : Component
        {
            return Find(name).GetComponent<T>();
        }

        /// <summary>The level's cards of that face still on the table.</summary>
        protected static List<DORREVIKTile> Cards(string face)
        {
            return GameSession.inGameProperties.currentScene.tileList.Where(t => t.tileFG.name == face && t.tGameObject.activeSelf).ToList();
        }

        /// <summary>Taps a card as a player would: `tap 00_Front N`, N its place among the cards left.</summary>
        protected static void TapCard(DORREVIKTile card)
        {
            int n = Engine.objects.Where(o => o.name == "00_Front" && o.activeInHierarchy).ToList().IndexOf(card.tGameObject) + 1;
            Tap("00_Front " + n, 0f);
        }

        protected static void Pair(string face)
        {
            List<DORREVIKTile> cards = Cards(face);
            TapCard(cards[0]);
            TapCard(cards[1]);
        }

        public void Dispose()
        {
            File.Delete(prefs);
        }
    }
}

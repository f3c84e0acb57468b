/*
 * Runs Program.Main on a scripted Console.In and captures its output to check the top panel's gold
 * before and after the add-gold and shop presses, then restarts on the same save to check the
 * stored crystals.
 */
using System;
using System.IO;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The start: the host reads a player's typed commands and shows the screen.
    /// </summary>
    public class HostTests : GameTest
    {
        [Fact]
        public void TypedCommandsDriveTheMenuAndSaveOnQuit()
        {
            Engine.Reset();
            TextReader input = Console.In;
            TextWriter output = Console.Out;
            var screen = new StringWriter();
            Console.SetIn(new StringReader("show UI/TopPanel\nclick UI/TopPanel/AddGold\nclick UI/ShopDialog/ItemGoldParent/ItemGoldPrefab(Clone) Buy\nshow UI/TopPanel\nquit\n"));
            Console.SetOut(screen);
            try
            {
                Program.Main();
            }
            finally
            {
                Console.SetIn(input);
                Console.SetOut(output);
            }

            string text = screen.ToString();
            Assert.Contains("GoldAmount \"1000\"", text);
            Assert.Contains("GoldAmount \"1500\"", text);
            // Passing false skips the OnApplicationQuit broadcast, so the crystals checked come
            // only from what the run itself saved.
            Restart(false);
            Assert.Equal(40, Progress.CrystalsAmount);
        }
    }
}

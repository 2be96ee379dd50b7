/*
 * Starts the scene against a test socket, runs a few frames, then checks that the rendered clock
 * shows the current time.
 */
using System;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void SceneConnectsAndShowsTheClock()
    {
        using (Table table = new Table())
        {
            table.Run(0.2f);
            string picture = Engine.Render(GameObject.Find("UI/clock"));
            // Matches the text attribute exactly, so nine past five in the morning must render as
            // text="05:09", with the leading zero.
            Assert.Contains("text=\"" + DateTime.Now.ToString("HH:mm") + "\"", picture);
        }
    }
}

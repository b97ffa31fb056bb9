/*
 * Runs anticheat against a real process. A copy of /bin/sleep named cheatsleeper makes the
 * cheating feedback play within 3.9 s and the game quit between 3.9 and 4.2 s. With no such
 * process, 25 s pass with neither happening.
 */
using System.Diagnostics;
using System.IO;
using UnityEngine;
using Xunit;

public class AntiCheatTests : LevelTest
{
    [Fact]
    public void KnownToolRunningQuitsTheGameFourSecondsLater()
    {
        string tool = Path.Combine(Directory.CreateTempSubdirectory().FullName, "cheatsleeper");
        File.Copy("/bin/sleep", tool);
        using var process = Process.Start(tool, "60");
        try
        {
            var feedback = Feedback();
            new GameObject("AntiCheat").AddComponent<anticheat>(("cheatingFeedback", feedback));
            Engine.Run(3.9f);
            Assert.True(feedback.IsPlaying);
            Assert.False(Engine.Quit);
            Engine.Run(0.3f);
            Assert.True(Engine.Quit);
        }
        finally
        {
            // Stops and deletes the copy even when an assertion has failed.
            process.Kill();
            process.WaitForExit();
            File.Delete(tool);
        }
    }

    [Fact]
    public void NoToolRunningLetsTheGamePlay()
    {
        var feedback = Feedback();
        new GameObject("AntiCheat").AddComponent<anticheat>(("cheatingFeedback", feedback));
        Engine.Run(25f);
        Assert.False(feedback.IsPlaying || Engine.Quit);
    }
}

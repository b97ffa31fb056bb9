using System.Threading.Tasks;
using UnityEngine;
using Xunit;

/// <summary>Fetch against the stand-in secret server (stubs/SecretServer), started in-process.</summary>
public class FetchTests : LevelTest
{
    // Runs frames until the request is answered, for at most about five seconds of real time.
    static async Task<string> GetFlag(string levelSecret)
    {
        var task = new GameObject("Fetch").AddComponent<Fetch>().GetFlag(levelSecret);
        for (int frames = 0; !task.IsCompleted && frames < 500; frames++)
        {
            Engine.Frame();
            await Task.Delay(10);
        }
        return await task;
    }

    [Fact]
    public async Task ServerAnswersTheRightSecretOnly()
    {
        await using (await SecretServer.Start("level9=encrypted-level-value"))
        {
            Assert.Equal("encrypted-level-value", await GetFlag("level9"));
            Assert.Equal("", await GetFlag("level8"));
            Assert.Contains("Error: Failed to fetch secret: HTTP/1.1 401 Unauthorized", Engine.Log);
        }
        Assert.Equal("", await GetFlag("level9"));
        Assert.Contains(Engine.Log, line => line.StartsWith("Error: Failed to fetch secret: Connection refused"));
    }
}

using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game as the host does, in a fresh save folder, and plays it through the host's commands.
public abstract class GameTest : IDisposable
{
    protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
    readonly TextWriter console = Console.Out;

    protected GameTest()
    {
        Directory.CreateDirectory(dataPath);
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dataPath);
        UnityEngine.Random.InitState(1);
        GameHost.Start();
    }

    // Runs host commands, one a line, and answers what they printed.
    protected string Run(string commands)
    {
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try
        {
            foreach (string line in commands.Split('\n'))
                GameHost.Run(line.Trim());
        }
        finally
        {
            Console.SetOut(console);
        }
        Assert.DoesNotContain("[Host]", output.ToString());
        return output.ToString();
    }

    // A new game from the main menu: the heroes Anna and Bron with their starter gear, the party at level1's
    // origin facing +Z.
    protected void NewGame()
    {
        Run(@"call MainMenuManager MainMenuManager NewGame
            type InputFieldLeft Anna
            type InputFieldRight Bron
            call MainMenuManager MainMenuManager SaveCustomizedData
            call MainMenuManager MainMenuManager SkipIntro
            wait 2");
    }

    protected static GameObject Find(string path)
    {
        return GameHost.Find(path);
    }

    public void Dispose()
    {
        EngineLoop.Reset();
        Directory.Delete(dataPath, true);
    }
}

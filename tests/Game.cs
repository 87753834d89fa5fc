using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game as the example does, each first start with its own data folder, against the
// content server stand-in; input goes through the example's typed commands.
static class Game
{
    public static readonly ContentServer server = new ContentServer(Path.Combine(AppContext.BaseDirectory, "Resources", "Data"));
    public static readonly StringWriter errors = new StringWriter();

    static Game()
    {
        Environment.SetEnvironmentVariable("HTTP_PROXY", "http://127.0.0.1:" + server.port);
        Console.SetError(errors);
        Scenes.Register();
    }

    public static string Data(params string[] path) => Path.Combine(Application.persistentDataPath, Path.Combine(path));

    // A first start on a new device.
    public static string Start(SystemLanguage language = SystemLanguage.English)
    {
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
        Application.systemLanguage = language;
        return Restart();
    }

    public static string Restart()
    {
        Engine.Reset();
        SceneManager.LoadScene("Menu");
        return Type("print");
    }

    public static string Type(string line) => Program.Type(line);

    // Closes the in-house ad and plays the first section of the menu.
    public static string Play()
    {
        Type("tap CloseAd");
        return Type("tap Play");
    }

    public static string Answer(bool right)
    {
        bool higher = GameController.instance.numberQuestion < GameController.instance.numberAnswer;
        return Type(higher == right ? "tap Higher" : "tap Lower");
    }
}

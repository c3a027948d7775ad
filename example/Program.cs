/*
 * Runs the lamp game from console lines, with no engine. Load creates the LampEventSystem and
 * HighScore assets once, then has PlayerLoop clear the scene and call Build, which creates and
 * wires every object by hand. PlayerLoop keeps Build and runs it again when a
 * SceneManager.LoadScene request is pending at the end of a frame, so a new game gets a new
 * controller and new nodes but the same two assets. Main turns each input line into a Play call,
 * then prints Screen.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class GameScene
{
    /// <summary>
    /// Build only reads these two fields, so anything they hold, such as the high score, carries
    /// into the next game.
    /// </summary>
    public static LampEventSystem lampEventSystem;
    public static HighScore highScore;
    public static GameController gameController;
    public static Node[] nodes;

    public static void Load()
    {
        lampEventSystem = ScriptableObject.CreateInstance<LampEventSystem>();
        highScore = ScriptableObject.CreateInstance<HighScore>();
        PlayerLoop.LoadScene("Game", Build);
    }

    public static void Build()
    {
        GameObject musicPlayerGo = new GameObject("MusicPlayer");
        musicPlayerGo.AddComponent<AudioSource>();
        musicPlayerGo.AddComponent<MusicPlayer>();

        GameObject playerGo = new GameObject("Player");
        Player player = playerGo.AddComponent<Player>();

        GameObject gameControllerGo = new GameObject("GameController");
        gameControllerGo.AddComponent<AudioSource>();
        gameController = gameControllerGo.AddComponent<GameController>();
        // These fields are set right after AddComponent and before any frame runs; that is enough
        // because PlayerLoop calls Start only during the next Frame.
        gameController.lampEventSystem = lampEventSystem;
        gameController.highScoreState = highScore;
        gameController.musicPlayerGo = musicPlayerGo;
        gameController.PlayerGO = playerGo;
        gameController.GameStartClip = new AudioClip { name = "GameStart" };
        gameController.GameOverClip = new AudioClip { name = "GameOver" };
        gameController.LampChangedClip = new AudioClip { name = "LampChanged" };
        gameController.scoreText = new GameObject("Score").AddComponent<Text>();
        gameController.highScoreText = new GameObject("HighScore").AddComponent<Text>();

        new GameObject("LampController").AddComponent<LampController>().lampEventSystem = lampEventSystem;

        // The four nodes form a two-by-two grid, with 0 and 1 on top and 2 and 3 below, and each
        // link is set in both directions; a link that is not set, such as Left of node 0, stays
        // null.
        nodes = new Node[4];
        for (int i = 0; i < nodes.Length; i++)
        {
            GameObject lampGo = new GameObject("Lamp" + i);
            lampGo.AddComponent<SpriteRenderer>();
            Lamp lamp = lampGo.AddComponent<Lamp>();
            lamp.lampEventSystem = lampEventSystem;
            lamp.OnSprite = new Sprite { name = "on" };
            lamp.OffSprite = new Sprite { name = "off" };
            lamp.NoBulbSprite = new Sprite { name = "nobulb" };

            GameObject nodeGo = new GameObject("Node" + i);
            nodes[i] = nodeGo.AddComponent<Node>();
            nodes[i].Lamp = lamp;
            nodes[i].PlayerObject = player;
            nodes[i].DimmedColor = new Color(0.5f, 0.5f, 0.5f, 1);
            nodes[i].Idle = nodeGo.AddComponent<SpriteRenderer>();
            nodes[i].ChangingBulb = nodeGo.AddComponent<SpriteRenderer>();
        }
        nodes[0].Right = nodes[1];
        nodes[1].Left = nodes[0];
        nodes[2].Right = nodes[3];
        nodes[3].Left = nodes[2];
        nodes[0].Down = nodes[2];
        nodes[2].Up = nodes[0];
        nodes[1].Down = nodes[3];
        nodes[3].Up = nodes[1];
        player.Current = nodes[0];
    }

    public static void Play(float seconds, params string[] held)
    {
        // Play runs whole 0.02-second frames, at least one: 0.1 gives 5 frames, and 0.01 rounds to
        // 0 and is raised to 1. The same buttons are held in every frame, so a press counts as new
        // only in the first frame, and only if the previous Play did not hold it.
        int frames = Math.Max(1, (int)Math.Round(seconds / 0.02f));
        for (int frame = 0; frame < frames && !PlayerLoop.quit; frame++)
        {
            PlayerLoop.Frame(0.02f, held);
        }
    }

    public static string Screen()
    {
        AudioSource music = gameController.musicPlayerGo.GetComponent<AudioSource>();
        string screen = "score " + gameController.scoreText.text + "  high score " + gameController.highScoreText.text
            + "  music " + (music.isPlaying ? "on" : "off") + ", pitch " + music.pitch.ToString("0.000", CultureInfo.InvariantCulture);
        for (int i = 0; i < nodes.Length; i++)
        {
            Sprite sprite = nodes[i].Lamp.GetComponent<SpriteRenderer>().sprite;
            // The mark is @ when the Idle renderer is pure white, # when only the ChangingBulb
            // renderer is, and blank otherwise.
            string mark = nodes[i].Idle.color.Equals(Color.white) ? "@" : nodes[i].ChangingBulb.color.Equals(Color.white) ? "#" : " ";
            // Even indices start a new line, so the lamps print as the same two rows as the grid;
            // a renderer with no sprite shows -.
            screen += (i % 2 == 0 ? "\n" : " ") + mark + (sprite ? sprite.name : "-").PadRight(7);
        }
        return screen;
    }
}

public static class Program
{
    public static void Main()
    {
        GameScene.Load();
        string line;
        while (!PlayerLoop.quit && (line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            float seconds;
            // The invariant culture makes 0.1 parse the same under any locale; a blank or
            // non-numeric line only prints the usage.
            if (words.Length == 0 || !float.TryParse(words[0], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
            {
                Console.WriteLine("Each line: seconds to play, then the buttons held (Up Down Left Right Fire1 Fire2 Escape F1), e.g. 0.1 Right");
                continue;
            }
            // The remaining words are button names, which the input set matches exactly, case
            // included.
            GameScene.Play(seconds, words.Skip(1).ToArray());
            Console.WriteLine(GameScene.Screen());
        }
    }
}

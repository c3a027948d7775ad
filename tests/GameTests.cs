/*
 * Tests the game headless through GameScene, the same way Program does. Each test gets a freshly
 * loaded scene from the constructor, then advances it with Play, which captures everything written
 * to the console during those frames. Results are checked through the scene's public fields: lamp
 * sprites, renderer colours, score texts, the music source and the player's current node.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test clears the quit flag that an Escape
    /// test may have left and rebuilds the scene with new assets.
    /// </summary>
    public GameTests()
    {
        PlayerLoop.quit = false;
        GameScene.Load();
    }

    /// <summary>
    /// Console.Out is swapped for the duration of the frames, so speaker lines and logs come back
    /// as one string.
    /// </summary>
    static string Play(float seconds, params string[] held)
    {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        GameScene.Play(seconds, held);
        Console.SetOut(console);
        return output.ToString();
    }

    static string Sprite(int node)
    {
        return GameScene.nodes[node].Lamp.GetComponent<SpriteRenderer>().sprite.name;
    }

    static AudioSource Music()
    {
        return GameScene.gameController.musicPlayerGo.GetComponent<AudioSource>();
    }

    [Fact]
    public void StartingAGamePlaysTheStartSoundShowsTheScoresAndStartsTheMusicTwoSecondsLater()
    {
        // A single 0.02-second frame is enough for every Start to run.
        Assert.Contains("GameController: GameStart", Play(0.02f));
        Assert.Equal("0000", GameScene.gameController.scoreText.text);
        Assert.Equal("0000", GameScene.gameController.highScoreText.text);
        Assert.False(Music().isPlaying);

        // 2.1 seconds is 105 frames, enough to pass the two-second delay.
        Assert.Contains("Starting Game", Play(2.1f));
        Assert.True(Music().isPlaying);
    }

    [Fact]
    public void LampsGoOutFromTheLampControllerAndTheLampRoutine()
    {
        Assert.Contains("Shutting down lamp", Play(1.1f));
        Assert.Equal(3, GameScene.lampEventSystem.GetEnabledLampCount());
        // After 1.1 seconds exactly one lamp is off, so three are still enabled.
        Assert.Single(Enumerable.Range(0, 4), node => Sprite(node) == "off");

        string output = Play(2.0f);
        // A lamp prints in the stub's "name (Type)" form, such as "Lamp2 (Lamp)".
        Assert.Contains(GameScene.nodes, node => output.Contains("Switching off lamp:" + node.Lamp) && !node.Lamp.isSwitchOn());
    }

    [Fact]
    public void ThePlayerMovesAlongLinkedNodesOnlyAndItsNodeIsLit()
    {
        Node[] nodes = GameScene.nodes;
        // The expected path goes 0 to 1 to 3 to 2 to 0; node 0 has no Left or Up link, so the last
        // two moves leave the player there.
        string[] moves = { "Right", "Down", "Left", "Up", "Left", "Up" };
        Node[] expected = { nodes[1], nodes[3], nodes[2], nodes[0], nodes[0], nodes[0] };
        for (int i = 0; i < moves.Length; i++)
        {
            Play(0.02f, moves[i]);
            // Releasing the button for a frame makes the next press a new press again.
            Play(0.02f);
            Assert.Same(expected[i], GameScene.nodes[0].PlayerObject.Current);
        }
        Play(0.02f, "Right");
        Assert.Equal(Color.white, nodes[1].Idle.color);
        Assert.Equal(nodes[0].DimmedColor, nodes[0].Idle.color);
    }

    [Fact]
    public void ChangingTheBulbOfADarkLampSwitchesItOnAndScores()
    {
        Lamp lamp = GameScene.nodes[0].Lamp;
        // The lamp is switched off directly, before any frame, so Fire2 on a dark lamp whose bulb
        // is still in has nothing to do.
        lamp.SwitchOff();
        Play(0.1f, "Fire2");
        Assert.Equal("off", Sprite(0));

        Play(0.1f, "Fire1");
        Assert.Equal("nobulb", Sprite(0));
        Assert.Equal(Color.white, GameScene.nodes[0].ChangingBulb.color);

        Assert.Contains("GameController: LampChanged", Play(0.1f, "Fire2"));
        Assert.Equal("on", Sprite(0));
        // The score shows as four digits.
        Assert.Equal("0004", GameScene.gameController.scoreText.text);
    }

    [Fact]
    public void Fire1OnALitLampChangesNothing()
    {
        Play(0.1f, "Fire1");
        Assert.True(GameScene.nodes[0].Lamp.HasBulb());
        Assert.Equal("on", Sprite(0));
        Assert.Equal(GameScene.nodes[0].DimmedColor, GameScene.nodes[0].ChangingBulb.color);
    }

    [Fact]
    public void DifficultyShortensTheLampCooldownAndSpeedsUpTheMusic()
    {
        Play(1.0f);
        // One second is 50 frames; the expected values are 1.9 for the cooldown and 1.01 for the
        // pitch, to three decimals.
        Assert.Equal(1.9, GameScene.gameController.LRoutineCooldownTime, 3);
        Assert.Equal(1.01, Music().pitch, 3);

        GameScene.gameController.UpdateDifficultyScore();
        Assert.Equal(1.898, GameScene.gameController.LRoutineCooldownTime, 3);

        // Starting just above 0.2, a further second must stop exactly at 0.2.
        GameScene.gameController.LRoutineCooldownTime = 0.21f;
        Play(1.0f);
        Assert.Equal(0.2f, GameScene.gameController.LRoutineCooldownTime);
    }

    [Fact]
    public void GameOverRaisesTheHighScoreStopsTheGameAndStartsANewOne()
    {
        // The music is already on before the lamps go out.
        Play(2.1f);
        GameScene.gameController.playerScore = 7;
        foreach (Node node in GameScene.nodes)
        {
            node.Lamp.SwitchOff();
        }
        // The second Play holds Right to check that the player no longer moves once the game is
        // over.
        string output = Play(0.02f) + Play(0.1f, "Right");
        Assert.Contains("GameController: GameOver", output);
        Assert.False(Music().isPlaying);
        Assert.Equal(7, GameScene.highScore.playerHighScore);
        Assert.Same(GameScene.nodes[0], GameScene.nodes[0].PlayerObject.Current);

        GameController ended = GameScene.gameController;
        // These frames let the pending scene load run Build again; the new controller shows a
        // reset score and the kept high score of 7.
        Assert.DoesNotContain("LRoutine", Play(2.0f));
        Assert.NotSame(ended, GameScene.gameController);
        Assert.Equal(4, GameScene.lampEventSystem.GetEnabledLampCount());
        Assert.Equal(4, GameScene.lampEventSystem.GetRegisteredLampCount());
        Assert.Equal("0000", GameScene.gameController.scoreText.text);
        Assert.Equal("0007", GameScene.gameController.highScoreText.text);
    }

    [Fact]
    public void ALowerScoreEndsTheGameOnceAndKeepsTheHighScore()
    {
        // The stored high score of 9 is above the final score of 7, so it must stay unchanged, and
        // GameOver must be printed only once in the five frames.
        GameScene.highScore.playerHighScore = 9;
        GameScene.gameController.playerScore = 7;
        foreach (Node node in GameScene.nodes)
        {
            node.Lamp.SwitchOff();
        }
        string output = Play(0.1f);
        Assert.Single(output.Split('\n'), line => line.Contains("GameOver"));
        Assert.Equal(9, GameScene.highScore.playerHighScore);
    }

    [Fact]
    public void EscapeQuitsTheProgram()
    {
        // Escape on the first line ends Main before the second line is read, so the Right move
        // never happens.
        Console.SetIn(new StringReader("0.1 Escape\n0.1 Right\n"));
        Program.Main();
        Assert.True(PlayerLoop.quit);
        Assert.Same(GameScene.nodes[0], GameScene.nodes[0].PlayerObject.Current);
    }

    [Fact]
    public void F1PrintsEachLampAndTheLampCount()
    {
        string output = Play(0.02f, "F1");
        Assert.Contains("Lamp:Lamp2 (Lamp) State:True", output);
        Assert.Contains("Lamp count:4", output);
    }
}

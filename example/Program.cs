// The start: loads the scene, runs frames in real time at Application.targetFrameRate and carries out
// the pads' commands typed on standard input, one a line.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Text;
using System.Threading;
using AI.Player;
using PowerUp;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    private static readonly Stopwatch clock = Stopwatch.StartNew();
    private static readonly List<(double time, Rewired.Player pad, string action)> releases = new List<(double, Rewired.Player, string)>();
    private static double nextFrame;

    public static void Main()
    {
        Start();
        BlockingCollection<string> lines = new BlockingCollection<string>();
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null)
                lines.Add(line);
            lines.CompleteAdding();
        }) { IsBackground = true }.Start();

        double waitUntil = 0;
        while (true)
        {
            if (clock.Elapsed.TotalSeconds >= waitUntil && releases.Count == 0)
            {
                if (lines.IsCompleted) break;
                if (lines.TryTake(out string line))
                {
                    if (line.Trim() == "quit") break;
                    waitUntil = clock.Elapsed.TotalSeconds + Execute(line);
                }
            }
            Frame();
        }
    }

    /// <summary>
    /// Registers the scene as build index 0 and loads it.
    /// </summary>
    public static void Start()
    {
        if (SceneManager.sceneCountInBuildSettings == 0)
            SceneManager.AddToBuild(Scene.Build);
        SceneManager.LoadScene(0);
        Frame();
    }

    /// <summary>
    /// Runs frames in real time for that many seconds.
    /// </summary>
    public static void Run(double seconds)
    {
        double end = clock.Elapsed.TotalSeconds + seconds;
        while (clock.Elapsed.TotalSeconds < end)
            Frame();
    }

    /// <summary>
    /// Runs one frame, first waiting for its turn at the target frame rate (60 while unset).
    /// </summary>
    public static void Frame()
    {
        double now = clock.Elapsed.TotalSeconds;
        if (nextFrame > now) Thread.Sleep(TimeSpan.FromSeconds(nextFrame - now));
        nextFrame = Math.Max(nextFrame, now) + 1.0 / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60);

        foreach (var release in releases.ToArray())
        {
            if (release.time > clock.Elapsed.TotalSeconds) continue;
            release.pad.Release(release.action);
            releases.Remove(release);
        }
        Engine.Frame();
    }

    /// <summary>
    /// Carries out one command; returns how many seconds the next command waits.
    /// </summary>
    public static double Execute(string line)
    {
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return 0;
        switch (words[0])
        {
            case "key":
                Input.PressAnyKey();
                return 0;
            case "wait":
                return Number(words[1]);
            case "show":
                Console.Write(Show());
                return 0;
            case "1":
            case "2":
                Rewired.Player pad = Rewired.ReInput.players.GetPlayer(int.Parse(words[0]) - 1);
                if (words.Length == 4 && words[1] == "stick")
                {
                    pad.SetAxis("Move Horizontal", Number(words[2]));
                    pad.SetAxis("Move Vertical", Number(words[3]));
                    return 0;
                }

                double seconds = 0;
                string action = string.Join(" ", words, 1, words.Length - 1);
                if (words[1] == "hold" && words.Length > 3)
                {
                    seconds = Number(words[words.Length - 1]);
                    action = string.Join(" ", words, 2, words.Length - 3);
                }
                pad.Press(action);
                Input.PressAnyKey();
                releases.Add((clock.Elapsed.TotalSeconds + seconds, pad, action));
                return seconds;
            default:
                Console.WriteLine("unknown command: " + line);
                return 0;
        }
    }

    /// <summary>
    /// The screen: texts, ball, players, barrels, power-ups on the field and the last sounds.
    /// </summary>
    public static string Show()
    {
        StringBuilder screen = new StringBuilder();
        List<string> texts = new List<string>();
        foreach (TextMeshProUGUI text in UnityEngine.Object.FindObjectsOfType<TextMeshProUGUI>())
            if (text.enabled && text.text != "")
                texts.Add(text.name + ": " + text.text);
        screen.AppendLine("texts: " + string.Join(" | ", texts));

        GameManager game = GameManager.Instance;
        if (game != null)
        {
            screen.AppendLine("camera: " + game.MainCamera.transform.position + (game.IsPlaying ? ", playing" : ""));
            Ball ball = game.Ball;
            screen.AppendLine("ball: " + ball.transform.position + ", carrier: " + (ball.player != null ? ball.player.name : "none")
                + (ball.isOnFire ? ", on fire" : ""));
        }

        foreach (Team.Team team in UnityEngine.Object.FindObjectsOfType<Team.Team>())
        {
            foreach (Player player in team.TeamMembers)
            {
                if (player == null) continue;
                Vector3 facing = player.transform.forward;
                screen.AppendLine("  " + team.Side + " " + team.Faction + " " + player.GetComponent<PlayerAI>().role
                    + " at " + player.transform.position + " facing (" + facing.x.ToString("F2") + ", " + facing.z.ToString("F2") + ")"
                    + (player.IsSelected ? ", selected" : "") + (player.HasTheBall ? ", has the ball" : "")
                    + (player.isStunned ? ", stunned" : "")
                    + (player.CurrentPowerUp != PowerUpType.Empty ? ", power-up " + player.CurrentPowerUp : "")
                    + (player.DrunkBehaviour.IsDrunk ? ", drunk " + player.DrunkBehaviour.DrunkennessAmount.ToString("F0") : ""));
            }
        }

        List<string> barrels = new List<string>();
        foreach (Barrel barrel in UnityEngine.Object.FindObjectsOfType<Barrel>())
            barrels.Add(barrel.name + (barrel.GetComponent<BoxCollider>().enabled ? " standing" : " exploded"));
        if (barrels.Count > 0) screen.AppendLine("barrels: " + string.Join(", ", barrels));

        List<string> powerUps = new List<string>();
        foreach (PowerupBehavior powerUp in UnityEngine.Object.FindObjectsOfType<PowerupBehavior>())
            if (powerUp.transform.parent == null)
                powerUps.Add(powerUp.type + " at " + powerUp.transform.position);
        if (powerUps.Count > 0) screen.AppendLine("power-ups: " + string.Join(", ", powerUps));

        List<string> sounds = new List<string>();
        foreach (AudioSource source in UnityEngine.Object.FindObjectsOfType<AudioSource>())
            if (source.lastPlayed != null)
                sounds.Add(source.name + ": " + source.lastPlayed.name);
        if (sounds.Count > 0) screen.AppendLine("sounds: " + string.Join(", ", sounds));
        return screen.ToString();
    }

    private static float Number(string word)
    {
        return float.Parse(word, CultureInfo.InvariantCulture);
    }
}

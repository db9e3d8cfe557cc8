using System.Collections.Generic;
using System.Linq;
using Team;
using UnityEngine;
using Xunit;

// The engine is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Builds the scene as the program does and plays it through the pads' commands.
/// </summary>
public abstract class GameFixture
{
    protected GameFixture()
    {
        Program.Execute("1 stick 0 0");
        Program.Execute("2 stick 0 0");
        Program.Start();
        Program.Frame();
    }

    protected static void Do(params string[] commands)
    {
        foreach (string command in commands)
            Program.Run(Program.Execute(command));
        Program.Frame();
        Program.Frame();
    }

    protected static void Wait(double seconds)
    {
        Program.Run(seconds);
    }

    /// <summary>
    /// Both pads Select on the menu, and play starts 2.5 s later.
    /// </summary>
    protected static void StartMatch()
    {
        Do("1 Select", "2 Select");
        Wait(2.7);
        Assert.True(GameManager.Instance.IsPlaying);
    }

    protected static Team.Team LeftTeam => Object.FindObjectsOfType<Team.Team>().First(team => team.Side == TeamSide.Left);
    protected static Team.Team RightTeam => Object.FindObjectsOfType<Team.Team>().First(team => team.Side == TeamSide.Right);
    protected static Ball Ball => GameManager.Instance.Ball;

    /// <summary>
    /// Puts the loose ball at a player's feet, so it catches it on the next physics step.
    /// </summary>
    protected static void GiveBall(Player player)
    {
        Ball.transform.position = player.transform.position + Vector3.up * 0.25f;
        Wait(0.2);
        Assert.Same(player.gameObject, Ball.player);
    }
}

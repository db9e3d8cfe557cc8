/*
 * Drives the faction menu with the pads' MoveLeft, MoveRight and Select commands and reads the
 * picks back from the "Current Team L" and "Current Team R" labels. The factions are four enum
 * values cycled modulo 4, and a pad skips the faction the other side holds.
 */
using System;
using System.Collections.Generic;
using Team;
using TMPro;
using UnityEngine;
using Xunit;

public class MenuTests : GameFixture
{
    /// <summary>
    /// Scans every TextMeshProUGUI in the scene; gives null when no label has that name.
    /// </summary>
    private static string Current(string side)
    {
        foreach (TextMeshProUGUI text in UnityEngine.Object.FindObjectsOfType<TextMeshProUGUI>())
            if (text.name == "Current Team " + side)
                return text.text;
        return null;
    }

    [Fact]
    public void BothPadsPickFactionsAndPlayStarts()
    {
        TeamFaction left = Enum.Parse<TeamFaction>(Current("L"));
        TeamFaction right = Enum.Parse<TeamFaction>(Current("R"));

        // Moving the left pad onto the right side's faction skips over it.
        int steps = ((int) right - (int) left + 4) % 4;
        // Example: left 0 and right 2 give 2 steps; the second would land on 2, so it goes on to
        // 3, which is right + 1.
        for (int i = 0; i < steps; i++)
            Do("1 MoveRight");
        TeamFaction expectedLeft = (TeamFaction) (((int) right + 1) % 4);
        Assert.Equal(expectedLeft.ToString(), Current("L"));

        Do("2 MoveLeft");
        // One step left from the right side's faction gives right + 3 modulo 4.
        TeamFaction expectedRight = (TeamFaction) (((int) right + 3) % 4);
        if (expectedRight == expectedLeft) expectedRight = (TeamFaction) (((int) right + 2) % 4);
        Assert.Equal(expectedRight.ToString(), Current("R"));

        Do("1 Select", "2 Select");
        Assert.False(GameManager.Instance.IsPlaying);
        Wait(2.7);

        Assert.True(GameManager.Instance.IsPlaying);
        Assert.Equal(expectedLeft, LeftTeam.Faction);
        Assert.Equal(expectedRight, RightTeam.Faction);
        Assert.All(LeftTeam.TeamMembers, player => Assert.InRange(player.transform.position.z, -30f, 0f));
        Assert.False(Ball.GetComponent<Rigidbody>().isKinematic);
    }

    [Fact]
    public void FactionsWrapBothWaysAndSkipTheOtherSide()
    {
        string start = Current("L");
        string right = Current("R");
        List<string> seen = new List<string>();
        // With one faction held by the right pad, three moves left pass through the other three
        // and end back at the start.
        for (int i = 0; i < 3; i++)
        {
            Do("1 MoveLeft");
            seen.Add(Current("L"));
        }
        Assert.Equal(start, seen[2]);
        Assert.Equal(3, new HashSet<string>(seen).Count);
        Assert.DoesNotContain(right, seen);

        for (int i = 0; i < 3; i++)
            Do("1 MoveRight");
        Assert.Equal(start, Current("L"));
        Assert.Equal(right, Current("R"));
    }
}

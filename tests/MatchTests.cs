using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

public class MatchTests : GameFixture
{
    private static TextMeshProUGUI Text(string name) => UnityEngine.Object.FindObjectsOfType<TextMeshProUGUI>().FirstOrDefault(text => text.name == name);
    private static Score ScoreOf(Team.Team team) => UnityEngine.Object.FindObjectsOfType<Score>().First(score => score.Team == team);

    /// <summary>
    /// Shoots, then waits until the ball is back at the shooter's feet, or 1 s.
    /// </summary>
    private static void Shoot(Player shooter, string command)
    {
        Do(command);
        Wait(0.1);
        for (int i = 0; i < 45 && !shooter.HasTheBall; i++)
            Wait(0.02);
    }

    [Fact]
    public void ShotsWearABarrelDownUntilItExplodesAndTheOtherTeamScores()
    {
        StartMatch();
        Barrel barrel = UnityEngine.Object.FindObjectsOfType<Barrel>().First(b => b.name == "Right Barrel 1");
        Rigidbody palette1 = barrel.transform.Find("Palette 1").GetComponent<Rigidbody>();
        Rigidbody palette2 = barrel.transform.Find("Palette 2").GetComponent<Rigidbody>();
        GameObject puddle = barrel.transform.Find("Beer_Puddle").gameObject;

        // The shooter stands beside the right team's middle barrel, at (0, 0, 28), and faces it
        // along -x; the ball bounces back to its feet.
        Player shooter = LeftTeam.SelectedPlayer;
        shooter.transform.position = new Vector3(5, 0, 28.2f);
        Do("1 stick 0 -1");
        Do("1 stick 0 0");
        GiveBall(shooter);

        // A short press shoots at 15: a light hit, 1 life of 9. The first palette falls at 6.
        Shoot(shooter, "1 Shoot");
        Shoot(shooter, "1 Shoot");
        Assert.True(palette1.isKinematic);
        Shoot(shooter, "1 Shoot");
        Assert.False(palette1.isKinematic);
        Assert.True(palette1.GetComponent<MeshCollider>().enabled);
        Assert.True(palette2.isKinematic);

        // Held 0.8 s it goes at 24: a heavy hit, 3 lives. The second palette falls at 3.
        Shoot(shooter, "1 hold Shoot 0.8");
        Assert.False(palette2.isKinematic);
        Assert.True(palette2.GetComponent<MeshCollider>().enabled);
        Assert.True(barrel.GetComponent<BoxCollider>().enabled);
        Assert.Equal(0, ScoreOf(LeftTeam).Value);

        // At 0 it explodes: its box gives way to the loose pieces, the puddle shows and grows,
        // and the left team scores.
        Shoot(shooter, "1 hold Shoot 0.8");
        Assert.False(barrel.GetComponent<BoxCollider>().enabled);
        Assert.All(Enumerable.Range(0, 3), i => Assert.False(barrel.transform.Find("Piece " + i).GetComponent<Rigidbody>().isKinematic));
        Assert.True(puddle.GetComponent<MeshRenderer>().enabled);
        Wait(0.5);
        Assert.True(puddle.transform.localScale.x > 0.05f);
        Assert.Equal(1, ScoreOf(LeftTeam).Value);
        Assert.Equal(0, ScoreOf(RightTeam).Value);
    }

    [Fact]
    public void AGoalCountsUpShakesTheCameraAndTheThirdWins()
    {
        StartMatch();
        Score score = ScoreOf(RightTeam);
        Transform camera = GameManager.Instance.MainCamera.transform;
        Vector3 still = camera.position;

        score.Increment();
        Assert.Equal("1", Text("Right Score Text").text);
        float shake = 0;
        for (int i = 0; i < 25; i++)
        {
            Wait(0.02);
            shake = Mathf.Max(shake, Mathf.Abs(camera.position.x - still.x));
        }
        Assert.True(shake > 0.05f);
        Assert.True(Vector3.Distance(still, camera.position) < 0.001f);

        score.Increment();
        Assert.Equal("2", Text("Right Score Text").text);
        Assert.True(GameManager.Instance.IsPlaying);
        Assert.Null(Text("Victory Team"));

        score.Increment();
        Assert.Equal("3", Text("Right Score Text").text);
        Assert.False(GameManager.Instance.IsPlaying);
        Assert.Equal(RightTeam.Faction.ToString(), Text("Victory Team")?.text);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void AtTimeTheHigherScoreWinsOrItIsADraw(bool leftScores)
    {
        Timer timer = UnityEngine.Object.FindObjectOfType<Timer>();
        Assert.Equal("2:00", Text("Timer Text").text);
        timer.Duration = 2;
        StartMatch();
        if (leftScores)
            ScoreOf(LeftTeam).Increment();

        // Play began 0.2 s ago.
        Assert.Equal("0:01", Text("Timer Text").text);
        Wait(1);
        Assert.Equal("0:00", Text("Timer Text").text);
        Assert.True(GameManager.Instance.IsPlaying);
        Wait(1);
        Assert.False(GameManager.Instance.IsPlaying);
        Assert.Equal(leftScores ? LeftTeam.Faction.ToString() : "Draw", Text("Victory Team")?.text);
    }

    [Fact]
    public void TheEndScreenCrownsTheWinnerAndAKeyGoesBackToTheMenu()
    {
        StartMatch();
        GameManager game = GameManager.Instance;
        string left = LeftTeam.Faction.ToString(), right = RightTeam.Faction.ToString();
        Player hero = LeftTeam.SelectedPlayer;
        Transform camera = game.MainCamera.transform;
        for (int i = 0; i < 3; i++)
            ScoreOf(LeftTeam).Increment();

        Assert.Equal(left, Text("Victory Team").text);
        Assert.EndsWith(" the", Text("Description").text);
        Assert.All(LeftTeam.TeamMembers, player => Assert.Single(Enumerable.Range(1, 3), i => player.GetComponent<Animator>().GetBool("victory" + i)));
        Assert.All(RightTeam.TeamMembers, player => Assert.Single(Enumerable.Range(1, 3), i => player.GetComponent<Animator>().GetBool("defeat" + i)));

        // The camera flies in front of the winners' selected player; a key does nothing yet.
        Wait(1.3);
        Assert.InRange(Vector3.Distance(camera.position, hero.transform.position), 2, 2.5f);
        Do("key");
        Wait(0.4);
        Assert.Same(game, GameManager.Instance);
        Assert.Equal(0, Text("User Continue").alpha);

        // From 2.5 s, "continue" blinks and a key loads the menu again, with these factions.
        Wait(1);
        float low = 1, high = 0;
        for (int i = 0; i < 25; i++)
        {
            Wait(0.02);
            low = Mathf.Min(low, Text("User Continue").alpha);
            high = Mathf.Max(high, Text("User Continue").alpha);
        }
        Assert.True(high - low > 0.3f);
        Do("key");
        Wait(0.5);
        Assert.NotSame(game, GameManager.Instance);
        Assert.False(GameManager.Instance.IsPlaying);
        Assert.Equal(left, Text("Current Team L").text);
        Assert.Equal(right, Text("Current Team R").text);
    }

    [Fact]
    public void TheGameAsksFor120FramesASecondAndGetsThem()
    {
        // Unset again, and the scene built anew.
        Application.targetFrameRate = -1;
        QualitySettings.vSyncCount = 1;
        Program.Start();
        Program.Frame();
        Assert.Equal(120, Application.targetFrameRate);
        Assert.Equal(0, QualitySettings.vSyncCount);
        int first = Time.frameCount;
        Wait(1);
        Assert.InRange(Time.frameCount - first, 100, 125);
    }
}

/*
 * Runs one match. It starts play on request, spawns a power-up about every ten seconds while
 * playing, and ends the match when the timer completes by comparing the two scores. The end
 * sequence moves the camera to the winner's selected player, or nudges it forward on a draw, plays
 * the victory and defeat animations and fills the result panel. After a delay it waits for any
 * key, then fades out and loads a random scene from the build. Each spawn position is used up when
 * a power-up appears there, and AddSpawnPoint adds new ones.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using Team;
using UnityEngine.SceneManagement;

[RequireComponent(typeof(TeamsManager))]
public class GameManager : MonoBehaviour
{
    private static readonly string[] RESULT_SENTENCES = new string[]
    {
        "It was too easy for the",
        "And the winners are the",
        "What an incredible performance from the",
        "The terrain, the ball and the beer belongs to the",
        "The word 'indestructible' fits well to the",
        "Even the coronavirus won't stop the",
        "Not even close! Victory falls to the",
    };
    
    /*
     * Power Ups
     */
    [Header("Power ups")]
    public GameObject triggeredBomb;
    public List<GameObject> PowerUps;

    /*
     * Gameplay
     */
    
    [Header("UI")]
    [SerializeField] private TextMeshProUGUI userContinue;
    [SerializeField] private TextMeshProUGUI description;
    [SerializeField] private TextMeshProUGUI victoryTeam;
    [SerializeField] private RectTransform panel;
    [SerializeField] private RectTransform blackScreen;

    [Header("Gameplay")]
    [SerializeField] private Timer gameTimer;
    
    [SerializeField] private Ball ball;
    public Ball Ball => ball;
    
    [SerializeField] private Collider field;
    
    [SerializeField] private Score leftScore;
    [SerializeField] private Score rightScore;

    [SerializeField] private Camera mainCamera;
    public Camera MainCamera => mainCamera;

    public static GameManager Instance { get; private set; }
    public bool IsPlaying { get; private set; }
    
    private System.Random rand = new System.Random();
    private bool isWaitingForUserInput;

    private float spawnTimer;

    [SerializeField] private List<Vector3> PowerUpsSpawns;

    public Collider Field => field;

    private void Start()
    {
        // Assigned in Start rather than Awake, so Instance stays null until this Start has run.
        Instance = this;

        LeanTween.alpha(blackScreen, 0, .3f);

        // Equal scores leave winnerScore null, and EndGame shows that as a draw.
        gameTimer.OnTimerCompleted.AddListener(() =>
        {
            Score winnerScore = null;

            if (leftScore.Value > rightScore.Value)
                winnerScore = leftScore;
            
            if (leftScore.Value < rightScore.Value)
                winnerScore = rightScore;

            EndGame(winnerScore);
        });
    }

    private void Update()
    {
        if (IsPlaying)
        {
            // StartGame resets the timer, so the first power-up comes after about 10 s of play and
            // each later one about 10 s after the one before.
            if (spawnTimer > 10)
            {
                SpawnPowerUp();
                spawnTimer = 0;
            }

            spawnTimer += Time.deltaTime;
        }
        
        // The flag is set only by the prompt tween in EndGame, about 2.5 s after the match ends.
        // It is cleared at once so that further key presses do not start more fades.
        if (isWaitingForUserInput && Input.anyKeyDown)
        {
            isWaitingForUserInput = false;
            LeanTween.alpha(blackScreen, 1, .3f).setOnComplete(() =>
            {
                // The integer range excludes its upper bound, so any scene index in the build can
                // come up, including the current one.
                SceneManager.LoadScene(Random.Range(0, SceneManager.sceneCountInBuildSettings));
            });
        }
    }

    public void StartGame()
    {
        IsPlaying = true;
        gameTimer.Begin();
        spawnTimer = 0;
        ball.GetComponent<Rigidbody>().isKinematic = false;
    }

    public void EndGame(Score winnerScore)
    {
        IsPlaying = false;

        if (winnerScore != null)
        {
            var winnerTeam = winnerScore.Team;
            // The loser is the team of whichever score did not win.
            var loserTeam = (winnerScore == rightScore) ? leftScore.Team : rightScore.Team;

            var winnerPlayer = winnerScore.Team.SelectedPlayer;

            // The camera goes 2 units in front of the winner and 1.2 up, turned 180 degrees from
            // the player's facing so it looks back at them.
            Vector3 cameraDestination = winnerPlayer.transform.position + winnerPlayer.transform.forward * 2 + Vector3.up * 1.2f;
            
            LeanTween.move(mainCamera.gameObject, cameraDestination, 1.2f).setEaseInOutSine();
            LeanTween.rotate(mainCamera.gameObject, winnerPlayer.transform.rotation.eulerAngles - new Vector3(0, 180, 0), 1.2f).setEaseInOutSine();

            foreach (var player in winnerTeam.TeamMembers)
                player.Animator.AnimateVictory();
            
            foreach (var player in loserTeam.TeamMembers)
                player.Animator.AnimateDefeat();

            description.text = RESULT_SENTENCES[Random.Range(0, RESULT_SENTENCES.Length)];
            victoryTeam.text = winnerTeam.Faction.ToString();
        }
        else
        {
            // On a draw the camera only moves one unit forward, and both teams play the defeat
            // animation.
            LeanTween.move(mainCamera.gameObject, mainCamera.transform.position + mainCamera.transform.forward, 1.2f).setEaseInOutSine();

            foreach (var player in leftScore.Team.TeamMembers)
                player.Animator.AnimateDefeat();
            
            foreach (var player in rightScore.Team.TeamMembers)
                player.Animator.AnimateDefeat();
            
            description.text = "Well, feels like it's a";
            victoryTeam.text = "Draw";
        }

        // The panel starts at almost zero scale and grows to full size over 0.8 s after a 1.2 s
        // delay.
        panel.localScale = Vector3.one * 0.001f;
        panel.gameObject.SetActive(true);
        
        // After 2.5 s the continue prompt starts pulsing its alpha between 0 and 1 without end,
        // and its start callback is what allows key input.
        LeanTween.value(userContinue.gameObject, 0, 1, 1f).setDelay(2.5f).setOnStart(() =>
        {
            isWaitingForUserInput = true;
        }).setOnUpdate((float val) =>
        {
            userContinue.alpha = val;
        }).setLoopPingPong();

        LeanTween.scale(panel, Vector3.one, .8f).setDelay(1.2f).setEaseOutBack();
    }
    
    /// <summary>
    /// The chosen position is removed from the list, so each position gets at most one power-up
    /// until it is added again through AddSpawnPoint. The prefab is picked at random on its own.
    /// </summary>
    public void SpawnPowerUp()
    {
        if (PowerUpsSpawns.Count > 0)
        {
            var selectRandomSpawn = rand.Next(PowerUpsSpawns.Count);
            var selectedSpawn = PowerUpsSpawns[selectRandomSpawn];
            
            PowerUpsSpawns.RemoveAt(selectRandomSpawn);
            
            Instantiate(PowerUps[rand.Next(PowerUps.Count)], selectedSpawn, Quaternion.identity);
        }
    }

    public void AddSpawnPoint(Transform transform)
    {
        // Stores the position the transform has at the time of the call, so later movement of the
        // transform is not followed.
        PowerUpsSpawns.Add(transform.position);
    }
}

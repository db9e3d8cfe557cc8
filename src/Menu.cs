/*
 * Drives the two-player team selection screen shown before a match. InitializeSelection builds a
 * left and a right group of display characters for every team prefab set, with every behaviour
 * switched off except the animator. UpdateSelection shows only the group, banners and label of
 * each side's current faction. Each controller cycles its side's faction with wrap-around,
 * skipping the faction the other side holds, and toggles a ready state. Once both sides are ready,
 * StartGame hands the factions to TeamsManager, flies the camera to the game view, and after 2.5 s
 * starts the match and hides the menu.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using Rewired;
using UnityEngine.AI;
using UnityEngine.UI;

using Team;

public class Menu : MonoBehaviour
{
    [Header("Global")]
    [SerializeField] private Transform gameCamera;
    [SerializeField] private bool useUIColors;
    [SerializeField] private bool keepTransitionLow;
    [SerializeField] private bool sneakilyHideMenu;

    [Header("Player placements")]
    [SerializeField] private Transform[] teamPlacementsR;
    [SerializeField] private Transform[] teamPlacementsL;

    [Header("Player placements")]
    [SerializeField] private GameObject[] bannersR;
    [SerializeField] private GameObject[] bannersL;

    [Header("UI elements")]
    [SerializeField] private TextMeshProUGUI previousTeamL;
    [SerializeField] private TextMeshProUGUI currentTeamL;
    [SerializeField] private TextMeshProUGUI nextTeamL;
    [SerializeField] private TextMeshProUGUI previousTeamR;
    [SerializeField] private TextMeshProUGUI currentTeamR;
    [SerializeField] private TextMeshProUGUI nextTeamR;

    /// <summary>
    /// Static, so each side's choice stays in place when a new scene loads during the same run.
    /// </summary>
    private static TeamFaction teamFactionL = TeamFaction.Knights;
    private static TeamFaction teamFactionR = TeamFaction.Vikings;
    private List<GameObject> factionsL = new List<GameObject>();
    private List<GameObject> factionsR = new List<GameObject>();

    private bool isLeftTeamReady;
    private bool isRightTeamReady;

    /* Rewired */

    private Rewired.Player controller1; 
    private Rewired.Player controller2;
    
    private void Start()
    {
        controller1 = ReInput.players.GetPlayer(0);
        controller2 = ReInput.players.GetPlayer(1);

        InitializeSelection();
    }

    private void Update()
    {
        // Once both sides are ready, all input is ignored, so neither side can undo its ready
        // state while the game starts.
        if (isLeftTeamReady && isRightTeamReady) return;
        
        // Left controller
        if (controller1.GetButtonDown("MoveLeft") && !isLeftTeamReady)
        {
            SelectPreviousTeam(false);
        }

        if (controller1.GetButtonDown("MoveRight") && !isLeftTeamReady)
        {
            SelectNextTeam(false);
        }

        // Select is read even on a ready side, so pressing it again clears that side's ready
        // state.
        if (controller1.GetButtonDown("Select"))
        {
            ToggleValidation(false);
        }
        
        // Right controller
        if (controller2.GetButtonDown("MoveLeft") && !isRightTeamReady)
        {
            SelectPreviousTeam(true);
        }

        if (controller2.GetButtonDown("MoveRight") && !isRightTeamReady)
        {
            SelectNextTeam(true);
        }

        if (controller2.GetButtonDown("Select"))
        {
            ToggleValidation(true);
        }
    }
    
    /// <summary>
    /// Child 1 holds the left display and child 0 the right, so the order of this object's children
    /// matters.
    /// </summary>
    private void InitializeSelection()
    {
        var teamPrefabs = TeamsManager.Instance.GetTeamPrefabs();
        var defaultLeftTransform = transform.GetChild(1);
        var defaultRightTransform = transform.GetChild(0);

        // Groups are added in prefab order, so list index i stands for faction (int)i, and every
        // lookup by cast faction depends on the prefab list following the enum order.
        for (var i = 0; i < teamPrefabs.Count; i++)
        {
            var team = teamPrefabs[i];

            var factionL = new GameObject("aFactionL");
            factionL.transform.SetParent(defaultLeftTransform);
            factionL.transform.localPosition = Vector3.zero;
            factionL.transform.localRotation = Quaternion.identity;
            factionL.SetActive(i == (int) teamFactionL);
            
            factionsL.Add(factionL);

            for (var j = 0; j < team.Length; j++)
            {
                // Member j takes the local position and rotation of placement j on its side.
                var transform = teamPlacementsL[j];
                var crew = Instantiate(team[j], factionL.transform);

                // Only the animator keeps running, and the NavMeshAgent is switched off too, so
                // display characters animate in place without moving or reacting.
                foreach (var mono in crew.GetComponents<MonoBehaviour>())
                {
                    if (mono is ControllerCharacterAnimator) continue;
                    mono.enabled = false;
                }

                crew.GetComponent<NavMeshAgent>().enabled = false;
                crew.transform.localPosition = transform.localPosition;
                crew.transform.localRotation = transform.localRotation;
            }
            
            var factionR = new GameObject("aFactionR");
            factionR.transform.SetParent(defaultRightTransform);
            factionR.transform.localPosition = Vector3.zero;
            factionR.transform.localRotation = Quaternion.identity;
            factionR.SetActive(i == (int) teamFactionR);
                
            factionsR.Add(factionR);

            for (var j = 0; j < team.Length; j++)
            {
                var transform = teamPlacementsR[j];
                var crew = Instantiate(team[j], factionR.transform);

                foreach (var mono in crew.GetComponents<MonoBehaviour>())
                {
                    if (mono is ControllerCharacterAnimator) continue;
                    mono.enabled = false;
                }

                crew.GetComponent<NavMeshAgent>().enabled = false;
                crew.transform.localPosition = transform.localPosition;
                crew.transform.localRotation = transform.localRotation;
            }
        }
        
        UpdateSelection();
    }

    /// <summary>
    /// Called after every change of faction, and shows by index exactly one group per side.
    /// </summary>
    private void UpdateSelection() 
    {
        // Update enabled factions
        for (var i = 0; i < factionsL.Count; i++)
        {
            factionsL[i].SetActive(i == (int) teamFactionL);
        }
        
        for (var i = 0; i < factionsR.Count; i++)
        {
            factionsR[i].SetActive(i == (int) teamFactionR);
        }

        foreach (var banner in bannersL)
            banner.GetComponent<MeshRenderer>().material = TeamsManager.Instance.GetTeamMaterial(teamFactionL, useUIColors);
        
        foreach (var banner in bannersR)
            banner.GetComponent<MeshRenderer>().material = TeamsManager.Instance.GetTeamMaterial(teamFactionR, useUIColors);

        currentTeamL.text = teamFactionL.ToString();
        currentTeamR.text = teamFactionR.ToString();
    }

    private IEnumerator StartGame()
    {
        TeamsManager.Instance.SetTeams(teamFactionL, teamFactionR);
        var mainCamera = GameManager.Instance.MainCamera;

        // With keepTransitionLow the axes ease on their own: the horizontal axes ease out while
        // the vertical one eases in, so the camera covers most of the horizontal distance before
        // it changes much in height. Rotation always takes 2 s with sine easing.
        if (keepTransitionLow)
        {
            LeanTween.moveX(mainCamera.gameObject, gameCamera.transform.position.x, 2f).setEaseOutCubic();
            LeanTween.moveZ(mainCamera.gameObject, gameCamera.transform.position.z, 2f).setEaseOutCubic();
            LeanTween.moveY(mainCamera.gameObject, gameCamera.transform.position.y, 2f).setEaseInCubic();
        }
        else
        {
            LeanTween.move(mainCamera.gameObject, gameCamera.transform.position, 2f).setEaseInOutSine();
        }
        
        LeanTween.rotate(mainCamera.gameObject, gameCamera.transform.rotation.eulerAngles, 2f).setEaseInOutSine();

        // The chosen groups sink 1.5 units over 1.5 s. When the right group's tween completes,
        // both are hidden and the first CanvasGroup under the menu fades out over 0.4 s.
        if (sneakilyHideMenu)
        {
            LeanTween.moveY(factionsL[(int) teamFactionL], factionsL[(int) teamFactionL].transform.position.y - 1.5f, 1.5f).setEaseOutCubic();
            LeanTween.moveY(factionsR[(int) teamFactionR], factionsR[(int) teamFactionR].transform.position.y - 1.5f, 1.5f).setEaseOutCubic().setOnComplete(() =>
            {
                factionsR[(int) teamFactionR].SetActive(false);
                factionsL[(int) teamFactionL].SetActive(false);

                var cg = gameObject.GetComponentInChildren<CanvasGroup>();
                if (cg != null)
                {
                    LeanTween.value(cg.gameObject, 1, 0, 0.4f).setOnUpdate((float val) =>
                    {
                        cg.alpha = val;
                    });
                }
            });
        }
        
        // The 2.5 s wait covers the 2 s camera move and the sinking and fading, and only then does
        // play begin and the menu switch off.
        yield return new WaitForSeconds(2.5f);
        
        GameManager.Instance.StartGame();
        gameObject.SetActive(false);
    }

    public void SelectNextTeam(bool isRightTeam)
    {
        var current = (int) (isRightTeam ? teamFactionR : teamFactionL);
        
        current++;

        // Wraps past the last enum name back to index 0.
        if (current >= Enum.GetNames(typeof(TeamFaction)).Length)
        {
            current = 0;
        }

        if (isRightTeam) teamFactionR = (TeamFaction) current;
        else teamFactionL = (TeamFaction) current;

        // If the new index equals the other side's faction, the call steps once more. For example,
        // with the left side at 0 and the right at 1, moving left forward goes to 1, matches, and
        // ends on 2. The return makes the pulse run only once, from the inner call.
        if (teamFactionR == teamFactionL)
        {
            SelectNextTeam(isRightTeam);
            return;
        }

        UpdateSelection();

        // Pulses the "next" label. Cancelling the tween and resetting the scale first makes rapid
        // presses restart from size 1 instead of stacking growth.
        var uiSelected = isRightTeam ? nextTeamR.gameObject : nextTeamL.gameObject;
        
        LeanTween.cancel(uiSelected);
        uiSelected.transform.localScale = Vector3.one;
        LeanTween.scale(uiSelected, new Vector3(1.3f, 1.3f, 1.3f), .1f).setLoopPingPong(1).setEaseInBack();
    }

    public void SelectPreviousTeam(bool isRightTeam)
    {
        var current = (int) (isRightTeam ? teamFactionR : teamFactionL);
        
        current--;

        if (current < 0)
        {
            // Wraps below 0 to the last enum index.
            current = Enum.GetNames(typeof(TeamFaction)).Length - 1;   
        }

        if (isRightTeam) teamFactionR = (TeamFaction) current;
        else teamFactionL = (TeamFaction) current;

        // On a match the inner call updates the display. The outer call then still runs the pulse
        // code below, but the cancel and scale reset keep the result to one pulse.
        if (teamFactionR == teamFactionL)
        {
            SelectPreviousTeam(isRightTeam);
        }
        else
        {
            UpdateSelection();
        }

        var uiSelected = isRightTeam ? previousTeamR.gameObject : previousTeamL.gameObject;
        
        LeanTween.cancel(uiSelected);
        uiSelected.transform.localScale = Vector3.one;
        LeanTween.scale(uiSelected, new Vector3(1.3f, 1.3f, 1.3f), .1f).setLoopPingPong(1).setEaseInBack();
    }

    public void ToggleValidation(bool isRightTeam)
    {
        if (isRightTeam) 
            isRightTeamReady = !isRightTeamReady;
        else
            isLeftTeamReady = !isLeftTeamReady;

        // Both sides are refreshed on every toggle. A ready side hides its previous and next
        // labels and shows its current label at 1.2 scale in bold.
        previousTeamL.enabled = nextTeamL.enabled = !isLeftTeamReady;
        currentTeamL.transform.localScale = isLeftTeamReady ? new Vector3(1.2f, 1.2f, 1.2f) : Vector3.one;
        currentTeamL.fontStyle = isLeftTeamReady ? FontStyles.Bold : FontStyles.Normal;

        previousTeamR.enabled = nextTeamR.enabled = !isRightTeamReady;
        currentTeamR.transform.localScale = isRightTeamReady ? new Vector3(1.2f, 1.2f, 1.2f) : Vector3.one;
        currentTeamR.fontStyle = isRightTeamReady ? FontStyles.Bold : FontStyles.Normal;

        // Update stops reading input once both sides are ready, so controller input can start the
        // game only once.
        if (isRightTeamReady && isLeftTeamReady) StartCoroutine(StartGame());
    }
}

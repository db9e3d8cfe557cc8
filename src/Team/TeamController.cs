/*
 * Reads one Rewired player's input each frame and applies it to the team's currently selected
 * player: movement, charged shooting, passing, tackles, switching player and item use.
 */
using UnityEngine;
using Rewired;

namespace Team
{
    [RequireComponent(typeof(Team))]
    public class TeamController : MonoBehaviour
    {
        /// <summary>
        /// Index passed to ReInput.players.GetPlayer.
        /// </summary>
        [SerializeField]
        private int playerID;

        private Team team;
        private float timeShootPressed;
        private Rewired.Player controller;

        private global::Player SelectedPlayer
        {
            get{ return team.SelectedPlayer; }
        }

        private void Start()
        {
            team = GetComponent<Team>();
            controller = ReInput.players.GetPlayer(playerID);
        }

        private void Update()
        {
            if (!GameManager.Instance.IsPlaying)
                return;

            // Movement
            Vector2 movement = new Vector2(controller.GetAxis("Move Horizontal"), controller.GetAxis("Move Vertical"));
            SelectedPlayer.Move(movement);

            // Shoot
            if (SelectedPlayer.IsTackleReady && SelectedPlayer.HasTheBall && controller.GetButton("Shoot"))
            {
                if (controller.GetButtonDown("Shoot"))
                {
                    LeanTween.color(GameManager.Instance.Ball.gameObject, new Color(1, 0, 0, 1), 1f);
                }

                timeShootPressed = controller.GetButtonTimePressed("Shoot");
                SelectedPlayer.isShooting = true;
                SelectedPlayer.Animator.AnimateShoot();
                SelectedPlayer.Animator.PauseAnimation();
            }

            // Shoot/pass/tackles
            if (SelectedPlayer.HasTheBall && !SelectedPlayer.isTackling)
            {
                if (controller.GetButtonUp("Shoot"))
                    SelectedPlayer.Shoot(timeShootPressed);

                if (controller.GetButtonDown("Pass"))
                    SelectedPlayer.Pass();
            }
            else
            {
                if (controller.GetButtonDown("Slide Tackle"))
                    SelectedPlayer.SlideTackle();

                if (controller.GetButtonDown("Nag Tackle"))
                {
                    SelectedPlayer.NagTackle();
                    // The direction is captured right after the tackle is started.
                    SelectedPlayer.nagTackleDirection = SelectedPlayer.Direction;
                }

                // Switching is blocked mid-tackle and picks the teammate nearest the ball.
                if (!SelectedPlayer.isTackling && controller.GetButtonDown("Change Player"))
                    team.SetPlayerSelected(team.GetNearestTeamMemberFromBall(SelectedPlayer));
            }

            // Use item
            if(controller.GetButtonDown("Use Item"))
                SelectedPlayer.UseItem();
        }
    }
}

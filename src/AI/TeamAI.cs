/*
 * Team-level AI that binds each team member's PlayerAI to one role slot and back to this team. On
 * a throttled fixed-step timer it pushes attack or defense destinations, depending on whether a
 * teammate holds the ball. Initialize must run before the first playing FixedUpdate, because the
 * update loop dereferences all three role slots.
 */
using UnityEngine;

using AI.Player;

namespace AI
{
    [RequireComponent(typeof(Team.Team))]
    public class TeamAI : MonoBehaviour
    {
        /// <summary>
        /// Barrels this team's defensive tactics guard; the fielder uses index 0 for side choice.
        /// </summary>
        [SerializeField]
        public Barrel[] barrels;

        /// <summary>
        /// Minimum seconds between destination refreshes.
        /// </summary>
        [SerializeField]
        private float updateDelay = 0.2f;

        private Team.Team team;
        private float lastUpdateTime;

        public Team.TeamSide Side
        {
            get { return team.Side; }
        }

        public PlayerAI Fielder { get; private set; }
        public PlayerAI Striker { get; private set; }
        public PlayerAI Winger { get; private set; }

        /// <summary>
        /// A later member with the same role overwrites the earlier one. Members of any other role
        /// still get their team link but fill no slot.
        /// </summary>
        public void Initialize()
        {
            team = GetComponent<Team.Team>();

            foreach (global::Player player in team.TeamMembers)
            {
                PlayerAI playerAI = player.GetComponent<PlayerAI>();
                playerAI.team = this;

                switch (playerAI.role)
                {
                    case PlayerRole.Fielder:
                        Fielder = playerAI;
                        break;
                    case PlayerRole.Striker:
                        Striker = playerAI;
                        break;
                    case PlayerRole.Winger:
                        Winger = playerAI;
                        break;
                }
            }
        }

        private void FixedUpdate()
        {
            // Time.time only advances, so with the default delay destinations refresh at most five
            // times per second.
            if (!GameManager.Instance.IsPlaying || Time.time - lastUpdateTime < updateDelay)
                return;

            lastUpdateTime = Time.time;
            foreach (PlayerAI playerAI in new[] { Fielder, Striker, Winger })
                playerAI.Destination = playerAI.TeamHasBall ? playerAI.AttackDestination : playerAI.DefenseDestination;
        }

        /// <summary>
        /// Compares the holder's team side with this one. The holder must carry a PlayerAI whose
        /// team was set by Initialize.
        /// </summary>
        public bool HasTheBall()
        {
            if (GameManager.Instance == null
                || GameManager.Instance.Ball == null
                || GameManager.Instance.Ball.player == null
            )
                return false;

            return GameManager.Instance.Ball.player.GetComponent<PlayerAI>().team.Side == Side;
        }
    }
}

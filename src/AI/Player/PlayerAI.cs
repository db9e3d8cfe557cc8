/*
 * Per-player AI component that hands pathfinding to a NavMeshAgent when the player is neither
 * selected nor stunned. It drives idle and run animations from agent speed, and exposes attack and
 * defense destinations computed by the tactic registered for its role. TeamAI reads those
 * destinations on a timer and writes one back through Destination.
 */
using UnityEngine;
using UnityEngine.AI;
using AI.Player.Tactic;

namespace AI.Player
{
    [RequireComponent(typeof(NavMeshAgent))]
    [RequireComponent(typeof(global::Player))]
    public class PlayerAI : MonoBehaviour
    {
        /// <summary>
        /// Optional marker moved onto each accepted destination.
        /// </summary>
        [SerializeField]
        private Transform target;

        public TeamAI team;
        public PlayerRole role;

        private NavMeshAgent agent;
        private global::Player player;

        /// <summary>
        /// Looks up the role's tactic on every read, so changing role takes effect on the next team
        /// update.
        /// </summary>
        public Vector3 AttackDestination
        {
            get { return PlayerTacticsRegistry.GetPlayerTactic(this).ComputeBestAttackPosition(this); }
        }

        public Vector3 DefenseDestination
        {
            get { return PlayerTacticsRegistry.GetPlayerTactic(this).ComputeBestDefensePosition(this); }
        }

        /// <summary>
        /// False when no team has been assigned yet.
        /// </summary>
        public bool TeamHasBall
        {
            get { return team != null && team.HasTheBall(); }
        }

        private void Start()
        {
            agent = GetComponent<NavMeshAgent>();
            player = GetComponent<global::Player>();
        }

        /// <summary>
        /// Toggling agent.enabled each physics step lets direct control or a stun take over
        /// movement. The animation is only driven while the agent is active; otherwise the other
        /// code animates the player.
        /// </summary>
        private void FixedUpdate()
        {
            if (!GameManager.Instance.IsPlaying)
                return;

            agent.enabled = !player.IsSelected && !player.isStunned;

            if (agent.isActiveAndEnabled)
            {
                // The 0.1 speed threshold stops small agent drift from being shown as running.
                if (agent.velocity.magnitude < 0.1f)
                    player.Animator.AnimateIdle();
                else
                    player.Animator.AnimateRunning();
            }
        }

        /// <summary>
        /// Write-only. Writes are silently dropped before Start has cached the agent, while the
        /// agent is disabled, or when the game is not playing.
        /// </summary>
        public Vector3 Destination
        {
            set
            {
                if (agent != null
                    && agent.isActiveAndEnabled
                    && GameManager.Instance.IsPlaying)
                {
                    agent.SetDestination(value);
                    if (target)
                        target.position = value;
                }
            }
        }
    }
}

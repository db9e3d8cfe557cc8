/*
 * Holds two components. The first is a bomb that turns into a particle effect after two seconds.
 * The second is a team that owns a fixed-size roster, its placement slots, its score display and
 * the currently selected player. The team is filled from outside through SetTeamFaction and
 * SetPlayer, and selection then moves through SetPlayerSelected, which carries the ring drawn in
 * Start along to the chosen player. Two queries pick a teammate, one by facing angle and one by
 * distance to the ball.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Random = UnityEngine.Random;
using Team;

namespace Team
{
    public class BombBehavior : MonoBehaviour
    {
        [SerializeField] private GameObject explosionParticles;
        void Start()
        {
            Invoke("BombCoroutine", 2f);
        }
        
        private void BombCoroutine()
        {
            // Uses localPosition, which equals world position only when the bomb has no parent;
            // the bomb then destroys itself.
            Instantiate(explosionParticles, gameObject.transform.localPosition,
                new Quaternion(-1f, 0f, 0f, 1f));
            Destroy(gameObject);
        }
    }

    public class Team : MonoBehaviour
    {
        #region Public members
        [Header("General")]
        [SerializeField] private TeamSide side;
        [SerializeField] private Score scoreDisplay;
        
        [Header("Player selection")]
        [SerializeField] private LineRenderer circleIndicator;
        [SerializeField] private GameObject[] teamBanners;

        [Header("Players placement")]
        [SerializeField] private List<Transform> teamPlacements;
        
        /// <summary>
        /// Sized by TeamsManager.TEAM_SIZE; each slot stays null until SetPlayer fills it.
        /// </summary>
        private Player[] teamMembers = new Player[TeamsManager.TEAM_SIZE];
        /// <summary>
        /// Returns a new copy on each call, so editing the list does not change the roster.
        /// </summary>
        public List<Player> TeamMembers => new List<Player>(teamMembers);
        
        
        
        public TeamSide Side => side;
        public TeamFaction Faction { get; private set; }
        
        public Player SelectedPlayer { get; private set; }
        #endregion

        #region CoreFunctions
        void Start()
        {
            DrawCircleIndicator();
        }
        #endregion

        #region PublicMethods
        // Called when creating team on PlayerMenu scene
        public void SetTeamFaction(TeamFaction faction, Material EM, Material UIM)
        {
            Faction = faction;
            scoreDisplay.Team = this;
            foreach (var banner in teamBanners)
            {
                banner.GetComponent<MeshRenderer>().material = EM;
            }
            circleIndicator.material = UIM;
        }

        // Called when creating team on PlayerMenu scene
        public void SetPlayer(Player player, int position)
        {
            // Any objects already under the slot are destroyed before the player is placed at the
            // slot's origin. The player in slot 1 starts selected.
            Transform placement = teamPlacements[position];
            foreach (Transform c in placement)
            {
                Destroy(c.gameObject);
            }
            player.transform.SetParent(placement);
            player.transform.localPosition = Vector3.zero;
            player.team = this;

            teamMembers[position] = player;

            if (position == 1)
            {
                SetPlayerSelected(player);
            }
        }

        // Called when ball is taken/passed to another player
        public void SetPlayerSelected(Player player)
        {
            SelectedPlayer = player;
            
            // Passing false keeps the ring's local offset of (0, 0.05, 0) from
            // DrawCircleIndicator, so the ring sits just above the new player's origin.
            circleIndicator.transform.SetParent(player.transform, false);
        }

        // Called whenever we need to know if a specific player is selected
        public bool IsPlayerSelected(Player player)
        {
            return player == SelectedPlayer;
        }

        // Called whenever we want to know in which direction a specific player is facing in comparison to teammates
        public Player GetNearestPlayerInDirection(Player playerRef)
        {
            // 360 is larger than any angle Vector3.Angle returns (at most 180), so the first other
            // member always qualifies, and null comes back only when there is none. Example:
            // facing +X, a teammate straight ahead (0°) beats one to the side (90°).
            float angleRef = 360;
            Player nearestPlayer = null;
            foreach (Player p in teamMembers)
            {
                if (playerRef != p)
                {
                    Vector3 dirToP = p.transform.position - playerRef.transform.position;
                    if (Vector3.Angle(playerRef.Direction, dirToP) < angleRef)
                    {
                        angleRef = Vector3.Angle(playerRef.Direction, dirToP);
                        nearestPlayer = p;
                    }
                }
            }
            return nearestPlayer;
        }
        // Called whenever we want to know who is the closest teammate to the ball
        public Player GetNearestTeamMemberFromBall(Player playerRef)
        {
            Player nearestPlayer = null;
            // Players 10000 units or more from the ball are never picked; if none qualify, null is
            // returned.
            float nearestDistance = 10000;
            Ball ball = GameManager.Instance.Ball;
            foreach (Player p in teamMembers)
            {
                if (playerRef != p)
                {
                    float distance = Vector3.Distance(ball.transform.position, p.transform.position);
                    if (distance < nearestDistance)
                    {
                        nearestDistance = distance;
                        nearestPlayer = p;
                    }
                }
                
            }
            return nearestPlayer;
        }
        #endregion

        #region PrivateMethods
        // Circle indicator
        private void DrawCircleIndicator()
        {
            // 31 points make 30 segments, with the last point (360°) repeating the first to close
            // the ring. Each step is 12°: i = 0 gives (0, 0, 0.4) and i = 15 gives (0, 0, -0.4).
            int nbSegments = 30;
            
            // Local space makes the ring follow whichever player it is parented to.
            circleIndicator.useWorldSpace = false;
            circleIndicator.startWidth = 0.2f;
            circleIndicator.endWidth = 0.2f;
            
            float radius = 0.4f;
            
            circleIndicator.positionCount = nbSegments + 1;
            
            int pointCount = nbSegments + 1;
            Vector3[] points = new Vector3[pointCount];
            
            for (int i = 0; i < pointCount; i++)
            {
                var angle = Mathf.Deg2Rad * (i * 360f / nbSegments);
                points[i] = new Vector3(Mathf.Sin(angle) * radius, 0, Mathf.Cos(angle) * radius);
            }
            
            circleIndicator.SetPositions(points);
            circleIndicator.transform.localPosition = new Vector3(0, 0.05f, 0);
        }
        #endregion
    }
}

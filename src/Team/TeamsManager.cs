/*
 * Scene singleton holding per-faction materials and player prefabs. It builds both teams from
 * chosen factions and then wires their TeamAI. Callers go through Instance, which is only set once
 * Start has run.
 */
using System.Collections.Generic;

using UnityEngine;

namespace Team
{
    public class TeamsManager : MonoBehaviour
    {
        public static int TEAM_SIZE = 3;
        /// <summary>
        /// Null until Start runs; a later TeamsManager's Start would replace it.
        /// </summary>
        public static TeamsManager Instance { get; private set; }

        [Header("Teams")]
        [SerializeField]
        private Team leftTeam;

        [SerializeField]
        private Team rightTeam;

        /// <summary>
        /// Environment and UI materials per faction, selected by TeamFaction in SetTeamFaction and
        /// GetTeamMaterial.
        /// </summary>
        [Header("Environment Materials")]
        [SerializeField]
        private Material m_deadsEM;

        [SerializeField]
        private Material m_goblinsEM;

        [SerializeField]
        private Material m_knightsEM;

        [SerializeField]
        private Material m_vikingsEM;

        [Header("UI Materials")]
        [SerializeField]
        private Material m_deadsUIM;

        [SerializeField]
        private Material m_goblinsUIM;

        [SerializeField]
        private Material m_knightsUIM;

        [SerializeField]
        private Material m_vikingsUIM;

        /// <summary>
        /// Ordered arrays; each element's index becomes the slot passed to Team.SetPlayer, and each
        /// prefab needs a Player component on its root.
        /// </summary>
        [Header("Players prefabs")]
        [SerializeField]
        private GameObject[] m_deadsPrefabs;

        [SerializeField]
        private GameObject[] m_goblinsPrefabs;

        [SerializeField]
        private GameObject[] m_knightsPrefabs;

        [SerializeField]
        private GameObject[] m_vikingsPrefabs;

        private void Start()
        {
            Instance = this;
        }

        /// <summary>
        /// Picks the faction's prefabs and materials, instantiates each prefab at its default pose,
        /// and registers it at its array index before applying the materials to the team.
        /// </summary>
        private void SetTeamFaction(Team team, TeamFaction faction)
        {
            Material m_env = null;
            Material m_ui = null;
            GameObject[] prefabs = null;

            switch (faction)
            {
                case TeamFaction.Deads:
                    m_env = m_deadsEM;
                    m_ui = m_deadsUIM;
                    prefabs = m_deadsPrefabs;
                    break;
                case TeamFaction.Goblins:
                    m_env = m_goblinsEM;
                    m_ui = m_goblinsUIM;
                    prefabs = m_goblinsPrefabs;
                    break;
                case TeamFaction.Knights:
                    m_env = m_knightsEM;
                    m_ui = m_knightsUIM;
                    prefabs = m_knightsPrefabs;
                    break;
                case TeamFaction.Vikings:
                    m_env = m_vikingsEM;
                    m_ui = m_vikingsUIM;
                    prefabs = m_vikingsPrefabs;
                    break;
            }

            for (int i = 0; i < prefabs.Length; i++)
            {
                team.SetPlayer(Instantiate(prefabs[i]).GetComponent<global::Player>(), i);
            }

            team.SetTeamFaction(faction, m_env, m_ui);
        }

        /// <summary>
        /// Both teams are filled before either TeamAI.Initialize runs, so Initialize sees the newly
        /// registered players.
        /// </summary>
        public void SetTeams(TeamFaction leftFaction, TeamFaction rightFaction)
        {
            SetTeamFaction(leftTeam, leftFaction);
            SetTeamFaction(rightTeam, rightFaction);
            leftTeam.GetComponent<AI.TeamAI>().Initialize();
            rightTeam.GetComponent<AI.TeamAI>().Initialize();
        }

        /// <summary>
        /// Returns a new list in fixed order (Deads, Goblins, Knights, Vikings) that holds the
        /// serialized arrays themselves, so changing an element changes this manager's prefabs.
        /// </summary>
        public List<GameObject[]> GetTeamPrefabs()
        {
            List<GameObject[]> teams = new List<GameObject[]>();
            teams.Add(m_deadsPrefabs);
            teams.Add(m_goblinsPrefabs);
            teams.Add(m_knightsPrefabs);
            teams.Add(m_vikingsPrefabs);
            return teams;
        }

        /// <summary>
        /// isUI selects the UI material instead of the environment one; an unlisted faction returns
        /// null.
        /// </summary>
        public Material GetTeamMaterial(TeamFaction faction, bool isUI = false)
        {
            switch (faction)
            {
                case TeamFaction.Deads:
                    return isUI ? m_deadsUIM : m_deadsEM;
                case TeamFaction.Goblins:
                    return isUI ? m_goblinsUIM : m_goblinsEM;
                case TeamFaction.Knights:
                    return isUI ? m_knightsUIM : m_knightsEM;
                case TeamFaction.Vikings:
                    return isUI ? m_vikingsUIM : m_vikingsEM;
            }
            return null;
        }
    }
}

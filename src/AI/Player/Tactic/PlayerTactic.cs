/*
 * Abstract attack/defense positioning contract plus a static registry that lazily creates one
 * tactic per PlayerRole. PlayerAI asks the registry for its role's tactic whenever a destination
 * is read.
 */
using System.Collections.Generic;

using UnityEngine;

namespace AI.Player.Tactic
{
    public abstract class PlayerTactic
    {
        public abstract Vector3 ComputeBestAttackPosition(PlayerAI player);

        public abstract Vector3 ComputeBestDefensePosition(PlayerAI player);
    }

    /// <summary>
    /// Instances are created on first request and then shared by every player of that role on both
    /// teams, so tactics must not keep per-player state.
    /// </summary>
    public class PlayerTacticsRegistry
    {
        /// <summary>
        /// Static, so it persists for the lifetime of the app domain.
        /// </summary>
        private static Dictionary<PlayerRole, PlayerTactic> registry = new Dictionary<PlayerRole, PlayerTactic>();

        public static PlayerTactic GetPlayerTactic(PlayerAI player)
        {
            PlayerTactic tactic = null;

            if (!registry.ContainsKey(player.role))
            {
                switch (player.role)
                {
                    case PlayerRole.Fielder:
                        registry.Add(player.role, new PlayerTacticFielder());
                        break;
                    case PlayerRole.Striker:
                        registry.Add(player.role, new PlayerTacticStriker());
                        break;
                    case PlayerRole.Winger:
                        registry.Add(player.role, new PlayerTacticWinger());
                        break;
                    default:
                        // Nothing is added for such a role, so the message repeats on every
                        // request and the lookup below yields null.
                        Debug.Log(player.role + " is not associated with any PlayerTactic implementation.");
                        break;
                }
            }

            // TryGetValue leaves tactic null when the role has no entry.
            registry.TryGetValue(player.role, out tactic);

            return tactic;
        }
    }
}

/*
 * Team tests and physics layer masks for Units, with team 3 treated as neutral.
 */
using UnityEngine;

namespace PRIRORIO.Battle
{
    public static class UnitHelper
    {
        public static bool CheckAlliance(this Unit host, Unit target, Alliance alliance)
        {
            if (alliance.Contains(Alliance.Ally) && target.teamID == host.teamID)
            {
                return true;
            }

            // A target on team 3 never counts as an enemy, whatever the host's team.
            if (alliance.Contains(Alliance.Enemy) && target.teamID != 3 && target.teamID != host.teamID)
            {
                return true;
            }

            if (alliance.Contains(Alliance.Neutrality) && target.teamID == 3)
            {
                return true;
            }
            return false;
        }

        public static Layers GetTeamLayer(int teamID)
        {
            // Team n maps to the bit n places above Team1, so team 0 gets Team1's own bit.
            return (Layers)(1 << (teamID + Layers.Team1.ToInt()));
        }

        public static int GetAllianceLayer(this Unit host, Alliance alliance)
        {
            // The mask always starts with 512. Enemy uses 1 - teamID, so team 0 targets team 1 and
            // the reverse. A host on team 3 gets neither Ally nor Enemy bits.
            int result = 512;
            if (alliance.Contains(Alliance.Ally) && host.teamID != 3)
            {
                result |= (int)GetTeamLayer(host.teamID);
            }

            if (alliance.Contains(Alliance.Enemy) && host.teamID != 3)
            {
                result |= (int)GetTeamLayer(1 - host.teamID);
            }

            if (alliance.Contains(Alliance.Neutrality))
            {
                result |= (int)GetTeamLayer(3);
            }
            return result;
        }
    }
}

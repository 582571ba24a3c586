/*
 * Groups units by team ID and control mode; AllAliveUnits returns the units list itself, so
 * changes made through either name show in both.
 */
using System.Collections.Generic;
using MiniJSON;

namespace PRIRORIO.Battle
{
    public class Team
    {
        public int teamID;
        public ControlModes mode;
        public List<Unit> units = new List<Unit>();
        public List<Unit> AllAliveUnits
        {
            get
            {
                return units;
            }
        }

        public Team(int teamID)
        {
            this.teamID = teamID;
        }
    }
}

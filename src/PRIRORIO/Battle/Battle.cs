/*
 * Builds a battle with four teams, IDs 0 to 3. Each team gets the ControlModes value whose integer
 * equals its ID, so the team with ID 3 matches NEUTRALITY_TEAM_ID.
 */
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;
using SyleRel.AspectContainer;
using SyleRel.Extensions;

namespace PRIRORIO.Battle
{
    public class Battle 
    {
        public int mode;
        public const int TEAM_COUNT = 4;
        public const int NEUTRALITY_TEAM_ID = 3;
        public List<Team> teams = new List<Team>();

        public Battle()
        {
            for (int teamID = 0; teamID < TEAM_COUNT; teamID++)
            {
                var team = new Team(teamID);
                team.mode = (ControlModes)teamID;
                teams.Add(team);
            }
        }
    }
}

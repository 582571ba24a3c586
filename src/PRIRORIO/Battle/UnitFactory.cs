/*
 * Creates units. Units reads the DemoUnits JSON resource once, on first access, and indexes its
 * "units" array by each entry's "id". CreateUnit builds the hero class named by HeroData.Type in
 * this namespace, sets its team and runs its Load.
 */
using System.Collections.Generic;
using System;
using MiniJSON;
using SyleRel.Extensions;
using CoreSystem;

namespace PRIRORIO.Battle
{
	public class UnitFactory
	{
        public UnitFactory()
        {
        }

        private static Dictionary<string, Dictionary<string, object>> _units = null;

        /// <summary>
        /// Buildings, units, etc. that can be used for battle
        /// </summary>
        public static Dictionary<string, Dictionary<string, object>> Units
        {
            get
            {
                if (_units == null)
                {
                    _units = LoadDemoUnits();
                }
                return _units;
            }
        }

        static Dictionary<string, Dictionary<string, object>> LoadDemoUnits()
        {
            var file = UnityEngine.Resources.Load<UnityEngine.TextAsset>("Battle/Data/DemoUnits");
            var dic = Json.Deserialize(file.text) as Dictionary<string, object>;
            // The text asset is unloaded once its text has been parsed; the parsed dictionary
            // stays in memory.
            UnityEngine.Resources.UnloadAsset(file);

            var unitList = (List<object>)dic["units"];
            var result = new Dictionary<string, Dictionary<string, object>>();
            foreach (var unit in unitList)
            {
                var moreInfo = (Dictionary<string, object>)unit;
                var id = (string)moreInfo["id"];
                // Dictionary.Add throws on a repeated key, so every id in the file must be unique.
                result.Add(id, moreInfo);
            }

            return result;
        }

        public static Unit CreateUnit(HeroUpgradeData data, HeroData heroData, int teamID)
        {
            // The type string must match a class name exactly, so "sniper" builds the sniper
            // class; a name with no matching class makes Type.GetType return null.
            var typeStr = "PRIRORIO.Battle." + heroData.Type;
            var unitType = Type.GetType(typeStr);
            var result = Activator.CreateInstance(unitType) as Unit;
            // teamID is set before Load, so Load overrides can already read it.
            result.teamID = teamID;

            result.Load(data, heroData);
            return result;
        }

	}
}

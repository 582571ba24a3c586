/*
 * Loads map data from a parsed dictionary. Load first reads the "PosData" entries. It builds each
 * entry from the class named in its "type" field, runs that entry's own Load and sorts it into the
 * plant, patrol or guard list. Load then turns "BornData" into the bornPoint array through
 * VectorExtensions.Load. The position classes share MapPositionData as a base, so one loop can
 * build any of them.
 */
using MiniJSON;
using System;
using UnityEngine;
using System.Collections.Generic;
using SyleRel.Extensions;

namespace PRIRORIO.Battle
{
    /// <summary>
    /// Different battle need different map. The map contain all data needed to be used to create the battle.
    /// </summary>
	public class Map : IDataLoader
	{
        public string id;
        public string name;
        public List<PlantData> plantData;
        public List<PatrolData> patrolData;
        public List<GuardData> guardData;
        public Vector3[] bornPoint;

        public List<UnitData> unitData;

        public virtual void Load(Dictionary<string, object> data)
        {
            LoadPositionData(data);
            LoadBornData(data);
        }

        private void LoadPositionData(Dictionary<string, object> data)
        {
            // The as-cast gives null unless the value is exactly a Dictionary<string, object>[],
            // and then position loading is skipped; a missing key still throws, because the
            // indexer is used.
            var posData = data["PosData"] as Dictionary<string, object>[];
            if (posData != null)
            {
                for (int i = 0; i < posData.Length; i++)
                {
                    var dataItem = posData[i];
                    var className = (string)dataItem["type"];
                    // Type.GetType returns null for a name it cannot resolve, and CreateInstance
                    // then throws, so "type" must hold a resolvable, namespace-qualified class
                    // name.
                    var classType = Type.GetType(className);
                    var loader = Activator.CreateInstance(classType) as MapPositionData;
                    loader.Load(dataItem);
                    // These are exact type checks, so an entry of any other MapPositionData type
                    // is loaded but added to no list.
                    if (classType == typeof(PlantData))
                    {
                        plantData.Add((PlantData)loader);
                    }
                    else if (classType == typeof(PatrolData))
                    {
                        patrolData.Add((PatrolData)loader);
                    }
                    else if (classType == typeof(GuardData))
                    {
                        guardData.Add((GuardData)loader);
                    }
                }
            }
        }

        private void LoadBornData(Dictionary<string, object> data)
        {
            // When the value is not an object[], bornPoint keeps whatever it held before;
            // otherwise it is replaced with one point per entry.
            var posArr=data["BornData"] as object[];
            if(posArr!=null)
            {
                bornPoint=new Vector3[posArr.Length];
                for (int i = 0;i<posArr.Length;i++ )
                {
                    bornPoint[i] = VectorExtensions.Load(posArr[i]);
                }
            }
        }

	}

    /// <summary>
    /// Base class for the PosData entries; its Load does nothing, so each subclass reads its own
    /// fields.
    /// </summary>
    public class MapPositionData : IDataLoader
    {
        public virtual void Load(Dictionary<string, object> data)
        { }
    }

    public class PlantData : MapPositionData
    {
        public PlantData() { }

        public Vector3 point;

        public override void Load(Dictionary<string, object> data)
        {
            
        }
    }

    public class PatrolData : MapPositionData
    {
        public PatrolData() { }

        public Vector3[] points;
        public bool isLoop;
        public override void Load(Dictionary<string, object> data)
        {

        }
    }

    public class GuardData : MapPositionData
    {
        public GuardData() { }
        public Vector3 point;
        public float radius;
        public float interval;
        public override void Load(Dictionary<string, object> data)
        {

        }
    }

    /// <summary>
    /// A struct, so an element read from unitData is a copy, and changing that copy leaves the list
    /// unchanged.
    /// </summary>
    public struct UnitData : IDataLoader
    {
        public string id;
        public int teamID;
        public Vector3 position;
        public Vector3 direction;
        public void Load(Dictionary<string, object> data)
        {
        }
    }
}

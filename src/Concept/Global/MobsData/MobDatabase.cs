/*
 * Holds mob stats as a Unity asset and hands out copies by mob name. On enable it rebuilds the
 * serialized list in the order of SelectiveStringTagsContainer.MobNames. For each name it keeps
 * the first matching entry or creates a default one, drops stored entries whose name is not
 * listed, and records each name's list index in a lookup map.
 */
using System.Collections.Generic;
using UnityEngine;
using Brarorix.Concept.Global;

namespace Brarorix.Concept.Global.MobsData
{
	public class MobDatabase : ScriptableObject
	{
		[SerializeField]
		private List<MobStats> mobs = new List<MobStats>();

		private Dictionary<string, int> mobIndexMap = new Dictionary<string, int>();
		
		public MobStats GetMobStats(string mobName)
		{
			// Returns a copy, so callers can change it without touching the asset; an unknown name
			// throws KeyNotFoundException.
			return new MobStats(mobs[mobIndexMap[mobName]]);
		}

		private void OnEnable()
		{
			List<MobStats> newMobStats = new List<MobStats>();
			mobIndexMap.Clear();
			
			foreach(var tag in SelectiveStringTagsContainer.MobNames)
			{
				int foundMobIndex = -1;

				for(int i = 0; i < mobs.Count; i++)
				{
					if(mobs[i].MobName.Equals(tag))
					{
						foundMobIndex = i;
						break;
					}
				}

				if(foundMobIndex >= 0)
				{
					AddMob(mobs[foundMobIndex], newMobStats);
				}
				else
				{
					AddMob(new MobStats(tag), newMobStats);
				}
			}

			// Example: names [A, B] with stored [B, X] become [A (default), B], mapped A→0 and
			// B→1, and X is dropped.
			mobs = newMobStats;
		}

		private void AddMob(MobStats newMobStats, List<MobStats> mobsList = null)
		{
			if(mobsList == null) mobsList = this.mobs;
			
			// A repeated name is skipped, so its first occurrence keeps its index, which is the
			// list count before adding.
			if(!mobIndexMap.ContainsKey(newMobStats.MobName))
			{
				mobIndexMap.Add(newMobStats.MobName, mobsList.Count);
				mobsList.Add(newMobStats);
			}
		}
	}
}

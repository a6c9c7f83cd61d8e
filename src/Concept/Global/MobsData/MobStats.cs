/*
 * Serializable per-mob settings: prefabs for the live and dying model, a pick-up reference, and
 * numeric stats that default to 100 health and 1 for the rest. The name-only constructor keeps
 * those defaults, and the copy constructor duplicates the values for MobDatabase to hand out.
 */
using System.Collections.Generic;
using UnityEngine;
using Brarorix.Concept.Round.PickUp;

namespace Brarorix.Concept.Global.MobsData
{
	[System.Serializable]
	public class MobStats
	{
		[SelectiveString("MobNames")]
		public string MobName;
		public GameObject ModelPrefab;
		public List<GameObject> DieModelPrefabList;
		public PickUpStuff PickUpStuff;
		public float MaxHealth                 = 100f;
		public float MovementSpeed             = 1f;
		public float MovementAnimationSpeed    = 1f;
		public float Radius                    = 1f;
		public float AttackSpeed               = 1f;
		public float AttackRange               = 1f;
		public float AttackDamage              = 1f;
		public float Reward                    = 1f;

		public MobStats()
		{
			this.MobName = "Mob";
		}
		
		public MobStats(string mobName)
		{
			this.MobName = mobName;
		}
		
		public MobStats(MobStats cloneStats)
		{
			this.MobName               = cloneStats.MobName;
			this.ModelPrefab           = cloneStats.ModelPrefab;
			this.MaxHealth             = cloneStats.MaxHealth;
			this.MovementSpeed         = cloneStats.MovementSpeed;
			this.MovementAnimationSpeed = cloneStats.MovementAnimationSpeed;
			this.Radius                = cloneStats.Radius;
			this.AttackSpeed           = cloneStats.AttackSpeed;
			this.AttackRange           = cloneStats.AttackRange;
			this.AttackDamage          = cloneStats.AttackDamage;
			this.Reward                = cloneStats.Reward;
			// A fresh list holds the same prefab references, so adding or removing entries on the
			// copy leaves the source list unchanged; a null source list yields an empty one.
			this.DieModelPrefabList    = new List<GameObject>();
			this.PickUpStuff           = cloneStats.PickUpStuff;

			if(cloneStats.DieModelPrefabList == null)
				return;
			
			cloneStats.DieModelPrefabList.ForEach(i => this.DieModelPrefabList.Add(i));
		}
	}
}

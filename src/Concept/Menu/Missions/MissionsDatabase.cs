/*
 * Holds the mission lines as editable asset data and looks lines and rounds up by ID with linear
 * scans, returning null when nothing matches. Each line carries its unlock conditions, map
 * placement and sprites, and an ordered array of rounds with their costs, reward and scene names.
 */
using System;
using UnityEngine;

namespace Brarorix.Concept.Menu.Missions
{
	public class MissionsDatabase : ScriptableObject
	{
		public MissionsLine[] Lines;

		public MissionsLine GetLineByID(int id)
		{
			for (int i = 0; i < Lines.Length; i++)
			{
				var line = Lines[i];
				if (line.LineID == id)
				{
					return line;
				}
			}
			return null;
		}

		/// <summary>
		/// Searches every line in order and returns the first round with this ID, so round IDs are
		/// expected to be unique across lines.
		/// </summary>
		public Round GetRoundByID(int roundID)
		{
			for (int i = 0; i < Lines.Length; i++)
			{
				var line = Lines[i];
				for (int j = 0; j < line.Rounds.Length; j++)
				{
					Round round = line.Rounds[j];
					if (round.ID == roundID)
					{
						return round;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// lineID must name an existing line, because the result of GetLineByID is used here
		/// without a null check.
		/// </summary>
		public Round GetRoundByID(int lineID, int roundID)
		{
			MissionsLine line = GetLineByID(lineID);
			for (int i = 0; i < line.Rounds.Length; i++)
			{
				Round round = line.Rounds[i];
				if(round.ID == roundID)
				{
					return round;
				}
			}
			
			return null;
		}
	}

	[Serializable]
	public class MissionsLine
	{
		public string LineName;
		public MissionsLineType LineType;
		public int LineID;

		public Sprite LineIcon;
		public Sprite SelectedLineIcon;
		public Sprite SelectedLineBaseIcon;
		public Vector2 NormalizedPositionOnMap;

		public int UnlockDay;
		public int UnlockMonth;
		/// <summary>
		/// -1 means no round has to be passed first; the missions manager treats -1 as already
		/// passed.
		/// </summary>
		public int UnlockRoundID = -1;
		
		// For tournements
		public int TournamentId = -1;

		public Round[] Rounds;
	}

	[Serializable]
	public class Round
	{
		public int ID;
		public int PowerNeed;
		public string DescriptionKey;
		public string MainTaskKey;
		public int EnergyCost;
		public int Difficult;
		public int Reward;

		public Sprite LoadingBackground;
		
		[SelectiveString("SceneNames")]
		public string RoundScene;
		
		[SelectiveString("SceneNames")]
		public string LocationScene;

		public OverridedWeaponInfo[] OverridedWeapons;

		[Tooltip("If not empty analytics event will be raised when round passed")]
		public string AnalyticsKey = string.Empty;
	}
	
	[Serializable]
	public class OverridedWeaponInfo
	{
		public int WeaponID;
		public int[] WeaponUpgrades;
	}
}

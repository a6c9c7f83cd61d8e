using System.Collections.Generic;
using UnityEngine;

namespace Brarorix.Concept.Round.UIMark
{
	/// <summary>
	/// Contains mappings between UIMarkType and UIMarkBase prefabs.
	/// </summary>
	public class UIMarkDatabase : ScriptableObject
	{
		public List<UIMarkInfo> MarkList;

		/// <summary>
		/// Return mappings between UIMarkType and UIMarkBase
		/// </summary>
		public IDictionary<UIMarkType, UIMarkBase> GetDatabase()
		{
			var database = new Dictionary<UIMarkType, UIMarkBase>();
			// First entry wins for a type; later duplicates are logged and ignored.
			foreach (var uiMarkInfo in MarkList)
			{
				if (database.ContainsKey(uiMarkInfo.Type))
				{
					Debug.LogErrorFormat("Dublicate UIMarkType {0} in UIMarkDatabase", uiMarkInfo.Type);
					continue;
				}
				// A null Prefab is stored as is; ShowMark then succeeds and passes null to the
				// game view.
				database.Add(uiMarkInfo.Type, uiMarkInfo.Prefab);
			}
			return database;
		}
	}

	[System.Serializable]
	public class UIMarkInfo
	{
		public UIMarkType Type;
		public UIMarkBase Prefab;
	}
}

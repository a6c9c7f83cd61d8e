/*
 * ScriptableObject listing crate configs; lookup scans in order and returns the first matching
 * type, or null when none matches.
 */
using Brarorix.Concept.Global.Goods;
using UnityEngine;

namespace Brarorix.Concept.Menu.Crate
{
    public class CrateDatabase : ScriptableObject
    {
        public CrateConfig[] Crates;


        public CrateConfig GetCrateConfigByType(GoodsType type)
        {
            for (int i = 0; i < Crates.Length; i++)
            {
                CrateConfig config = Crates[i];
                if (config.CrateType == type)
                    return config;
            }
            return null;
        }
    }
}

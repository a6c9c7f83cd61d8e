/*
 * Opens crates and grants their rewards. OpenCrate reads the saved open count for the crate type.
 * For each reward slot it evaluates the config's curve at that count and rolls against it to
 * choose the top or the simple pool. It then picks a weighted entry, shows it and grants it.
 * Finally it saves the count plus one. A top reward resets the count to 0, and that reset also
 * applies to the remaining slots of the same opening.
 */
using System;
using Brarorix.Concept.Global;
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Global.Preference;
using Brarorix.Concept.Menu.Reward;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Menu.Crate
{
    [Singleton]
    public class CrateManager : MonoBehaviour, ICrateManager
    {
        private const int OpenCountForMaxReward = 10;
        
        public CrateDatabase            Database;

        [Inject]
        private IPreferenceManager      preferenceManager;
        [Inject]
        private IRewardView             rewardView;
        [Inject]
        private IGoodsManager           goodsManager;

        public void OpenCrate(GoodsType crateType)
        {
            CrateConfig config              = Database.GetCrateConfigByType(crateType);
            
            string crateKey                 = KeysContainer.CratesKeys[crateType];
            int openCount                   = preferenceManager.LoadValue(crateKey, OpenCountForMaxReward);

            for (int i = 0; i < config.RewardSlotCount; i++)
            {
                float chance                = config.TopRewardChanceCurve.Evaluate(openCount);
                // Random.Range with floats includes both ends, so a chance of 1 always gives the
                // top pool.
                bool giveTopReward          = UnityEngine.Random.Range(0f, 1f) <= chance;

                CrateReward[] from;
                if (giveTopReward)
                {
                    from                    = config.TopRewards;
                    openCount               = 0;
                }
                else
                {
                    from                    = config.SimpleRewards;
                }

                // An empty pool leaves the index at 0, so from[rewardIndex] throws
                // IndexOutOfRangeException.
                int rewardIndex             = GetRandomRewardIndex(from);
                GiveRewardToPlayer(from[rewardIndex]);
            }

            // The pre-increment saves the count after this opening: a loaded 3 with no top reward
            // saves 4, while a top reward in any slot makes it save 1.
            preferenceManager.SaveValue(crateKey, ++openCount);
        }

        private void GiveRewardToPlayer(CrateReward reward)
        {
            rewardView.OpenWithSingleReward(reward.GoodsType, reward.CountOrID);
            goodsManager.GiveUniversalReward(reward.GoodsType, reward.CountOrID);
        }

        /// <summary>
        /// возвращает индекс случайного элемента
        /// </summary>
        private int GetRandomRewardIndex(CrateReward[] rewards)
        {
            float[] chances                 = new float[rewards.Length];
            for (int i = 0; i < rewards.Length; i++)
            {
                chances[i]                  = rewards[i].ProcentChance;
            }

            // Вычисляем суммы всех элементов для нормализации.
            float total                     = 0;
            // Turns weights into running sums: 0.5, 0.3, 0.2 become 0.5, 0.8, 1.0.
            for (int i = 0; i < chances.Length; i++)
            {
                total                       += chances[i];
                chances[i]                  = total;
            }
             
            // получаем случайный элемент из суммы
            float rand                      = UnityEngine.Random.Range(0f, total);
            int result                      = 0;
            // Walks down from the last sum while rand stays at or below it, ending on the lowest
            // such index; with rand 0.6 it passes 1.0 and 0.8, stops at 0.5 and returns 1. A
            // zero-weight entry repeats the previous sum, so the walk moves past it and it is not
            // returned, except at index 0.
            for (int i = chances.Length-1; i >= 0; i--)
            {
                float currentValue          = chances[i];
                if (rand <= currentValue)
                {
                    result                  = i;
                }
                else 
                    break;
            }

            return result;
        }
    }
}

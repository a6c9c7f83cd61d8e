/*
 * Shows one randomly chosen free blood image on each Emit, and Stop halts all of them.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Brarorix.Concept.Round.GameUI
{
    public class BloodEmitter : MonoBehaviour
    {
        [SerializeField] private List<UIPseudoparticle> bloodImagesList = null;
        [SerializeField] private float fadeTime;

        public void Emit()
        {
            // Only particles whose IsFree is true are candidates; with none free, Emit does
            // nothing.
            IList<UIPseudoparticle> emitables = bloodImagesList.FindAll(item => item.IsFree);

            if (emitables.Count <= 0)
            {
                return;
            }

            // Random.Range with ints excludes its upper bound, so for 3 free images the index is
            // 0, 1 or 2.
            emitables[Random.Range(0, emitables.Count)].Emit(fadeTime);
        }

        public void Stop()
        {
            bloodImagesList.ForEach(pseudoparticle => pseudoparticle.Stop());
        }
    }
}

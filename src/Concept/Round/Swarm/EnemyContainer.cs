using Brarorix.Concept.Global.MobsData;
using UnityEngine;

namespace Brarorix.Concept.Round.Swarm
{
    /// <summary>
    /// The swarm manager's data for one spawned enemy.
    /// </summary>
    public class EnemyContainer
    {
        public GameObject InitedObject;
        public SwarmHittable[] HittableComponents;
        public int ID;
        public string EnemyType;
        public MobStats Stats;
        public EnemyAnimatorController AnimatorController;
        public float CurrentHP;
        public bool IsDead;
        /// <summary>
        /// The enemy stands still until then after a hit.
        /// </summary>
        public float StallEndTime;
        /// <summary>
        /// When the running attack started; -1 while not attacking.
        /// </summary>
        public float AttackStartTime = -1f;
        public float EnterInDeadStateTime = -1f;
        public float DeadAnimationLength = -1f;

        public Vector3 Position
        {
            get { return InitedObject.transform.position; }
            set { InitedObject.transform.position = value; }
        }
    }
}

using System.Collections;
using Brarorix.Concept.Common.Pool;
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Round.Camera;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Round.Inventory.UsableItems
{
    /// <summary>
    /// The player swings, and when the hand lets go a grenade from the pool flies off the way the
    /// camera looks.
    /// </summary>
    public class GrenadeUsableItem : BaseUsableItem
    {
        [SerializeField] private GrenadeInstance grenadePrefab;
        /// <summary>
        /// Seconds from the start of the swing to the throw.
        /// </summary>
        public float ThrowDelay = 0.2f;
        /// <summary>
        /// The speed of the throw, seen from the camera's heading.
        /// </summary>
        public Vector3 ThrowVelocity = new Vector3(0f, 5f, 12f);

        private InjectroContext context;
        private IPoolManager poolManager;
        private ICameraManager cameraManager;

        public override GoodsType GetItemType()
        {
            return GoodsType.Grenades;
        }

        public override void InitItem(InjectroContext context)
        {
            base.InitItem(context);
            this.context = context;
            poolManager = context.GetBean<IPoolManager>();
            cameraManager = context.GetBean<ICameraManager>();
        }

        public override void UseItem()
        {
            PlayerManager.PlayItemUsingAnimation(GoodsType.Grenades);
            StartCoroutine(Throw());
        }

        private IEnumerator Throw()
        {
            yield return new WaitForSeconds(ThrowDelay);
            var forward = cameraManager.GetGameCameraForward();
            var heading = Quaternion.LookRotation(new Vector3(forward.x, 0f, forward.z));
            var grenade = poolManager.GetFromPool(grenadePrefab);
            grenade.transform.position = PlayerManager.GetProjectionMuzzlePoint();
            grenade.Throw(heading * ThrowVelocity, context);
        }
    }
}

/*
 * Shows a 3D model in front of a UI rectangle and lets the player spin it. StartShow takes a
 * pooled container whose first child is a yaw pivot and whose grandchild is a pitch pivot, and
 * parents a pooled model under the pitch pivot. Each frame, Update moves the container along the
 * camera-to-rectangle ray so the model's box collider fits the rectangle. Input callbacks
 * registered in PostResolved store the latest strong input, which Update turns into decaying
 * rotation; once input stops it eases back to identity and then wobbles at random. StopShow
 * returns the model to the pool and keeps the container for the next show.
 */
using System;
using System.Linq;
using Brarorix.Concept.Common.Pool;
using Brarorix.Concept.Global.UICamera;
using Brarorix.Concept.Round.Input;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Global.ModelPreview
{
    [Singleton]
    public class ModelPreviewManager : MonoBehaviour, IModelPreviewManager, IPostResolved
    {
        /// <summary>
        /// A 500 by 500 rect maps to a 2 by 2 collider footprint; ResizeModel turns these ratios
        /// into placement distance.
        /// </summary>
        private const float ReferenceHeight = 500f;
        private const float ReferenceWidth = 500f;
        private const float ReferenceColliderHeight = 2f;
        private const float ReferenceColliderWidth = 2f;
        private const float ReferenceMultipler = 6f;

        /// <summary>
        /// Input with magnitude at or below 0.2 still counts as activity, but it does not replace
        /// the stored direction or restart the reset.
        /// </summary>
        private const float VerticalInputFilter = 0.2f;
        private const float HorizontalInputFilter = 0.2f;

        /// <summary>
        /// The idle wobble picks yaw and pitch within plus or minus 10 degrees.
        /// </summary>
        private const float IdleAngle = 10;
        /// <summary>
        /// Divides the camera-to-rect vector in ResizeModel, turning it into the unit of placement
        /// distance.
        /// </summary>
        private const float CanvasPlaneDistance = 100;

        private const string ActionAnimationStateName = "Action";

        [Inject]
        private IInputManager inputManager;
        [Inject]
        private IPoolManager poolManager;
        [Inject]
        private IUICameraManger uiCameraManger;

        [SerializeField]
        private Transform containerPrefab;

        /// <summary>
        /// Starting at infinity keeps Update in the idle branch until the first input above the
        /// filter sets it to 0.
        /// </summary>
        private float resetTimer = Mathf.Infinity;
        /// <summary>
        /// Seconds since any input callback; once this passes the longest rotate curve, input
        /// rotation ends and the reset phase begins.
        /// </summary>
        private float timeForInputNotChanged = Mathf.Infinity;

        public AnimationCurve HorizontalSpeedCurve;
        public AnimationCurve VerticalSpeedCurve;
        public AnimationCurve ResetSpeedCurve;
        public AnimationCurve IdleSpeedCurve;

        private RectTransform targetRectTransform;
        private BoxCollider targetBoxCollider;
        private GameObject targetModel;
        private Animator targetAnimator;
        private Transform container;
        private Transform horizontalPivot;
        private Transform verticalPivot;

        private Vector2 input;
        private Vector2 lastInput;

        private float lastVerticalChangeInputTime;
        private float lastHorizontalChangeInputTime;

        /// <summary>
        /// Curve end times, read from each curve's last key, bound the rotate, reset and idle
        /// phases.
        /// </summary>
        private float maxRotateCurveTime;
        private float maxResetCurveTime;
        private float maxIdleCurveTime;
        private float lastIdleFrameTime;

        private Quaternion idleHorRot;
        private Quaternion idleVertRot;

        /// <summary>
        /// Yaw and pitch from the last input-driven frame, used as the start of the ease back to
        /// identity.
        /// </summary>
        private Quaternion lastHorRot;
        private Quaternion lastVertRot;

        private int actionHash;

        public void PostResolved()
        {
            // Last() throws on a curve with no keys, so every curve needs at least one key before
            // PostResolved runs.
            maxRotateCurveTime = Mathf.Max(HorizontalSpeedCurve.keys.Last().time, VerticalSpeedCurve.keys.Last().time);
            maxResetCurveTime = ResetSpeedCurve.keys.Last().time;
            maxIdleCurveTime = IdleSpeedCurve.keys.Last().time;
            inputManager.SubscribeToInputEvent(InputType.Horizontal, SetHorizontalInput);
            inputManager.SubscribeToInputEvent(InputType.Vertical, SetVerticalInput);
            actionHash = Animator.StringToHash(ActionAnimationStateName);
        }

        public void StartShow(GameObject modelPrefab, RectTransform place)
        {
            // Null arguments leave the current show untouched.
            if (modelPrefab == null || place == null)
            {
                return;
            }
            targetRectTransform = place;

            // The container must exist before the model is created, because the model is parented
            // to its pitch pivot.
            InitContainer();
            InitTargetModel(modelPrefab);
        }

        public void StopShow()
        {
            ReturnToPoolTargetModel();
        }

        public void TriggerModelAction()
        {
            if (targetAnimator != null)
            {
                targetAnimator.SetTrigger(actionHash);
            }
        }

        private void Update()
        {
            if (null == targetModel)
            {
                return;
            }
            timeForInputNotChanged += Time.deltaTime;
            // Phases run in order: input rotation, then a reset toward identity over
            // ResetSpeedCurve, then the idle wobble once resetTimer passes the end of the reset
            // curve.
            if (resetTimer > maxResetCurveTime)
            {
                Idle();
            }
            else
            {
                if (timeForInputNotChanged > maxRotateCurveTime)
                {
                    resetTimer += Time.deltaTime;
                    // Forces Idle to pick fresh random targets on its first frame after the reset
                    // ends.
                    lastIdleFrameTime = float.MinValue;
                    ResetRotation();
                }
                else
                {
                    RotateForInput(input, lastHorizontalChangeInputTime, lastVerticalChangeInputTime);
                }
            }

            // Runs in every phase, so the model follows the rect if it moves or resizes.
            ResizeModel();
        }

        private void Idle()
        {
            // A new random pose is chosen each time the idle curve has run to its end; between
            // picks, the pivots slerp from identity toward that pose by the curve value.
            if (Time.time - lastIdleFrameTime > maxIdleCurveTime)
            {
                idleHorRot = Quaternion.Euler(Vector3.up * UnityEngine.Random.Range(-IdleAngle, IdleAngle));
                idleVertRot = Quaternion.Euler(Vector3.right * UnityEngine.Random.Range(-IdleAngle, IdleAngle));
                lastIdleFrameTime = Time.time;
            }
            horizontalPivot.localRotation = Quaternion.Slerp(Quaternion.identity, idleHorRot, IdleSpeedCurve.Evaluate(Time.time - lastIdleFrameTime));
            verticalPivot.localRotation = Quaternion.Slerp(Quaternion.identity, idleVertRot, IdleSpeedCurve.Evaluate(Time.time - lastIdleFrameTime));
        }

        private void ResetRotation()
        {
            // The slerp parameter comes from the curve at resetTimer, so the reset takes
            // maxResetCurveTime seconds after input stops.
            horizontalPivot.localRotation = Quaternion.Slerp(lastHorRot, Quaternion.identity, ResetSpeedCurve.Evaluate(resetTimer));
            verticalPivot.localRotation = Quaternion.Slerp(lastVertRot, Quaternion.identity, ResetSpeedCurve.Evaluate(resetTimer));
        }

        private void RotateForInput(Vector2 rotateInput, float horizontalChangeInputTime, float verticalChangeInputTime)
        {
            RotateForInput(rotateInput, horizontalChangeInputTime, verticalChangeInputTime, HorizontalSpeedCurve, VerticalSpeedCurve);
        }

        private void RotateForInput(Vector2 rotateInput, float horizontalChangeInputTime, float verticalChangeInputTime, AnimationCurve horizontalCurve, AnimationCurve verticaCurve)
        {
            // Each axis is the last strong input scaled by its speed curve at the time since that
            // axis last changed, so rotation decays as the curve falls. The rotation applied below
            // uses rotateInput, a copy passed in before these fields change.
            input.x = lastInput.x * horizontalCurve.Evaluate(Time.time - horizontalChangeInputTime);
            input.y = lastInput.y * verticaCurve.Evaluate(Time.time - verticalChangeInputTime);

            // Sign flip: when the pitch pivot's right axis is within 90 degrees of the camera's
            // right, pitch input is negated; otherwise it is kept.
            int toUp = Vector3.Angle(verticalPivot.rotation * Vector3.right, uiCameraManger.GetCameraRightDirection()) < 90 ? -1 : 1;
            // Rotations are stored before they are applied, so ResetRotation can ease from the
            // last input pose.
            lastHorRot = horizontalPivot.localRotation * Quaternion.Euler(Vector3.up * rotateInput.x);
            lastVertRot = verticalPivot.localRotation * Quaternion.Euler(Vector3.right * rotateInput.y * toUp);

            horizontalPivot.localRotation = lastHorRot;
            verticalPivot.localRotation = lastVertRot;
        }

        private void SetHorizontalInput(float value)
        {
            // Reset on every callback, even filtered ones, which keeps the rotate phase alive
            // while input stays near zero.
            timeForInputNotChanged = 0;
            if (Math.Abs(value) <= HorizontalInputFilter)
            {
                return;
            }
            lastHorizontalChangeInputTime = Time.time;
            lastInput.x = value;
            resetTimer = 0;
        }

        private void SetVerticalInput(float value)
        {
            timeForInputNotChanged = 0;
            if (Math.Abs(value) <= VerticalInputFilter)
            {
                return;
            }
            lastVerticalChangeInputTime = Time.time;
            lastInput.y = value;
            resetTimer = 0;
        }

        private void ReturnToPoolTargetModel()
        {
            if (null == targetModel)
            {
                return;
            }
            poolManager.ReturnToPool(targetModel);
            // Clearing targetModel stops Update from running any phase.
            targetModel = null;
        }

        private void ResizeModel()
        {
            var cameraPosition = uiCameraManger.GetCameraPosition();
            var targetPosition = targetRectTransform.transform.position;

            Vector3 toTarget = (targetPosition - cameraPosition) / CanvasPlaneDistance;

            var targetSize = targetRectTransform.rect.size;
            var containerSize = targetBoxCollider.size;

            // Example: a 250 by 500 rect gives targetRefSize 1 by 2. A 3 by 1 by 2 collider then
            // gives width ratio 3, height ratio 0.5 and resultMult 3, so the container sits at the
            // camera plus toTarget times 18. A larger model is pushed farther along the ray.
            var targetRefSize = new Vector2();
            targetRefSize.x = ReferenceColliderWidth * targetSize.x / ReferenceWidth;
            targetRefSize.y = ReferenceColliderHeight * targetSize.y / ReferenceHeight;


            // The wider of x and z is used, since either one may face the camera after the quarter
            // turn in InitTargetModel.
            var widthMult = containerSize.x > containerSize.z ? containerSize.x : containerSize.z;
            float modelWidthMult = widthMult / targetRefSize.x;
            float modelHeightMult = containerSize.y / targetRefSize.y;

            float resultMult = Mathf.Max(modelWidthMult, modelHeightMult);

            container.position = toTarget * (ReferenceMultipler * resultMult) + cameraPosition;
        }

        private void InitContainer()
        {
            if (null == container)
            {
                // The container is fetched once and reused across shows; it must have the yaw
                // pivot as child 0 and the pitch pivot as that pivot's child 0.
                container = poolManager.GetFromPool<Transform>(containerPrefab);
            }
            horizontalPivot = container.GetChild(0);
            verticalPivot = horizontalPivot.GetChild(0);
            horizontalPivot.localRotation = Quaternion.identity;
            verticalPivot.localRotation = Quaternion.identity;
        }

        private void InitTargetModel(GameObject modelPrefab)
        {
            // Any previous model is returned first, so calling StartShow again swaps the model.
            ReturnToPoolTargetModel();
            targetModel = poolManager.GetFromPool(modelPrefab);
            targetAnimator = targetModel.GetComponentInChildren<Animator>();
            // A BoxCollider on the model's root is required, because ResizeModel and the
            // orientation below read its size; the animator may be absent.
            targetBoxCollider = targetModel.GetComponent<BoxCollider>();

            targetModel.transform.SetParent(verticalPivot);
            targetModel.transform.localPosition = Vector3.zero;

            // A model whose z size is not smaller than its x size gets a 90 degree yaw, so its
            // longer side lies along x; ties also turn.
            Vector3 rotation = Vector3.up * (targetBoxCollider.size.x > targetBoxCollider.size.z ? 0 : 90);
            targetModel.transform.localRotation = Quaternion.identity * Quaternion.Euler(rotation);
        }
    }
}

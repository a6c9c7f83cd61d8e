using Brarorix.Concept.Round.Boss;
using Brarorix.Concept.Round.Scenario;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Round.MovementAssistant
{
    /// <summary>
    /// Walks a boss along its route, point by point, speeding up and braking to a stop at the last
    /// point, which it reports to the scenario. It faces where it walks; when standing it keeps its
    /// heading, or turns to the direction it was told to look at since its route was set.
    /// </summary>
    public class BossMovementAssistant
    {
        private readonly IBossAnimatorController animatorController;
        private readonly IScenarioManager scenarioManager;
        private readonly Transform bossTransform;
        private readonly MovementAssistantSettings settings;

        private Transform[] route;
        private int routePointIndex;
        private float currentSpeed;
        /// <summary>
        /// Zero while no direction is set.
        /// </summary>
        private Vector3 lookAtDirection;
        private MoveState moveState = MoveState.None;

        public BossMovementAssistant(IBossAnimatorController animatorController, InjectroContext context, Transform bossTransform,
            MovementAssistantSettings settings)
        {
            this.animatorController = animatorController;
            this.bossTransform = bossTransform;
            this.settings = settings;
            scenarioManager = context.GetBean<IScenarioManager>();
        }

        private bool OnRoute => route != null && routePointIndex < route.Length;

        /// <summary>
        /// The boss starts walking to the first point of the new route.
        /// </summary>
        public void SetRoute(Transform[] newRoute)
        {
            route = newRoute;
            routePointIndex = 0;
            lookAtDirection = Vector3.zero;
        }

        public void SetLookAtDirection(Vector3 direction)
        {
            direction.y = 0f;
            if (direction != Vector3.zero)
            {
                lookAtDirection = direction.normalized;
            }
        }

        public MoveState GetMoveState()
        {
            return moveState;
        }

        public void MovementOnRouteUpdate()
        {
            if (OnRoute)
            {
                MoveToRoutePoint();
            }
            else
            {
                Stand();
            }

            animatorController.UpdateMoveVector(new Vector2(currentSpeed / settings.MoveSpeed, 0f));
            animatorController.AnimatorControllerUpdate();
        }

        private void MoveToRoutePoint()
        {
            var toPoint = route[routePointIndex].position - bossTransform.position;
            var distance = toPoint.magnitude;
            if (distance <= settings.PointReachDistance)
            {
                routePointIndex++;
                if (!OnRoute)
                {
                    currentSpeed = 0f;
                    moveState = MoveState.None;
                    scenarioManager.GetEventsProcessor().BossReachedFinalRoutePoint();
                }

                return;
            }

            var deltaTime = Time.deltaTime;
            var speed = Mathf.Min(currentSpeed + settings.Acceleration * deltaTime, settings.MoveSpeed);
            moveState = MoveState.Move;
            if (routePointIndex == route.Length - 1)
            {
                // The fastest speed from which the boss still stops at the last point.
                var stoppingSpeed = Mathf.Sqrt(2f * settings.Acceleration * (distance - settings.PointReachDistance));
                if (stoppingSpeed < speed)
                {
                    speed = stoppingSpeed;
                    moveState = MoveState.SlowDown;
                }
            }

            currentSpeed = speed;
            bossTransform.position += toPoint / distance * Mathf.Min(currentSpeed * deltaTime, distance);
            TurnTo(toPoint);
        }

        private void Stand()
        {
            // Without a route the boss brakes to a stop straight ahead.
            currentSpeed = Mathf.Max(0f, currentSpeed - settings.Acceleration * Time.deltaTime);
            bossTransform.position += bossTransform.forward * (currentSpeed * Time.deltaTime);
            moveState = currentSpeed > 0f ? MoveState.SlowDown : MoveState.None;
            TurnTo(lookAtDirection);
        }

        private void TurnTo(Vector3 direction)
        {
            direction.y = 0f;
            if (direction == Vector3.zero)
            {
                return;
            }

            var targetRotation = Quaternion.LookRotation(direction);
            var angle = Quaternion.Angle(bossTransform.rotation, targetRotation);
            if (angle <= 0f)
            {
                return;
            }

            var step = settings.RotationSpeed * Time.deltaTime / angle;
            bossTransform.rotation = Quaternion.Slerp(bossTransform.rotation, targetRotation, Mathf.Clamp(step, 0f, 1f));
        }
    }
}

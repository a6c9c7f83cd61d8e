// Stand-in for the Unity engine: Animator and animation data. Parameters and clips are kept and curves evaluated;
// nothing animates. Written from what the game's code calls.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length { get; set; }
    }

    public struct Keyframe
    {
        public float time;
        public float value;
    }

    /// <summary>A curve through its keys, evaluated linearly between them and held flat beyond the ends.</summary>
    [System.Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys = new Keyframe[0];

        public float Evaluate(float time)
        {
            if (keys.Length == 0)
            {
                return 0f;
            }

            var sorted = keys.OrderBy(k => k.time).ToArray();
            if (time <= sorted[0].time)
            {
                return sorted[0].value;
            }

            for (int i = 1; i < sorted.Length; i++)
            {
                if (time <= sorted[i].time)
                {
                    float t = (time - sorted[i - 1].time) / (sorted[i].time - sorted[i - 1].time);
                    return sorted[i - 1].value + (sorted[i].value - sorted[i - 1].value) * t;
                }
            }

            return sorted[sorted.Length - 1].value;
        }
    }

    public class RuntimeAnimatorController : Object
    {
    }

    /// <summary>A controller whose clips are replaced by name.</summary>
    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        private readonly Dictionary<string, AnimationClip> overrides = new Dictionary<string, AnimationClip>();

        public AnimatorOverrideController() { }

        public AnimatorOverrideController(RuntimeAnimatorController controller) { }

        public AnimationClip this[string name]
        {
            get => overrides.TryGetValue(name, out var clip) ? clip : null;
            set => overrides[name] = value;
        }
    }

    public struct AnimatorStateInfo
    {
        public float length { get; }

        /// <summary>The hash of the state's full path (layer and state machine names included).</summary>
        public int fullPathHash { get; }
    }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip { get; }
    }

    public enum AvatarIKGoal
    {
        LeftHand,
        RightHand
    }

    /// <summary>Keeps its parameters; it has no states of its own, so the current state has no clip and no length.</summary>
    public class Animator : Behaviour
    {
        private readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        private readonly Dictionary<int, int> integers = new Dictionary<int, int>();
        private readonly HashSet<int> triggers = new HashSet<int>();
        private readonly Dictionary<AvatarIKGoal, Vector3> ikPositions = new Dictionary<AvatarIKGoal, Vector3>();
        private readonly Dictionary<AvatarIKGoal, Quaternion> ikRotations = new Dictionary<AvatarIKGoal, Quaternion>();
        private readonly Dictionary<(AvatarIKGoal, bool), float> ikWeights = new Dictionary<(AvatarIKGoal, bool), float>();

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        public static int StringToHash(string name)
        {
            unchecked
            {
                int hash = 17;
                foreach (var c in name)
                {
                    hash = hash * 31 + c;
                }

                return hash;
            }
        }

        public void SetFloat(int id, float value) => floats[id] = value;

        public void SetInteger(int id, int value) => integers[id] = value;

        public void SetTrigger(int id) => triggers.Add(id);

        public void SetTrigger(string name) => SetTrigger(StringToHash(name));

        /// <summary>IK goals and their weights are kept; no bone is moved.</summary>
        public void SetIKPosition(AvatarIKGoal goal, Vector3 goalPosition) => ikPositions[goal] = goalPosition;

        public void SetIKPositionWeight(AvatarIKGoal goal, float value) => ikWeights[(goal, false)] = value;

        public void SetIKRotation(AvatarIKGoal goal, Quaternion goalRotation) => ikRotations[goal] = goalRotation;

        public void SetIKRotationWeight(AvatarIKGoal goal, float value) => ikWeights[(goal, true)] = value;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo();

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex) => new AnimatorClipInfo[0];

        /// <summary>Back to the start: parameters and triggers cleared.</summary>
        public void Rebind()
        {
            floats.Clear();
            integers.Clear();
            triggers.Clear();
        }
    }
}

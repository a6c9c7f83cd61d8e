using System;
using System.Collections.Generic;
using Brarorix.Concept.Round.Swarm;
using UnityEngine;

namespace Brarorix.Concept.Round.Boss
{
	/// <summary>
	/// Hit reaction settings of a boss: the clips per hit body part and the least time between two
	/// reactions.
	/// </summary>
	[Serializable]
	public class HitStuff
	{
		/// <summary>
		/// The hit clips for one body part.
		/// </summary>
		[Serializable]
		public class HitAnimationStuff
		{
			public HittableType HittableType;
			public AnimationClip[] AnimationClips;
		}

		public HitAnimationStuff[] HitAnimations;
		public float HitCooldown = 1f;

		private float lastHitTime = float.NegativeInfinity;

		public bool HitAvailable()
		{
			return Time.time - lastHitTime >= HitCooldown;
		}

		/// <summary>
		/// A random clip for the body part, or null if it has none; taking one starts the cooldown.
		/// </summary>
		public AnimationClip GetRandomAnimation(HittableType hittableType)
		{
			lastHitTime = Time.time;

			var clips = new List<AnimationClip>();
			if (HitAnimations != null)
			{
				foreach (var hitAnimation in HitAnimations)
				{
					if (hitAnimation.HittableType == hittableType && hitAnimation.AnimationClips != null)
					{
						clips.AddRange(hitAnimation.AnimationClips);
					}
				}
			}

			return clips.Count == 0 ? null : clips[UnityEngine.Random.Range(0, clips.Count)];
		}
	}
}

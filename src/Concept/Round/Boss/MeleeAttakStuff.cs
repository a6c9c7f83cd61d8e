/*
 * Holds a boss's melee attack settings and its timing state. MeleeAttakAvailable gates an attack
 * by cooldown, distance and whether the previous hit has landed. When it passes, StartAttackHit
 * picks a random clip and schedules the hit moment in HitConfirmeTime. The caller later sets
 * AttackHitConfirmed back to true once it applies that hit. Damage is rolled separately for each
 * hit from a range.
 */
using UnityEngine;
using System;

namespace Brarorix.Concept.Round.Boss
{
	[Serializable]
	public class MeleeAttakStuff
	{
		[Serializable]
		public class MeleeAttakAnimationStuff
		{
			public string Name;
			public AnimationClip MeleeAttakAnimationClip;
			public float MeleeAttakAnimationSpeed = 1f;
			[Range(0, 1)]
			public float NormalizedHitTime = 0.5f;
		}

		public Vector3 EffectLocalOffset = Vector3.zero;
		public MeleeAttakAnimationStuff[] MeleeAttakAnimationClips;
		/// <summary>
		/// Both ranges are read as (min, max) by the float Random.Range, which includes both ends,
		/// so the default (0, 1) gives a cooldown or damage anywhere from 0 to 1.
		/// </summary>
		public Vector2 MeleeAttakDelayRange = Vector2.up;
		public Vector2 MeleeAttakDamageRange = Vector2.up;
		public float MeleeAttakDistance = 2f;

		[SelectiveString("SoundTypes")]
		public string HitSoundEffect;
		[SelectiveString("VisualEffect")]
		public string HitVisualEffect;

		[HideInInspector]
		public bool AttackHitConfirmed = true;
		[HideInInspector]
		public float HitConfirmeTime = float.MaxValue;

		private float lastMeleeAttakTime;
		private float lastMeleeAttakDelay;

		public AnimationClip StartAttackHit()
		{
			var animationStuff = GetRandomAnimationClip();

			if(animationStuff == null || animationStuff.MeleeAttakAnimationClip == null)
			{
				// With no usable clip no hit can be scheduled, so the attack is marked landed at
				// once to let the next one through, and no damage is dealt.
				AttackHitConfirmed = true;
				return null;
			}

			// The clip plays at its speed, so it lasts its length divided by the speed.
			var timeLength = animationStuff.MeleeAttakAnimationClip.length / animationStuff.MeleeAttakAnimationSpeed;
			HitConfirmeTime = Time.time + timeLength * animationStuff.NormalizedHitTime;// ? we will be wait for part of animation before sounds and visual effects
			// Stretches the cooldown rolled in MeleeAttakAvailable to at least the clip's
			// duration, so this must run after that call. E.g. a 2 s clip at speed 2 lasts 1 s
			// with the hit at 0.5 s, and a rolled delay of 0.8 becomes 1.
			lastMeleeAttakDelay = Mathf.Max(timeLength, lastMeleeAttakDelay);

			return animationStuff.MeleeAttakAnimationClip;
		}

		public bool MeleeAttakAvailable(float time, float distance)
		{
			// While a hit is pending (AttackHitConfirmed false) no new attack starts, even after
			// the cooldown has passed.
			if(time - lastMeleeAttakTime < lastMeleeAttakDelay || distance > MeleeAttakDistance || !AttackHitConfirmed) 
			{
				return false;
			}

			lastMeleeAttakTime = Time.time;
			lastMeleeAttakDelay = UnityEngine.Random.Range(MeleeAttakDelayRange.x, MeleeAttakDelayRange.y);
			AttackHitConfirmed = false;

			return true;
		}

		public float GetDamage()
		{
			return UnityEngine.Random.Range(MeleeAttakDamageRange.x, MeleeAttakDamageRange.y);
		}

		public MeleeAttakAnimationStuff GetRandomAnimationClip()
		{
			if(MeleeAttakAnimationClips == null || MeleeAttakAnimationClips.Length == 0)
			{
				return null;
			}

			// The integer overload excludes the upper bound, so any index from 0 to Length - 1 can
			// be drawn.
			return MeleeAttakAnimationClips[UnityEngine.Random.Range(0, MeleeAttakAnimationClips.Length)];
		}
	}
}

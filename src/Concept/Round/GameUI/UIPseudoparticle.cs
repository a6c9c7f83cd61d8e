/*
 * A pooled UI sprite that appears at a random spot in its parent, fades from white to clear over a
 * given time, then hides itself. IsFree tells a pool when it can be emitted again.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Brarorix.Concept.Round.GameUI
{
	[RequireComponent(typeof(Image))]
	public class UIPseudoparticle : MonoBehaviour
	{
		[SerializeField] private Image image;
		private float fadeTime;
		private float curFadeTime;
		
		public bool IsFree => curFadeTime <= 0;
		
		public void Emit(float fadeTime)
		{
			SetRandomPosition();
			image.color = Color.white;
			this.fadeTime = fadeTime;
			curFadeTime = fadeTime;
			image.enabled = true;
		}
		
		public void Stop()
		{
			image.color = Color.clear;
			curFadeTime = 0;
			image.enabled = false;
		}

		private void SetRandomPosition()
		{
			var pos = new Vector2(Random.Range(0f, 1f), Random.Range(0f, 1f));
			image.rectTransform.anchorMax = pos;
			image.rectTransform.anchorMin = pos;
			image.rectTransform.anchoredPosition = Vector2.zero;
		}
		
		private void Update()
		{
			if (IsFree) return;
			curFadeTime -= Time.deltaTime;
			
			// Alpha falls linearly: with fadeTime 2, after 0.5 s the colour is 75% white.
			image.color = Color.Lerp(Color.clear, Color.white, curFadeTime / fadeTime);
			if (IsFree) Stop();
		}
	}
}

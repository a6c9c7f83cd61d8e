/*
 * Drives a full-screen loading view. Open forces landscape-left orientation, shows a random
 * localized hint and swaps two English labels for Chinese text. While the view is open, Update
 * moves a timed progress bar from 2 toward 99 over 120 seconds, without reference to any real load
 * progress. Close sets the bar to 100 and hides the object 0.1 s later, unless Open is called
 * again before then. Awake creates the SDK object once per instance.
 */
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Concept.Global.Localization;
using Brarorix.Injectro.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Brarorix.Concept.Global.Loading {
	/// <summary>
	/// Класс отображения процесса загрузки.
	/// </summary>
	public class LoadingView : MonoBehaviour, ILoadingView {
		#region Constants

		private const string PercentagePostfix = " %";
		/// <summary>
		/// Number of seconds the displayed percentage takes to climb from 2 to 99.
		/// </summary>
		private const float ProgressTime = 120f;

		#endregion

        #region Public Methods
        public void Open() {
			// Applies the forced orientation on every Open, even if the view is already showing.
			Screen.orientation = ScreenOrientation.LandscapeLeft;
			
			Screen.autorotateToLandscapeLeft = true;
			Screen.autorotateToLandscapeRight = false;
			Screen.autorotateToPortrait = false;
			Screen.autorotateToPortraitUpsideDown = false;
			
			if(!this.isOpened) {
				// The bar resets only on a fresh open, so calling Open again while shown does not
				// restart it.
				this.displayedValue = 2;
				this.progressTimer = 0f;
				this.SetLoadingPercent(this.displayedValue);
			}

			this.isOpened = true;

			this.gameObject.SetActive(true);

			// The integer Random.Range excludes its upper bound, so the index is 0, 1 or 2.
			string key = hintKeys[UnityEngine.Random.Range(0, hintKeys.Length)];
			this.SetDownText(localizationManager.Translate(key));
			ChangeUI();
		}

		public void Close() {
			this.isOpened = false;
			this.SetLoadingPercent(100);
			// Deactivate is invoked by its method name, so renaming that method stops the view
			// from ever hiding.
			this.Invoke("Deactivate", 0.1f);
		}

		public void OnFocus() { }

		public void OnFocusLost() { }

		public IUIController GetCurrrentController() { return null; }

		public GameObject GetGameObject() { return this.gameObject; }

		public ViewType GetViewType() { return ViewType.Content; }

		public bool IsOverlapFocus() { return true; }

		public void SetMissionText(string message) {
			this.MissionUpText.text = message;
		}

		public void SetDownText(string message) {
			this.DownText.text = message;
		}

		public void SetLoadingBackground(Sprite background) {
			// Passing null restores the default sprite.
			this.LoadingBackground.sprite = background != null ? background : this.StandartBackgroundSprite;
		}

		#endregion

		#region Private Methods

		#region MonoBehaviour

		private void Deactivate() {
			// An Open within the 0.1 s after Close keeps the view shown.
			if(this.isOpened) return;
			this.gameObject.SetActive(false);
		}

		private void Update() {
			if(this.isOpened == false) return;

			float progress = this.progressTimer / ProgressTime;

			// Lerp clamps its factor, so the bar stays at 99 once the timer passes 120 s. For
			// example, after 60 s the factor is 0.5, Lerp gives 50.5, and the cast shows 50.
			this.displayedValue = (int)Mathf.Lerp(2, 99, progress);
			this.SetLoadingPercent(this.displayedValue);

			// The timer advances after drawing, so the first frame after Open still shows 2.
			this.progressTimer += Time.deltaTime;
		}

		private void SetLoadingPercent(float percent) {
			this.LoadingSlider.value = percent;
			// The float is converted with default formatting, so 50 is shown as "50 %".
			this.LoadingPercentageText.text = percent + LoadingView.PercentagePostfix;
		}
		#endregion
		   private void Awake()
		   {
			   Debug.Log("创建SDK物体");
			   // Runs when the view wakes, before the first Open.
			   MisatraSdkObject.CreateObject();
		   }
		   private void ChangeUI()
		   {
			   // By default GetComponentsInChildren skips inactive objects, so labels that are
			   // hidden at this moment are not translated.
			   var rectTransforms = this.gameObject.transform.GetComponentsInChildren<RectTransform>();
			   for (int i = 0; i < rectTransforms.Length; i++)
			   {
				   if (rectTransforms[i].GetComponent<Text>() != null)
				   {
					   // Text is replaced only when both the object name and the current English
					   // text match. Once translated, a label is left unchanged by later calls.
					   if (rectTransforms[i].gameObject.name == "Loading" &&
						   rectTransforms[i].GetComponent<Text>().text == "LOADING")
					   {
						   rectTransforms[i].GetComponent<Text>().text = "正在读取";
					   }
					   else if (rectTransforms[i].gameObject.name == "MissionText" &&
					            rectTransforms[i].GetComponent<Text>().text == "Protect the survivor")
					   {
						   rectTransforms[i].GetComponent<Text>().text = "保护幸存者";
					   }
				   }
			   }
		   }
		#endregion

		#region Fields

		//Scene components
		public Slider LoadingSlider;
		public Text LoadingPercentageText;
		public Text MissionUpText;
		public Text DownText;
		public Image LoadingBackground;
		[Space]
		public Sprite StandartBackgroundSprite;

		//Fields
		[Inject] private ILocalizationManager localizationManager;

		private bool isOpened;
		private int displayedValue;
		private float progressTimer;

		private readonly string[] hintKeys =
			{
				"Hint1",
				"Hint2",
				"Hint3"
			};

		#endregion
	}
}

/*
 * Level-up pop-up that shows the new level, progress toward the next threshold as both a slider
 * and a percentage, and the reward amount. Opening shows the ad banner and rewrites three header
 * texts into Chinese when they still hold their English defaults. Closing hides the banner before
 * the base close runs.
 */
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Concept.Global.Ads;
using Brarorix.Concept.Global.Localization;
using Brarorix.Concept.Menu.Level;
using Brarorix.Injectro.Core;
using UnityEngine;
using UnityEngine.UI;

public class LevelUpView : BaseView, ILevelUpView
{
    [SerializeField]
    private Text LevelText;

    [SerializeField]
    private Text ProgressText;

    [SerializeField]
    private Slider ProgressSlider;

    [SerializeField]
    private Text RewardText;



    [Inject]
    private ILocalizationManager localizationManager;

    [Inject]
    private IAdsManager adsManager;

    public override IUIController GetCurrrentController()
    {
        return null;
    }

    public override ViewType GetViewType()
    {
        return ViewType.PopUp;
    }

    public void UpdateLevel(int level, float progress, float nextThreshold)
    {
        // The level label is the translated LEVEL key followed by a space and the number.
        LevelText.text = localizationManager.Translate("LEVEL") + " " + level;
        ProgressSlider.maxValue = nextThreshold;
        ProgressSlider.value = progress;
        // The percentage is progress divided by the threshold; for example, 30 of 120 gives 25,
        // formatted with no decimals as "25%".
        var percent = progress / nextThreshold * 100f;
        ProgressText.text = string.Format("{0:F0}%", percent);
    }

    public void UpdateReward(int rewardValue)
    {
        RewardText.text = string.Format("+{0}", rewardValue);
    }

    public void OkButtonClick()
    {
        Close();
    }

    public override void Open()
    {
        base.Open();
        adsManager.ToggleBanner(true);
        ChangeUI();
    }

    public override void Close()
    {
        adsManager.ToggleBanner(false);
        base.Close();
    }


    /// <summary>
    /// 改变界面语言
    /// </summary>
    private void ChangeUI()
    {
        // Without includeInactive, GetComponentsInChildren skips inactive children, so only texts
        // on active objects can be rewritten.
        RectTransform[] rectTransforms = gameObject.transform.GetComponentsInChildren<RectTransform>();
        for (int i = 0; i < rectTransforms.Length; i++)
        {
            if (rectTransforms[i].GetComponent<Text>() != null)
            {
                // A text is replaced only when both the object name and its current English text
                // match, so a text that has already been changed is left alone.
                if (rectTransforms[i].gameObject.name == "LevelUpHeader" && rectTransforms[i].GetComponent<Text>().text == "LEVEL UP!!!")
                {
                    rectTransforms[i].GetComponent<Text>().text = "等级提升!!!";
                }
                else if (rectTransforms[i].gameObject.name == "InfoText1" && rectTransforms[i].GetComponent<Text>().text == "CONGRATULATIONS!")
                {
                    rectTransforms[i].GetComponent<Text>().text = "祝贺你!";
                }
                else if (rectTransforms[i].gameObject.name == "InfoText2" && rectTransforms[i].GetComponent<Text>().text == "YOUR ENERGY HAS BEEN REFILLED!")
                {
                    rectTransforms[i].GetComponent<Text>().text = "你的能量已经补充完毕!";
                }
            }
        }
    }
}

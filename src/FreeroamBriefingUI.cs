/*
 * Freeroam version of the briefing screen. It fills the top bar and shows the stored best
 * all-clocks completion time when it is under seven days; otherwise it hides the time row.
 */
using UnityEngine;
using UnityEngine.UI;

public class FreeroamBriefingUI : BaseBriefingUI
{
    [SerializeField] Text topBarText;

    [SerializeField] GameObject timeContainer;
	[SerializeField] Text timeText;

	public override void SetupBriefing()
	{
        base.SetupBriefing();

        topBarText.text = Singleton<Localization>.Instance.LocalizationModel.GetText("freeroam-briefing-topbar");

        if (PlayerData.CollectAllClocksTime < 604800f) //seven days
        {
            timeText.text = Singleton<Localization>.Instance.LocalizationModel.GetText("freeroam-fastest-completion") + " " + TimeHelper.FormatDetailed(PlayerData.CollectAllClocksTime);
            timeContainer.SetActive(true);
        }
        else
        {
            timeContainer.SetActive(false);
        }

        // base.SetupBriefing has just cleared isDebrief, so this shows the play button and hides
        // next.
        playButton.gameObject.SetActive(!isDebrief);
        nextButton.gameObject.SetActive(isDebrief);
	}
}

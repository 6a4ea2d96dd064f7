/*
 * Fills one ranking row's labels, either from a leaderboard entry or with dashes when there is no
 * entry. The Steam-ID variants also look up the persona name and load the small avatar for that
 * ID. The parameterless placeholder clears the name and leaves the icon untouched.
 */
using UnityEngine;
using UnityEngine.UI;
using Steamworks;
using ZalneLia;
using ZalneLia.Steamworks;

public class RankCell : MonoBehaviour
{
	[SerializeField]
	Text lblRank = null;
	[SerializeField]
	SteamUserIcon imgUserIcon = null;
	[SerializeField]
	Text lblUserName = null;
	[SerializeField]
	Text lblScore = null;
	[SerializeField]
	Text lblTime = null;
	[SerializeField]
	Text lblStepCount = null;


    void Initialize()
    {
    }
	
	public void SetScore(RankPopup.RankElement elem)
	{
        Initialize();

		this.lblRank.text = elem.rank.ToString();
		this.lblUserName.text = SteamUserUtil.GetUserPersonaName(elem.steamID);
		this.lblScore.text = elem.score.ToString();
		// elem.time is divided by 100 before formatting, so 12345 is passed as 123.45.
		this.lblTime.text = GameDef.TimeToString(elem.time / 100.0f);
		this.lblStepCount.text = elem.stepCount.ToString();

		this.imgUserIcon.LoadIconImage(elem.steamID, SteamUserIcon.IconSize.Small);
	}

	public void SetScoreAsNull(CSteamID _steamID)
	{
        Initialize();

		this.lblRank.text = "-";
		this.lblUserName.text = SteamUserUtil.GetUserPersonaName(_steamID);
		this.lblScore.text = this.lblTime.text = this.lblStepCount.text = "-";

		this.imgUserIcon.LoadIconImage(_steamID, SteamUserIcon.IconSize.Small);
	}
	public void SetScoreAsNull()
	{
        Initialize();

		this.lblRank.text = "-";
		this.lblUserName.text = "";
		this.lblScore.text = this.lblTime.text = this.lblStepCount.text = "-";
	}
}

using System;
using System.Collections.Generic;

/// <summary>
/// A message shown on the main menu once (news, a hint). Its texts are the keys "menumessage-[id]-title"
/// and "menumessage-[id]-body"; highlightNames name the menu's images that light up while it is open.
/// </summary>
[Serializable]
public class MenuMessageData
{
	public string id;

	public string[] highlightNames;

	/// <summary>The platforms that show the message; All shows it everywhere, an empty list nowhere.</summary>
	public List<PlatformDependent.Platform> AvailablePlatforms = new List<PlatformDependent.Platform>();

	public string LocalizedTitle
	{
		get { return Localization.Instance.LocalizationModel.GetText("menumessage-" + id + "-title"); }
	}

	public string LocalizedBody
	{
		get { return Localization.Instance.ReplaceActionsWithButtons(Localization.Instance.LocalizationModel.GetText("menumessage-" + id + "-body")); }
	}

	public bool IsAvailable()
	{
		return AvailablePlatforms.Contains(PlatformDependent.Platform.All) || AvailablePlatforms.Contains(PlatformDependent.CurrentPlatform);
	}
}

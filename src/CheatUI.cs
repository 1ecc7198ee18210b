using System;
using System.Text;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The cheat screen: a keypad to type a code, which is handed on when entered; the name of the last
/// cheat flashes up, the active cheats are listed, and with the cheat menu unlocked every code is listed.
/// </summary>
public class CheatUI : GuiState
{
	private const int MAX_CODE_LENGTH = 8;

	public Action OnBackTapped;
	public Action<string> OnCheatEntered;
	public Action OnResetCheats;

	[SerializeField]
	private Button backButton;

	[SerializeField]
	private Button resetButton;

	[SerializeField]
	private Button enterButton;

	[SerializeField]
	private Button deleteButton;

	/// <summary>The keypad: the button at index i types the digit i.</summary>
	[SerializeField]
	private Button[] digitButtons;

	[SerializeField]
	private Text codeText;

	[SerializeField]
	private Text cheatNameText;

	[SerializeField]
	private Image buttonBackground;

	[SerializeField]
	private Color flashColor = Color.green;

	[SerializeField]
	private Text activeCheatsText;

	[SerializeField]
	private GameObject cheatList;

	[SerializeField]
	private Text cheatListText;

	/// <summary>Shown while any cheat is active, to tell that highscores are not kept then.</summary>
	[SerializeField]
	private GameObject highscoreInfo;

	private string code = string.Empty;
	private Color backgroundColor;

	public void FlashCheatName(string cheatName)
	{
		cheatNameText.DOKill();
		cheatNameText.text = cheatName;
		Color color = cheatNameText.color;
		color.a = 1f;
		cheatNameText.color = color;
		cheatNameText.DOFade(0f, 0.5f).SetDelay(2f);
	}

	public void FlashButtonBackground()
	{
		buttonBackground.DOKill();
		buttonBackground.color = flashColor;
		buttonBackground.DOColor(backgroundColor, 0.5f);
	}

	/// <summary>Lists the cheats that are switched on for this session.</summary>
	public void UpdateCheats()
	{
		var text = new StringBuilder();
		foreach (CheatData cheat in Cheat.AllCodes)
		{
			if (Cheat.IsActive(cheat.Type))
			{
				text.AppendLine(cheat.Type.ToString());
			}
		}
		activeCheatsText.text = text.ToString();
	}

	/// <summary>Lists every code with its cheat while the cheat menu is unlocked; hides the list otherwise.</summary>
	public void UpdateCheatList()
	{
		bool show = Cheat.IsActive(CheatType.ShowCheatMenu);
		cheatList.SetActive(show);
		if (!show)
		{
			return;
		}

		var text = new StringBuilder();
		foreach (CheatData cheat in Cheat.AllCodes)
		{
			text.AppendLine(cheat.Code + " - " + cheat.Type);
		}
		cheatListText.text = text.ToString();
	}

	public void UpdateHighscoreInfo()
	{
		highscoreInfo.SetActive(Cheat.AnyCheatActive());
	}

	protected override void OnInitialize()
	{
		backgroundColor = buttonBackground.color;

		backButton.onClick.AddListener(OnTapBack);
		resetButton.onClick.AddListener(OnTapReset);
		enterButton.onClick.AddListener(OnTapEnter);
		deleteButton.onClick.AddListener(OnTapDelete);
		for (int i = 0; i < digitButtons.Length; i++)
		{
			int digit = i;
			digitButtons[i].onClick.AddListener(() => OnTapDigit(digit));
		}
	}

	protected override void OnActivate()
	{
		PlayerData.HasSeenCheats = true;

		SetCode(string.Empty);
		cheatNameText.DOKill();
		cheatNameText.text = string.Empty;
		UpdateCheats();
		UpdateCheatList();
		UpdateHighscoreInfo();
	}

	protected override void OnCancelInput()
	{
		OnTapBack();
	}

	private void OnTapDigit(int digit)
	{
		Audio.PlayButtonSound();
		if (code.Length < MAX_CODE_LENGTH)
		{
			SetCode(code + digit);
		}
	}

	private void OnTapDelete()
	{
		Audio.PlayButtonSound();
		if (code.Length > 0)
		{
			SetCode(code.Substring(0, code.Length - 1));
		}
	}

	private void OnTapEnter()
	{
		Audio.PlayButtonSound();
		if (code.Length == 0)
		{
			return;
		}

		string entered = code;
		SetCode(string.Empty);
		if (OnCheatEntered != null)
		{
			OnCheatEntered(entered);
		}
	}

	private void OnTapReset()
	{
		Audio.PlayButtonSound();
		if (OnResetCheats != null)
		{
			OnResetCheats();
		}
	}

	private void OnTapBack()
	{
		Audio.PlayButtonSound();
		if (OnBackTapped != null)
		{
			OnBackTapped();
		}
	}

	private void SetCode(string value)
	{
		code = value;
		codeText.text = code;
	}
}

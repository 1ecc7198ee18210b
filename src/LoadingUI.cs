using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The loading screen: "loading" with dots that count up while it shows. The dots carry on from one
/// loading screen to the next and start again once play begins. Submit asks to skip the wait.
/// </summary>
public class LoadingUI : GuiState
{
	private const int MAX_DOTS = 3;

	public Action OnSkipLoading;

	[SerializeField]
	private Text loadingText;

	[SerializeField]
	private float dotInterval = 0.3f;

	private static int dots;
	private static float dotTimer;

	public static void ResetLoadingDots()
	{
		dots = 0;
		dotTimer = 0f;
	}

	protected override void OnActivate()
	{
		UpdateText();
	}

	protected override void OnUpdate()
	{
		dotTimer += Time.unscaledDeltaTime;
		if (dotTimer >= dotInterval)
		{
			dotTimer -= dotInterval;
			dots = (dots + 1) % (MAX_DOTS + 1);
			UpdateText();
		}
	}

	protected override void OnSubmitInput()
	{
		if (OnSkipLoading != null)
		{
			OnSkipLoading();
		}
	}

	private void UpdateText()
	{
		loadingText.text = Localization.Instance.LocalizationModel.GetText("loading") + new string('.', dots);
	}
}

/*
 * Shows a message panel that slides in from the right after a one-second delay, opens to the
 * centre when tapped, and slides off to the left when closed, then invokes OnClosed. Setup must
 * run first: it wires both buttons, caches the highlight colours and starts the slide-in. While
 * the panel is open, the optional interaction blocker is active, and the highlight images pulse
 * red until close restores their cached colours.
 */
using System;
using DG.Tweening;
using static UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class MenuMessageUI : MonoBehaviour
{
	public Action OnClosed;

	[SerializeField]
	private RectTransform container;
	[SerializeField]
	private Button openButton;
	[SerializeField]
	private Text openButtonText;
	[SerializeField]
	private Button closeButton;
	[SerializeField]
	private Text titleText;
	[SerializeField]
	private Text bodyText;
	[SerializeField]
	private CanvasGroup openButtonCanvasGroup;

	private Image[] highlights;
	/// <summary>
	/// Index-aligned with highlights and filled only when highlights is non-empty, so
	/// SetHighlights(false) can restore each image's exact starting colour.
	/// </summary>
	private Color[] originalHighlightColors;

	private GameObject interactionBlocker;

	private float inOutDuration = 0.2f;

	public string ID { get; private set; }

	public void Open()
	{
		OnOpenTapped();
	}

	public void Setup(string id, string title, string body, Image[] highlights, GameObject interactionBlocker = null)
	{
		ID = id;

		titleText.text = title;
		bodyText.text = body;

		openButton.onClick.AddListener(OnOpenTapped);
		closeButton.onClick.AddListener(OnCloseTapped);

		this.highlights = highlights;
		if (highlights != null && highlights.Length > 0)
		{
			originalHighlightColors = new Color[highlights.Length];

			for (int i = 0; i < highlights.Length; i++)
			{
				originalHighlightColors[i] = highlights[i].color;
			}
		}

		this.interactionBlocker = interactionBlocker;

		gameObject.SetActive(true);

		// Update canvases so we can get the right size of the container.
		Canvas.ForceUpdateCanvases();

		// Loops forever until MessageOpenCompleted kills it on open.
		openButtonText.DOColor(Color.red, 0.2f).SetLoops(-1);

		float peekOffset = 75f;
		// With ScaledScreen.x 1080 and a container width of 400, this starts at 540 + 200 + 75 =
		// 815 and slides to 740.
		float startPos = ScaledScreen.x * 0.5f + container.sizeDelta.x * 0.5f + peekOffset;
		container.anchoredPosition = new Vector2(startPos, 0);
		container.DOAnchorPosX(startPos - peekOffset, 0.1f).SetEase(Ease.InOutSine).SetDelay(1f).OnComplete(() =>
		{
			Singleton<Audio>.Instance.PlayFMOD("UI/NewNotification", false);
		});
	}

	private void OnOpenTapped()
	{
		// A tap is ignored while the blocker is already active.
		if (interactionBlocker != null && interactionBlocker.activeSelf)
			return;
		Audio.PlayButtonSound();

		// Disabling the button keeps repeated taps from restarting the slide.
		openButton.interactable = false;
		openButtonCanvasGroup.DOFade(0f, inOutDuration);

		if (interactionBlocker != null)
			interactionBlocker.SetActive(true);

		container.DOAnchorPosX(0, inOutDuration).SetEase(Ease.InOutSine).OnComplete(MessageOpenCompleted);

	}

	private void MessageOpenCompleted()
	{
		openButtonText.DOKill();

		SetHighlights(true);

		if (DetectInput.ShowSelected)
			EventSystem.current.SetSelectedGameObject(closeButton.gameObject);
	}

	private void OnCloseTapped()
	{
		Audio.PlayButtonSound();

		closeButton.interactable = false;

		SetHighlights(false);

		EventSystem.current.SetSelectedGameObject(null);

		if (interactionBlocker != null)
			interactionBlocker.SetActive(false);

		// This mirrors the start position on the left without the peek offset, giving -(540 + 200)
		// = -740 in the same example.
		float endPos = -(ScaledScreen.x * 0.5f + container.sizeDelta.x * 0.5f);

		container.DOAnchorPosX(endPos, inOutDuration).SetEase(Ease.InOutSine).OnComplete(() =>
		{
			OnClosed();
		});
	}

	private void SetHighlights(bool highlight)
	{
		if (highlights == null || highlights.Length == 0)
			return;

		for (int i = 0; i < highlights.Length; i++)
		{
			if (highlight)
			{
				highlights[i].DOColor(Color.red, 0.2f).SetLoops(-1);
			}
			else
			{
				highlights[i].DOKill();
				// This relies on the highlights array being unchanged since Setup cached the
				// colours.
				highlights[i].color = originalHighlightColors[i];
			}
		}
	}
}

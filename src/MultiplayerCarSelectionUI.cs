/*
 * Builds the car selection screen, where each local player picks a car and marks themselves ready.
 * CreatePlayerUI clones a hidden row template into the numbered slots of the two-player or
 * four-player layout. The per-player setters and DestroyPlayerUI index the resulting array by
 * player number, so CreatePlayerUI must run before them. The continue button switches between a
 * waiting message and countdown text pushed in by callers. The back input is forwarded through
 * ClickBackEvent.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class MultiplayerCarSelectionUI : GuiState
{
    [SerializeField] private MultiplayerCarSelectionPlayerUI playerUITemplate;
    [SerializeField] private GameObject twoPlayer;
    [SerializeField] private GameObject fourPlayer;
    [SerializeField] private Button continueButton;
    [SerializeField] private Image    continueImage;
    [SerializeField] private Text     continueLabel;

    /// <summary>
    /// Used for the waiting message while the button is disabled; the enabled button uses
    /// countdownFontSize for its countdown text.
    /// </summary>
    [SerializeField] private int normalFontSize;
    [SerializeField] private int countdownFontSize;

    private MultiplayerCarSelectionPlayerUI[] playerInterfaces;
    public          Action                    ClickContinueEvent;
    public          Action                    ClickBackEvent;

    public void CreatePlayerUI(int amount)
    {
        playerInterfaces = new MultiplayerCarSelectionPlayerUI[amount];
        // Exactly two players selects the two-player layout; any other count uses the four-player
        // one, and the unused layout is hidden.
        bool   twoPlayerCase = (amount == 2);
        var    playerParent  = twoPlayerCase ? twoPlayer : fourPlayer;
        twoPlayer.SetActive(twoPlayerCase);
        fourPlayer.SetActive(!twoPlayerCase);
        var playerContainers = new List<MultiplayerPlayerUIContainer>(playerParent.GetComponentsInChildren<MultiplayerPlayerUIContainer>(true));
        // The template is active only while cloning, so every copy starts active while the
        // template itself stays hidden.
        playerUITemplate.gameObject.SetActive(true);
        for (int i = 0; i < playerInterfaces.Length; i++)
        {
            // Each row goes into the container whose PlayerId equals the player index, so the
            // layout needs one container per index.
            var container = playerContainers.Find(x => x.PlayerId == i);
            playerInterfaces[i] = Instantiate(playerUITemplate, container.transform);
            playerInterfaces[i].SetStatus(false);
            playerInterfaces[i].SetCar(Car.Instance.CarName(Car.Instance.GetCarIndexForPlayer(i)));
            playerInterfaces[i].SetPlayerIndex(i);
        }
        playerUITemplate.gameObject.SetActive(false);
    }

    public void DestroyPlayerUI()
    {
        for (int i = 0; i < playerInterfaces.Length; i++)
        {
            Destroy(playerInterfaces[i].gameObject);
        }
    }

    public void SetContinueButton(bool enable)
    {
        // Returning early when the state is unchanged means repeated calls do not restart the
        // shake or reset the label.
        if (continueButton.interactable == enable)
        {
            return;
        }
        continueButton.interactable = enable;
        // DOKill(true) completes any running shake first, so the scale is back at rest before the
        // new 0.1 s shake begins.
        continueButton.transform.DOKill(true);
        continueButton.transform.DOShakeScale(0.1f, 0.1f, 10, 90, true);
        // Enabling only restyles the button; the label keeps its old text until
        // SetContinueCountdown writes one.
        continueLabel.fontSize = enable ? countdownFontSize : normalFontSize;
        if (enable)
        {
            continueLabel.color = Color.black;
            continueImage.color = Color.white;
        }
        else
        {
            continueLabel.text = Localization.Instance.LocalizationModel.GetText("multiplayer-waiting-for-players");
            continueLabel.color = Color.white;
            continueImage.color = Color.black;
        }
    }

    public void SetContinueCountdown(string text)
    {
        continueButton.transform.DOKill(true);
        continueButton.transform.DOShakeScale(0.1f, 0.1f, 10, 90, true);
        continueLabel.text = text;
    }

    public void SetPlayerCarLocked(int i, bool locked)
    {
        playerInterfaces[i].SetCarLocked(locked);
    }

    public void SetPlayerStatus(int i, bool ready)
    {
        playerInterfaces[i].SetStatus(ready);
    }

    public void SetPlayerCar(int i, string name)
    {
        playerInterfaces[i].SetCar(name);
    }

    protected override void OnInitialize()
    {
        continueButton.onClick.AddListener(() =>
        {
            if (ClickContinueEvent != null)
            {
                ClickContinueEvent();
            }
        });
    }

    protected override void OnActivate()
    {
        continueLabel.text = Localization.Instance.LocalizationModel.GetText("multiplayer-waiting-for-players");
        SelectElementForControllerInput(true);
    }

    protected override void OnCancelInput()
    {
        if (ClickBackEvent != null)
        {
            ClickBackEvent();
        }
    }
}

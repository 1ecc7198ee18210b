/*
 * Shows one player's slot in the multiplayer car selection: the car name, a localized status line,
 * colors, a background and which button icon to display. The setters store locked, ready and index
 * state and call UpdateStatus, which derives every visual from those three values. Changes shake
 * the affected label.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MultiplayerCarSelectionPlayerUI : MonoBehaviour {
    [SerializeField]
    private Text carLabel;
    [SerializeField]
    private Text statusLabel;
    [SerializeField]
    private Image background;
    [SerializeField]
    private Color readyColor;
    [SerializeField]
    private Color unavailableColor;
    [SerializeField]
    private Color normalColor;
    [SerializeField]
    private Color accentColor;
    [SerializeField]
    private GameObject customizeButtonIcon;
    [SerializeField]
    private GameObject selectButtonIcon;
    private bool carLocked;
    private bool playerReady;
    private int playerIndex;

    public void SetPlayerIndex(int playerIndex) {
        this.playerIndex = playerIndex;
        UpdateStatus();
    }

    public void SetCar(string name) {
        carLabel.text = name;
        carLabel.transform.DOKill(true);
        carLabel.transform.DOShakeScale(0.1f, 0.1f);
    }

    public void SetCarLocked(bool locked) {
        carLocked = locked;
        UpdateStatus();
    }

    public void SetStatus(bool ready) {
        // Shakes only on a real change. DOKill(true) completes the previous tween so that the
        // scale returns before the new shake.
        if (playerReady != ready) {
            statusLabel.transform.DOKill(true);
            statusLabel.transform.DOShakeScale(0.1f, 0.1f);
        }
        playerReady = ready;
        UpdateStatus();
    }

    private void UpdateStatus() {
        // The ready state overrides the locked state. Locked and not ready gives
        // "multiplayer-player-car-locked", unlocked gives "multiplayer-player-ready-false", and
        // any ready player gives "multiplayer-player-customize".
        string status = carLocked ? "multiplayer-player-car-locked" : "multiplayer-player-ready-" + playerReady.ToString().ToLower();
        if (playerReady) {
            status = "multiplayer-player-customize";
        }
        statusLabel.text = Localization.Instance.LocalizationModel.GetText(status);
        var statusColor = carLocked ? unavailableColor : normalColor;
        // The accent color means ready; otherwise the unavailable color marks a locked car and the
        // normal color an unlocked one.
        var color = playerReady ? accentColor : statusColor;
        statusLabel.color = color;
        carLabel.color = color;
        // A locked car hides both icons.
        selectButtonIcon.SetActive(!carLocked && !playerReady);
        customizeButtonIcon.SetActive(!carLocked && playerReady);

        // The player's own color fills the background only once they are ready.
        var backgroundColor = playerReady ? MultiplayerInfo.GetPlayerColor(playerIndex) : accentColor;
        background.color = backgroundColor;
    }

    /// <summary>
    /// Kills the label tweens before the labels are destroyed.
    /// </summary>
    private void OnDestroy() {
        carLabel.transform.DOKill();
        statusLabel.transform.DOKill();
    }
}

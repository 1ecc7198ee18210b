/*
 * Runs one player's in-match panel, binding it to that player's vehicle in Initialize and then
 * polling boost and the reset timer every frame. Score text and score deltas are pushed in from
 * outside, and the vehicle's car reset event starts the fade widget. Initialize must run before
 * the first Update and before destruction, because both rely on the vehicle it stores.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class MultiplayerPlayerUI : MonoBehaviour
{
    [SerializeField] private Text nameLabel;
    [SerializeField] private Text scoreLabel;
    [SerializeField] private Text addScoreLabel;
    [SerializeField] private Image resetTimerImage;
    [SerializeField] private MultiplayerComboTimerWidget comboWidget;
    [SerializeField] private Image boostDisplay;
    [SerializeField] private ResetFadeWidget resetFadeWidget;
    [SerializeField] private GameObject boostContainer;

    private VehicleParent vehicleParent;
    
    public void Initialize(int playerIndex)
    {
        vehicleParent = Car.Instance.GetVehicleParent(playerIndex);
        nameLabel.text = MultiplayerInfo.WrapInPlayerColor(playerIndex, vehicleParent.CarName);
        nameLabel.color = MultiplayerInfo.GetPlayerColor(playerIndex);
        vehicleParent.VehicleDebug.CarResetEvent += OnCarResetted;
        boostContainer.SetActive(PlayerData.MultiplayerBoost);
    }

    void OnCarResetted() 
    {
        resetFadeWidget.Activate();
    }

    void Update()
    {
        UpdateBoost(vehicleParent.Boost);
        UpdateResetTimer(vehicleParent.CarInput.ResetCarTimer);
    }

    public void SetScoreChange(string change)
    {
        addScoreLabel.text = change;
        addScoreLabel.DOKill();
        // Alpha is forced back to 1 so the new delta appears fully visible before fading to 0 over
        // 3 seconds.
        var col = addScoreLabel.color;
        col.a = 1.0f;
        addScoreLabel.color = col;
        addScoreLabel.DOFade(0, 3);
    }

    public void SetScore(string score)
    {
        scoreLabel.text = score;
    }

    public void SetCombo(int secondsRemaining)
    {
        if (secondsRemaining >= 0)
        {
            comboWidget.SetCombo(secondsRemaining);
        }
        else
        {
            comboWidget.ResetFill();
            comboWidget.ResetVisuals();
        }
    }

    public void UpdateBoost(float amount)
    {
        boostDisplay.fillAmount = amount;
    }

    public void UpdateResetTimer(float time)
    {
        resetTimerImage.gameObject.SetActive(time > 0);
        // Image.fillAmount clamps to 0 to 1, so the image is full at a timer of 2: a timer of 1
        // gives 0.5, and at 0 the image is hidden.
        resetTimerImage.fillAmount = time / 2f;
    }

    private void OnDestroy()
    {
        // Completes the score fade and detaches from the reset event, so neither the tween nor the
        // vehicle calls into this destroyed panel.
        addScoreLabel.DOKill(true);
        vehicleParent.VehicleDebug.CarResetEvent -= OnCarResetted;
    }
}

/*
 * Flashes a saving notice whenever save data is written, on platforms where ShowSaveWriteWarning
 * is set. Each write restarts FlashTextRoutine, so saves in quick succession keep the notice up
 * and start its timing again.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class SavingWidgetUI : GuiState
{
    [SerializeField] private GameObject container;

    [SerializeField] private Text      savingText;

    private Color initialColor;

    [SerializeField] private float flashDuration = 0.2f;
    [SerializeField] private float visibleDuration = 1.0f;
    [SerializeField] private Color flashColor = Color.red;

    protected override void OnInitialize()
    {
        initialColor = savingText.color;
        container.gameObject.SetActive(false);
        if (PlatformDependent.ShowSaveWriteWarning)
        {
            PlayerData.OnWritingSave += OnWritingSave;
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        PlayerData.OnWritingSave -= OnWritingSave;
    }

    private void OnWritingSave()
    {
        StopAllCoroutines();
        StartCoroutine(FlashTextRoutine());
    }

    private IEnumerator FlashTextRoutine()
    {
        container.gameObject.SetActive(true);
        float t = 0;
        while (t < visibleDuration)
        {
            yield return new WaitForSeconds(flashDuration);
            t                = t + flashDuration;
            // Each step swaps between the starting color and flashColor. With the defaults that is
            // a swap every 0.2 s for about one second, after which the color is restored and the
            // notice hidden.
            savingText.color = (savingText.color == initialColor) ? flashColor : initialColor;
        }
        savingText.color = initialColor;
        container.gameObject.SetActive(false);
    }
}

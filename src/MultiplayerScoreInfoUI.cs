/*
 * Shows one results table row: either the column header, or a player's place, name, score and win
 * count. It also animates the row's appearance. SetPlayerRow hides the row through the canvas
 * group until Reveal fades it in and slides the name back to the x position captured in Awake.
 * SetWins must run before Reveal, because the wins box is shown only when the stored count is not
 * zero.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MultiplayerScoreInfoUI : MonoBehaviour
{
    [SerializeField] private Text placeLabel;
    [SerializeField] private Text playerLabel;
    [SerializeField] private Text scoreLabel;
    [SerializeField] private Text winsLabel;
    [SerializeField] private GameObject winsContainer;

    [SerializeField] private CanvasGroup revealObject;

    /// <summary>
    /// Resting x of the name label, captured before any reveal moves it.
    /// </summary>
    private float originalXplayerLabel;

    /// <summary>
    /// Player index of this row, or -1 for the header.
    /// </summary>
    public int Player { get; private set; }

    private int wins;

    private void Awake()
    {
        originalXplayerLabel = playerLabel.rectTransform.anchoredPosition.x;
    }

    public void SetHeader(string nameHeader, string scoreHeader)
    {
        placeLabel.text = string.Empty;

        playerLabel.text = nameHeader;
        playerLabel.color = Color.white;
        scoreLabel.text = scoreHeader;

        Player = -1;
        winsContainer.SetActive(false);
    }

    public void SetPlayerRow(int player, string place, string playerName, string score)
    {
        Player = player;

        placeLabel.text = $"{place}.";
        playerLabel.text = playerName;
        revealObject.alpha = 0;
        winsContainer.SetActive(false);
        scoreLabel.text = score;
        
        playerLabel.gameObject.SetActive(true);
    }

    public void Reveal(bool instant = false)
    {
        // Killing running tweens first lets an instant reveal cut short an animated one, so the
        // two never run together.
        playerLabel.rectTransform.DOKill();
        revealObject.DOKill();
        winsContainer.transform.DOKill();
        if (instant)
        {
            revealObject.alpha = 1;
            playerLabel.rectTransform.anchoredPosition = new Vector2(originalXplayerLabel, playerLabel.rectTransform.anchoredPosition.y);
            winsContainer.SetActive(wins != 0);
            winsContainer.transform.localScale = Vector3.one;
        }
        else
        {
            // The name starts 100 units right of its resting x and bounces back into place over
            // 0.75 s while the row fades in.
            playerLabel.rectTransform.anchoredPosition = new Vector2(originalXplayerLabel + 100, playerLabel.rectTransform.anchoredPosition.y);
            const float tweenDuration = 0.75f;
            playerLabel.rectTransform.DOAnchorPosX(originalXplayerLabel, tweenDuration).SetEase(Ease.OutBounce);
            revealObject.DOFade(1, tweenDuration).SetEase(Ease.OutBounce);
            winsContainer.SetActive(wins != 0);
            if (winsContainer.activeSelf)
            {
                winsContainer.transform.localScale = Vector3.one;
                // The punch only widens the wins box, by 0.2 on the horizontal axis.
                winsContainer.transform.DOPunchScale(new Vector3(0.2f, 0, 0), 0.75f, 10, 1);    
            }
        }
        playerLabel.gameObject.SetActive(true);
    }

    public void SetWins(int wins)
    {
        this.wins = wins;
        winsLabel.text = wins.ToString();
    }

    private void OnDestroy()
    {
        playerLabel.rectTransform.DOKill();
        revealObject.DOKill();
    }
}

/*
 * Drives one challenge card on either the briefing or the end screen. On the briefing the card
 * offers a paid coin skip: Hide animates the card offscreen and then reports the skip through the
 * skip callback. On the end screen it shows completion and the multiplier earned by finished
 * active challenges. It also shows a collect button that passes reward, multiplier and doubler
 * count to the collect callback. The card's slot in the manager's ActiveChallenges decides its
 * entry and exit direction. A coin-update subscription taken in Init is dropped in OnDestroy.
 */
using DG.Tweening;
using Rekt.Challenges;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ChallengePanelItem : MonoBehaviour
{
    /// <summary>
    /// True while the collect button is shown; the owning screen uses this to find the next reward
    /// to collect.
    /// </summary>
    public bool CanCollect
    {
        get
        {
            return btnCollect.gameObject.activeSelf;
        }
    }
    /// <summary>
    /// True while the coin-skip button is shown; directional navigation only cycles through cards
    /// where this holds.
    /// </summary>
    public bool CanSkip
    {
        get
        {
            return btnSkipCoin.gameObject.activeSelf;
        }
    }
    public bool SkipSelected
    {
        get;
        private set;
    }

    [SerializeField]
    private Text txtTitle;
    [SerializeField]
    private Text txtDescription;
    [SerializeField]
    private Text txtReward;
    [SerializeField]
    private Text txtCoinDoublerReward;
    [SerializeField]
    private Text txtSkipPrice;

    [SerializeField]
    private Button btnSkipAd;
    [SerializeField]
    private Button btnSkipCoin;
    [SerializeField]
    private Button btnCollect;

    [SerializeField]
    private GameObject completedBanner;
    [SerializeField]
    private GameObject iconNew;
    [SerializeField]
    private GameObject iconMultiplier2X;
    [SerializeField]
    private GameObject iconMultiplier3X;
    [SerializeField]
    private GameObject coinDoublerIcon;

    private bool isEndScreen;
    private RectTransform myRect;
    private ChallengeInstance challenge;
    private UICoinsExplosion coinExplosion;
    private Color btnOverlayIdentColor;
    private bool btnSkipPressed;
    private Action<ChallengeInstance, ChallengePanelItem> skipCallback;
    private Action<ChallengeInstance, int, int> collectCallback;
    /// <summary>
    /// Reward captured at Init and used for the doubler preview, so a later change to
    /// challenge.Reward does not alter the preview.
    /// </summary>
    private int originalReward;
    /// <summary>
    /// Number of coin-doubler applications. It is passed to the collect callback, which multiplies
    /// the base reward by doublers + 1.
    /// </summary>
    private int doublers;

    public void UpdateCopy()
    {
        challenge.UpdateCopy();
        txtTitle.text = challenge.FormattedTitle;
        txtDescription.text = challenge.FormattedDescription;
    }

    /// <summary>
    /// Call once, right after the card is created. It subscribes to coin updates and adds click
    /// listeners, so a second call would register them again.
    /// </summary>
    public void Init(ChallengeInstance challenge, bool isEndScreen, Action<ChallengeInstance, int, int> collectCallback, Action<ChallengeInstance, ChallengePanelItem> skipCallback)
    {
        this.challenge = challenge;
        this.isEndScreen = isEndScreen;
        this.skipCallback = skipCallback;
        this.collectCallback = collectCallback;
        Coins.OnCoinsUpdated += OnCoinsUpdated;

        myRect = GetComponent<RectTransform>();
        coinExplosion = GetComponentInChildren<UICoinsExplosion>();
        txtTitle.text = challenge.FormattedTitle;
        txtDescription.text = challenge.FormattedDescription;
        txtReward.text = NumberFormat.ScoreToString(challenge.Reward);
        originalReward = challenge.Reward;

        iconNew.SetActive(false);
        SetCoinDoublerReward(0);

        if (!isEndScreen)
        {
            iconMultiplier2X.SetActive(false);
            iconMultiplier3X.SetActive(false);
            btnCollect.gameObject.SetActive(false);
            btnSkipAd.gameObject.SetActive(false);
            btnSkipCoin.gameObject.SetActive(true);
            completedBanner.SetActive(false);
            btnSkipCoin.onClick.AddListener(HandleSkipForCoin);
            txtSkipPrice.text = NumberFormat.ScoreToString(Coins.CHALLENGE_SKIP_PRICE);
            // Skip is offered only when the player can afford it. New and tutorial challenges are
            // never skippable, which overrides this check.
            btnSkipCoin.gameObject.SetActive(Coins.HasEnough(Coins.CHALLENGE_SKIP_PRICE));

            if (challenge.InstanceIsNew || challenge.InstanceIsTutorial)
            {
                btnSkipAd.gameObject.SetActive(false);
                btnSkipCoin.gameObject.SetActive(false);
            }

            if (challenge.InstanceIsNew)
            {
                ShowAsNew();
            }
        }
        else
        {
            btnSkipCoin.gameObject.SetActive(false);
            btnSkipAd.gameObject.SetActive(false);
            // Only the icon matching the current multiplier animates in, so at most one of 2X and
            // 3X appears.
            if (challenge.IsFinished)
            {
                TweenMultiplier(iconMultiplier2X, 2);
                TweenMultiplier(iconMultiplier3X, 3);
            }

            completedBanner.SetActive(challenge.IsFinished);
            if (challenge.IsFinished)
            {
                // Shows the raw reward with the multiplier appended. For example, reward 100 with
                // two finished challenges reads "100*2", while a multiplier of 1 shows just "100".
                txtReward.text = challenge.Reward + (GetMultiplier() > 1 ? "*" + GetMultiplier() : string.Empty);
                if (PlayerData.CoinDoubler)
                {
                    DoubleCoinReward();
                }
            }
            else
            {
                txtReward.text = challenge.Reward.ToString();
            }

            btnCollect.gameObject.SetActive(challenge.IsFinished);
            btnCollect.onClick.AddListener(Collect);
        }
    }

    /// <summary>
    /// An amount of 0 hides the doubler icon and text; any other amount shows them with a leading
    /// plus sign.
    /// </summary>
    private void SetCoinDoublerReward(int amount)
    {
        coinDoublerIcon.SetActive(!(amount == 0));
        txtCoinDoublerReward.gameObject.SetActive(!(amount == 0));
        txtCoinDoublerReward.text = "+ " + NumberFormat.ScoreToString(amount);
    }

    public void SelectSkipButton()
    {
        SkipSelected = true;
        EventSystem.current.SetSelectedGameObject(btnSkipCoin.gameObject);
    }

    public void DeselectSkipButton()
    {
        SkipSelected = false;
    }

    /// <summary>
    /// Each call raises the doubler count and previews the extra coins. With original reward 50 and
    /// multiplier 3, one call shows + 150 and a second shows + 300. Unfinished challenges are
    /// ignored.
    /// </summary>
    public void DoubleCoinReward()
    {
        if (challenge.IsFinished)
        {
            doublers++;
            SetCoinDoublerReward(originalReward * GetMultiplier() * doublers);
        }
    }

    public void Collect()
    {
        if (collectCallback != null)
        {
            // Coin burst size scales with the paid value. Reward 100 times multiplier 2 gives 200,
            // so t = 200/300 ≈ 0.67 and Lerp(10, 70, 0.67) rounds to 50 coins. Values of 300 or
            // more give 70.
            int multiplier = GetMultiplier();
            int newValue = challenge.Reward * multiplier;
            txtReward.text = NumberFormat.ScoreToString(newValue);
            float t = Mathf.Clamp01(newValue / 300f);
            int amount = Mathf.RoundToInt(Mathf.Lerp(10f, 70f, t));
            coinExplosion.Explode(amount, 0f, null);
            // Hiding the button makes CanCollect false, so the same card cannot be collected again
            // through submit input.
            btnCollect.gameObject.SetActive(false);
            collectCallback(challenge, multiplier, doublers);
        }
    }

    public void SetCoinExplosionTarget(RectTransform target)
    {
        if (coinExplosion != null)
        {
            coinExplosion.TweenTarget = target;
        }
    }

    public void Hide(bool challengeIsSkipped)
    {
        float duration = 0.35f;
        myRect.DORotate(GetOffscreenRotation(), duration).SetEase(Ease.InQuad);
        // The skip callback fires only after the card has left the screen, and only when the hide
        // was caused by a skip.
        myRect.DOAnchorPos(GetOffscreenPosition(), duration).SetEase(Ease.OutCubic).OnComplete(() =>
        {
            if (challengeIsSkipped && skipCallback != null)
            {
                skipCallback(challenge, this);
            }
        });
    }

    private void OnDestroy()
    {
        Coins.OnCoinsUpdated -= OnCoinsUpdated;
    }

    /// <summary>
    /// Keeps the skip button's visibility in step with the coin balance. The end screen and new or
    /// tutorial challenges are left alone, so their skip stays hidden.
    /// </summary>
    private void OnCoinsUpdated()
    {
        if (challenge.InstanceIsNew || challenge.InstanceIsTutorial)
        {
            return;
        }

        if (!isEndScreen)
        {
            btnSkipCoin.gameObject.SetActive(Coins.HasEnough(Coins.CHALLENGE_SKIP_PRICE));
        }
    }

    private void ShowAsNew()
    {
        float duration = 0.3f;
        // Cards enter one after another: slot 0 at once, slot 1 after 0.15 s, slot 2 after 0.3 s.
        float delay = GetIndex() * 0.15f;
        Vector3 targetRotation = myRect.eulerAngles;
        Vector2 targetPosition = myRect.anchoredPosition;
        myRect.eulerAngles = GetOffscreenRotation();
        myRect.anchoredPosition = GetOffscreenPosition();
        myRect.DORotate(targetRotation, duration, RotateMode.LocalAxisAdd).SetEase(Ease.InQuad).SetDelay(delay);
        myRect.DOAnchorPos(targetPosition, duration).SetEase(Ease.OutCubic).SetDelay(delay);
        iconNew.transform.localScale = Vector3.one;
        // The NEW badge pops 0.2 s after the card arrives. It becomes visible and plays its sound
        // only when that punch starts.
        iconNew.transform.DOPunchScale(Vector3.one * 0.3f, duration, 10, 1f).SetDelay(duration + delay + 0.2f).OnStart(() =>
        {
            iconNew.SetActive(true);
            Singleton<Audio>.Instance.PlayFMOD("UI/NewChallenge", false);
        });
    }

    private void HandleSkipAdWatched(bool watched)
    {
        if (watched)
        {
            Hide(true);
        }
    }

    private void HandleSkipForCoin()
    {
        // One skip per card: without this guard, a repeated click before the card is replaced
        // would charge the skip price again.
        if (btnSkipPressed)
        {
            return;
        }
        btnSkipPressed = true;
        Audio.PlayButtonSound();
        Coins.Remove(Coins.CHALLENGE_SKIP_PRICE);
        Hide(true);
    }

    /// <summary>
    /// Slot 0 exits and enters with a turn about the Y axis, slot 1 about the X axis, and any other
    /// slot about Y in the opposite direction. This pairs with the offsets below: 450 units left,
    /// down or right.
    /// </summary>
    private Vector3 GetOffscreenRotation()
    {
        int idx = GetIndex();
        if (idx == 0)
        {
            return new Vector3(0, -360f, 0);
        }
        else if (idx == 1)
        {
            return new Vector3(-360f, 0, 0);
        }
        else
        {
            return new Vector3(0, 360, 0);
        }
    }

    private Vector2 GetOffscreenPosition()
    {
        int idx = GetIndex();
        if (idx == 0)
        {
            return myRect.anchoredPosition + new Vector2(-450f, 0f);
        }
        else if (idx == 1)
        {
            return myRect.anchoredPosition + new Vector2(0f, -450f);
        }
        else
        {
            return myRect.anchoredPosition + new Vector2(450f, 0f);
        }
    }

    private void TweenMultiplier(GameObject icon, int target)
    {
        icon.SetActive(false);
        if (TestMultiply(target))
        {
            Transform button = icon.transform.childCount > 0 ? icon.transform.GetChild(0) : icon.transform;
            button.transform.localScale = Vector3.one;
            // Delay grows with sibling order; for example, sibling 2 waits 2 × 0.3 + 0.35 = 0.95
            // s.
            button.transform.DOPunchScale(Vector3.one * 0.3f, 0.3f, 10, 1f).SetDelay(transform.GetSiblingIndex() * 0.3f + 0.35f).OnStart(() =>
            {
                icon.SetActive(true);
                Singleton<Audio>.Instance.PlayFMOD("UI/ChallengeMultiplier", false);
            });
        }
    }

    private bool TestMultiply(int count)
    {
        return GetMultiplier() == count;
    }

    private int GetIndex()
    {
        // Returns -1 when the challenge is no longer in the manager's list, which falls through to
        // the right-hand offsets.
        return Array.IndexOf(Singleton<ChallengeManager>.Instance.ActiveChallenges, challenge);
    }

    private int GetMultiplier()
    {
        // The multiplier is the count of finished challenges among the active ones, skipping null
        // entries. It is 0 when none are finished.
        return Array.FindAll(Singleton<ChallengeManager>.Instance.ActiveChallenges, item => item != null && item.IsFinished).Length;
    }
}

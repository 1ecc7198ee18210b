/*
 * Drives the main menu screen. It wires its buttons and controller input to public Action
 * callbacks for the owning code to handle, and keeps the coin count, spinner price, notification
 * badges, the selected car's name and a queue of one-at-a-time menu messages up to date.
 * OnActivate moves the menu camera, refreshes these displays and subscribes to coin changes;
 * OnDeactivate undoes the subscriptions. Where swipe input is allowed, EasyTouch gestures are
 * hooked half a second after activation: a swipe that starts over the bottom bar steps the game
 * mode, any other swipe drags and then changes the menu car, and a tap on the car punches it and
 * raises a callback. SetReferences must run before activation, because OnActivate and the car
 * handlers use menuCar, car and cameraManager.
 */
using HedgehogTeam.EasyTouch;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MenuUI : GuiState {
    /// <summary>
    /// Raised by the button, controller and gesture handlers below; each raise checks for null, so
    /// having no subscriber is allowed.
    /// </summary>
    public System.Action OnStartGameClicked;
    public System.Action OnSpinClicked;
    public System.Action OnStoreClicked;
    public System.Action OnSettingsClicked;
    public System.Action OnStatsClicked;
    public System.Action OnLevelSelectClicked;
    public System.Action OnSelectNextModeClicked;
    public System.Action OnSelectPreviousModeClicked;
    public System.Action OnCarSelectionClicked;
    public System.Action OnMenuCarTapped;
    public System.Action OnQuitGameTapped;

    [SerializeField]
    private MenuMessageUI menuMessageTemplate;
    [SerializeField]
    private MenuMessageLibrary menuMessageLibrary;
    [SerializeField]
    private GameObject menuMessageBackground;
    [SerializeField]
    private GameObject coinOnlySpinner;
    [SerializeField]
    private GameObject newCarIcon;
    [SerializeField]
    private GameObject newLevelIcon;
    [SerializeField]
    private GameObject newStoreUpdateIcon;
    [SerializeField]
    private GameObject newCheatsIcon;
    [SerializeField]
    private Button gamepadUnlockBoxButton;
    [SerializeField]
    private Button categorySelectionButton;
    [SerializeField]
    private Button categorySelectionLeftButton;
    [SerializeField]
    private Button categorySelectionRightButton;
    [SerializeField]
    private Button startButton;
    [SerializeField]
    private Button modeLeftButton;
    [SerializeField]
    private Button modeRightButton;
    [SerializeField]
    private Button settingsButton;
    [SerializeField]
    private Button statsButton;
    [SerializeField]
    private Button levelSelectButton;
    [SerializeField]
    private Button vehicleSelectButton;
    [SerializeField]
    private Button spinnerButton;
    [SerializeField]
    private Button storeButton;
    [SerializeField]
    private Text startButtonText;
    [SerializeField]
    private Text multiplayerAmountText;
    [SerializeField]
    private MenuMultiplayerAmountButton multiplayerAmountButton;
    [SerializeField]
    private GameObject interactionBlocker;
    [SerializeField]
    private RectTransform bottomBar;
    [SerializeField]
    private RectTransform modeInfoPopup;
    [SerializeField]
    private Text modeInfoPopupText;
    [SerializeField]
    private Text spinPriceText;
    [SerializeField]
    private Text mainMenuMsg;
    [SerializeField]
    private Text coinsText;
    [SerializeField]
    private UICoinsExplosion coinExplosion;

    /// <summary>
    /// Set by SetReferences; used unchecked by activation, car stepping, swipes and taps.
    /// </summary>
    private MenuCar menuCar;
    private Car car;
    private CameraManager cameraManager;
    /// <summary>
    /// The one message on screen, or null. CheckForMenuMessages and SpawnMenuMessage both return
    /// early while it is set, so at most one exists.
    /// </summary>
    private MenuMessageUI currentMessage;
    /// <summary>
    /// Seconds the mode popup stays in before it slides back out.
    /// </summary>
    private float modeInfoPopupDuration = 3f;
    private int swipeFingerIndex = -1; // register which fingerindex initiated swipe (ignore 2nd fingers)
    private bool modeSelectionSwipe;
    private MenuCameraMovement menuCameraMovement;
    /// <summary>
    /// Idle seconds counted by OnUpdate; once past menuCameraMoveDelay the automatic camera
    /// movement starts.
    /// </summary>
    private float menuCameraMoveTimer = 0f;
    private float menuCameraMoveDelay = 20f;
    private bool menuCameraMoving;

    /// <summary>
    /// While true, the start button shows the multiplayer amount instead of its text. Cancel, Up,
    /// Down and deactivation all clear it.
    /// </summary>
    public bool SelectingMultiplayerAmount { get; private set; }

    public void SetReferences(MenuCar menuCar, Car car, CameraManager cameraManager) {
        this.menuCar = menuCar;
        this.car = car;
        this.cameraManager = cameraManager;
    }

    public void PlayCoinExplosion(int amount, System.Action onDone) {
        coinExplosion.Explode(amount, 0, onDone);
    }

    public void ShowModeInfoPopup(ModeName mode) {
        // Kills any running slide so that a repeat call restarts the animation instead of stacking
        // tweens on the same anchor.
        modeInfoPopup.DOKill();
        const float BACKDROP_DISTANCE = -10f;
        const float POPUP_DISTANCE = 40f;
        // Both tweens are created at once. The first brings the popup to y = -10 over 0.5 s, and
        // the second waits modeInfoPopupDuration before returning it to y = 40. With 3 s, a call
        // at t = 0 is in by 0.5 s and starts leaving at 3 s.
        modeInfoPopup.DOAnchorPosY(BACKDROP_DISTANCE, 0.5f).SetEase(Ease.OutElastic, 1.5f, 1f);
        modeInfoPopup.DOAnchorPosY(POPUP_DISTANCE, 0.5f).SetDelay(modeInfoPopupDuration);
        // The key is built from the lower-cased enum name, so each mode needs its own
        // "mainmenu-info-" entry.
        modeInfoPopupText.text = Localization.Instance.LocalizationModel.GetText("mainmenu-info-" + mode.ToString().ToLower());
    }

    public void UpdateStartButtonText(ModeName mode) {
        startButtonText.text = Localization.Instance.LocalizationModel.GetText("mainmenu-start-" + mode.ToString().ToLower());
    }

    public void SetMainMessage(string s) {
        mainMenuMsg.text = s;
    }

    public void SetSelectingMultiplayerAmount(bool active) {
        SelectingMultiplayerAmount = active;
        startButtonText.gameObject.SetActive(!SelectingMultiplayerAmount);
        multiplayerAmountText.gameObject.SetActive(SelectingMultiplayerAmount);
        multiplayerAmountButton.SetActive(SelectingMultiplayerAmount);
    }

    /// <summary>
    /// Registers the button listeners, so it relies on being run once.
    /// </summary>
    protected override void OnInitialize() {
        settingsButton.onClick.AddListener(OnTapSettings);
        statsButton.onClick.AddListener(OnTapStats);
        levelSelectButton.onClick.AddListener(OnTapLevelSelect);
        vehicleSelectButton.onClick.AddListener(OnTapVehicleSelectionButton);
        startButton.onClick.AddListener(OnStartButtonTapped);
        spinnerButton.onClick.AddListener(OnCoinOnlySpinnerClicked);
        categorySelectionButton.onClick.AddListener(OnTapSelectionButton);
        categorySelectionLeftButton.onClick.AddListener(OnTapSelectionLeftButton);
        categorySelectionRightButton.onClick.AddListener(OnTapSelectionRightButton);
        modeLeftButton.onClick.AddListener(OnTapModeLeftButton);
        modeRightButton.onClick.AddListener(OnTapModeRightButton);
        storeButton.onClick.AddListener(OnTapStoreButton);

        // The template is kept inactive and is only cloned by SpawnMenuMessage.
        menuMessageTemplate.gameObject.SetActive(false);
        multiplayerAmountButton.SetActive(false);

        SetMainMessage(string.Empty);
    }

    protected override void OnActivate() {
        if (PlatformDependent.AllowSwipeInput) {
            // The IsActive check stops a subscription if the menu was left during the 0.5 s delay.
            // Otherwise OnDeactivate would already have run its unsubscribe, and the handlers
            // would stay attached.
            CoroutineHelper.Delay(() => { if (IsActive) SubscribeEasytouchEvents(); }, 0.5f);
        }

        // This must come before ShowNotificationsIfNeeded, which shows the store badge only while
        // the store button is active.
        storeButton.gameObject.SetActive(PlatformDependent.FreeToPlay);

        cameraManager.MenuCamera.MoveMenuCameraToPosition(Positions.CameraMenuCar, true);
        UpdateMainMenuMessage();
        // The spinner is only hidden here, never re-shown.
        if (car.AllItemsInSpinnerOwned()) {
            coinOnlySpinner.gameObject.SetActive(false);
        }
        ShowNotificationsIfNeeded();
        CheckForMenuMessages();

        // OnCoinsUpdated starts an animated count, and UpdateCoinInventory(true) then kills it and
        // sets the text at once. The net effect is instant text plus a refreshed spinner button.
        // Later coin changes animate through the subscription, which OnDeactivate removes.
        OnCoinsUpdated();
        UpdateCoinInventory(true);
        Coins.OnCoinsUpdated += OnCoinsUpdated;

        // Looked up once and cached. If none exists, OnUpdate skips the idle movement.
        if (menuCameraMovement == null) {
            menuCameraMovement = GameObject.FindObjectOfType<MenuCameraMovement>();
        }
    }

    /// <summary>
    /// The idle timer only counts while the camera is still. Once it passes 20 s, the movement
    /// starts and the timer goes back to 0. While the camera is moving, any key stops it and
    /// counting restarts from 0. Input.anyKey is only read while moving, so key presses do not
    /// delay the first start.
    /// </summary>
    protected override void OnUpdate() {
        base.OnUpdate();

        if (menuCameraMovement != null) {
            if (!menuCameraMoving) {
                menuCameraMoveTimer += Time.deltaTime;
                if (menuCameraMoveTimer > menuCameraMoveDelay) {
                    menuCameraMoving = true;
                    menuCameraMoveTimer = 0f;
                    menuCameraMovement.MoveTransform();
                }
            } else if (Input.anyKey) {
                menuCameraMoveTimer = 0;
                menuCameraMoving = false;
                menuCameraMovement.ResetMovement();
            }
        }
    }

    private void OnCoinsUpdated() {
        UpdateCoinInventory();
        UpdateCoinSpinnerButton();
    }

    public void UpdateCoinInventory(bool instant = false) {
        // Killing the text tween first lets a new amount replace a scramble that is still running.
        // The animated path scrambles numerals for 0.5 s after a 0.05 s delay.
        coinsText.DOKill();
        if (instant) {
            coinsText.text = NumberFormat.ScoreToString(Coins.Amount);
        } else {
            coinsText.DOText(NumberFormat.ScoreToString(Coins.Amount), 0.5f, false, ScrambleMode.Numerals).SetEase(Ease.InQuad).SetDelay(0.05f);
        }
    }

    /// <summary>
    /// In free-to-play the spinner is always clickable. Otherwise it is clickable only with enough
    /// coins for a spin, and the price is shown greyed when coins fall short.
    /// </summary>
    private void UpdateCoinSpinnerButton() {
        if (PlatformDependent.FreeToPlay) {
            spinnerButton.interactable = true;
            spinPriceText.text = NumberFormat.ScoreToString(Coins.SPIN_PRICE);
        } else {
            spinnerButton.interactable = Coins.HasEnough(Coins.SPIN_PRICE);
            if (Coins.HasEnough(Coins.SPIN_PRICE)) {
                spinPriceText.text = NumberFormat.ScoreToString(Coins.SPIN_PRICE);
            } else {
                spinPriceText.text = StringHelper.WrapInColor(NumberFormat.ScoreToString(Coins.SPIN_PRICE), "#545454FF");
            }
        }
    }

    /// <summary>
    /// swipe in bottom area of the screen -- changes gamemode
    /// swipe anywhere else on the screen changes carmodel
    /// </summary>
    private void SubscribeEasytouchEvents() {
        EasyTouch.On_SwipeStart += OnSwipeStart;
        EasyTouch.On_SwipeEnd += OnSwipeEnd;
        EasyTouch.On_Swipe += OnSwipe;
        EasyTouch.On_SimpleTap += OnSimpleTap;
    }

    /// <summary>
    /// Removes the four gesture handlers added in SubscribeEasytouchEvents.
    /// </summary>
    private void UnsubscribeEasytouch() {
        EasyTouch.On_SwipeStart -= OnSwipeStart;
        EasyTouch.On_SwipeEnd -= OnSwipeEnd;
        EasyTouch.On_Swipe -= OnSwipe;
        EasyTouch.On_SimpleTap -= OnSimpleTap;
    }

    protected override void OnDeactivate() {
        if (PlatformDependent.AllowSwipeInput) {
            UnsubscribeEasytouch();
        }

        Coins.OnCoinsUpdated -= OnCoinsUpdated;
        // Clears multiplayer amount selection so that the menu shows the start text again when it
        // next opens.
        SetSelectingMultiplayerAmount(false);
    }

    private void ShowNotificationsIfNeeded() {
        // Hides all four badges first; only the ones collected below come back, when their
        // animation starts.
        newCarIcon.SetActive(false);
        newLevelIcon.SetActive(false);
        newStoreUpdateIcon.SetActive(false);
        newCheatsIcon.SetActive(false);
        List<GameObject> notifications = new List<GameObject>();
        if (Singleton<Car>.Instance.AnyUnlockable()) {
            notifications.Add(newCarIcon);
        }
        // The timeout in minutes is turned into seconds, minus the seconds since the last free
        // shop coin. Zero or below means the wait is over.
        var timeLeftInSeconds = Coins.FREE_COINS_SHOP_TIMEOUT_MINUTES * 60 - TimeHelper.SecondsElapsed(PlayerData.LastFreeCoinInShopTime);
        // The store badge also needs the store button visible and at least one quit session
        // recorded.
        if (timeLeftInSeconds <= 0 && storeButton.gameObject.activeSelf && PlayerData.SessionsQuit > 0) {
            notifications.Add(newStoreUpdateIcon);
        }
        // && binds tighter than ||. The level badge shows when City or SkatePark is unlocked but
        // not yet seen, or is affordable but still locked.
        if (PlayerData.LevelUnlocked(LevelName.City) && !PlayerData.HasSeenLevel(LevelName.City) ||
            PlayerData.LevelUnlocked(LevelName.SkatePark) && !PlayerData.HasSeenLevel(LevelName.SkatePark) ||
            Coins.HasEnough(Coins.LevelPrice(LevelName.City)) && !PlayerData.LevelUnlocked(LevelName.City) ||
            Coins.HasEnough(Coins.LevelPrice(LevelName.SkatePark)) && !PlayerData.LevelUnlocked(LevelName.SkatePark)) {
            notifications.Add(newLevelIcon);
        }
        if (PlatformDependent.FreeToPlay && PlayerData.BoughtCheats && !PlayerData.HasSeenCheats) {
            notifications.Add(newCheatsIcon);
        }

        const float ANIM_DURATION = 0.3f;
        const float MIN_DELAY = 0.1f;
        const float DELAY_BETWEEN = 0.35f;
        // The badges appear in a stagger: the first at 0.1 s, then 0.45 s, 0.8 s and 1.15 s, each
        // 0.35 s after the last.
        float animDelay = MIN_DELAY;
        for (int notificationIndex = 0; notificationIndex < notifications.Count; ++notificationIndex) {
            GameObject notification = notifications[notificationIndex];
            // Resets the scale so that a punch cut off on an earlier activation does not leave the
            // badge at an odd size.
            notification.transform.localScale = Vector3.one;
            // notification is declared inside the loop, so each OnStart closure activates and
            // sounds for its own badge at the moment its punch begins.
            notification.transform.DOPunchScale(Vector3.one * 0.3f, ANIM_DURATION, 10, 1).SetDelay(animDelay).OnStart(() => {
                notification.SetActive(true);
                Singleton<Audio>.Instance.PlayFMOD("UI/NewNotification");
            });
            animDelay += DELAY_BETWEEN;
        }
    }

    /// <summary>
    /// Left and Right step the mode when the start button is selected, or step the car when the
    /// category button is selected. Up and Down only leave multiplayer amount selection. With
    /// nothing selected, the input is spent selecting an element.
    /// </summary>
    protected override void OnNavigateInput(MoveDirection direction) {
        GameObject selected = EventSystem.current.currentSelectedGameObject;
        if (selected != null) {
            switch (direction) {
                case MoveDirection.Left:
                    if (selected == startButton.gameObject) {
                        OnTapModeLeftButton();
                    } else if (selected == categorySelectionButton.gameObject) {
                        OnTapSelectionLeftButton();
                    }
                    break;
                case MoveDirection.Right:
                    if (selected == startButton.gameObject) {
                        OnTapModeRightButton();
                    } else if (selected == categorySelectionButton.gameObject) {
                        OnTapSelectionRightButton();
                    }
                    break;
                case MoveDirection.Up:
                case MoveDirection.Down:
                    if (SelectingMultiplayerAmount) {
                        SetSelectingMultiplayerAmount(false);
                    }
                    break;
                default:
                    break;
            }
        } else {
            SelectElementForControllerInput(false);
        }
    }

    /// <summary>
    /// Opens the message on screen, if any.
    /// </summary>
    protected override void OnOptionInput() {
        if (currentMessage != null) {
            currentMessage.Open();
        }
    }

    protected override void OnCancelInput() {
        // Cancel first leaves multiplayer amount selection. Quit is raised only when that
        // selection is not active.
        if (SelectingMultiplayerAmount) {
            SetSelectingMultiplayerAmount(false);
        } else {
            if (OnQuitGameTapped != null) OnQuitGameTapped();
        }
    }

    private void OnTapModeRightButton() {
        Audio.PlayButtonSound();
        if (OnSelectNextModeClicked != null) OnSelectNextModeClicked();
    }

    private void OnTapModeLeftButton() {
        Audio.PlayButtonSound();
        if (OnSelectPreviousModeClicked != null) OnSelectPreviousModeClicked();
    }

    private void OnTapSelectionButton() {
        var selectedCar = car.SingleplayerSelectedCarIndex;
        // A locked car blocks this button silently, with no sound and no callback. The vehicle
        // select button below raises the same callback without that check.
        if (!car.IsCarUnlocked(selectedCar)) {
            return;
        }

        Audio.PlayButtonSound();
        if (OnCarSelectionClicked != null) OnCarSelectionClicked();
    }

    private void OnTapVehicleSelectionButton() {
        Audio.PlayButtonSound();
        if (OnCarSelectionClicked != null) OnCarSelectionClicked();
    }

    private void OnTapSelectionRightButton() {
        // Steps the selected index by one and passes false as the second argument; the left step
        // passes true.
        var newCarIndex = car.SingleplayerSelectedCarIndex;
        newCarIndex++;
        menuCar.VehicleParent.VehicleChanger.ChangeCarTo(newCarIndex, false);
        // Kill and reset the scale so that rapid taps restart the message punch from normal size.
        mainMenuMsg.transform.DOKill();
        mainMenuMsg.transform.localScale = Vector3.one;
        mainMenuMsg.transform.DOPunchScale(Vector3.one * 0.1f, 0.09f);
        // Refreshes the car name, start text and start button state from
        // car.SingleplayerSelectedCarIndex.
        UpdateMainMenuMessage();
    }

    private void OnTapSelectionLeftButton() {
        var newCarIndex = car.SingleplayerSelectedCarIndex;
        newCarIndex--;
        menuCar.VehicleParent.VehicleChanger.ChangeCarTo(newCarIndex, true);
        mainMenuMsg.transform.DOKill();
        mainMenuMsg.transform.localScale = Vector3.one;
        mainMenuMsg.transform.DOPunchScale(Vector3.one * 0.1f, 0.09f);
        UpdateMainMenuMessage();
    }

    private void OnSwipeStart(Gesture gesture) {
        // Only the first finger starts a swipe; later fingers are ignored until it ends.
        if (swipeFingerIndex != -1) {
            return;
        }

        // The blocker stays up for the whole swipe. Whether the swipe changes the mode or the car
        // is decided once here, by whether it starts over the bottom bar.
        interactionBlocker.SetActive(true);
        swipeFingerIndex = gesture.fingerIndex;
        if (gesture.IsOverRectTransform(bottomBar)) {
            modeSelectionSwipe = true;
        } else {
            modeSelectionSwipe = false;
        }
    }

    private void OnSwipe(Gesture gesture) {
        if (swipeFingerIndex != gesture.fingerIndex) {
            return;
        }

        if (modeSelectionSwipe) {
            return;
        }

        // The car follows the finger. For a drag of 200 px to the right, startPosition - position
        // gives x = -200, so PullCar receives 2.
        var deltaPosition = gesture.startPosition - gesture.position;
        menuCar.VehicleParent.PullCar(-deltaPosition.x * 0.01f);
    }

    /// <summary>
    /// Only the finger that started the swipe can end it; this frees the slot with -1 and lowers
    /// the blocker.
    /// </summary>
    private void OnSwipeEnd(Gesture gesture) {
        if (swipeFingerIndex != gesture.fingerIndex) {
            return;
        }
        swipeFingerIndex = -1;
        interactionBlocker.SetActive(false);
        if (modeSelectionSwipe) {
            if (gesture.swipe == EasyTouch.SwipeDirection.Left) {
                OnTapModeLeftButton();
            } else if (gesture.swipe == EasyTouch.SwipeDirection.Right) {
                OnTapModeRightButton();
            }
        } else {
            // Releases the drag before stepping. Swiping left brings the next car and swiping
            // right the previous one, like pushing a carousel.
            menuCar.VehicleParent.UnpullCar();
            switch (gesture.swipe) {
                case EasyTouch.SwipeDirection.Left:
                    OnTapSelectionRightButton();
                    break;
                case EasyTouch.SwipeDirection.Right:
                    OnTapSelectionLeftButton();
                    break;
                default:
                    break;
            }
        }
    }

    private void OnSimpleTap(Gesture gesture) {
        // Taps on UI elements are left to the UI.
        if (gesture.IsOverUIElement()) {
            return;
        }

        Vector3 carHitPosition = Vector3.zero;
        if (MenuCarTapped(gesture.position, out carHitPosition)) {
            Singleton<Audio>.Instance.PlayFMOD("UI/SelectCar");
            // Punches the car along the direction from the camera to the hit point. The callback
            // follows 0.25 s later, and only if the menu is still active by then.
            menuCar.VehicleParent.PunchCarDirection((carHitPosition - cameraManager.MenuCamera.transform.position).normalized);
            CoroutineHelper.Delay(() => {
                if (IsActive && OnMenuCarTapped != null) {
                    OnMenuCarTapped();
                }
            }, 0.25f);
        }
    }

    /// <summary>
    /// Casts a ray from the menu camera through the screen point. It returns true only when the
    /// nearest hit carries the menu car's VehicleParent, and then outputs the hit point; otherwise
    /// the output is zero.
    /// </summary>
    public bool MenuCarTapped(Vector2 screenPosition, out Vector3 carHitPosition) {
        carHitPosition = Vector3.zero;
        RaycastHit hit;
        var ray = cameraManager.MenuCamera.Camera.ScreenPointToRay(screenPosition);
        if (Physics.Raycast(ray, out hit)) {
            if (hit.transform != null) {
                var vehicleParent = hit.transform.GetComponent<VehicleParent>();
                if (vehicleParent == menuCar.VehicleParent) {
                    carHitPosition = hit.point;
                    return true;
                }
            }
        }
        return false;
    }

    private void CheckForMenuMessages() {
        if (currentMessage != null) {
            return;
        }
        // Messages wait until enough sessions have passed since the last one.
        if (PlayerData.SessionsSinceLastMessage < menuMessageLibrary.SessionsBetweenMessages) {
            return;
        }

        // Shows the first message in library order that is both unseen and available, and resets
        // the session counter.
        foreach (var menuMessage in menuMessageLibrary.Messages) {
            if (PlayerData.HasSeenMessage(menuMessage.id) || !menuMessage.IsAvailable()) {
                continue;
            }
            PlayerData.SessionsSinceLastMessage = 0;
            SpawnMenuMessage(menuMessage);
            break;
        }
    }

    private void SpawnMenuMessage(MenuMessageData data) {
        if (currentMessage != null) {
            return;
        }
        UnityEngine.UI.Image[] highlights = null;
        // Each highlight name is looked up among this menu's children as an Image. highlights
        // stays null when the data lists none.
        if (data.highlightNames != null && data.highlightNames.Length > 0) {
            highlights = new UnityEngine.UI.Image[data.highlightNames.Length];
            for (int imgIndex = 0; imgIndex < highlights.Length; ++imgIndex) {
                highlights[imgIndex] = GameObjectHelper.FindChildComponentByName<UnityEngine.UI.Image>(gameObject, data.highlightNames[imgIndex]);
            }
        }
        // The clone goes under the template's parent so that it shares the template's layout.
        currentMessage = GameObject.Instantiate(menuMessageTemplate, menuMessageTemplate.transform.parent);
        currentMessage.Setup(data.id, data.LocalizedTitle, data.LocalizedBody, highlights, menuMessageBackground);
        currentMessage.OnClosed += OnMenuMessageClosed;
    }

    /// <summary>
    /// Marks the message seen, destroys it and checks for the next one. Because the counter was set
    /// to 0 when this message spawned, the check shows another only if SessionsBetweenMessages is 0
    /// or less.
    /// </summary>
    private void OnMenuMessageClosed() {
        if (currentMessage == null) {
            return;
        }
        PlayerData.SetMessageSeen(currentMessage.ID);
        Destroy(currentMessage.gameObject);
        currentMessage = null;
        CheckForMenuMessages();
    }

    /// <summary>
    /// Sets the message to "&lt;prefix&gt; : &lt;car name&gt;" and the start text from the saved
    /// mode. It disables starting for a locked car.
    /// </summary>
    private void UpdateMainMenuMessage() {
        var selectedCar = car.SingleplayerSelectedCarIndex;
        string carPrefix = Singleton<Localization>.Instance.LocalizationModel.GetText("mainmenu-carselection-car");
        string selectedCarName = car.CarName(selectedCar);
        string msg = carPrefix + " : " + selectedCarName;
        SetMainMessage(msg);

        startButtonText.text = Localization.Instance.LocalizationModel.GetText("mainmenu-start-" + PlayerData.SelectedMode.ToString().ToLower());

        SetStartButtonInteractable(car.IsCarUnlocked(selectedCar));
    }

    /// <summary>
    /// The mode arrows are hidden rather than disabled, so mode stepping is unavailable while the
    /// car is locked.
    /// </summary>
    private void SetStartButtonInteractable(bool enabled) {
        startButton.interactable = enabled;
        modeLeftButton.gameObject.SetActive(enabled);
        modeRightButton.gameObject.SetActive(enabled);
    }

    private void OnStartButtonTapped() {
        Audio.PlayButtonSound();
        if (OnStartGameClicked != null) OnStartGameClicked();
    }

    private void OnTapStats() {
        Audio.PlayButtonSound();
        if (OnStatsClicked != null) OnStatsClicked();
    }

    private void OnCoinOnlySpinnerClicked() {
        Audio.PlayButtonSound();
        if (OnSpinClicked != null) OnSpinClicked();
    }

    private void OnTapStoreButton() {
        Audio.PlayButtonSound();
        if (OnStoreClicked != null) OnStoreClicked();
    }

    private void OnTapSettings() {
        Audio.PlayButtonSound();
        if (OnSettingsClicked != null) OnSettingsClicked();
    }

    private void OnTapLevelSelect() {
        Audio.PlayButtonSound();
        if (OnLevelSelectClicked != null) OnLevelSelectClicked();
    }
}

/*
 * Base class for a UI screen that reacts to controller input while it is shown. SetActive is the
 * entry point: showing the screen initialises it once, calls OnActivate, selects a default element
 * and subscribes to the static DetectInput events, and hiding it reverses this. Update turns
 * Rewired button presses into the virtual On…Input hooks, while axis navigation arrives through
 * the DetectInput event and also plays a navigation sound. Input is blocked for a short time after
 * activation and while the debug panel is visible.
 */
using DG.Tweening;
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GuiState : MonoBehaviour
{
    [SerializeField] protected GameObject selectOnControllerInput;
    
    public bool IsActive => gameObject.activeSelf;
    public float ActiveTime => activeTime;

    private bool isInitialized;
    private Selectable lastSelectedElement;
    private Player player;
    private float activeTime;
    private float allowControllerInputAfter = 0.1f;
    /// <summary>
    /// Blocks input for the first 0.1 seconds after activation, so the press that opened the screen
    /// doesn't also act on it.
    /// </summary>
    private bool AllowControllerInput => !DebugPanelOpened && activeTime > allowControllerInputAfter;
    private bool DebugPanelOpened => SRDebug.Instance != null && SRDebug.Instance.IsDebugPanelVisible;
    private Selectable playedNavAudioForElement;
    
    public enum NavigateDirection
    {
        Up,
        Down,
        Left,
        Right
    }

    /// <summary>
    /// Does nothing when the state is unchanged, so subscribing only happens on a real change and
    /// handlers aren't added twice.
    /// </summary>
    public virtual void SetActive(bool visible)
    {
        if (gameObject.activeSelf == visible)
        {
            return;
        }
        
        gameObject.SetActive(visible);
        // Resetting activeTime here restarts the input block on every show and hide.
        activeTime = 0;
        if (visible)
        {
            InitializeIfNeeded();
            OnActivate();
            // Forced selection replaces whatever was selected before, so the screen opens on its
            // own default element.
            SelectElementForControllerInput(true);
            
            DetectInput.OnAxisEventSent += OnAxisEventDataSent;
            DetectInput.OnInputDetected += OnInputDetected;
        }
        else
        {
            OnDeactivate();
            // Clearing the selection keeps a hidden screen's element from staying selected for the
            // next screen.
            EventSystem.current.SetSelectedGameObject(null);
            
            DetectInput.OnAxisEventSent -= OnAxisEventDataSent;
            DetectInput.OnInputDetected -= OnInputDetected;
        }
    }
    
    /// <summary>
    /// Unsubscribes again in case the object is destroyed while visible; removing a handler that
    /// isn't attached does nothing.
    /// </summary>
    protected virtual void OnDestroy()
    {
        DetectInput.OnAxisEventSent -= OnAxisEventDataSent;
        DetectInput.OnInputDetected -= OnInputDetected;
    }

    /// <summary>
    /// Keyboard or joystick input only fills an empty selection; other controller types are
    /// ignored.
    /// </summary>
    private void OnInputDetected(ControllerType controller)
    {
        switch (controller)
        {
            case ControllerType.Keyboard:
            case ControllerType.Joystick:
                SelectElementForControllerInput(false);
                break;
        }
    }
    
    public virtual void SelectElementForControllerInput(bool forceSelection)
    {
        if (DebugPanelOpened)
        {
            return;
        }
        
        // Without forcing, an existing selection is kept.
        if (!forceSelection && EventSystem.current.currentSelectedGameObject != null)
        {
            return;
        }
        
        // Selects only when DetectInput reports that selection should be shown and a default
        // element is set.
        if (DetectInput.ShowSelected && selectOnControllerInput != null)
        {
            EventSystem.current.SetSelectedGameObject(selectOnControllerInput);
            UpdateLastSelectedElementForNavigationSound();
        }
    }

    protected virtual void OnActivate()
    {
    }

    protected virtual void OnDeactivate()
    {
    }

    protected virtual void OnInitialize()
    {
    }

    protected virtual void OnSubmitInput()
    {
    }

    protected virtual void OnSelectInput()
    {
    }

    protected virtual void OnCancelInput()
    {
    }

    protected virtual void OnOptionInput()
    {
    }
    
    protected virtual void OnAlternateOptionInput()
    {
    }

    protected virtual void OnUpdate()
    {
    }
    
    protected virtual void OnNavigateInput(MoveDirection direction)
    {
    }

    /// <summary>
    /// OnUpdate and the activeTime count run every frame, even while input is blocked or no player
    /// exists.
    /// </summary>
    private void Update()
    {
        OnUpdate();
        activeTime += Time.unscaledDeltaTime;
        if (player == null || !AllowControllerInput)
        {
            return;
        }
        
        // Buttons are read by Rewired action id, and each pressed action calls its hook in this
        // order, so several hooks can run in one frame.
        var optionInput = player.GetButtonDown(30);
        var additionalOptionInput = player.GetButtonDown(37);
        var submitInput = player.GetButtonDown(9);
        var cancelInput = player.GetButtonDown(10) || AndroidBackButton.Down();
        var selectInput = player.GetButtonDown(38);
        
        if (optionInput)
        {
            OnOptionInput();
        }
        
        if (additionalOptionInput)
        {
            OnAlternateOptionInput();
        }
        
        if (submitInput)
        {
            OnSubmitInput();
        }

        if (cancelInput)
        {
            OnCancelInput();
        }
        
        if (selectInput)
        {
            OnSelectInput();
        }
    }

    /// <summary>
    /// OnInitialize runs at most once per instance, on the first show; the player stays null if
    /// Rewired has no players then, and Update then skips all button handling.
    /// </summary>
    private void InitializeIfNeeded()
    {
        if (isInitialized)
        {
            return;
        }

        isInitialized = true;
        OnInitialize();

        if (ReInput.players != null)
        {
            player = ReInput.players.GetPlayer(0);
        }
    }

    private void UpdateLastSelectedElementForNavigationSound()
    {
        if (EventSystem.current.currentSelectedGameObject != null)
        {
            lastSelectedElement = EventSystem.current.currentSelectedGameObject.GetComponent<Selectable>();
        }
    }
    
    /// <summary>
    /// Axis events are handed to OnNavigateInput only after the activation delay and while no debug
    /// panel is open.
    /// </summary>
    private void OnAxisEventDataSent(AxisEventData data)
    {
        if (!AllowControllerInput)
        {
            return;
        }
        
        OnNavigateInput(data.moveDir);
        
        CheckNavigationAudio(data);
    }

    /// <summary>
    /// Plays at most one sound per selected element: playedNavAudioForElement records the element
    /// it was last played for.
    /// </summary>
    private void CheckNavigationAudio(AxisEventData data)
    {
        if (lastSelectedElement == null)
        {
            UpdateLastSelectedElementForNavigationSound();
        }
        
        // If we are still null or we did already play the navigation sound for this particular element, abort
        if (lastSelectedElement == null || lastSelectedElement == playedNavAudioForElement)
        {
            return;
        }

        // Despite its name, hitSelectableBorder is true when a neighbouring selectable exists in
        // the direction moved, meaning the move will change the selection.
        var hitSelectableBorder = false;
        switch (data.moveDir)
        {
            case MoveDirection.Left:
                hitSelectableBorder = lastSelectedElement.FindSelectableOnLeft() != null;
                break;
            case MoveDirection.Up:
                hitSelectableBorder = lastSelectedElement.FindSelectableOnUp() != null;
                break;
            case MoveDirection.Right:
                hitSelectableBorder = lastSelectedElement.FindSelectableOnRight() != null;
                break;
            case MoveDirection.Down:
                hitSelectableBorder = lastSelectedElement.FindSelectableOnDown() != null;
                break;
        }

        if (hitSelectableBorder)
        {
            playedNavAudioForElement = lastSelectedElement;
            Audio.PlayNavigationSound();
            // Re-reads the selection so the next check compares against the newly selected
            // element.
            UpdateLastSelectedElementForNavigationSound();
        }
    }
}

/*
 * Lets the player pick controller orientation by paging a snapping scroll view. Page 0 means
 * PlayerData.HorizontalRemote is false, and page 1 means true. Activation opens the page for the
 * stored flag. Each page change moves the highlight outline to that page's child, and the choice
 * is written back on deactivation.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using UnityEngine.EventSystems;

public class ControlSchemeUI : GuiState
{
    public System.Action OnBackTapped;

    [SerializeField]
    private Button backButton;

    [SerializeField]
    private ScrollSnap scrollSnap;

    [SerializeField]
    private ScrollRect scrollRect;

    private Outline currentSelection;

    /// <summary>
    /// -1 means no page has been seen yet, so the first page change always applies.
    /// </summary>
    private int selectedOrientation = -1;

    protected override void OnInitialize()
    {
        // Turns off every outline so that only the current page's outline is ever lit.
        foreach (Outline outline in scrollRect.content.GetComponentsInChildren<Outline>())
        {
            outline.enabled = false;
        }
        backButton.onClick.AddListener(OnBackButtonTapped);
        scrollSnap.onPageChange += ScrollSnap_onPageChange;
        scrollSnap.Initialize();
    }

    private void ScrollSnap_onPageChange(int page)
    {
        if (selectedOrientation == page)
            return;

        selectedOrientation = page;
        if (currentSelection != null) currentSelection.enabled = false;
        if (page >= 0 && page < scrollRect.content.childCount)
        {
            var child = scrollRect.content.GetChild(page);
            // Includes inactive children, so a disabled outline is still found.
            currentSelection = child.GetComponentInChildren<Outline>(true);
        }            
        if (currentSelection != null) currentSelection.enabled = true;
    }

    protected override void OnActivate()
    {
        scrollSnap.ChangePage(PlayerData.HorizontalRemote ? 1 : 0, false);
    }

    protected override void OnDeactivate()
    {
        // Any page other than 1, including none, stores false.
        PlayerData.HorizontalRemote = selectedOrientation == 1;
    }

    protected override void OnCancelInput()
    {
        OnBackButtonTapped();
    }

    /// <summary>
    /// Left and right change the page, and down moves focus to the back button. Up does nothing.
    /// </summary>
    protected override void OnNavigateInput(MoveDirection direction)
    {
        switch (direction)
        {
            case MoveDirection.Left:
                scrollSnap.PreviousScreen();
                break;
            case MoveDirection.Right:
                scrollSnap.NextScreen();
                break;
            case MoveDirection.Down:
                EventSystem.current.SetSelectedGameObject(backButton.gameObject);
                break;
        }
    }

    private void OnBackButtonTapped()
    {
        Audio.PlayButtonSound();
        if (OnBackTapped != null)
            OnBackTapped();
    }
}

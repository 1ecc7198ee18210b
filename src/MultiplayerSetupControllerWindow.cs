/*
 * Cycles through the controls help slides, showing one child of slidesContainer at a time. Slides
 * advance on their own every slideTime seconds. The buttons and left or right axis events from
 * DetectInput also step them, and each manual step resets the timer so the next automatic change
 * waits a full interval. The axis subscription exists only while the window is enabled.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MultiplayerSetupControllerWindow : MonoBehaviour
{
    [SerializeField] private Transform slidesContainer;
    [SerializeField] private Button nextButton;
    [SerializeField] private Button previousButton;

    [SerializeField] private float slideTime = 3.0f;

    private int activeItemIndex = 0;

    private List<GameObject> slideItems = new List<GameObject>();

    private float timer = 0;

    private void Awake()
    {
        // Every direct child counts as a slide; all start hidden and only the first is shown, so
        // the container needs at least one child.
        foreach (Transform slideItem in slidesContainer)
        {
            slideItem.gameObject.SetActive(false);
            slideItems.Add(slideItem.gameObject);
        }
        
        slideItems[activeItemIndex].SetActive(true);
        
        nextButton.onClick.AddListener(OnNextClicked);
        previousButton.onClick.AddListener(OnPreviousClicked);
    }

    private void OnEnable()
    {
        DetectInput.OnAxisEventSent += OnAxisEventDataSent;
    }

    private void OnDisable()
    {
        DetectInput.OnAxisEventSent -= OnAxisEventDataSent;
    }

    private void OnAxisEventDataSent(AxisEventData eventData)
    {
        switch (eventData.moveDir)
        {
            case MoveDirection.Left:
                OnPreviousClicked();
                break;
            case MoveDirection.Right:
                OnNextClicked();
                break;
            default:
                break;
        }
    }

    private void OnNextClicked()
    {
        timer = 0;
        ShowNextSlide(1);
    }

    private void OnPreviousClicked()
    {
        timer = 0;
        ShowNextSlide(-1);
    }

    private void Update()
    {
        timer += Time.deltaTime;
        if (timer > slideTime)
        {
            ShowNextSlide(1);
            timer = 0;
        }
    }

    private void ShowNextSlide(int delta)
    {
        // The index steps by delta and wraps at both ends; for example, with four slides index 3
        // goes forward to 0 and index 0 back to 3.
        slideItems[activeItemIndex].SetActive(false);
        activeItemIndex += delta;
        if (activeItemIndex >= slideItems.Count)
        {
            activeItemIndex = 0;
        }
        else if (activeItemIndex < 0)
        {
            activeItemIndex = slideItems.Count - 1;
        }
        slideItems[activeItemIndex].SetActive(true);
    }
}

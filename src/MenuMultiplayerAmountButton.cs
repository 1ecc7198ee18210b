/*
 * Shows one active copy of the player template per joined player, rebuilding every copy when the
 * count changes.
 */
using UnityEngine;

public class MenuMultiplayerAmountButton : MonoBehaviour
{
    [SerializeField]
    private GameObject playerTemplate;
    [SerializeField]
    private RectTransform playerContainer;

    public void SetActive(bool active)
    {
        gameObject.SetActive(active);
    }

    public void Update()
    {
        // One child is expected besides the player copies, so 3 players means 4 children.
        if (playerContainer.childCount != (PlayerData.PlayerCount + 1))
        {
            UpdateVisual();
        }
    }

    public void UpdateVisual()
    {
        ClearCurrentVisual();

        // Clones copy the template's active state, so they start visible and are later cleared,
        // while the inactive template is skipped.
        playerTemplate.SetActive(true);

        for (int i = 0; i < PlayerData.PlayerCount; ++i)
            Instantiate(playerTemplate, playerContainer, false);

        playerTemplate.SetActive(false);
    }

    private void ClearCurrentVisual()
    {
        foreach(Transform child in playerContainer.transform)
        {
            if (child.gameObject.activeSelf)
                Destroy(child.gameObject);
        }
    }
}

/*
 * Tags a layout slot with the player index whose panel is placed inside it.
 */
using UnityEngine;
using UnityEngine.UI;
using Object=UnityEngine.Object;

public class MultiplayerPlayerUIContainer : MonoBehaviour
{
    [SerializeField] private int playerId;

    public int PlayerId {
        get { return playerId; }
    }
}

/*
 * Keeps one tooltip object that hides itself on Awake. ShowTooltip then makes it appear with new
 * text at a given position plus ToolTipOffset. Instance returns the object cached in Awake or
 * searches the scene.
 */
using UnityEngine;

namespace UnityEngine.UI.Extensions
{
    [AddComponentMenu("UI/Extensions/Bound Tooltip/Tooltip Item")]
    public class BoundTooltipItem : MonoBehaviour
    {
        public Text TooltipText;
        public Vector3 ToolTipOffset;

        private static BoundTooltipItem instance;

        public bool IsActive
        {
            get
            {
                // Reports activeSelf, so it stays true even when a parent is inactive.
                return gameObject.activeSelf;
            }
        }

        private void Awake()
        {
            // Caching here matters because the object deactivates itself next, and
            // FindObjectOfType skips inactive objects.
            instance = this;

            // if it does not have a label component
            if(!TooltipText)
            {
                // assume it is in children
                TooltipText = GetComponentInChildren<Text>();
            }

            HideTooltip();
        }

        public void ShowTooltip(string text, Vector3 pos)
        {
            if (TooltipText.text != text)
            {
                TooltipText.text = text;
            }

            // For example, pos (100, 200, 0) with offset (10, -20, 0) places the tooltip at (110,
            // 180, 0).
            transform.position = pos + ToolTipOffset;
            gameObject.SetActive(true);
        }

        public void HideTooltip()
        {
            gameObject.SetActive(false);
        }

        public static BoundTooltipItem Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<BoundTooltipItem>();
                }
                return instance;
            }
        }
    }
}

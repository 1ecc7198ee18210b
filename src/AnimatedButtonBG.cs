/*
 * Pulses a UI element on a sine wave: Awake stores the rect's offsets and the image colour as a
 * baseline, and Update derives the inset, the scale and the colour from that baseline each frame,
 * so nothing drifts.
 */
using UnityEngine;
using UnityEngine.UI;

public class AnimatedButtonBG : MonoBehaviour 
{
    [SerializeField] private float speed = 6;
    [SerializeField] private float offset = -5;
    [SerializeField] private Color highlightColor = Color.white;
    [SerializeField] private float scale;

    private Image img;
    private RectTransform rect;
    private Color identColor;
    private Vector2 identOffsetMin;
    private Vector2 identOffsetMax;

    private void Awake () 
    {
        rect = GetComponent<RectTransform>();
        identOffsetMin = rect.offsetMin;
        identOffsetMax = rect.offsetMax;
        img = GetComponent<Image>();
        identColor = img.color;
    }
	
    private void Update()
    {
        var value = Mathf.Sin(Time.realtimeSinceStartup * speed);
        // offsetVal equals offset*(1 - value): with offset -5, a value of 1 gives 0 and a value of
        // -1 gives -10, which moves both edges inward by 10.
        var offsetVal = offset - ((offset * value));
        rect.offsetMin = identOffsetMin - new Vector2(offsetVal, offsetVal);
        rect.offsetMax = identOffsetMax + new Vector2(offsetVal, offsetVal);

        var scaleValue = 1 + (value * scale);
        transform.localScale = new Vector3(scaleValue, scaleValue, scaleValue);
        // Color.Lerp clamps t to 0..1, so during the negative half of the sine the colour stays at
        // the baseline.
        img.color = Color.Lerp(identColor, highlightColor, value);
    }
}

/*
 * Places a child Text at the screen point of a world position, raises it 50 pixels, fades it out
 * and then destroys the whole object.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIFloatingText : MonoBehaviour
{
    private float upMovement = 50.0f;
    private float duration = 1.0f;
    
    public void Set(string text, Vector3 position, int fontSize)
    {
        Text txt = gameObject.GetComponentInChildren<Text>();
        txt.text = text;
        txt.fontSize = fontSize;
        txt.rectTransform.position = RectTransformUtility.WorldToScreenPoint(Camera.main, position);

        txt.rectTransform.DOMoveY(txt.rectTransform.position.y + upMovement, duration).SetEase(Ease.OutCirc);

        // The fade starts at 0.5 s and lasts 0.5 s, so it ends, and the object is destroyed, just
        // as the 1.0 s rise finishes.
        txt.DOFade(0.0f, 0.5f).SetEase(Ease.OutCirc).SetDelay(0.5f).OnComplete(OnFinished);
    }

    private void OnFinished()
    {
        Destroy(gameObject);
    }
}

using UnityEngine;

/// <summary>
/// A camera effect that draws the picture in large pixels: the resolution is the size of one pixel on screen.
/// </summary>
public class ScreenPixelization : MonoBehaviour
{
	public int resolution = 1;
}

using UnityEngine;

/// <summary>
/// A camera marker: an arrow under the player's camera that keeps pointing at its Target (a checkpoint, a
/// crown, another player), in the colour it is given. It hides while it has no target or is set invisible.
/// </summary>
public class Arrow : MonoBehaviour
{
	[HideInInspector]
	public Transform Target;

	/// <summary>
	/// What is shown and hidden
	/// </summary>
	[SerializeField]
	private GameObject visual;
	/// <summary>
	/// What is coloured
	/// </summary>
	[SerializeField]
	private Renderer[] renderers;
	[SerializeField]
	private string colorProperty = "_Color";

	private bool visible = true;

	public void SetColor(Color color)
	{
		if (renderers == null)
		{
			return;
		}

		foreach (Renderer arrowRenderer in renderers)
		{
			if (arrowRenderer != null)
			{
				arrowRenderer.material.SetColor(colorProperty, color);
			}
		}
	}

	public void SetVisible(bool visible)
	{
		this.visible = visible;
		UpdateShown();
	}

	private void LateUpdate()
	{
		UpdateShown();

		if (Target == null)
		{
			return;
		}

		Vector3 toTarget = Target.position - transform.position;
		if (toTarget.sqrMagnitude > 0.0001f)
		{
			transform.rotation = Quaternion.LookRotation(toTarget, Vector3.up);
		}
	}

	private void UpdateShown()
	{
		if (visual == null)
		{
			return;
		}

		bool shown = visible && Target != null;
		if (visual.activeSelf != shown)
		{
			visual.SetActive(shown);
		}
	}
}

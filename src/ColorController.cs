using System;
using UnityEngine;

/// <summary>
/// Colours the arena's lit surfaces from a set of colour groups. StartColorCycle blends from group to group
/// every cycleInterval seconds (the menu look); ChangeToRandomColorGroup stops the cycle and blends to
/// another group picked at random (game events). The colours are scaled by the intensity the
/// ArenaEffectsManager sets.
/// </summary>
public class ColorController : MonoBehaviour
{
	[Serializable]
	public class ColorGroup
	{
		public Color[] Colors;
	}

	[SerializeField]
	private ColorGroup[] colorGroups;
	/// <summary>
	/// The lit surfaces; renderer i takes colour i of the group (wrapping around)
	/// </summary>
	[SerializeField]
	private Renderer[] renderers;
	[SerializeField]
	private string colorProperty = "_EmissionColor";
	[SerializeField]
	private float cycleInterval = 8f;
	[SerializeField]
	private float blendDuration = 1f;

	private int currentGroup;
	private bool cycling;
	private float cycleTimer;
	private float blend = 1f;
	private float intensity = 1f;
	private Color[] fromColors = new Color[0];
	private Color[] shownColors = new Color[0];

	public void StartColorCycle()
	{
		cycling = true;
		cycleTimer = 0f;
	}

	public void ChangeToRandomColorGroup()
	{
		cycling = false;

		if (colorGroups == null || colorGroups.Length == 0)
		{
			return;
		}

		int group = currentGroup;
		if (colorGroups.Length > 1)
		{
			// Any group but the current one
			group = (currentGroup + UnityEngine.Random.Range(1, colorGroups.Length)) % colorGroups.Length;
		}
		BlendTo(group);
	}

	/// <summary>
	/// Brightness factor of the colours (1 = as set)
	/// </summary>
	public void SetIntensity(float value)
	{
		intensity = value;
	}

	private void Update()
	{
		if (colorGroups == null || colorGroups.Length == 0)
		{
			return;
		}

		if (cycling)
		{
			cycleTimer += Time.deltaTime;
			if (cycleTimer >= cycleInterval)
			{
				cycleTimer = 0f;
				BlendTo((currentGroup + 1) % colorGroups.Length);
			}
		}

		if (blend < 1f)
		{
			blend = blendDuration > 0f ? Mathf.Clamp01(blend + Time.deltaTime / blendDuration) : 1f;
		}

		ApplyColors();
	}

	private void BlendTo(int group)
	{
		fromColors = (Color[])shownColors.Clone();
		currentGroup = group;
		blend = 0f;
	}

	private void ApplyColors()
	{
		Color[] target = colorGroups[Mathf.Clamp(currentGroup, 0, colorGroups.Length - 1)].Colors;
		if (renderers == null || target == null || target.Length == 0)
		{
			return;
		}

		if (shownColors.Length != renderers.Length)
		{
			shownColors = new Color[renderers.Length];
		}

		for (int i = 0; i < renderers.Length; i++)
		{
			Color to = target[i % target.Length];
			Color from = i < fromColors.Length ? fromColors[i] : to;
			shownColors[i] = Color.Lerp(from, to, blend);

			if (renderers[i] != null)
			{
				Color shown = shownColors[i];
				renderers[i].material.SetColor(colorProperty, new Color(shown.r * intensity, shown.g * intensity, shown.b * intensity, shown.a));
			}
		}
	}
}

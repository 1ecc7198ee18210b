// Stand-in for the engine's AnimationCurve and Keyframe: keys evaluated by straight lines between them.
using System;
using System.Linq;

namespace UnityEngine
{
	[Serializable]
	public partial struct Keyframe
	{
		[SerializeField] private float m_Time;
		[SerializeField] private float m_Value;
		[SerializeField] private float m_InTangent;
		[SerializeField] private float m_OutTangent;

		public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }

		public Keyframe(float time, float value, float inTangent, float outTangent)
		{
			m_Time = time;
			m_Value = value;
			m_InTangent = inTangent;
			m_OutTangent = outTangent;
		}

		public float time { get => m_Time; set => m_Time = value; }
		public float value { get => m_Value; set => m_Value = value; }
		public float inTangent { get => m_InTangent; set => m_InTangent = value; }
		public float outTangent { get => m_OutTangent; set => m_OutTangent = value; }
	}

	/// <summary>Evaluates by linear interpolation between the keys (tangents are kept but not used), clamped at both ends.</summary>
	[Serializable]
	public partial class AnimationCurve
	{
		[SerializeField] private Keyframe[] m_Curve;

		public AnimationCurve()
		{
			m_Curve = new Keyframe[0];
		}

		public AnimationCurve(params Keyframe[] keys)
		{
			this.keys = keys;
		}

		public Keyframe[] keys
		{
			get => (Keyframe[])(m_Curve ?? new Keyframe[0]).Clone();
			set => m_Curve = (value ?? new Keyframe[0]).OrderBy(k => k.time).ToArray();
		}

		public int length => m_Curve?.Length ?? 0;

		public float Evaluate(float time)
		{
			if (length == 0)
			{
				return 0f;
			}
			if (time <= m_Curve[0].time)
			{
				return m_Curve[0].value;
			}
			for (int i = 1; i < m_Curve.Length; i++)
			{
				if (time <= m_Curve[i].time)
				{
					Keyframe a = m_Curve[i - 1], b = m_Curve[i];
					float span = b.time - a.time;
					return span > 0f ? Mathf.LerpUnclamped(a.value, b.value, (time - a.time) / span) : b.value;
				}
			}
			return m_Curve[m_Curve.Length - 1].value;
		}

		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			float slope = timeEnd != timeStart ? (valueEnd - valueStart) / (timeEnd - timeStart) : 0f;
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, slope), new Keyframe(timeEnd, valueEnd, slope, 0f));
		}

		/// <summary>
		/// Unity gives these zero-tangent keys an eased, S-shaped curve, but this stub's Evaluate
		/// ignores tangents, so here the result is the same straight line that Linear gives for the
		/// same ends.
		/// </summary>
		public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd) =>
			new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));
	}
}

// Stand-in for the engine's ParticleSystem: play state, emission counts and the module settings the game sets; nothing is drawn.
using System;

namespace UnityEngine
{
	public enum ParticleSystemShapeType
	{
		Sphere = 0,
		Hemisphere = 2,
		Cone = 4,
		Box = 5,
		Mesh = 6,
		Circle = 10,
		Edge = 12
	}

	/// <summary>
	/// Plays for main.duration (plus a particle's lifetime) or until stopped when looping; counts the particles it emits.
	/// The modules are views onto the system, so setting a module property changes the system, as in the engine.
	/// </summary>
	public partial class ParticleSystem : Component
	{
		[SerializeField] private float duration = 5f;
		[SerializeField] private bool loop = true;
		[SerializeField] private bool playOnAwake = true;
		[SerializeField] private MinMaxCurve startLifetime = 5f;
		[SerializeField] private MinMaxCurve startSpeed = 5f;
		[SerializeField] private MinMaxCurve startSize = 1f;
		[SerializeField] private MinMaxCurve gravityModifier = 0f;
		[SerializeField] private bool emissionEnabled = true;
		[SerializeField] private MinMaxCurve rateOverTime = 10f;
		[SerializeField] private Burst[] bursts = new Burst[0];
		[SerializeField] private bool shapeEnabled = true;
		[SerializeField] private ParticleSystemShapeType shapeType = ParticleSystemShapeType.Cone;
		[SerializeField] private Mesh shapeMesh;
		[SerializeField] private Vector3 shapePosition;
		[SerializeField] private Vector3 shapeRotation;
		[SerializeField] private Vector3 shapeScale = Vector3.one;

		[NonSerialized] private bool playing;
		[NonSerialized] private float playStart;
		/// <summary>
		/// Only the bursts added by Play and calls to Emit raise this count; rateOverTime adds
		/// nothing over time, while Unity keeps emitting at that rate.
		/// </summary>
		[NonSerialized] private int emitted;

		public MainModule main => new MainModule(this);
		public EmissionModule emission => new EmissionModule(this);
		public ShapeModule shape => new ShapeModule(this);

		public bool isPlaying => playing && (loop || Time.time - playStart < duration + startLifetime.constant);
		public bool isStopped => !isPlaying;

		private void Awake()
		{
			if (playOnAwake)
			{
				Play();
			}
		}

		public void Play() => Play(true);

		public void Play(bool withChildren)
		{
			if (!isPlaying)
			{
				playing = true;
				playStart = Time.time;
				foreach (Burst burst in bursts)
				{
					// Each burst counts its maxCount once, at the moment play starts; Unity emits
					// a random count between minCount and maxCount at the burst's time, once per
					// cycle.
					emitted += burst.maxCount;
				}
			}
			ForChildren(withChildren, p => p.Play(false));
		}

		public void Stop() => Stop(true);

		public void Stop(bool withChildren)
		{
			playing = false;
			ForChildren(withChildren, p => p.Stop(false));
		}

		public void Clear() => emitted = 0;

		public void Emit(int count) => emitted += Math.Max(0, count);

		/// <summary>
		/// The position and velocity in emitParams are ignored here; Unity applies them to the
		/// emitted particles.
		/// </summary>
		public void Emit(EmitParams emitParams, int count) => Emit(count);

		private void ForChildren(bool withChildren, Action<ParticleSystem> action)
		{
			if (!withChildren)
			{
				return;
			}
			foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true))
			{
				if (p != this)
				{
					action(p);
				}
			}
		}

		[Serializable]
		public partial struct MinMaxCurve
		{
			[SerializeField] private float m_Constant;

			public MinMaxCurve(float constant)
			{
				m_Constant = constant;
			}

			public float constant
			{
				get => m_Constant;
				set => m_Constant = value;
			}

			public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
		}

		[Serializable]
		public partial struct Burst
		{
			public Burst(float time, short minCount, short maxCount, int cycleCount, float repeatInterval)
			{
				this.time = time;
				this.minCount = minCount;
				this.maxCount = maxCount;
				this.cycleCount = cycleCount;
				this.repeatInterval = repeatInterval;
			}

			public float time;
			public short minCount;
			public short maxCount;
			public int cycleCount;
			public float repeatInterval;
		}

		public partial struct EmitParams
		{
			public Vector3 position { get; set; }
			public Vector3 velocity { get; set; }
		}

		public partial struct MainModule
		{
			private readonly ParticleSystem system;

			internal MainModule(ParticleSystem system) { this.system = system; }

			public float duration { get => system.duration; set => system.duration = value; }
			public bool loop { get => system.loop; set => system.loop = value; }
			public bool playOnAwake { get => system.playOnAwake; set => system.playOnAwake = value; }
			public MinMaxCurve startLifetime { get => system.startLifetime; set => system.startLifetime = value; }
			public MinMaxCurve startSpeed { get => system.startSpeed; set => system.startSpeed = value; }
			public MinMaxCurve startSize { get => system.startSize; set => system.startSize = value; }
			public MinMaxCurve gravityModifier { get => system.gravityModifier; set => system.gravityModifier = value; }
		}

		public partial struct EmissionModule
		{
			private readonly ParticleSystem system;

			internal EmissionModule(ParticleSystem system) { this.system = system; }

			public bool enabled { get => system.emissionEnabled; set => system.emissionEnabled = value; }
			public MinMaxCurve rateOverTime { get => system.rateOverTime; set => system.rateOverTime = value; }

			public void SetBursts(Burst[] bursts) => system.bursts = (Burst[])bursts.Clone();
		}

		public partial struct ShapeModule
		{
			private readonly ParticleSystem system;

			internal ShapeModule(ParticleSystem system) { this.system = system; }

			public bool enabled { get => system.shapeEnabled; set => system.shapeEnabled = value; }
			public ParticleSystemShapeType shapeType { get => system.shapeType; set => system.shapeType = value; }
			public Mesh mesh { get => system.shapeMesh; set => system.shapeMesh = value; }
			public Vector3 position { get => system.shapePosition; set => system.shapePosition = value; }
			public Vector3 rotation { get => system.shapeRotation; set => system.shapeRotation = value; }
			public Vector3 scale { get => system.shapeScale; set => system.shapeScale = value; }
		}
	}
}

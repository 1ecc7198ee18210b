using UnityEngine;

namespace Rekt.StuntDetectors
{
	/// <summary>
	/// A part of StuntDetect that watches the car for one kind of stunt. StuntDetect hands every detector
	/// under the car its references once (Init, then OnInit) and tells it whether to build HUD texts.
	/// </summary>
	public abstract class BaseStuntDetector : MonoBehaviour
	{
		protected StuntDetect parent;
		protected VehicleParent vp;
		protected Transform tr;
		protected Rigidbody rb;
		protected CarInput input;
		protected Motor engine;

		/// <summary>
		/// Whether the detector writes its texts for the HUD and the combo list.
		/// </summary>
		protected bool makeStrings = true;

		public void Init(StuntDetect parent, VehicleParent vp, Transform tr, Rigidbody rb, CarInput input, Motor engine)
		{
			this.parent = parent;
			this.vp = vp;
			this.tr = tr;
			this.rb = rb;
			this.input = input;
			this.engine = engine;

			OnInit();
		}

		public virtual void OnInit()
		{
		}

		public void SetMakeStrings(bool enable)
		{
			makeStrings = enable;
		}
	}
}

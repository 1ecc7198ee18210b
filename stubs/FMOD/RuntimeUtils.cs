// Stand-in for FMOD for Unity's conversions from engine positions to FMOD's 3D attributes.
using FMOD;
using UnityEngine;

namespace FMODUnity
{
	public static class RuntimeUtils
	{
		public static VECTOR ToFMODVector(this Vector3 vector) => new VECTOR { x = vector.x, y = vector.y, z = vector.z };

		public static ATTRIBUTES_3D To3DAttributes(this Vector3 position) => new ATTRIBUTES_3D
		{
			position = position.ToFMODVector(),
			forward = Vector3.forward.ToFMODVector(),
			up = Vector3.up.ToFMODVector()
		};

		public static ATTRIBUTES_3D To3DAttributes(this Transform transform) => new ATTRIBUTES_3D
		{
			position = transform.position.ToFMODVector(),
			forward = transform.forward.ToFMODVector(),
			up = transform.up.ToFMODVector()
		};

		public static ATTRIBUTES_3D To3DAttributes(this GameObject gameObject) => gameObject.transform.To3DAttributes();

		public static ATTRIBUTES_3D To3DAttributes(Transform transform, Rigidbody rigidbody)
		{
			ATTRIBUTES_3D attributes = transform.To3DAttributes();
			if (rigidbody != null)
			{
				attributes.velocity = rigidbody.velocity.ToFMODVector();
			}
			return attributes;
		}
	}
}

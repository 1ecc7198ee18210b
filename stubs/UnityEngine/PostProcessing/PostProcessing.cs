// Stand-in for the engine's post-processing stack: a profile asset and the camera component that holds it.
namespace UnityEngine.PostProcessing
{
	public partial class PostProcessingProfile : ScriptableObject
	{
	}

	/// <summary>Holds the profile a camera would render with; renders nothing.</summary>
	public partial class PostProcessingBehaviour : MonoBehaviour
	{
		public PostProcessingProfile profile;
	}
}

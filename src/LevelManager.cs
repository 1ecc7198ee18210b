using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads the level scenes beside the first scene, one at a time: each level's scene is named after it.
/// </summary>
public class LevelManager : MonoBehaviour
{
	public LevelName CurrentLevelName { get; private set; }

	public IEnumerator LoadLevel(LevelName level)
	{
		if (CurrentLevelName != LevelName.None)
		{
			yield return SceneManager.UnloadSceneAsync(CurrentLevelName.ToString());
		}
		CurrentLevelName = level;
		yield return SceneManager.LoadSceneAsync(level.ToString(), LoadSceneMode.Additive);
	}
}

using UnityEngine;

public class scene_restart : MonoBehaviour
{
	private void Start()
	{
		// Starts loading the "1_update" scene asynchronously when this object starts.
		Application.LoadLevelAsync("1_update");
	}
}

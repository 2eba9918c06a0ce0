using UnityEngine;

/// <summary>
/// Scene-persistent singleton that loads scenes by name; only the first instance is kept.
/// </summary>
public class SceneController : MonoBehaviour
{
	public static SceneController Instance { get; private set; }

	void Awake()
	{
		// A later copy is destroyed before it can register itself.
		if(Instance)
		{
			DestroyImmediate(gameObject);
			return;
		}

		Instance = this;
		DontDestroyOnLoad(gameObject);
	}

	public void LoadLevel(string a_name)
	{
		Application.LoadLevel(a_name);
	}
}

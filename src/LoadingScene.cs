/*
 * A component whose Start and OnDestroy do nothing.
 */
using UnityEngine;

public class LoadingScene : MonoBehaviour
{
	void Start ()
	{
	}

	void OnDestroy()
	{
	}
}

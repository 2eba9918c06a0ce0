/*
 * Keeps a single settings object alive across scene loads. The first instance registers itself as
 * Instance and calls DontDestroyOnLoad, and any later copy destroys itself in Awake. It loads the
 * music and effects toggles from PlayerPrefs, fills the EncryptedPlayerPrefs key array once and
 * records network reachability. Each frame it tracks where a held left mouse button points in the
 * world and handles the Escape key. Most methods check Instance != this, so a copy that is being
 * removed changes nothing.
 */
using UnityEngine;
using System;

public class ConstantObj : MonoBehaviour
{
	public static ConstantObj Instance
	{
		get
		{
			return s_instance;
		}
		private set
		{
			s_instance = value;
		}
	}
	static ConstantObj s_instance;

	public bool m_debug;
	public bool m_deletePlayerPrefs;

	private bool m_init 						= true;

	private string m_uniqueID 					= string.Empty;
	private string m_sceneAfterLoading			= string.Empty;
	private bool m_musicEnabled 				= true;
	private bool m_effectsEnabled				= true;
	private bool m_isConnectedToInternet;
	private bool m_playerCanMove				= true;

	private Vector3 m_mousePosScreenToWorldPos 	= Vector3.zero;
	
	public string GetUniqueID()
	{
		return m_uniqueID;
	}
	public bool IsConnectedToInternet()
	{
		return m_isConnectedToInternet;
	}
	public void SetPlayerCanMove(bool a_value)
	{
		if(Instance != this)
		{
			return;
		}

		m_playerCanMove			= a_value;
	}
	public bool GetPlayerCanMove()
	{
		if(Instance != this)
		{
			// A copy that is not the singleton reports that movement is allowed instead of reading
			// its own flag.
			return true;
		}

		return m_playerCanMove;
	}
	public void PauseMusic(bool a_pause)
	{
	}
	public void SetMusicEnabled(bool a_val)
	{
		if(Instance != this)
		{
			return;
		}

		m_musicEnabled 					= a_val;
		// Saved as 1 or 0 under "Music". LoadConstants reads it back with a default of 1, so music
		// starts on when nothing has been saved.
		PlayerPrefs.SetInt("Music", Convert.ToInt32(m_musicEnabled));
	}
	public bool GetMusicEnabled()
	{
		return m_musicEnabled;
	}
	public void SetEffectsEnabled(bool a_val)
	{
		if(Instance != this)
		{
			return;
		}

		m_effectsEnabled				= a_val;
		PlayerPrefs.SetInt("Effects", Convert.ToInt32(m_effectsEnabled));
	}
	public bool GetEffectsEnabled()
	{
		return m_effectsEnabled;
	}
	public Vector3 GetMousePositionScreenToWorldPoint()
	{
		return m_mousePosScreenToWorldPos;
	}

	void Awake()
	{
		// DestroyImmediate removes the duplicate straight away, so it never gets Start or Update.
		if(Instance)
		{		
			// this object already exists
			DestroyImmediate(gameObject); 
			return;
		}
		
		// first time scene has loaded
		Instance					= this;
		DontDestroyOnLoad(gameObject);

		// Clears every saved setting before it is loaded, so both toggles go back to on.
		if(m_deletePlayerPrefs)
		{
			PlayerPrefs.DeleteAll();
		}

		LoadConstants();
	}
	
	void Start () 
	{
		if(Instance != this)
		{
			return;
		}
	}

	void Update () 
	{
		if(Instance != this)
		{
			return;
		}
		
		// Updated only while the button is held, so the getter returns the last pressed position,
		// which is zero before the first press.
		if(Camera.main && Input.GetMouseButton(0))
		{
			m_mousePosScreenToWorldPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		}

		// Android Back key
		//
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			if(Application.loadedLevelName == "MainMenu")
			{
				// quit
				Application.Quit();
			}
			else
			if(SceneController.Instance)
			{
				// load back into MainMenu scene
				SceneController.Instance.LoadLevel("MainMenu");
			}
		}
	}
	
	// ** Loads the stored settings and sets up the encryption keys
	public void LoadConstants()
	{
		if(Instance != this)
		{
			return;
		}

		// m_init limits the device id and key array setup to the first call. Later calls only
		// reload the toggles and refresh reachability.
		if(m_init)
		{
			m_uniqueID 								= SystemInfo.deviceUniqueIdentifier;

			// Five strings are placed in a new array each time this block runs.
			EncryptedPlayerPrefs.keys 				= new string[5]; 
			EncryptedPlayerPrefs.keys[0]			= "KEY_PLACEHOLDER_0";
			EncryptedPlayerPrefs.keys[1]			= "KEY_PLACEHOLDER_1";
			EncryptedPlayerPrefs.keys[2]			= "KEY_PLACEHOLDER_2";
			EncryptedPlayerPrefs.keys[3]			= "KEY_PLACEHOLDER_3";
			EncryptedPlayerPrefs.keys[4]			= "KEY_PLACEHOLDER_4"; 
		}
		m_init										= false;

		m_musicEnabled 								= Convert.ToBoolean(PlayerPrefs.GetInt("Music", 1));
		m_effectsEnabled							= Convert.ToBoolean(PlayerPrefs.GetInt("Effects", 1));

		// check device internet connection reachability
		RefreshCheckInternetConnection();
	}

	public void RefreshCheckInternetConnection()
	{
		if(Instance != this)
		{
			return;
		}

		// A LAN or carrier network counts as connected. Any other reachability value sets the flag
		// to false.
		if(Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork
			|| Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
		{
			m_isConnectedToInternet					= true;
		}
		else
		{
			m_isConnectedToInternet					= false;
		}
	}

	public void GameOver(bool a_didWin, int a_score)
	{
	}

	void OnApplicationPause(bool a_paused)
	{
	}
	
	void OnApplicationExit()
	{
	}
}

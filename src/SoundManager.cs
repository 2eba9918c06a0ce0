using UnityEngine;

/// <summary>
/// Scene-persistent singleton that plays one clip per sound, each on its own AudioSource; only the
/// first instance is kept.
/// </summary>
public class SoundManager : MonoBehaviour
{
	public enum Sounds
	{
		MUSIC_IN_GAME,
		SFX_EGG_GENERATE,
		SFX_EGG_USE
	};

	public static SoundManager Instance { get; private set; }

	public AudioClip[] m_clips; // one clip per sound, in the order of Sounds
	private AudioSource[] m_sources;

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

		m_sources = new AudioSource[m_clips.Length];
		for(int i = 0; i < m_clips.Length; i++)
		{
			m_sources[i] = gameObject.AddComponent<AudioSource>();
			m_sources[i].clip = m_clips[i];
		}
	}

	/// <summary>
	/// Plays the sound's clip at a random pitch from a_pitchMin to a_pitchMax, or stops it. With
	/// a_checkSettings, music plays only while ConstantObj's music is enabled, effects only while
	/// its effects are.
	/// </summary>
	public void PlaySound(bool a_play, Sounds a_sound, bool a_loop, float a_pitchMin, float a_pitchMax, bool a_checkSettings)
	{
		AudioSource source = m_sources[(int)a_sound];

		if(!a_play)
		{
			source.Stop();
			return;
		}

		if(a_checkSettings && ConstantObj.Instance)
		{
			bool isMusic = a_sound == Sounds.MUSIC_IN_GAME;
			if(isMusic ? !ConstantObj.Instance.GetMusicEnabled() : !ConstantObj.Instance.GetEffectsEnabled())
			{
				return;
			}
		}

		source.loop = a_loop;
		source.pitch = Random.Range(a_pitchMin, a_pitchMax);
		source.Play();
	}
}

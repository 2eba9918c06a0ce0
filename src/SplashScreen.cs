using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class SplashScreen : MonoBehaviour
{
    public bool m_enableCursor;

	public float m_alphaStartVal;
	//timer for duration till d start fading to black
	private float m_timer;

	// level to load after fading complete
	public string m_nextScene = string.Empty;

	// used to determine time to start fading out
	public float m_nextSceneTimer = 3.0f;

	//boolean to determine if fadin in occurs once only
	public bool m_fadeInOnceOnly = true;

	// boolean to determine if it really needs 2 start fading in
	private bool m_fade = true;

	// the speed used when fading in
	// the less dan number used, d slower it fades in
	public float m_fadeInSpeed = 2;

	private Color m_color = new Color(1, 1, 1, 0);

	//timer for to wait on Awake or Start
	private float m_timerToWaitTimer;
	public float m_timeToWaitOnInit = 2;

	private String m_fadeStatus = "FadeIn";

	public bool m_fadeOut = true;

	public GameObject m_loadingText;

	private void Awake()
	{
		// Only alpha is overridden, so the material's own tint is kept.
		m_color = GetComponent<Renderer>().material.GetColor("_Color");
		m_color.a = m_alphaStartVal;
		GetComponent<Renderer>().material.SetColor("_Color", m_color);
		Cursor.visible = m_enableCursor;
	}

	// Update is called once per frame
	private void Update()
	{
		// when m_fade is false, don't run through this routine
		if (m_fade == false)
			return;

		// The wait before fading counts only frames where m_fade is true.
		m_timerToWaitTimer += (1.0f * Time.deltaTime);
		if (m_timerToWaitTimer < m_timeToWaitOnInit)
			return;

		if (m_fadeStatus == "FadeIn")
		{
			// fade in by increasing the alpha of the material
			m_color.a += m_fadeInSpeed * Time.deltaTime;

			// check if it can start fading out
			if (m_color.a > 1.0f)
			{
				// The hold timer only advances once alpha is clamped at 1. Defaults give a 2s
				// wait, 0.5s fade-in at speed 2, a 3s hold and a 0.5s fade-out.
				m_color.a = 1.0f;

				// start timer
				m_timer += (1.0f * Time.deltaTime);

				// check if timer has reached value to fade out
				if (m_timer > m_nextSceneTimer)
				{
					// done with fadein, we be on our way out
					m_fadeStatus = "FadeOut";
				}
			}
		}
		else if (m_fadeStatus == "FadeOut")
		{
			// When false, the logo stays fully visible and the next scene loads at once. With no
			// scene set, it stays in this state.
			if (m_fadeOut)
			{
				m_color.a -= m_fadeInSpeed * Time.deltaTime;

				// check if it can start loading the next scene
				if (m_color.a <= 0.0f)
				{
					m_color.a = 0.0f;

					// level to load is not empty, load it
					if (m_nextScene != string.Empty)
					{
						Application.LoadLevel(m_nextScene);
						return;
					}
					else
					{
						// With no next scene, the logo fades in again unless this stops all
						// further updates.
						if (m_fadeInOnceOnly)
							m_fade = false;

						m_fadeStatus = "FadeIn";
						m_timer = 0.0f;
					}

				}
			}
			else
			{
				// level to load is not empty, load it
				if (m_nextScene != string.Empty)
				{
					if (m_loadingText)
					{
						m_loadingText.GetComponent<Renderer>().enabled = true;
					}

					Application.LoadLevel(m_nextScene);
					return;
				}
			}
		}

		// update material color
		GetComponent<Renderer>().material.SetColor("_Color", m_color);
	}
}

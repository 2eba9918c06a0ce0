/*
 * Gives an object an iTween punch in position. It either starts on Start or waits
 * m_delayStartTimerMax seconds, counted in Update, before calling StartSequence once. That first
 * punch runs only when m_punchPositionLoopOnStart is set, and PathingEnded starts another while
 * m_loopPunchForever is true. It can also remove the object's BoxCollider once one exists.
 */
using UnityEngine;

public class ObjPunchPosition : MonoBehaviour
{
	public bool m_removeButtonCollision;

	/// <summary>
	/// Passed to iTween as "delay", so each punch waits this many seconds before it starts,
	/// including those started by PathingEnded.
	/// </summary>
	public float m_delayBetweenPunches;
	public bool m_punchPositionLoopOnStart;
	public bool m_loopPunchForever;

	public bool m_delayStart;
	public float m_delayStartTimerMax;

	/// <summary>
	/// At the default of zero the punch moves nothing until an amount is set.
	/// </summary>
	public Vector3 m_hitPunchPosition		= new Vector3(0.0f, 0.0f, 0.0f);
	public float m_hitPunchTransitionTime	= 2.0f;
	public string m_loopOption 				= "loop"; // is none, pingpong or loop now

	private float m_delayStartTimer;

	private bool m_lateInit 				= true;

	void Start()
	{
		if(!m_delayStart)
		{
			StartSequence();
		}
	}

	private void StartSequence()
	{
		if(m_punchPositionLoopOnStart)
		{
			iTween.PunchPosition(	gameObject, 
				iTween.Hash("name", "punch", 
				"amount", m_hitPunchPosition, 
				"time", m_hitPunchTransitionTime, 
				"delay", m_delayBetweenPunches, 
				"looptype", m_loopOption,
				"oncomplete", "PathingEnded"));
		}
	}

	void Update()
	{
		if(m_lateInit)
		{
			// Remove the button's collision once it exists
			if(m_removeButtonCollision)
			{
				if(GetComponent<BoxCollider>())
				{
					Destroy(GetComponent<BoxCollider>());
					
					m_lateInit = false;
				}
			}
		}
		
		// With a max of 1.5, StartSequence runs on the first frame the timer passes 1.5 seconds.
		// Clearing m_delayStart keeps it from running again.
		if(m_delayStart)
		{
			m_delayStartTimer	+= Time.deltaTime;
			if(m_delayStartTimer > m_delayStartTimerMax)
			{
				StartSequence();
				
				m_delayStart	= false;
			}
		}
	}

	void PathingEnded()
	{
		if(m_loopPunchForever)
		{
			iTween.PunchPosition(	gameObject, 
				iTween.Hash("name", "punch", 
				"amount", m_hitPunchPosition, 
				"time", m_hitPunchTransitionTime, 
				"delay", m_delayBetweenPunches, 
				"looptype", m_loopOption,
				"oncomplete", "PathingEnded"));
		}
	}

	/// <summary>
	/// Only a_punchPosition has an effect: a single punch with no delay, loop type or callback.
	/// </summary>
	public void SetDisabled(bool a_disabled, bool a_punchScale = false, bool a_punchPosition = false)
	{
		if(a_punchPosition)
		{
			iTween.PunchPosition(gameObject, m_hitPunchPosition, m_hitPunchTransitionTime);
		}
	}

	public void EnableiTween(bool a_loopPunchForever)
	{
		// Stored before the punch starts, so the PathingEnded callback sees the new value.
		m_loopPunchForever = a_loopPunchForever;
		
		iTween.PunchPosition(	gameObject, 
			iTween.Hash("name", "punch", 
			"amount", m_hitPunchPosition, 
			"time", m_hitPunchTransitionTime, 
			"delay", m_delayBetweenPunches, 
			"looptype", m_loopOption,
			"oncomplete", "PathingEnded"));
	}
	public void DisableiTween()
	{
		iTween.Stop(gameObject);
	}
}

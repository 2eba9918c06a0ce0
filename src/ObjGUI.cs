/*
 * Gives a GUI object an iTween punch in scale. The punch can start on Start or through
 * EnableiTween, and PathingEnded starts it again while m_loopPunchForever is set. It can also
 * remove the object's BoxCollider.
 */
using UnityEngine;

public class ObjGUI : MonoBehaviour
{
	public bool m_removeButtonCollision;
	
	public bool m_punchScaleLoopOnStart;
	public bool m_loopPunchForever;

	public Vector3 m_hitPunchScale 			= new Vector3(0.4f, 0.4f, 0.4f);
	public float m_hitPunchTransitionTime	= 2.0f;
	public string m_loopOption 				= "loop"; // is none, pingpong or loop now

	private bool m_lateInit 				= true;
	
	void Start()
	{
		if(m_punchScaleLoopOnStart)
		{
			iTween.PunchScale(	gameObject, 
				iTween.Hash("name", "punch", 
				"amount", m_hitPunchScale, 
				"time", m_hitPunchTransitionTime, 
				"looptype", m_loopOption,
				"oncomplete", "PathingEnded")
				);
		}
	}

	void Update()
	{
		// m_lateInit clears only after a collider has been destroyed, so while removal is wanted
		// the check repeats every frame until a BoxCollider exists.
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
	}

	void PathingEnded()
	{
		if(m_loopPunchForever)
		{
			iTween.PunchScale(	gameObject, 
				iTween.Hash("name", "punch", 
				"amount", m_hitPunchScale, 
				"time", m_hitPunchTransitionTime, 
				"looptype", m_loopOption,
				"oncomplete", "PathingEnded")
				);
		}
	}

	/// <summary>
	/// Only a_punchScale has an effect: a single punch with no loop type and no callback.
	/// </summary>
	public void SetDisabled(bool a_disabled, bool a_punchScale = false, bool a_punchPosition = false)
	{
		if(a_punchScale)
		{
			iTween.PunchScale(gameObject, m_hitPunchScale, m_hitPunchTransitionTime);
		}
	}
	
	public void EnableiTween(bool a_loopPunchForever)
	{
		// The flag is stored before the punch starts, so PathingEnded reads the new value.
		m_loopPunchForever = a_loopPunchForever;
		
		iTween.PunchScale(	gameObject, 
			iTween.Hash("name", "punch", 
			"amount", m_hitPunchScale, 
			"time", m_hitPunchTransitionTime, 
			"looptype", m_loopOption,
			"oncomplete", "PathingEnded")
			);
	}
	public void DisableiTween()
	{
		iTween.Stop(gameObject);
	}
}

/*
 * Multiplies a BoxCollider's size by m_scaleCollisionBy once, on the first LateUpdate, using the
 * size at that moment. For example, (1,2,1) with 1.5 becomes (1.5,3,1.5). Without a BoxCollider
 * nothing changes.
 */
using UnityEngine;

public class GUICollision : MonoBehaviour
{
	private bool m_init 			= true;
	
	public float m_scaleCollisionBy				= 1.0f;
	
	private bool m_grow							= true;
	private Vector3 m_originalSize				= Vector3.zero;

	void LateUpdate()
	{
		if(m_init)
		{
			// Save our Collision original size, ready for scaling
			if(GetComponent<BoxCollider>())
			{
				m_originalSize 		= GetComponent<BoxCollider>().size;
			}
			
			// grow the Collision size
			GrowCollision();
			
			m_init = false;
			return;	
		}
		
		if(m_grow)
		{
			GrowCollision();
		}
	}

	private void GrowCollision()
	{
		if(GetComponent<BoxCollider>())
		{
			Vector3 boxColliderSize 	= m_originalSize;
			boxColliderSize.x 			*= m_scaleCollisionBy;
			boxColliderSize.y 			*= m_scaleCollisionBy;
			boxColliderSize.z 			*= m_scaleCollisionBy;
			
			GetComponent<BoxCollider>().size = boxColliderSize;
		}

		// Clearing m_grow here means later frames do nothing. Each resize starts from
		// m_originalSize, so it never compounds.
		m_grow 							= false;
	}
}

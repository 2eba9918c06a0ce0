/*
 * Static helpers for GUI objects: a check that text is not null or empty, and a recursive switch
 * for the renderer and BoxCollider of an object and all its descendants.
 */
using UnityEngine;

public class EZGUIHelpFuncs : MonoBehaviour
{
	public static bool IsTextInputValid( string a_str )
    {
		// return false if empty or null
		if(string.IsNullOrEmpty(a_str))
        {
            return false;
        }
        return true;
    }
    
    /// <summary>
    /// a_renderOn applies only to the top object. Children are always called with true, so their
    /// renderers are always switched. A null a_object returns at once.
    /// </summary>
    public static void EnableGUI( GameObject a_object, bool a_enable, bool a_renderOn = true )
    {
        if ( a_object == null )
        {
            return;
        }

        if(a_object.GetComponent<Renderer>() && a_renderOn)
		{
			a_object.GetComponent<Renderer>().enabled = a_enable;
		}
		
		if(a_object.GetComponent<BoxCollider>())
		{
			a_object.GetComponent<BoxCollider>().enabled = a_enable;
		}

        bool loop = true;
        int i = 0;
		// Visits children by index, depth first, and stops once i reaches childCount.
		while(loop)
		{
			if(i >= a_object.transform.childCount)
			{
				break;
			}
			
			GameObject child = a_object.transform.GetChild(i).gameObject;
			if(child == null)
			{
				loop = false;
				continue;
			}
			EnableGUI(child, a_enable, true);

            i++;
		}
    }
}

/*
 * A component with no members. BoardPiece uses it as the type of its spawned effect.
 */
using UnityEngine;

public class ObjPFX : MonoBehaviour
{

}

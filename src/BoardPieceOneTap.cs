/*
 * A board piece shown at scale 3.0 at rest that shrinks to 2.0 when selected.
 */
using UnityEngine;

public class BoardPieceOneTap : BoardPiece
{
	public override void Reset()
	{
		base.Reset();
		
		transform.localScale 	= new Vector3(3.0f, 3.0f, 3.0f);
	}
	public override void Select()
	{
		base.Select();
		
		transform.localScale 	= new Vector3(2.0f, 2.0f, 2.0f);
	}
	public override void Matched()
	{
		base.Matched();
	}
}

/*
 * A plain board piece that only changes its scale: 1.8 at rest and 2.0 when selected.
 */
using UnityEngine;

public class BoardPieceGeneric : BoardPiece
{
	public override void Reset()
	{
		base.Reset();
		
		transform.localScale 	= new Vector3(1.8f, 1.8f, 1.8f);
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

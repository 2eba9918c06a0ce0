/*
 * A board piece that plays a generate sound on Start and takes its texture from m_textures, using
 * m_unqiueBoardPieceID as the index. It grows from 2.0 to 2.2 when selected. On a normal match it
 * passes itself to the controller's ProcessBoardPieceCircleBomb and plays a use sound.
 */
using UnityEngine;

public class BoardPieceCircleBomb : BoardPiece 
{
	[HideInInspector]
	public bool m_addedToClearAllPiecesWithIDsQueue;
	public Texture[] m_textures;

	void Start()
	{
		if(SoundManager.Instance)
		{
			SoundManager.Instance.PlaySound(	true, 
				SoundManager.Sounds.SFX_EGG_GENERATE, 
				false, 
				0.9f, 1.2f, 
				true);
		}

		// The texture is set only when the id is in range. For example, id 3 needs at least four
		// textures.
		if(GetComponent<Renderer>() && m_textures.Length > m_unqiueBoardPieceID )
		{
			GetComponent<Renderer>().material.SetTexture("_MainTex", m_textures[m_unqiueBoardPieceID]);
		}
	}
	
	void LateUpdate()
	{
	}

	// has chosen piece
	public override void Reset()
	{	
		base.Reset();
		
		transform.localScale 	= new Vector3(2.0f, 2.0f, 2.0f);
	}
	public override void Select()
	{
		base.Select();
		
		transform.localScale 	= new Vector3(2.2f, 2.2f, 2.2f);
	}
	public override void Matched()
	{
		base.Matched();
		
		// The queued flag keeps a bomb that is already queued from being processed again.
		// MatchedInstantly leaves out this step.
		if(!m_addedToClearAllPiecesWithIDsQueue)
		{
			m_boardController.ProcessBoardPieceCircleBomb(this);
		}
		
		if(SoundManager.Instance)
		{
			SoundManager.Instance.PlaySound(	true, 
				SoundManager.Sounds.SFX_EGG_USE, 
				false, 
				0.9f, 1.2f, 
				true);
		}
	}
	public override void MatchedInstantly()
	{
		base.MatchedInstantly();

		if(SoundManager.Instance)
		{
			SoundManager.Instance.PlaySound(	true, 
				SoundManager.Sounds.SFX_EGG_USE, 
				false, 
				0.9f, 1.2f, 
				true);
		}
	}
}

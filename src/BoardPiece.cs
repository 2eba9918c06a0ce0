/*
 * Runs one piece on the match board. It stores the piece's grid slot (index, row and column), the
 * indices of its neighbours and links to the pieces above and below, all through get/set pairs.
 * Awake finds the BoardController on the object tagged "Scripts" and creates a hidden effect.
 * Update keeps the piece unselectable until m_canSelectTimerMax seconds have passed, and destroys
 * it after a short delay once it has been matched. iTween moves and scaling lock or allow input
 * and clear the used flag in their completion callbacks, and subclasses override Reset and Select
 * to set their own scale.
 */
using UnityEngine;
using System.Collections;

public class BoardPiece : MonoBehaviour 
{
	public enum BoardType
	{
		GENERIC,
		CIRCLE_BOMB,
		ONE_TAP
	};

	/// <summary>
	/// Board indices of the pieces that count as connected to this one. IsConnected checks against
	/// them and the debug view draws lines to them. SetNeighbouringIndices stores the given list
	/// itself, so after SetAttributes two pieces share one ArrayList.
	/// </summary>
	private ArrayList m_neighbouringIndices 	= new ArrayList();
	public bool m_debug;
	public bool m_debugGUI;

	private int m_boardIndex;
	private GameObject m_scriptsObj;
	protected BoardController m_boardController;
	private int m_boardColumn;
	private int m_boardRow;
	protected BoardPiece m_boardPositionAbove;
	protected BoardPiece m_boardPositionBelow;
	private bool m_isDead;
	private bool m_isUsed;
	public BoardType m_type;
	
	private bool m_inTransition;
	private bool m_allowInput;

	public int m_unqiueBoardPieceID;
	public int m_points						= 5;
	
	private bool m_isSelected;
	
	/// <summary>
	/// Counts up from zero after Awake. Once it reaches m_canSelectTimerMax, m_canSelect turns true
	/// and stays true. With a max of 0, the first Update unlocks selection.
	/// </summary>
	private float m_canSelectTimer;
	public float m_canSelectTimerMax;
	private bool m_canSelect;

	public ObjPFX m_pfxUse;
	private ObjPFX m_pfxUseSpawned;

	/// <summary>
	/// Matched sets m_dieTime with the int overload of Random.Range, which gives a whole number
	/// from 0 to 4. Update destroys the object once m_dieTimer is strictly greater than it.
	/// </summary>
	private float m_dieTime;
	private float m_dieTimer;

	public void SetIsUsed(bool a_used)
	{
		m_isUsed = a_used;
	}
	public bool GetIsUsed()
	{
		return m_isUsed;
	}
	public void SetBoardPieceAbove(BoardPiece a_boardPosAbove)
	{
		m_boardPositionAbove = a_boardPosAbove;
	}
	public BoardPiece GetBoardPieceAbove()
	{
		return m_boardPositionAbove;
	}
	public void SetBoardPieceBelow(BoardPiece a_boardPositionBelow)
	{
		m_boardPositionBelow = a_boardPositionBelow;
	}
	public BoardPiece GetBoardPieceBelow()
	{
		return m_boardPositionBelow;
	}
	public void SetBoardIndex(int a_index)
	{
		m_boardIndex = a_index;
	}
	public int GetBoardIndex()
	{
		return m_boardIndex;
	}
	public void SetBoardRow(int a_index)
	{
		m_boardRow = a_index;
	}
	public int GetBoardRow()
	{
		return m_boardRow;
	}
	public void SetBoardColumn(int a_index)
	{
		m_boardColumn = a_index;
	}
	public int GetBoardColumn()
	{
		return m_boardColumn;
	}
	public void AddToNeighbouringIndices(int a_index)
	{
		m_neighbouringIndices.Add(a_index);
	}
	public void SetNeighbouringIndices(ArrayList a_neighbouringIndices)
	{
		m_neighbouringIndices = a_neighbouringIndices;
	}
	public ArrayList GetNeighbouringIndices()
	{
		return m_neighbouringIndices;
	}
	public bool IsSelected()
	{
		return m_isSelected;
	}
	public bool AllowInput()
	{
		return m_allowInput;
	}
	public bool CanSelect()
	{
		return m_canSelect;
	}

	void Awake()
	{
		// If no object has the "Scripts" tag, m_boardController stays null, and Matched and
		// MatchedInstantly then return without doing anything.
		m_scriptsObj 		= GameObject.FindWithTag("Scripts");
		if(m_scriptsObj)
		{
			m_boardController 	= m_scriptsObj.GetComponent<BoardController>();
		}

		if(m_pfxUse)
		{
			// Each piece creates one effect instance here, 5 units lower on z. It stays inactive
			// until Matched or MatchedInstantly switches it on.
			m_pfxUseSpawned 	= Instantiate(m_pfxUse, 
				new Vector3(transform.position.x, transform.position.y, transform.position.z - 5), // lie behind the GUI collider
				transform.rotation) as ObjPFX;
			m_pfxUseSpawned.gameObject.SetActive(false);
		}
		m_canSelect 			= false;
	}
	
	void Start () 
	{
	}
	
	void Update () 
	{
		// A dead piece skips the selection timer and the debug view. With m_dieTime 3, the object
		// is destroyed on the first frame after more than 3 seconds have passed.
		if(m_isDead)
		{
			m_dieTimer 	+= Time.deltaTime;
			if(m_dieTimer > m_dieTime)
			{
				Destroy(gameObject);
			}
			return;
		}

		if(!m_canSelect)
		{
			m_canSelectTimer	+= Time.deltaTime;
			if(m_canSelectTimer >= m_canSelectTimerMax)
			{
				m_canSelect		= true;
			}
		}

		// Each frame, draws a line in a random light tint to every neighbour whose index is
		// between 0 and GetMaxBoardPosIndex() minus 1, then logs this piece's links.
		if(m_debug)
		{
			for(int i = 0; i < m_neighbouringIndices.Count; i++)
			{
				int index 	= (int) m_neighbouringIndices[i];
				if(m_boardController && index >= 0 && index < m_boardController.GetMaxBoardPosIndex())
				{
					BoardPiece piece = m_boardController.GetBoardPiece(index);
					if(piece)
					{
						// draw debug lines
						Color color = new Color(Random.Range(100f, 255f) / 255f, Random.Range(100f, 255f) / 255f, Random.Range(100f, 255f) / 255f, 1f);
						Debug.DrawLine(piece.transform.position, transform.position, color);
					}
				}
			}

			// print debugs
			print("THIS BOARD PIECE - (index: " + m_boardIndex + ") && (column: " + m_boardColumn + ")");
			if(m_boardPositionAbove)
			{
				print("m_boardPositionAbove - (index: " + m_boardPositionAbove.GetBoardIndex() + ") && (column: " + m_boardPositionAbove.GetBoardColumn() + ")");
			}
			if(m_boardPositionBelow)
			{
				print("m_boardPositionBelow - (index: " + m_boardPositionBelow.GetBoardIndex() + ") && (column: " + m_boardPositionBelow.GetBoardColumn() + ")");
			}
		}
	}

	// common checks
	public bool IsConnected(BoardPiece a_piece)
	{
		// Compares board indices only and returns on the first match, so an empty neighbour list
		// always gives false.
		for(int i = 0; i < m_neighbouringIndices.Count; i++)
		{
			if(a_piece.GetBoardIndex() == (int) m_neighbouringIndices[i])
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Copies another piece's grid slot data so this piece can take its place. The neighbour list
	/// is taken by reference, and the above and below links point at that piece's neighbours.
	/// </summary>
	public void SetAttributes(BoardPiece a_boardPos)
	{
		SetNeighbouringIndices(a_boardPos.GetNeighbouringIndices());
		SetBoardIndex(a_boardPos.GetBoardIndex());
		SetBoardRow(a_boardPos.GetBoardRow());
		SetBoardColumn(a_boardPos.GetBoardColumn());
		SetBoardPieceAbove(a_boardPos.GetBoardPieceAbove());
		SetBoardPieceBelow(a_boardPos.GetBoardPieceBelow());
	}

	// transitions
	public void TransitionTooRestingPlace(Vector3 a_restingPos, float a_transitionTime)
	{
		// Input stays blocked until the completion callback runs. The tween is stopped by name
		// first so that a new move replaces one already running.
		m_inTransition	= true;
		m_allowInput 	= false;
		
		iTween.Stop(gameObject, "moveToRestingPlace");
		iTween.MoveTo(gameObject, 
			iTween.Hash(
				"name", "moveToRestingPlace",
				"position", a_restingPos,
				"time", a_transitionTime,
				"EaseType", "spring",
				"looptype", "none",
				
				"oncomplete", "TransitionTooRestingPlaceOnComplete",
				"oncompletetarget", this.gameObject
				));
	}
	/// <summary>
	/// iTween calls this by name through "oncomplete". It reopens input, clears the used flag and
	/// moves the effect to the piece's new resting position.
	/// </summary>
	private void TransitionTooRestingPlaceOnComplete()
	{
		m_inTransition	= false;
		m_allowInput	= true;
		m_isUsed 		= false;

		if(m_pfxUseSpawned)
		{
			m_pfxUseSpawned.transform.position	= new Vector3(transform.position.x, transform.position.y, transform.position.z - 5); // lie behind the GUI collider
		}
	}

	public void ScaleSpawnedBoardPiece(Vector3 a_scaleFrom, Vector3 a_scaleTo, float a_transitionTime)
	{
		m_inTransition	= true;
		// Unlike the move, scaling leaves input allowed. The scale is set to a_scaleFrom first, so
		// the tween always starts from that size.
		m_allowInput 	= true;

		transform.localScale = a_scaleFrom;
		
		iTween.Stop(gameObject, "ScaleBoardPiece");
		iTween.ScaleTo(gameObject, 
			iTween.Hash(
				"name", "ScaleBoardPiece",
				"scale", a_scaleTo,
				"time", a_transitionTime,
				"looptype", "none",
				"EaseType", "spring",
				
				"oncomplete", "ScaleSpawnedBoardPieceOnComplete",
				"oncompletetarget", this.gameObject
				));
	}
	private void ScaleSpawnedBoardPieceOnComplete()
	{
		m_inTransition	= false;
		m_allowInput	= true;
		m_isUsed 		= false;
	}

	// has chosen piece
	public virtual void Reset()
	{
		m_isSelected = false;
	}
	public virtual void Select()
	{
		m_isSelected = true;
	}
	/// <summary>
	/// Turns on the effect, marks the piece dead, moves it to x 2000 and adds m_points to the score
	/// once. Update then destroys it after 0 to 4 seconds.
	/// </summary>
	public virtual void Matched()
	{
		if(!m_boardController)
		{
			return;
		}

		if(m_pfxUseSpawned)
		{
			m_pfxUseSpawned.gameObject.SetActive(true);
		}

		m_isDead = true;
		transform.position 	= new Vector3(2000, 0, 0);
		m_dieTime 			= Random.Range(0, 5);
		m_boardController.AddToScore(m_points);
	}
	/// <summary>
	/// Does not move the piece or set m_dieTime. The old value (0 unless Matched has run) stays in
	/// place, so Update destroys the object on the next frame in which time advances.
	/// </summary>
	public virtual void MatchedInstantly()
	{
		if(!m_boardController)
		{
			return;
		}

		if(m_pfxUseSpawned)
		{
			m_pfxUseSpawned.gameObject.SetActive(true);
		}

		m_isDead = true;
		m_boardController.AddToScore(m_points);
	}
}

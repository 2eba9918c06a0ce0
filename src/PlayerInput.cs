using UnityEngine;
using System.Collections;

/// <summary>
/// Links pieces of one colour while the left button is held and hands the chain to the
/// BoardController when it is released.
/// </summary>
public class PlayerInput : MonoBehaviour
{
    private BoardController m_boardController;
    private bool m_inputEnabled = false;
    private ArrayList m_selectedPieces = new ArrayList(); // the chain, in the order it was taken

    public void EnableInput(bool a_enable)
    {
        m_inputEnabled = a_enable;

        // A chain in progress is put back when input is turned off.
        if (!m_inputEnabled)
            ResetSelectedPieces();
    }

    private void Awake()
    {
        m_boardController = GetComponent<BoardController>();
    }

    void Update()
    {
        if (!m_inputEnabled || m_boardController.IsGameOver())
            return;

        if (!ConstantObj.Instance || !ConstantObj.Instance.GetPlayerCanMove())
            return;

        if (Input.GetMouseButton(0))
        {
            BoardPiece bp = GetBoardPieceAt(ConstantObj.Instance.GetMousePositionScreenToWorldPoint());

            if (bp && bp.AllowInput() && bp.CanSelect() && !bp.IsSelected() && CanJoinChain(bp))
            {
                bp.Select();
                m_selectedPieces.Add(bp);
            }
        }
        else if (m_selectedPieces.Count > 0)
        {
            ReleaseChain();
        }
    }

    /// <summary>
    /// The piece whose centre lies within half a spacing of the world position, or null.
    /// </summary>
    private BoardPiece GetBoardPieceAt(Vector3 a_worldPos)
    {
        for (int i = 0; i < m_boardController.GetMaxBoardPosIndex(); i++)
        {
            BoardPiece bp = m_boardController.GetBoardPiece(i);

            if (bp && Mathf.Abs(bp.transform.position.x - a_worldPos.x) < m_boardController.m_colSpacing / 2.0f
                && Mathf.Abs(bp.transform.position.y - a_worldPos.y) < m_boardController.m_rowSpacing / 2.0f)
                return bp;
        }

        return null;
    }

    /// <summary>
    /// The first piece starts the chain; a later one joins when it has the chain's colour and is
    /// connected to the last piece taken.
    /// </summary>
    private bool CanJoinChain(BoardPiece a_piece)
    {
        if (m_selectedPieces.Count == 0)
            return true;

        BoardPiece first = m_selectedPieces[0] as BoardPiece;
        BoardPiece last = m_selectedPieces[m_selectedPieces.Count - 1] as BoardPiece;

        return a_piece.m_unqiueBoardPieceID == first.m_unqiueBoardPieceID && a_piece.IsConnected(last);
    }

    private void ReleaseChain()
    {
        BoardPiece first = m_selectedPieces[0] as BoardPiece;

        if (first.m_type == BoardPiece.BoardType.ONE_TAP)
        {
            m_boardController.ProcessBoardPieceOneTap();
            m_selectedPieces.Clear();
        }
        else if (m_selectedPieces.Count >= m_boardController.m_minNumOfPiecesLinked)
        {
            m_boardController.CompleteMatch(ref m_selectedPieces);
            m_selectedPieces.Clear();
        }
        else
        {
            ResetSelectedPieces();
        }
    }

    private void ResetSelectedPieces()
    {
        for (int i = 0; i < m_selectedPieces.Count; i++)
        {
            BoardPiece bp = m_selectedPieces[i] as BoardPiece;
            bp.Reset();
        }

        m_selectedPieces.Clear();
    }
}

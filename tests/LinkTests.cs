/*
 * Paints chosen pieces to one colour, then drags or taps through Host and checks the score, the
 * piece types left behind and which pieces were replaced. A piece counts as replaced when the
 * object now at its index is a different instance. The score is read from the drawn GUI label.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static GameTests;

/// <summary>
/// Linking and matching through the example's drag and tap input. Pieces side by side in a row
/// are neighbours; the board's colours are painted where a test needs a chain.
/// </summary>
public class LinkTests
{
    /// <summary>
    /// Writes the colour straight into each piece, overriding what the board dealt.
    /// </summary>
    private static void Paint(int a_colour, params int[] a_indices)
    {
        foreach (int index in a_indices)
            Piece(index).m_unqiueBoardPieceID = a_colour;
    }

    /// <summary>
    /// Takes the first drawn control whose text starts with the seven characters of Score: and
    /// parses the rest; First throws if no such label was drawn.
    /// </summary>
    private static int Score() => int.Parse(GUI.Drawn.First(a_control => a_control.m_text.StartsWith("Score: ")).m_text.Substring(7));

    [Fact]
    public void AChainOfThreeScoresAndIsReplaced()
    {
        ToGame();
        Paint(0, 0, 1, 2);
        BoardPiece[] chain = { Piece(0), Piece(1), Piece(2) };

        Host.Do("drag 0 1 2");
        // The points are read from a piece held from before the drag, since the object now at its
        // index is new.
        Assert.Equal(3 * chain[0].m_points, Score());
        Assert.All(chain, a_piece => Assert.NotSame(a_piece, Piece(a_piece.GetBoardIndex())));
    }

    [Fact]
    public void AShortChainIsPutBackAndAnotherColourOrANonNeighbourDoesNotJoin()
    {
        ToGame();
        Paint(0, 0, 1, 20);
        Paint(1, 2);
        BoardPiece first = Piece(0);

        // The first chain stops at two because 2 is another colour, and the second because 20 is
        // not beside 1; neither reaches three, so nothing scores and piece 0 is kept, deselected
        // and back at its resting scale.
        Host.Do("drag 0 1 2");
        Host.Do("drag 0 1 20");
        Assert.Equal(0, Score());
        Assert.Same(first, Piece(0));
        Assert.False(first.IsSelected());
        Assert.Equal(1.8f, first.transform.localScale.x);
    }

    [Fact]
    public void AChainOfFourLeavesABombWhoseBlastReplacesItsNeighboursAndClearsAnotherBombsColour()
    {
        ToGame();
        Paint(2, 6, 7, 8, 9);
        Assert.Contains("sound playing: sfx_egg_generate", Host.Do("drag 6 7 8 9"));
        // The bomb appears at 9, the last index dragged, and keeps the chain's colour 2.
        Assert.Equal(BoardPiece.BoardType.CIRCLE_BOMB, Piece(9).m_type);
        Assert.Equal(2, Piece(9).m_unqiueBoardPieceID);

        Host.Do("wait 1");
        Paint(3, 12, 13, 14, 15);
        Host.Do("drag 12 13 14 15");
        Assert.Equal(BoardPiece.BoardType.CIRCLE_BOMB, Piece(15).m_type);

        // The bomb at 9 is matched beside the bomb at 15, whose colour 3 is then cleared.
        Host.Do("wait 1");
        Paint(2, 10, 11);
        Paint(0, 21);
        // The neighbours of 9 by the pattern checked for piece 7, less 10, which is in the chain.
        BoardPiece[] neighbours = { Piece(2), Piece(3), Piece(4), Piece(8), Piece(15) };
        BoardPiece[] colour3 = Enumerable.Range(0, 36).Select(Piece).Where(a_piece => a_piece.m_unqiueBoardPieceID == 3 && !neighbours.Contains(a_piece)).ToArray();
        // Index 21 sits below the bomb at 15 but is painted 0, so its staying shows that bomb
        // clears its colour without blasting around itself.
        BoardPiece besideOtherBomb = Piece(21);

        Assert.Contains("sound playing: sfx_egg_use", Host.Do("drag 11 10 9"));
        Assert.All(neighbours.Concat(colour3), a_piece => Assert.NotSame(a_piece, Piece(a_piece.GetBoardIndex())));
        Assert.Same(besideOtherBomb, Piece(21));
    }

    [Fact]
    public void ABoardWithNoChainGetsAOneTapPieceThatReplacesEveryPiece()
    {
        Random.InitState(1);
        Host.Start();
        EncryptedPlayerPrefs.SetString("Rows", "3");
        EncryptedPlayerPrefs.SetString("Cols", "3");
        Host.Do("wait 10");
        BoardPiece[] board = Enumerable.Range(0, 9).Select(Piece).ToArray();
        // Single fails unless the seeded 3 x 3 board holds exactly one ONE_TAP piece.
        BoardPiece oneTap = board.Single(a_piece => a_piece.m_type == BoardPiece.BoardType.ONE_TAP);

        Host.Do("tap " + oneTap.GetBoardIndex());
        Assert.All(board, a_piece => Assert.NotSame(a_piece, Piece(a_piece.GetBoardIndex())));
    }

    [Fact]
    public void MovesModeEndsInAWinAtTheScoreToReachOrALossAtNoMovesLeftAndInputStops()
    {
        ToGame();
        // Two chains of three bring the score to 15, so the second drag ends the game in a win.
        BoardController.Instance.m_scoreToReach = 15;
        Paint(0, 0, 1, 2);
        Paint(1, 6, 7, 8);
        Host.Do("drag 0 1 2");
        Assert.Contains("game over: yes", Host.Do("drag 6 7 8"));
        Assert.Equal(15, Score());

        ToGame();
        BoardController.Instance.AddMoves(-29);
        Paint(0, 0, 1, 2);
        Paint(1, 6, 7, 8);
        Assert.Contains("game over: no", Host.Do("wait 1"));
        Host.Do("drag 0 1 2");
        Assert.Contains("game over: yes", Host.Do("drag 6 7 8"));
        Assert.Equal(15, Score());
    }
}

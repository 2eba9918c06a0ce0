/*
 * Builds and runs a board of pieces laid out in staggered columns, as one scene-wide component
 * reached through Instance. Awake loads the board size and spacing from EncryptedPlayerPrefs. It
 * then creates the pieces in row-major order, records each piece's neighbour indices and the
 * pieces above and below it, and asks for a match scan. Methods such as CompleteMatch and the bomb
 * handlers replace pieces through SpawnBoardPiece and set m_foundMatchRun, which makes LateUpdate
 * run the FoundMatch scan; Update uses that scan's result to decide whether to force a one-tap
 * piece onto the board. Update also clears the pieces whose IDs a circle bomb queued and checks
 * the win and lose conditions of the moves mode. OnGUI draws a debug panel that saves new board
 * settings and reloads the scene.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;

public class BoardController : MonoBehaviour
{
    //----------------------------------------------------
    // general public variables
    //----------------------------------------------------
    public static BoardController Instance { get; private set; }
    /// <summary>
    /// Selects which branch of Update, the score methods and SetupGameType runs; only GameType.MAIN
    /// has behaviour in this class.
    /// </summary>
    public GameType m_gameType;
    /// <summary>
    /// Fetched from the same GameObject in Awake and may be absent, so every use checks it first.
    /// </summary>
    private PlayerInput m_playerInput;

    //----------------------------------------------------
    // board public variables
    //----------------------------------------------------
    public int m_rows;
    public int m_cols;
    public float m_rowSpacing = 2.0f;
    public float m_colSpacing = 2.0f;
    /// <summary>
    /// Seconds that each initial piece takes to fall from above the screen to its cell.
    /// </summary>
    public float m_boardPiecesStartFallTransitionTime = 0.5f;
    /// <summary>
    /// Seconds that a replacement piece takes to scale up from zero to full size.
    /// </summary>
    public float m_boardPiecesMatchedTransitionTime = 0.5f;
    /// <summary>
    /// Loaded from and saved to the stored settings together with the board size, and edited in the
    /// debug panel.
    /// </summary>
    public int m_minNumOfPiecesLinked = 3;

    //----------------------------------------------------
    // board private variables
    //----------------------------------------------------
    private int m_numOfBoardPieces;
    /// <summary>
    /// List position is kept equal to each piece's board index: CreateBoard adds pieces in
    /// row-major order and SpawnBoardPiece puts each replacement into the same slot, so
    /// GetBoardPiece can look up neighbour indices directly.
    /// </summary>
    private ArrayList m_boardPiecesSpawned = new ArrayList(); // storage for the BoardPiece's that have been spawned
    /// <summary>
    /// Refilled by each FoundMatch scan with one copied ArrayList per stored chain;
    /// ArePossibleLinksLow reads only its count.
    /// </summary>
    private ArrayList m_allMatches = new ArrayList();
    /// <summary>
    /// Starts true so that Update doesn't force a one-tap piece before the first scan has run;
    /// FoundMatch overwrites it with whether any chain was found.
    /// </summary>
    private bool m_matchExists = true;

    /// <summary>
    /// Piece IDs queued by a circle bomb blast; Update replaces every piece carrying a queued ID on
    /// the next unpaused frame and then empties the list.
    /// </summary>
    private ArrayList m_clearAllPiecesWithIDs = new ArrayList();

    //----------------------------------------------------
    // board pieces public variables
    //----------------------------------------------------
    public BoardPiece[] m_boardPieces;
    public BoardPiece m_boardPieceCircleBomb;
    /// <summary>
    /// One-shot flag: CompleteMatch sets it when four or more pieces are selected, the next
    /// SpawnBoardPiece call uses the bomb prefab, and that same call clears the flag.
    /// </summary>
    private bool m_spawnBoardPieceCircleBomb = false;
    public BoardPiece m_boardPieceOneTap;
    /// <summary>
    /// One-shot flag set by Update when the last scan found no chain; in SpawnBoardPiece it
    /// outranks the circle bomb flag and is cleared by the same call.
    /// </summary>
    private bool m_spawnBoardPieceOneTap = false;

    //----------------------------------------------------
    // board position & camera public variables
    //----------------------------------------------------
    public Camera m_camera;
    private Vector3 m_screenCenter = new Vector3(0.0f, 0.0f, 0.0f); // initialized to zero
    /// <summary>
    /// After Awake, x and y hold the world point of the screen origin, width the world x of the
    /// right screen edge and height the world y of the top edge, so these fields are coordinates
    /// and not sizes.
    /// </summary>
    private Rect m_screenExtents = new Rect(0.0f, 0.0f, 0.0f, 0.0f); // initialized to zero
    /// <summary>
    /// Extra height above the top screen edge from which the initial pieces start falling.
    /// </summary>
    private float m_boardPosStartPosYSpacer = 5.0f;
    /// <summary>
    /// Centre of the cell at row 0, column 0, set in CreateBoard; every other cell position is
    /// offset from it.
    /// </summary>
    private Vector3 m_boardPosStartPos = new Vector3(0.0f, 0.0f, 0.0f); // initialized to zero
    private Vector3 m_boardPosEndPos = new Vector3(0.0f, 0.0f, 0.0f);

    //----------------------------------------------------
    // Game Mode private variables
    //----------------------------------------------------
    private int m_possibleMatches = 0;
    private int m_score = 0;
    private GameMode m_mode;
    /// <summary>
    /// Lowered by one for each completed match in MOVES mode and clamped at zero; reaching zero
    /// loses unless the score has reached m_scoreToReach.
    /// </summary>
    private int m_movesLeft = 30;
    public int m_scoreToReach = 999999;
    /// <summary>
    /// Starts paused until Start resumes the game through SetupGameType; while paused, Update does
    /// nothing.
    /// </summary>
    private bool m_pause = true;
    /// <summary>
    /// Request flag for a FoundMatch scan, set after each board change and cleared when the scan
    /// ends.
    /// </summary>
    private bool m_foundMatchRun = false;
    /// <summary>
    /// True while FoundMatch runs, so that LateUpdate doesn't start a second scan.
    /// </summary>
    private bool m_foundMatchIsRunning = false;
    private bool m_gameOver = false;
    private int m_multiplyer = 1;

    /// <summary>
    /// Text buffers for the debug panel, filled from the stored settings in GetBoardAttributes and
    /// edited by OnGUI.
    /// </summary>
    private string m_textFieldRows = string.Empty;
    private string m_textFieldRowSpacer = string.Empty;
    private string m_textFieldCols = string.Empty;
    private string m_textFieldColSpacer = string.Empty;
    private string m_textFieldMinNumLinks = string.Empty;

	//----------------------------------------------------
	// MAIN FUNCTIONS
	//----------------------------------------------------
    public bool MatchExists()
    {
		return m_matchExists;
	}

    /// <summary>
    /// The pause flag alone stops Update; input is also turned off while paused and back on when
    /// unpaused.
    /// </summary>
    public void SetPause(bool a_pause)
    {
        m_pause = a_pause;

        if (m_playerInput)
            m_playerInput.EnableInput(!m_pause);
    }

    /// <summary>
    /// Equals the piece count, which is one past the last valid index: a 5 by 6 board gives 30,
    /// with indices 0 to 29.
    /// </summary>
    public int GetMaxBoardPosIndex()
    {
        return m_rows * m_cols;
    }
    
    public bool IsGameOver()
    {
        return m_gameOver;
    }
    
    /// <summary>
    /// Only a true game-over reports the win flag and final score to ConstantObj and disables
    /// input; ResumeGame passes false here to clear the flag without reporting. The coroutine is
    /// started in both cases.
    /// </summary>
    public void SetGameOver(bool a_gameOver, bool a_didWin)
    {
        m_gameOver = a_gameOver;

        if (m_gameOver)
        {
            if (ConstantObj.Instance)
                ConstantObj.Instance.GameOver(a_didWin, m_score);
            
            if (m_playerInput)
                m_playerInput.EnableInput(false);
        }

        StartCoroutine(GameOverCoroutine(a_didWin));
    }

    IEnumerator GameOverCoroutine(bool a_didWin)
    {
        yield return new WaitForSeconds(1.15f);
    }

    public void SetMultiplyer(int a_num)
    {
        m_multiplyer = a_num;
    }

    public int GetMultiplyer()
    {
        return m_multiplyer;
    }

    public void ResumeGame()
    {
        // Both flags must be cleared, because Update returns early on either of them.
        SetGameOver(false, false);
        SetPause(false);
    }

    private void Awake()
    {
        // A second instance destroys its own GameObject at once and returns, leaving the first one
        // as Instance.
        if (Instance)
        {
            DestroyImmediate(gameObject);
            return;
        }
        
        Instance = this;

        m_playerInput = GetComponent<PlayerInput>();
        
        // ScreenToWorldPoint takes pixel coordinates with the origin at the bottom-left, so
        // Screen.width gives the right edge and Screen.height gives the top edge.
        if (m_camera)
        {
            Vector3 upperLeft = m_camera.ScreenToWorldPoint(new Vector3(0, 0, 0));
            Vector3 lowerRight = m_camera.ScreenToWorldPoint(new Vector3(Screen.width, 0, 0));
            Vector3 lowerLeft = m_camera.ScreenToWorldPoint(new Vector3(0, Screen.height, 0));

            m_screenExtents = new Rect(upperLeft.x, upperLeft.y, lowerRight.x, lowerLeft.y);
        }
        else Debug.LogError("No Camera assigned in BoardController");

        // Settings must be loaded before CreateBoard, because they replace m_rows, m_cols and both
        // spacings.
        GetBoardAttributes();

        CreateBoard();

        // Asks LateUpdate to scan the new board for chains.
        m_foundMatchRun = true;
    }

    private void Start()
    {
        // For GameType.MAIN this resumes the game, which clears the initial pause and enables
        // input.
        SetupGameType();
        if(SoundManager.Instance)
            SoundManager.Instance.PlaySound(true, SoundManager.Sounds.MUSIC_IN_GAME, true, 1.0f, 1.0f, true);
    }

    private void OnDestroy()
    {
        if(SoundManager.Instance)
            SoundManager.Instance.PlaySound(false, SoundManager.Sounds.MUSIC_IN_GAME, false, 1.0f, 1.0f, true);
    }

    public void CreateBoard()
    {
        // Precalculating the number of board pieces based off the rows and cols
        m_numOfBoardPieces = m_rows * m_cols;

        // An odd count is reduced by one before halving so that the middle row or column lands on
        // zero; for example, 5 rows at spacing 2 give a top y of 4 / 2 * 2 = 4 and rows at 4, 2,
        // 0, -2 and -4.
        int boardScreenShiftRow = m_rows;
        bool rowIsOdd = false;
        if (boardScreenShiftRow % 2 != 0)
        {
            boardScreenShiftRow -= 1;
            rowIsOdd = true;
        }
        
        int boardScreenShiftCol = m_cols;
        bool colIsOdd = false;
        if (boardScreenShiftCol % 2 != 0)
        {
            boardScreenShiftCol -= 1;
            colIsOdd = true;
        }

        // we then need the LEFT MOST BOARD POSITION on screen
        m_boardPosStartPos = new Vector3(-(boardScreenShiftCol / 2 * m_colSpacing), (boardScreenShiftRow / 2) * m_rowSpacing, 0.0f);
        m_boardPosEndPos = new Vector3((boardScreenShiftCol / 2 * m_colSpacing), -(boardScreenShiftRow / 2 * m_rowSpacing), 0.0f);

        // With an even count no cell sits on zero, so the start moves half a spacing inward; for
        // example, 4 rows at spacing 2 start at 4 - 1 = 3 and give rows at 3, 1, -1 and -3.
        if (!rowIsOdd)
            m_boardPosStartPos.y -= (m_rowSpacing / 2.0f);

        // The same rule applies to columns: 6 columns at spacing 2 start at -6 + 1 = -5, which
        // gives columns at -5, -3, -1, 1, 3 and 5.
        if (!colIsOdd)
            m_boardPosStartPos.x += (m_colSpacing / 2.0f);

        // Counts cells in row-major order, so index = i * m_cols + j, and it equals the list count
        // just before each piece is added.
        int index = 0;

        // loop for each each board row here
        for (int i = 0; i < m_rows; i++)
        {
            // left most position 
            Vector3 tempLeftMostBoardPos = m_boardPosStartPos;
            tempLeftMostBoardPos.y -= m_rowSpacing * i;
            bool offsetColumn = false;

            // Odd columns sit half a row spacing higher than even ones, which gives the staggered
            // layout; each cell's x and y are recomputed from the start position instead of being
            // accumulated, so the offset never builds up.
            for (int j = 0; j < m_cols; j++)
            {
                // move x & y to start pos of left most position into curr board piece pos 
                if (j % 2 != 0)
                {
                    tempLeftMostBoardPos.y = (m_boardPosStartPos.y - m_rowSpacing * i) + m_rowSpacing / 2.0f;
                    offsetColumn = true;
                }
                else
                {
                    tempLeftMostBoardPos.y = m_boardPosStartPos.y - m_rowSpacing * i;
                    offsetColumn = false;
                }

                tempLeftMostBoardPos.x = m_boardPosStartPos.x + m_colSpacing * j;

                // spawn Board Piece here
                BoardPiece bp = SpawnInitialBoardPiece(tempLeftMostBoardPos);
                // This row-major index is the one that GetBoardPiece, the neighbour lists and the
                // list slot replacement all rely on.
                bp.SetBoardIndex(index);
                              
                #region ---- Neighbour Piece Indexing ----
                // A raised odd column touches the row above diagonally, so its candidates are
                // upper-left, above, upper-right, left, right and below, and edge checks drop any
                // that fall outside the board; in a 6-column board, index 7 (row 1, column 1) gets
                // 0, 1, 2, 6, 8 and 13.
                if (offsetColumn)
                {
                    if (i != 0 && j != 0)
                        bp.AddToNeighbouringIndices((index - 1) - m_cols);
                    if (i != 0)
                        bp.AddToNeighbouringIndices(index - m_cols);
                    if (i != 0 && j + 1 != m_cols)
                        bp.AddToNeighbouringIndices((index + 1) - m_cols);

                    if (j != 0)
                        bp.AddToNeighbouringIndices(index - 1);
                    if (j + 1 != m_cols)
                        bp.AddToNeighbouringIndices(index + 1);

                    if (i + 1 != m_rows)
                        bp.AddToNeighbouringIndices(index + m_cols);
                }
                else
                {
                    // A lower even column touches the row below diagonally: left, above, right,
                    // lower-left, lower-right and below. The lower diagonals have no last-row
                    // check, so on the bottom row they point past the end of the list, where
                    // GetBoardPiece returns null.
                    if (j != 0)
                        bp.AddToNeighbouringIndices(index - 1);
                    if (i != 0)
                        bp.AddToNeighbouringIndices(index - m_cols);
                    if (j + 1 != m_cols)
                        bp.AddToNeighbouringIndices(index + 1);
                    if (j != 0)
                        bp.AddToNeighbouringIndices((index - 1) + m_cols);
                    if (j + 1 != m_cols)
                        bp.AddToNeighbouringIndices((index + 1) + m_cols);
                    if (i + 1 != m_rows)
                        bp.AddToNeighbouringIndices(index + m_cols);
                }
                #endregion

                bp.SetBoardRow(i);
                bp.SetBoardColumn(j);

                // The expression reduces to index - m_cols, the piece directly above, which is
                // already in the list because rows are added top to bottom; the link is set in
                // both directions.
                if (i != 0)
                {
                    BoardPiece boardPieceAbove = m_boardPiecesSpawned[(i * m_cols) + (j - (m_cols))] as BoardPiece;
                    bp.SetBoardPieceAbove(boardPieceAbove);
                    boardPieceAbove.SetBoardPieceBelow(bp);
                }

                m_boardPiecesSpawned.Add(bp);

                index++; // gets incremented to be used as the app's boardscreen index number
            } // end for loop for the cols

        } // end for loop for the rows
    }

    /// <summary>
    /// Returns null for any index at or past the end, which covers the bottom-row diagonal indices
    /// in the neighbour lists.
    /// </summary>
    public BoardPiece GetBoardPiece(int a_index)
    {
        if (a_index < m_boardPiecesSpawned.Count)
        {
            return m_boardPiecesSpawned[a_index] as BoardPiece;
        }

        return null;
    }
    
    /// <summary>
    /// Picks a random prefab (the int overload of Random.Range excludes the upper bound), spawns it
    /// above the top screen edge at the target x, and lets it fall to a_transitionPos over the
    /// start fall time.
    /// </summary>
    public BoardPiece SpawnInitialBoardPiece(Vector3 a_transitionPos)
    {
        // When needing to spawn a board piece, first need to check what type of BOARD PIECE is to be spawned
        BoardPiece type = m_boardPieces[UnityEngine.Random.Range(0, m_boardPieces.Length)];

        Vector3 pos = a_transitionPos;
        pos.y = m_screenExtents.height + m_boardPosStartPosYSpacer; // transition from top
        Quaternion rot = type.transform.rotation;

        BoardPiece bp = Instantiate(type, pos, rot) as BoardPiece; // spawning
        bp.TransitionTooRestingPlace(a_transitionPos, m_boardPiecesStartFallTransitionTime);
        return bp;
    }

    public void SpawnBoardPiece(BoardPiece a_spawnInThisBoardPiecesPlace)
    {
        if (!a_spawnInThisBoardPiecesPlace)
            return;

        // When needing to spawn a board piece, first need to check what type of BOARD PIECE is to be spawned
        float transitionTime = m_boardPiecesMatchedTransitionTime;
        BoardPiece type = null;
        
        // When few chains remain, the new piece takes a neighbour's ID to make a chain more
        // likely; currID ends as the ID of the last neighbour in list order that exists and isn't
        // selected, since the assignment after the inner loop runs for every such neighbour.
        if (ArePossibleLinksLow())
        {
            int currID = -1;

            ArrayList nIndices = a_spawnInThisBoardPiecesPlace.GetNeighbouringIndices();
            for (int i = 0; i < nIndices.Count; i++)
            {
                BoardPiece tmp = GetBoardPiece((int)nIndices[i]);

                if (tmp && !tmp.IsSelected())
                {
                    ArrayList nIndicesAgain = tmp.GetNeighbouringIndices();
                    for (int j = 0; j < nIndicesAgain.Count; j++)
                    {
                        BoardPiece tmp2 = GetBoardPiece((int)nIndicesAgain[j]);

                        if (tmp2 && !tmp2.IsSelected() && tmp2.m_unqiueBoardPieceID == tmp.m_unqiueBoardPieceID)
                        {
                            currID = tmp.m_unqiueBoardPieceID;
                            break;
                        }
                    }
                    
                    currID = tmp.m_unqiueBoardPieceID;
                }
            }

            // IDs are used as indices into m_boardPieces, so each prefab's ID must equal its array
            // position; when no neighbour qualifies, the pick is random.
            if (currID != -1)
                type = m_boardPieces[currID];
            else
                type = m_boardPieces[UnityEngine.Random.Range(0, m_boardPieces.Length)];
        }
        else
        {
            type = m_boardPieces[UnityEngine.Random.Range(0, m_boardPieces.Length)];
        }

        // Special pieces override the type chosen above, and the one-tap piece wins when both
        // flags are set.
        if (m_spawnBoardPieceOneTap)
            type = m_boardPieceOneTap;
        else if (m_spawnBoardPieceCircleBomb)
            type = m_boardPieceCircleBomb;

        Vector3 pos = a_spawnInThisBoardPiecesPlace.transform.position;
        Quaternion rot = type.transform.rotation;
        
        BoardPiece bp = Instantiate(type, pos, rot) as BoardPiece; // spawning

        if (m_spawnBoardPieceCircleBomb)
            bp.m_unqiueBoardPieceID = a_spawnInThisBoardPiecesPlace.m_unqiueBoardPieceID; // delegating the currID to the CircleBomb
        
        bp.SetAttributes(a_spawnInThisBoardPiecesPlace); // set the attributes to the same as the object it's replacing
        bp.ScaleSpawnedBoardPiece(new Vector3(0, 0, 0), bp.transform.localScale, transitionTime); // transition effect by scaling up the spawned block

        // Replacing the list slot at the board index keeps list position equal to board index, so
        // neighbour lookups find the new piece.
        m_boardPiecesSpawned.RemoveAt(bp.GetBoardIndex());
        m_boardPiecesSpawned.Insert(bp.GetBoardIndex(), bp);

        // Clearing both flags here means only the first spawn after a flag was set becomes a
        // special piece.
        m_spawnBoardPieceCircleBomb = false;
        m_spawnBoardPieceOneTap = false;
    }

    /// <summary>
    /// Each selected piece is replaced and then told that it matched. Because the loop runs from
    /// the end and the first SpawnBoardPiece call clears the bomb flag, the bomb takes the place of
    /// the last selected piece: with 4 pieces, index 3 becomes the bomb and indices 2, 1 and 0 get
    /// normal pieces.
    /// </summary>
    public void CompleteMatch(ref ArrayList a_selectedPieces)
    {
        if (a_selectedPieces.Count >= 4)
            m_spawnBoardPieceCircleBomb = true;

        for (int i = a_selectedPieces.Count - 1; i >= 0; i--)
        {
            BoardPiece bp = a_selectedPieces[i] as BoardPiece;
            SpawnBoardPiece(bp);
            bp.Matched();
        }

        // Requests a rescan in LateUpdate; in MOVES mode each completed match also costs one move.
        m_foundMatchRun = true;

        if (m_mode == GameMode.MOVES)
            DecMoves();
    }

    void Update()
    {
        if (m_gameOver)
            return;

        if (m_pause)
            return;

        // IDs queued by ProcessBoardPieceCircleBomb are handled here on the next unpaused frame,
        // and then the queue is emptied so that they are handled once.
        if (m_clearAllPiecesWithIDs.Count > 0)
        {
            ProcessClearAllPiecesWithID(m_clearAllPiecesWithIDs);
            m_clearAllPiecesWithIDs.Clear();
        }

        // When the last scan found no chain, a random piece is replaced by a one-tap piece;
        // setting m_matchExists back to true means this happens once until a later scan finds no
        // chain again.
        if (!m_matchExists)
        {
            int numGeneratedIndex = UnityEngine.Random.Range(0, m_boardPiecesSpawned.Count);
            BoardPiece bp = m_boardPiecesSpawned[numGeneratedIndex] as BoardPiece;
            m_spawnBoardPieceOneTap = true;
            SpawnBoardPiece(bp);
            bp.Matched();
            m_matchExists = true;
        }

        switch(m_gameType)
        {
            #region ----- MAIN LOGIC UPDATE -----
            case GameType.MAIN:
                {
                    #region ------ game mode -----
                    switch(m_mode)
                    {
                        case GameMode.TIME:
                        {
                        }
                        break;

                        case GameMode.MOVES:
                        {
                            // The score is checked first, so reaching the target on the last move
                            // counts as a win; once SetGameOver(true, ...) runs, Update returns
                            // early and stops calling it.
                            if (m_score >= m_scoreToReach)
                            {
                                SetGameOver(true, true);
                            }
                            else if (m_movesLeft <= 0)
                            {
                                SetGameOver(true, false);
                            }
                        }
                        break;

                    }
                    #endregion
                }
                break;
                #endregion
        }
    }

    void LateUpdate()
    {
        // LateUpdate runs after every Update, so the scan sees that frame's board changes; the
        // running flag prevents a second coroutine from starting.
        if (m_foundMatchRun && !m_foundMatchIsRunning)
            StartCoroutine("FoundMatch");
    }

    /// <summary>
    /// Replaces every piece on the board, last index first, and then requests a rescan; each
    /// replacement goes into slot i, which the decreasing loop never visits again.
    /// </summary>
    public void ProcessBoardPieceOneTap()
    {
        for (int i = m_boardPiecesSpawned.Count - 1; i >= 0; i--)
        {
            BoardPiece bp = m_boardPiecesSpawned[i] as BoardPiece;
            SpawnBoardPiece(bp);
            bp.Matched();
        }

        m_foundMatchRun = true;
    }

    /// <summary>
    /// Replaces each existing, unselected and selectable neighbour of a_piece. A neighbour that is
    /// itself a circle bomb also has its ID queued and is marked as queued on its
    /// BoardPieceCircleBomb component, so the next Update replaces every piece that shares that ID.
    /// A rescan is requested even when a_piece is null.
    /// </summary>
    public void ProcessBoardPieceCircleBomb(BoardPiece a_piece)
    {
        if (a_piece)
        {
            ArrayList nIndices = a_piece.GetNeighbouringIndices();
            for (int i = 0; i < nIndices.Count; i++)
            {
                BoardPiece tmp = GetBoardPiece((int)nIndices[i]);

                if (tmp && !tmp.IsSelected() && tmp.CanSelect())
                {
                    SpawnBoardPiece(tmp);

                    if (tmp.m_type == BoardPiece.BoardType.CIRCLE_BOMB)
                    {
                        if (tmp.GetComponent<BoardPieceCircleBomb>())
                        {
                            // alreadyQueued becomes true when the ID is already queued, and only
                            // then is the add skipped. This keeps each ID in the queue at most once.
                            bool alreadyQueued = false;

                            for (int j = 0; j < m_clearAllPiecesWithIDs.Count; j++)
                            {
                                int id = (int)m_clearAllPiecesWithIDs[j];
                                if (id == tmp.m_unqiueBoardPieceID)
                                    alreadyQueued = true;
                            }

                            if (!alreadyQueued)
                                m_clearAllPiecesWithIDs.Add(tmp.m_unqiueBoardPieceID);
                            tmp.GetComponent<BoardPieceCircleBomb>().m_addedToClearAllPiecesWithIDsQueue = true;

                        }
                    }

                    tmp.Matched();
                }
            }
        }

        m_foundMatchRun = true;
    }

    /// <summary>
    /// For each piece, the inner loop stops at the first matching ID, so a piece is replaced at
    /// most once per call, and the forward loop never returns to a slot it has already replaced.
    /// </summary>
    private void ProcessClearAllPiecesWithID(ArrayList a_unqiueID)
    {
        for (int i = 0; i < m_boardPiecesSpawned.Count; i++)
        {
            BoardPiece bp = m_boardPiecesSpawned[i] as BoardPiece;

            for (int j = 0; j < a_unqiueID.Count; j++)
            {
                int id = (int)a_unqiueID[j];
                if (bp.m_unqiueBoardPieceID == id)
                {
                    SpawnBoardPiece(bp);
                    bp.Matched();
                    break;
                }
            }
        }
    }

    private bool ArePossibleLinksLow()
    {
        // Integer division: 0 to 7 stored chains count as low (7 / 2 = 3), while 8 or more do not
        // (8 / 2 = 4).
        if ((m_allMatches.Count / 2) <= 3)
            return true;
        
        return false;
    }
    
    IEnumerator FoundMatch()
    {
        // The whole scan runs before the single yield, so it finishes inside the StartCoroutine
        // call from LateUpdate, and the flags at the end are reset in that same frame.
        m_foundMatchIsRunning = true;

        bool debug = false;
        ArrayList match = new ArrayList();

        m_allMatches.Clear();

        bool foundMatch = false;

        // Walks from each list piece in order: from the current piece it moves to the first
        // neighbour with the same ID that isn't already in match, and adds that neighbour. When no
        // such neighbour exists the piece becomes null, and the next iteration moves on to the
        // next list piece and clears match.
        if(m_boardPiecesSpawned.Count > 0)
        {
            bool exhausted = false;
            int boardPiecesSpawnedCount = 0;

            BoardPiece piece = m_boardPiecesSpawned[boardPiecesSpawnedCount] as BoardPiece;
            boardPiecesSpawnedCount++;

            while(!exhausted)
            {
                if (piece)
                {
                    if (debug)
                        print("Piece = " + piece.GetBoardIndex() + " with ID = " + piece.m_unqiueBoardPieceID);

                    ArrayList neighbouringIndices = piece.GetNeighbouringIndices();

                    bool pieceAdded = false;
                    for (int i = 0; i < neighbouringIndices.Count; i++)
                    {
                        BoardPiece pieceNeighbour = GetBoardPiece((int)neighbouringIndices[i]);

                        if (pieceNeighbour)
                        {
                            if(debug)
                                print("pieceNeighbour = " + pieceNeighbour.GetBoardIndex() + " with ID = " + pieceNeighbour.m_unqiueBoardPieceID);

                            bool alreadyFoundThisPiece = false;

                            // Skipping collected pieces keeps every entry in match distinct, so
                            // each walk has to end.
                            for (int j = 0; j < match.Count; j++)
                            {
                                BoardPiece foundMatchPiece = match[j] as BoardPiece;
                                if (pieceNeighbour == foundMatchPiece)
                                {
                                    if(debug)
                                        print("<-- foundMatchPiece --> pieceNeighbour = " + pieceNeighbour.GetBoardIndex() + " with ID = " + pieceNeighbour.m_unqiueBoardPieceID);

                                    alreadyFoundThisPiece = true;
                                }
                            }

                            // Only the neighbour is added, so the starting piece joins match only
                            // if the walk later comes back to it.
                            if (piece != pieceNeighbour && piece.m_unqiueBoardPieceID == pieceNeighbour.m_unqiueBoardPieceID && !alreadyFoundThisPiece)
                            {
                                if(debug)
                                    print("** ADDED pieceNeighbour  = " + pieceNeighbour.GetBoardIndex() + " with ID = " + pieceNeighbour.m_unqiueBoardPieceID);

                                piece = pieceNeighbour;
                                match.Add(piece);
                                pieceAdded = true;
                                break;
                            }
                        }
                    }

                    // Once match holds three or more pieces, a copy is stored and the walk jumps
                    // to the next list piece; match isn't cleared here, only in the branch for a
                    // null piece.
                    if (match.Count >= 3)
                    {
                        foundMatch = true;

                        // when creating new Arraylist, the arraylist don't store a reference to the already existing storage!
                        // if don't create new Arraylist, the match will be destored when all operations are completed here!
                        ArrayList matchStore = new ArrayList(match.Count); 

                        for (int i = 0; i < match.Count; i++)
                        {
                            matchStore.Add(match[i]);
                        }

                        m_allMatches.Add(matchStore);

                        if (boardPiecesSpawnedCount < m_boardPiecesSpawned.Count)
                        {
                            piece = m_boardPiecesSpawned[boardPiecesSpawnedCount] as BoardPiece;
                            boardPiecesSpawnedCount++;
                        }
                        else
                        {
                            exhausted = true;

                            if (debug)
                                print("exhausted = " + exhausted); 
                        }
                    }

                    // if no piece was added, null this piece
                    if (!pieceAdded)
                        piece = null;
                }
                else
                {
                    if (boardPiecesSpawnedCount < m_boardPiecesSpawned.Count)
                    {
                        piece = m_boardPiecesSpawned[boardPiecesSpawnedCount] as BoardPiece;
                        boardPiecesSpawnedCount++;
                    }
                    else
                    {
                        exhausted = true;
                    }

                    match.Clear();

                    if (debug)
                        print("match.Clear()");
                }
            }
        }

        if (debug)
        {
            for (int i = 0; i < m_allMatches.Count; i++)
            {
                ArrayList matchTmp = m_allMatches[i] as ArrayList;
                print("foundMatch: " + foundMatch);
                
                for (int j = 0; j < matchTmp.Count; j++)
                {
                    BoardPiece foundMatchPiece = matchTmp[j] as BoardPiece;
                    if (foundMatchPiece)
                        print("foundMatchPiece: " + foundMatchPiece.GetBoardIndex());
                }
            }

            print("m_allMatches.Count: " + m_allMatches.Count);
        }

        // The found flag drives Update's one-tap spawn, and the stored chains feed
        // ArePossibleLinksLow; clearing m_foundMatchRun ends the request until a board change sets
        // it again.
        m_matchExists = foundMatch;
        m_foundMatchIsRunning = false;
        m_foundMatchRun = false;

        yield return null;
    }

    public void AddToScore(int a_points)
    {
        // The score changes only in GameType.MAIN; other game types ignore the points.
        switch (m_gameType)
        {
            case GameType.MAIN:
            {
                m_score += a_points;
            }
            break;
        }

        UpdateGUI();
    }

    public void RemoveFromScore(int a_points)
    {
        switch (m_gameType)
        {
            case GameType.MAIN:
            {
                m_score -= a_points;
            }
            break;
        }

        UpdateGUI();
    }

    private void UpdateGUI()
    {
        switch (m_gameType)
        {
            case GameType.MAIN:
            {
            }
            break;
        }
    }
    
    public void AddMoves(int a_moves)
    {
        // Ignored on any instance other than the one registered in Instance.
        if (Instance != this)
            return;

        m_movesLeft += a_moves;
    }

    public void DecMoves()
    {
        if (Instance != this)
            return;

        // Clamped at zero, so calls after the last move leave the count at 0.
        m_movesLeft--;

        if (m_movesLeft <= 0)
            m_movesLeft = 0;
    }

    private void SetupGameType()
    {
        switch(m_mode)
        {
            case GameMode.MOVES:
            {
            }
            break;

            case GameMode.TIME:
            {
            }
            break;
        }
        
        // For GameType.MAIN this calls ResumeGame, which unpauses Update and enables input.
        switch (m_gameType)
        {
            case GameType.MAIN:
            {
                ResumeGame();

            }
            break;
        }

        UpdateGUI();
    }

    private void GetBoardAttributes()
    {
        // Each setting is read as a string, with the inspector value as the default, and parsed
        // back; the strings also seed the debug panel's text fields. int.Parse and float.Parse
        // throw on text that isn't a number.
        m_textFieldRows = EncryptedPlayerPrefs.GetString("Rows", m_rows.ToString());
        m_textFieldCols = EncryptedPlayerPrefs.GetString("Cols", m_cols.ToString());
        m_textFieldRowSpacer = EncryptedPlayerPrefs.GetString("RowSpacing", m_rowSpacing.ToString());
        m_textFieldColSpacer = EncryptedPlayerPrefs.GetString("ColSpacing", m_colSpacing.ToString());
        m_textFieldMinNumLinks = EncryptedPlayerPrefs.GetString("MinNumLinks", m_minNumOfPiecesLinked.ToString());

        m_rows = int.Parse(m_textFieldRows);
        m_cols = int.Parse(m_textFieldCols);
        m_rowSpacing = float.Parse(m_textFieldRowSpacer);
        m_colSpacing = float.Parse(m_textFieldColSpacer);
        m_minNumOfPiecesLinked = int.Parse(m_textFieldMinNumLinks);
    }

    /// <summary>
    /// Saved values take effect only when Awake runs again, which the debug panel's Change button
    /// causes by reloading the scene.
    /// </summary>
    private void SetBoardAttributes(int a_rows, int a_cols, float a_rowSpacing, float a_colSpacing, int a_minNumOfPiecesLinked)
    {
        EncryptedPlayerPrefs.SetString("Rows", a_rows.ToString());
        EncryptedPlayerPrefs.SetString("Cols", a_cols.ToString());
        EncryptedPlayerPrefs.SetString("RowSpacing", a_rowSpacing.ToString());
        EncryptedPlayerPrefs.SetString("ColSpacing", a_colSpacing.ToString());
        EncryptedPlayerPrefs.SetString("MinNumLinks", a_minNumOfPiecesLinked.ToString());
    }

    void OnGUI()
    {
        #region Debugging On-Screen Message Box
        GUIStyle fontStyle = new GUIStyle();
        fontStyle.normal.textColor = Color.black;

        float width = 100.0f;
        float height = 25.0f;
        float buttonHeight = 30.0f;
        Rect labelRect = new Rect(10.0f, 10.0f, width, height);

        // The label's x moves left one pixel per score digit from ten pixels left of centre; for
        // example, a 3-digit score on an 800-pixel-wide screen starts at 400 - 3 - 10 = 387.
        GUI.Label(new Rect((Screen.width * 0.5f) - (m_score.ToString().Length) - 10.0f, 10.0f, width, buttonHeight), "Score: " + m_score, fontStyle);

        GUI.Label(labelRect, "Rows: ", fontStyle);
        m_textFieldRows = GUI.TextField(new Rect(labelRect.x + 35.0f, labelRect.y, labelRect.width, labelRect.height), m_textFieldRows);
        // Characters other than digits and spaces are removed on every GUI pass while the user
        // types; the two spacing fields below also keep dots.
        m_textFieldRows = System.Text.RegularExpressions.Regex.Replace(m_textFieldRows, @"[^0-9 ]", "");
        int yOffsetCount = 1;

        GUI.Label(new Rect(labelRect.x, labelRect.y + buttonHeight * yOffsetCount, labelRect.width, labelRect.height), "Cols: ", fontStyle);
        m_textFieldCols = GUI.TextField(new Rect(labelRect.x + 35.0f, labelRect.y + buttonHeight * yOffsetCount, labelRect.width, labelRect.height), m_textFieldCols);
        m_textFieldCols = System.Text.RegularExpressions.Regex.Replace(m_textFieldCols, @"[^0-9 ]", "");
        yOffsetCount++;

        GUI.Label(new Rect(labelRect.x, labelRect.y + buttonHeight * yOffsetCount, labelRect.width, labelRect.height), "Row Spacing: ", fontStyle);
        m_textFieldRowSpacer = GUI.TextField(new Rect(labelRect.x + 85.0f, labelRect.y + buttonHeight * yOffsetCount, labelRect.width, labelRect.height), m_textFieldRowSpacer);
        m_textFieldRowSpacer = System.Text.RegularExpressions.Regex.Replace(m_textFieldRowSpacer, @"[^0-9. ]", "");
        yOffsetCount++;

        GUI.Label(new Rect(labelRect.x, labelRect.y + buttonHeight * yOffsetCount, labelRect.width, labelRect.height), "Col Spacing: ", fontStyle);
        m_textFieldColSpacer = GUI.TextField(new Rect(labelRect.x + 85.0f, labelRect.y + buttonHeight * yOffsetCount, labelRect.width, labelRect.height), m_textFieldColSpacer);
        m_textFieldColSpacer = System.Text.RegularExpressions.Regex.Replace(m_textFieldColSpacer, @"[^0-9. ]", "");
        yOffsetCount++;

        GUI.Label(new Rect(labelRect.x, labelRect.y + buttonHeight * yOffsetCount, labelRect.width + 30.0f, labelRect.height), "Camera View Size", fontStyle);
        // The slider writes the orthographic size of Camera.main directly, between 1 and 100, and
        // the value isn't saved.
        Camera.main.orthographicSize = GUI.HorizontalSlider(new Rect(labelRect.x, labelRect.y + buttonHeight * yOffsetCount + 25.0f, width, buttonHeight), Camera.main.orthographicSize, 1.0f, 100.0f);
        yOffsetCount++;

        GUI.Label(new Rect(labelRect.x, labelRect.y + buttonHeight * yOffsetCount + 15.0f, labelRect.width, labelRect.height), "Min Link: ", fontStyle);
        m_textFieldMinNumLinks = GUI.TextField(new Rect(labelRect.x + 55.0f, labelRect.y + buttonHeight * yOffsetCount + 12.0f, labelRect.width, labelRect.height), m_textFieldMinNumLinks);
        m_textFieldMinNumLinks = System.Text.RegularExpressions.Regex.Replace(m_textFieldMinNumLinks, @"[^0-9 ]", "");
        yOffsetCount++;

        if (GUI.Button(new Rect(labelRect.x, labelRect.y + buttonHeight * yOffsetCount + 25.0f, labelRect.width, labelRect.height), "Change"))
        {
            // Rows and columns are raised to at least 3 and the link count to at least 1, the
            // values are saved, and the scene is reloaded so that Awake rebuilds the board from
            // them.
            int rowInt = int.Parse(m_textFieldRows);
            int colInt = int.Parse(m_textFieldCols);

            int linkInt = int.Parse(m_textFieldMinNumLinks);

            if (rowInt < 3)
                rowInt = 3;

            if (colInt < 3)
                colInt = 3;

            if (linkInt < 1)
                linkInt = 1;

            SetBoardAttributes(rowInt, colInt, float.Parse(m_textFieldRowSpacer), float.Parse(m_textFieldColSpacer), linkInt);

            Application.LoadLevel(Application.loadedLevelName);
        }
        yOffsetCount++;

        GUI.Label(new Rect(labelRect.x, labelRect.y + buttonHeight * yOffsetCount + 25.0f, labelRect.width, labelRect.height), "------------------------------------------", fontStyle);
        yOffsetCount++;
        if (GUI.Button(new Rect(labelRect.x, labelRect.y + buttonHeight * yOffsetCount + 15.0f, labelRect.width, labelRect.height), "Reset"))
        {
            // Deletes every PlayerPrefs key and then reloads the scene.
            PlayerPrefs.DeleteAll();
            Application.LoadLevel(Application.loadedLevelName);
        }
        #endregion
    }
}

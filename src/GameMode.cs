/// <summary>
/// How a game ends. MOVES comes first, as m_mode is never set and BoardController.Update holds
/// its rules.
/// </summary>
public enum GameMode
{
	MOVES,
	TIME
};

/// <summary>
/// The kind of game the board runs; BoardController scores and updates by it.
/// </summary>
public enum GameType
{
	MAIN
};

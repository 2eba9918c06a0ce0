/*
 * Starts the game through Host and checks the text its commands return, along with the board, the
 * saved prefs and the music. ToGame and Piece are shared with the other test classes through a
 * static import, so their tests begin on a resting board. Tests run one after another because they
 * share Host, the board's Instance and the saved prefs.
 */
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The splash, the loading bar, the board, the music and the back key, started as the example
/// starts the game.
/// </summary>
public class GameTests
{
    /// <summary>
    /// Starts the game and waits through the splash and the loading bar until the board rests.
    /// </summary>
    public static string ToGame(int a_seed = 1)
    {
        // Seeding before Start makes any use of Random during start-up repeat for a given seed.
        Random.InitState(a_seed);
        Host.Start();
        return Host.Do("wait 10");
    }

    public static BoardPiece Piece(int a_index) => BoardController.Instance.GetBoardPiece(a_index);

    [Fact]
    public void SplashFadesTheLogoThenTheLoadingBarFillsThenTheGameStarts()
    {
        Host.Start();
        // The logo starts hidden and is fully shown three seconds in; four seconds later the
        // Loading scene shows with its bar not yet full, and two more bring the Game scene.
        Assert.Contains("logo alpha: 0.00", Host.Screen());
        Assert.Contains("logo alpha: 1.00", Host.Do("wait 3"));

        string loading = Host.Do("wait 4");
        Assert.Contains("scene: Loading", loading);
        Assert.DoesNotContain("loading bar: 100%", loading);
        Assert.Contains("scene: Game", Host.Do("wait 2"));
    }

    [Fact]
    public void TheBoardIsBuiltFromTheSavedElseTheInspectorSettingsAndItsPiecesFallToRest()
    {
        ToGame();
        BoardController board = BoardController.Instance;
        // With the default 6 columns, index 7 is row 1, column 1, so 1 is above it and 13 below
        // it.
        Assert.Equal(36, board.GetMaxBoardPosIndex());
        Assert.Equal(new[] { 0, 1, 2, 6, 8, 13 }, Piece(7).GetNeighbouringIndices().Cast<int>());
        Assert.Same(Piece(1), Piece(7).GetBoardPieceAbove());
        Assert.Same(Piece(7), Piece(1).GetBoardPieceBelow());
        Assert.Equal(new Vector3(-3, 4, 0), Piece(7).transform.position);
        Assert.True(Piece(7).AllowInput());

        Host.Start();
        // The saved column count is set after Start but before the wait and wins over the
        // inspector: 6 rows of 5 give 30, and piece 6 now sits where piece 7 did.
        EncryptedPlayerPrefs.SetString("Cols", "5");
        Host.Do("wait 10");
        Assert.Equal(30, BoardController.Instance.GetMaxBoardPosIndex());
        Assert.Equal(new[] { 0, 1, 2, 5, 7, 11 }, Piece(6).GetNeighbouringIndices().Cast<int>());
    }

    [Fact]
    public void MusicPlaysWithTheBoardAndStopsWhenTheSceneGoes()
    {
        Assert.Contains("sound playing: music_in_game (loop)", ToGame());
        Assert.DoesNotContain("music_in_game", Host.Do("key Escape"));
    }

    [Fact]
    public void MusicDoesNotPlayWhileItIsDisabled()
    {
        Host.Start();
        ConstantObj.Instance.SetMusicEnabled(false);
        // Disabling is stored as 0 under Music, which otherwise reads as 1.
        Assert.Equal(0, PlayerPrefs.GetInt("Music", 1));

        string game = Host.Do("wait 10");
        Assert.Contains("scene: Game", game);
        Assert.DoesNotContain("music_in_game", game);
    }

    [Fact]
    public void EscapeGoesBackToTheMainMenuAndQuitsThere()
    {
        ToGame();
        Assert.Contains("scene: MainMenu", Host.Do("key Escape"));
        Assert.Equal("quit", Host.Do("key Escape"));
    }
}

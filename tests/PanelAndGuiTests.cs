/*
 * Types into the board panel's fields and clicks its buttons at fixed GUI points through Host,
 * then checks the board, the saved prefs and the camera. The MainMenu tests follow its punch
 * tweens and colliders over time, and the last test builds a small object tree to call
 * EZGUIHelpFuncs directly.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static GameTests;

/// <summary>
/// The board panel through the example's click and type commands, and the GUI elements of its
/// MainMenu scene.
/// </summary>
public class PanelAndGuiTests
{
    // GUI points inside the panel's fields, buttons and slider
    private const string k_rows = "50 15", k_cols = "50 45", k_rowSpacing = "100 75", k_colSpacing = "100 105", k_minLink = "120 180";

    /// <summary>
    /// Picks the first object that has a T; First throws when none has.
    /// </summary>
    private static T Find<T>() where T : Component => Engine.Objects.Select(a_object => a_object.GetComponent<T>()).First(a_component => a_component);

    [Fact]
    public void ChangeSavesTheRaisedValuesAndRebuildsTheBoardAndResetBringsBackTheInspectorValues()
    {
        ToGame();
        // Rows typed as 1 and minimum links as 0 are raised to 3 and 1 once the Change button at
        // 20 220 is clicked, and the 1 is saved.
        Host.Do("type " + k_rows + " 1");
        Host.Do("type " + k_minLink + " 0");
        Host.Do("click 20 220");
        Assert.Contains("board 3 x 6", Host.Do("wait 1"));
        Assert.Equal("1", EncryptedPlayerPrefs.GetString("MinNumLinks", ""));
        Assert.Equal(1, BoardController.Instance.m_minNumOfPiecesLinked);

        // The button at 20 270 resets to the inspector's 6 x 6 and three links.
        Host.Do("click 20 270");
        Assert.Contains("board 6 x 6", Host.Do("wait 1"));
        Assert.Equal(3, BoardController.Instance.m_minNumOfPiecesLinked);
    }

    [Fact]
    public void TheBoardIsCentredWithEachAxissOwnSpacing()
    {
        ToGame();
        Host.Do("type " + k_rows + " 4");
        Host.Do("type " + k_cols + " 4");
        Host.Do("type " + k_rowSpacing + " 2");
        Host.Do("type " + k_colSpacing + " 4");
        Host.Do("click 20 220");
        Host.Do("wait 1");

        // Centred on zero: x is (column - 1.5) times the column spacing 4, giving -6 to 6, and y
        // is (1.5 - row) times the row spacing 2, giving 3 to -3.
        Assert.Equal(new[] { -6f, -2f, 2f, 6f }, Enumerable.Range(0, 4).Select(a_col => Piece(a_col).transform.position.x));
        Assert.Equal(new[] { 3f, 1f, -1f, -3f }, Enumerable.Range(0, 4).Select(a_row => Piece(a_row * 4).transform.position.y));
    }

    [Fact]
    public void TheSliderSetsTheCameraViewSize()
    {
        ToGame();
        Host.Do("click 60 160");
        // Clicking the slider at 60 160 must give 50.5 to three decimal places.
        Assert.Equal(50.5f, Camera.main.orthographicSize, 3);
    }

    [Fact]
    public void EnabledPunchesStartAgainAfterEachEndsAndDisablingStopsThem()
    {
        Host.Start();
        Host.Do("key Escape");
        ObjGUI title = Find<ObjGUI>();
        ObjPunchPosition button = Find<ObjPunchPosition>();
        // Both are disabled before being enabled again, so the punches checked below are the ones
        // started here.
        title.DisableiTween();
        button.DisableiTween();
        button.m_delayStart = false;

        title.EnableiTween(true);
        button.EnableiTween(true);
        Host.Do("wait 2.5");
        // Both must be mid-punch, off their resting values, 2.5 seconds in.
        Assert.NotEqual(1.0f, title.transform.localScale.x, 2);
        Assert.NotEqual(0.0f, button.transform.position.x, 2);

        title.DisableiTween();
        button.DisableiTween();
        Vector3 scale = title.transform.localScale, position = button.transform.position;
        // With the tweens stopped, nothing moves during the half second.
        Host.Do("wait 0.5");
        Assert.Equal(scale, title.transform.localScale);
        Assert.Equal(position, button.transform.position);
    }

    [Fact]
    public void TheMainMenuButtonStartsLateAndLosesItsCollisionAndTheFramesColliderGrowsOnce()
    {
        Host.Start();
        Host.Do("key Escape");
        string early = Host.Do("wait 0.5");
        // Half a second in, the button has not moved and has no collider, while the frame's
        // collider is already (3, 1.5, 1.5); a second later that size is still shown.
        Assert.Contains("Button: position (0, 0, 0) scale (1, 1, 1) collider none", early);
        Assert.Contains("Frame: position (0, 0, 0) scale (1, 1, 1) collider (3, 1.5, 1.5)", early);

        string late = Host.Do("wait 1");
        Assert.DoesNotContain("Button: position (0, 0, 0)", late);
        Assert.Contains("collider (3, 1.5, 1.5)", late);
    }

    [Fact]
    public void EnableGUISwitchesATreesRenderersAndCollidersAndSparesTheTopRendererWhenAsked()
    {
        GameObject parent = new GameObject("Parent"), child = new GameObject("Child");
        child.transform.parent = parent.transform;
        foreach (GameObject gameObject in new[] { parent, child })
        {
            gameObject.AddComponent<Renderer>();
            gameObject.AddComponent<BoxCollider>();
        }

        EZGUIHelpFuncs.EnableGUI(parent, false);
        Assert.All(new[] { parent, child }, a_object => Assert.False(a_object.GetComponent<Renderer>().enabled || a_object.GetComponent<BoxCollider>().enabled));

        // Passing false as the third argument leaves the parent's renderer off from the call
        // before while the rest come back on.
        EZGUIHelpFuncs.EnableGUI(parent, true, false);
        Assert.False(parent.GetComponent<Renderer>().enabled);
        Assert.True(parent.GetComponent<BoxCollider>().enabled && child.GetComponent<Renderer>().enabled && child.GetComponent<BoxCollider>().enabled);

        // The empty string is rejected and a single space accepted.
        Assert.False(EZGUIHelpFuncs.IsTextInputValid(""));
        Assert.True(EZGUIHelpFuncs.IsTextInputValid(" "));
    }
}

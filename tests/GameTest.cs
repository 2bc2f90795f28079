using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The tests share the engine's static world, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game as the start does, from a clean world with its own save folder, and
/// reads what the game printed.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected const float cellSize = 3.41f;
    protected readonly string folder = Directory.CreateTempSubdirectory().FullName;
    readonly StringWriter output = new StringWriter();
    readonly TextWriter console = Console.Out;

    protected GameTest()
    {
        Console.SetOut(output);
        Host.Start(folder);
    }

    public void Dispose()
    {
        Console.SetOut(console);
        Directory.Delete(folder, true);
    }

    protected string Output => output.ToString();

    protected static string Scene => SceneManager.GetActiveScene().name;

    protected static void Run(params string[] commands)
    {
        foreach (string command in commands)
            Host.Execute(command);
    }

    /// <summary>Saves, then starts the game again on the same save.</summary>
    protected void Restart()
    {
        PlayerPrefs.Save();
        Host.Start(folder);
    }

    /// <summary>From the main menu to level 1 (no level reached yet) and on to level n.</summary>
    protected static void OpenLevel(int n)
    {
        Run("click Play", "wait 1");
        if (n != 1)
        {
            SceneManager.LoadScene(n.ToString());
            Engine.Frame();
        }
        Engine.Frame();
    }

    protected static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();

    protected static bool Hidden(string name) => Find<Animator>(name).GetBool("isHidden");

    protected static CellInfo[] Cells => UnityEngine.Object.FindObjectsOfType<CellInfo>();

    protected static CellInfo Cell(int row, int column) => Cells.Single(c => c.curHLineNum == row && c.curVLineNum == column);

    protected static string Row(int row) => string.Join(" ", Enumerable.Range(1, 3).Select(c => Cell(row, c).name));

    /// <summary>
    /// Every cell sits on the grid where its indices say, the 27 form the plus, and each copy
    /// (index 0 of 3, 4 of 1, 5 of 2) has the name and turn of the visible cell it copies.
    /// </summary>
    protected static void AssertBoardConsistent()
    {
        CellInfo[] cells = Cells;
        Assert.Equal(27, cells.Select(c => (c.curHLineNum, c.curVLineNum)).Distinct().Count());
        foreach (CellInfo c in cells)
        {
            Assert.InRange(c.curHLineNum, 0, 5);
            Assert.InRange(c.curVLineNum, 0, 5);
            Assert.True(c.curHLineNum is >= 1 and <= 3 || c.curVLineNum is >= 1 and <= 3);
            Assert.Equal((c.curVLineNum - 2) * cellSize, c.transform.position.x, 0.001f);
            Assert.Equal((2 - c.curHLineNum) * cellSize, c.transform.position.y, 0.001f);
            CellInfo visible = Cell((c.curHLineNum + 2) % 3 + 1, (c.curVLineNum + 2) % 3 + 1);
            Assert.Equal(visible.name, c.name);
            Assert.Equal(visible.curRotNum, c.curRotNum);
        }
    }
}

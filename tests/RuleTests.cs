/*
 * Checks the rules the jobs rest on: level progress that only rises, language fallback, the guards
 * on the bones counter and the hint, wrapping drags, off-board touches, the last level's Next, ads
 * before initialisation and locked levels.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The rules and branches that the jobs rest on.</summary>
public class RuleTests : GameTest
{
    [Fact]
    public void AchievementsNeverLowerTheLevelReachedAndClearAllProgressClearsIt()
    {
        // Setting 5 then 3 leaves 5, which survives Host.Start without a Save. ClearAllProgress
        // resets it to 0.
        Achievements.SetLevelReached(5);
        Achievements.SetLevelReached(3);
        Assert.Equal(5, Achievements.GetLevelReached());
        Host.Start(folder);
        Assert.Equal(5, Achievements.GetLevelReached());

        Achievements.ClearAllProgress();
        Assert.Equal(0, Achievements.GetLevelReached());
    }

    [Fact]
    public void LanguageManagerFallsBackToEnglishAndGivesEmptyForAMissingKey()
    {
        // An unknown saved language falls back to EN. A missing key gives an empty string and a
        // warning.
        PlayerPrefs.SetString("Language", "DE");
        Restart();

        Assert.Equal(LanguageManager.Language.EN, LanguageManager.Instance.CurrentLanguage);
        Assert.Equal("Play", Find<Text>("Play Label").text);
        Assert.Equal("", LanguageManager.Instance.GetString("no such key"));
        Assert.Contains("warning: ", Output);
    }

    [Fact]
    public void BonesCallsBeforeStoringDoNotStack()
    {
        Achievements.SetBones(50);
        Restart();
        Bones bones = Object.FindObjectOfType<Bones>();
        // A second call made mid-count replaces the first, so the total is 50 + 3 = 53, not 58.
        bones.SetNewBones(5);
        Run("wait 0.1");
        bones.SetNewBones(3);
        Run("wait 1");
        Assert.Equal(53, Achievements.GetBones());
        Assert.False(bones.IsRun());
    }

    [Fact]
    public void HintPressIsIgnoredWhileTheCounterRuns()
    {
        Achievements.SetBones(100);
        OpenLevel(1);
        // The second press comes while the counter runs and is ignored, so only one hint is taken:
        // 100 - 40 = 60.
        Run("click Help Eye", "click Button Resume", "click Help Eye", "wait 4");

        Assert.Single(Regex.Matches(Output, "analytics: ShowHelp"));
        Assert.Equal(60, Achievements.GetBones());
        Assert.True(Hidden("Help Image 1"));
    }

    [Fact]
    public void DragsThatWrapMoreThanOnceKeepLinesContiguousAndCopiesInStep()
    {
        OpenLevel(1);
        // 648 px is two cells, so each of these drags wraps its line twice.
        Run("drag 960 540 648 0", "wait 1");
        Assert.Equal("Tile22 Tile23 Tile21", Row(2));
        AssertBoardConsistent();

        Run("drag 636 216 0 648", "wait 1");
        Assert.Equal("Tile31", Cell(1, 1).name);
        AssertBoardConsistent();

        Run("drag 1284 864 0 -648", "wait 1", "drag 960 216 -648 0", "wait 1");
        AssertBoardConsistent();
    }

    [Fact]
    public void TouchThatBeginsOffTheBoardDoesNothing()
    {
        OpenLevel(1);
        Vector3[] before = Cells.Select(c => c.transform.position).ToArray();
        // x 200 lies off the board, so nothing moves or turns, and Cell(2,2) keeps turn 3.
        Run("drag 200 864 324 0", "wait 1", "tap 200 540", "wait 1");

        Assert.Equal(before, Cells.Select(c => c.transform.position).ToArray());
        Assert.Equal("Tile13 Tile11 Tile12", Row(1));
        Assert.Equal(3, Cell(2, 2).curRotNum);
    }

    [Fact]
    public void NextAfterTheLastLevelOpensLevelSelect()
    {
        OpenLevel(38);
        Object.FindObjectOfType<LevelEnd>().NextLevel();
        Run("wait 1");
        Assert.Equal("Select level", Scene);
    }

    [Fact]
    public void AdShownBeforeInitialisationFailsToLoad()
    {
        // Loading scene 1 straight after Reset skips the main menu, so ads are never initialised
        // and no bones are given.
        Engine.Reset(folder);
        Engine.LoadScene("1");
        Run("click Help Eye", "click Get Bones", "wait 3");

        Assert.Contains("analytics: Appodeal_RewardedVideo showed=False", Output);
        Assert.Equal(0, Achievements.GetBones());
    }

    [Fact]
    public void LockedLevelButtonDoesNothing()
    {
        // Level 3 is locked, so its click leaves the level list open.
        Achievements.SetLevelReached(1);
        Run("click Play", "wait 1", "click Level 3", "wait 1");
        Assert.Equal("Select level", Scene);
    }
}

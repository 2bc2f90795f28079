/*
 * Drives the game through Host command strings and Engine frames the way a player would, then
 * checks scenes, saved PlayerPrefs, Animator flags, UI text, sound play counts and printed output.
 * Each test inherits a fresh world and save folder from GameTest. Values set on PlayerPrefs before
 * Restart reach the restarted game because Restart saves first. Taps and drags use pixels on the
 * 1920 by 1080 screen. As these tests use them, cell centres lie 324 px apart: columns 1 to 3 at x
 * 636, 960 and 1284, and rows 1 to 3 at y 864, 540 and 216.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using belvoZa;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>One test for each job in the design's list, run as the start runs it.</summary>
public class JobTests : GameTest
{
    [Fact]
    public void MainMenuAppliesSavedMuteAndLanguageAndInitialisesAds()
    {
        // Both values are saved by Restart and read by the restarted main menu. SoundsMute is left
        // unset, so sounds stay on.
        PlayerPrefs.SetInt("MusicMute", 1);
        PlayerPrefs.SetString("Language", "RU");
        Restart();

        Assert.True(BackgroundMusic.Instance.audioSource.mute);
        Assert.False(SoundsControll.Instance.mute_);
        Assert.NotNull(GameObject.Find("MusicOffImage"));
        Assert.Null(GameObject.Find("MusicOnImage"));
        Assert.NotNull(GameObject.Find("SoundsOnImage"));
        Assert.NotNull(GameObject.Find("LanguageRuImage"));
        Assert.Equal("Играть", Find<Text>("Play Label").text);
        Assert.Contains("appodeal: initialized, ad types 129", Output);
    }

    [Fact]
    public void PlayOpensLevelOneFirstAndLevelSelectOnceALevelIsReached()
    {
        // With no level reached, Play goes straight to scene 1. The wait lets the scene change
        // finish.
        Run("click Play", "wait 1");
        Assert.Equal("1", Scene);

        // Once level 1 counts as reached, the same button opens the level list instead.
        Achievements.SetLevelReached(1);
        Restart();
        Run("click Play", "wait 1");
        Assert.Equal("Select level", Scene);
    }

    [Fact]
    public void SettingsOpenAndCloseAndEscapeClosesThemThenQuits()
    {
        Animator menu = Find<Animator>("Main Menu");
        Run("click Settings");
        Assert.True(menu.GetBool("ShowSettings"));
        Run("click Close Settings");
        Assert.False(menu.GetBool("ShowSettings"));

        Run("click Settings");
        // Escape on three frames in a row closes the panel without quitting. Only the later
        // Escape, with the panel already closed, sets Engine.quit.
        for (int i = 0; i < 3; i++)
            Engine.Frame(keys: new[] { KeyCode.Escape });
        Assert.False(menu.GetBool("ShowSettings"));
        Assert.False(Engine.quit);
        Run("key Escape");
        Assert.True(Engine.quit);
    }

    [Fact]
    public void MusicAndSoundsTurnOffAreSavedAndMutedSoundsPlayNothing()
    {
        // Both toggles flip from their default on state. The Restart below shows the choice was
        // saved.
        Run("click Music Button", "click Sounds Button");

        Assert.True(BackgroundMusic.Instance.audioSource.mute);
        Assert.True(SoundsControll.Instance.mute_);
        Assert.NotNull(GameObject.Find("MusicOffImage"));
        Assert.Null(GameObject.Find("SoundsOnImage"));
        Restart();
        Assert.True(BackgroundMusic.Instance.audioSource.mute);
        Assert.True(SoundsControll.Instance.mute_);
        Assert.NotNull(GameObject.Find("SoundsOffImage"));

        // While sounds are muted, the Settings click leaves the button source's play count
        // unchanged.
        AudioSource button = SoundsControll.Instance.buttonAudioSource_;
        int plays = button.playCount;
        Run("click Settings");
        Assert.Equal(plays, button.playCount);
        // Unmuting happens before the click sound, so this click plays once and stores SoundsMute
        // as 0.
        Run("click Sounds Button");
        Assert.Equal(plays + 1, button.playCount);
        Assert.Equal(0, PlayerPrefs.GetInt("SoundsMute"));
    }

    [Fact]
    public void LanguageButtonSwitchesSavesAndRedrawsLabels()
    {
        Assert.Equal("Play", Find<Text>("Play Label").text);
        // Each press toggles between EN and RU, stores the choice and rewrites the labels without
        // a scene reload.
        Run("click Language Button");

        Assert.Equal("RU", PlayerPrefs.GetString("Language"));
        Assert.Equal("Играть", Find<Text>("Play Label").text);
        Assert.Equal("Настройки", Find<Text>("Settings Label").text);
        Assert.NotNull(GameObject.Find("LanguageRuImage"));
        Assert.Null(GameObject.Find("LanguageEnImage"));

        Run("click Language Button");
        Assert.Equal("EN", PlayerPrefs.GetString("Language"));
        Assert.Equal("Settings", Find<Text>("Settings Label").text);
    }

    [Fact]
    public void LevelSelectLocksLaterLevelsOpensReachedOnesAndEscapeGoesBack()
    {
        // With level 1 reached, level 2 is the next one and shows the question mark. Levels 3 and
        // 38 have disabled buttons with the lock sprite.
        Achievements.SetLevelReached(1);
        Run("click Play", "wait 1");

        Assert.Equal("QuestionMark", Find<Image>("Level 2").sprite.name);
        foreach (int n in new[] { 3, 38 })
        {
            Assert.False(Find<Button>("Level " + n).enabled);
            Assert.Equal("Lock", Find<Image>("Level " + n).sprite.name);
        }
        Run("key Escape", "wait 1");
        Assert.Equal("Main menu", Scene);

        Run("click Play", "wait 1", "click Level 2", "wait 1");
        Assert.Equal("2", Scene);
    }

    [Fact]
    public void DraggedRowFollowsTheFingerWrapsAndSnapsToTheGrid()
    {
        // Row 1 starts as Tile13 Tile11 Tile12, and Cell(1,1) sits at x = -cellSize.
        OpenLevel(1);
        Assert.Equal("Tile13 Tile11 Tile12", Row(1));
        Transform first = Cell(1, 1).transform;
        Host.Touch(TouchPhase.Began, 960, 864, 0f, 0f);
        // Ten moves of -10 px take the finger 100 px left, about 0.31 of a 324 px cell. While the
        // finger is held, the first cell lies between -1.5 and -1.2 cellSize.
        for (int i = 0; i < 10; i++)
            Host.Touch(TouchPhase.Moved, 950 - 10 * i, 864, -10f, 0f);
        Assert.InRange(first.position.x, -1.5f * cellSize, -1.2f * cellSize);
        // Releasing after less than half a cell snaps the row back, so Cell(1,1) returns to
        // -cellSize.
        Host.Touch(TouchPhase.Ended, 860, 864, 0f, 0f);
        Run("wait 1");
        Assert.Equal(-cellSize, first.position.x, 0.001f);

        AudioSource snap = SoundsControll.Instance.snapAudioSource_;
        int snaps = snap.playCount;
        // A -324 px drag moves the row one full cell left: Tile13 wraps to the end, giving Tile11
        // Tile12 Tile13, and the snap sound plays once.
        Run("drag 960 864 -324 0", "wait 1");
        Assert.Equal("Tile11 Tile12 Tile13", Row(1));
        AssertBoardConsistent();
        Assert.Equal(snaps + 1, snap.playCount);
    }

    [Fact]
    public void TapTurnsTheTileAndItsCopiesAQuarterClockwise()
    {
        OpenLevel(1);
        // The tap at 1284 216 hits row 3, column 3.
        Run("tap 1284 216", "wait 1");

        CellInfo[] copies = Cells.Where(c => c.name == "Tile33").ToArray();
        Assert.Equal(3, copies.Length);
        foreach (CellInfo c in copies)
        {
            // One quarter turn gives curRotNum 1 and z 270, which is -90 degrees. The copies at
            // row 0 column 3 and row 3 column 0 turn with the tile.
            Assert.Equal(1, c.curRotNum);
            Assert.Equal(270f, c.transform.rotation.eulerAngles.z, 0.01f);
        }
        AssertBoardConsistent();
    }

    [Fact]
    public void SolvingALevelSavesItCountsBonesTakesAScreenshotAndShowsTheMenu()
    {
        OpenLevel(1);
        // Tapping the centre and moving row 1 one cell left solves level 1. The 4 s wait covers
        // the bones count-up and the menu.
        Run("tap 960 540", "wait 1", "drag 960 864 -324 0", "wait 4");

        Assert.Equal(1, Achievements.GetLevelReached());
        // Exactly one LevelEnd event is printed for 20 bones, which are shown and stored.
        Assert.Single(Regex.Matches(Output, "analytics: LevelEnd level=Level_1, time=[0-9.]+, earned_bones=20"));
        Assert.Equal(20, Achievements.GetBones());
        Assert.Equal("20", Find<Text>("Bones Count").text);
        Assert.True(File.Exists(Path.Combine(folder, "MG_Screenshot.png")));
        Assert.False(Hidden("Level End Menu"));
        Assert.True(Hidden("Help Eye"));

        // Level 2 is solved by moving row 2 left, then tapping the centre. It must print its own
        // single LevelEnd.
        Run("click Next", "wait 1", "drag 960 540 -324 0", "wait 1", "tap 960 540", "wait 4");
        Assert.Single(Regex.Matches(Output, "analytics: LevelEnd level=Level_2"));
    }

    [Fact]
    public void LevelEndMenuNextOpensTheNextLevelAndReplayTheSameOne()
    {
        OpenLevel(1);
        // Next loads scene 2. Replay reloads the current scene and prints a LevelReplay event.
        Run("tap 960 540", "wait 1", "drag 960 864 -324 0", "wait 4", "click Next", "wait 1");
        Assert.Equal("2", Scene);

        Run("click Replay", "wait 1");
        Assert.Equal("2", Scene);
        Assert.Contains("analytics: LevelReplay level=Level_2", Output);
    }

    [Fact]
    public void HintCostsFortyBonesOrAsksForMore()
    {
        OpenLevel(1);
        // With 0 bones the hint asks for more instead of showing help. Skip hides that prompt and
        // brings the eye back.
        Run("click Help Eye");
        Assert.False(Hidden("Need More Bones"));
        Assert.True(Hidden("Help Image 1"));
        Run("click Skip");
        Assert.True(Hidden("Need More Bones"));
        Assert.False(Hidden("Help Eye"));

        // 45 bones cover the 40-bone hint and leave 5. Resume hides the help again.
        Achievements.SetBones(45);
        Run("click Help Eye", "wait 3");
        Assert.Equal(5, Achievements.GetBones());
        Assert.False(Hidden("Help Image 1"));
        Assert.False(Hidden("Help Image 2"));
        Assert.False(Hidden("Button Resume"));
        Run("click Button Resume");
        Assert.True(Hidden("Help Image 2"));
        Assert.False(Hidden("Help Eye"));
    }

    [Fact]
    public void BonesCounterCountsGrowsShrinksAndStoresWhenDone()
    {
        Bones bones = Object.FindObjectOfType<Bones>();
        Text text = Find<Text>("Bones Count");
        // Halfway through, the count shows about 10 in font 100 and nothing is stored yet. Once
        // the count finishes, the text reads 20, the font is back to 90 and the bones are stored.
        bones.SetNewBones(20);
        Run("wait 0.5");
        Assert.InRange(int.Parse(text.text), 9, 11);
        Assert.Equal(100, text.fontSize);
        Assert.Equal(0, Achievements.GetBones());

        Run("wait 1");
        Assert.Equal("20", text.text);
        Assert.Equal(90, text.fontSize);
        Assert.Equal(20, Achievements.GetBones());
    }

    [Fact]
    public void RewardedVideoAndClosedInterstitialGiveFiftyBones()
    {
        // The rewarded video and the closed interstitial each add 50 bones, so the total goes from
        // 50 to 100.
        Run("click Watch Video", "wait 3");
        Assert.Contains("analytics: Appodeal_RewardedVideo showed=True", Output);
        Assert.Equal(50, Achievements.GetBones());

        Run("click Show Ad", "wait 3");
        Assert.Contains("analytics: Appodeal_Interstitial showed=True", Output);
        Assert.Equal(100, Achievements.GetBones());
    }

    [Fact]
    public void ShareSendsTheScreenshotWithTheTextInTheCurrentLanguage()
    {
        // Switching to RU first makes the chooser title and the share text Russian. The stream is
        // the screenshot in the save folder.
        Run("click Language Button");
        OpenLevel(1);
        Run("click Share");

        Assert.Contains("share: chooser \"Отправить с помощью\" action android.content.Intent.ACTION_SEND type image/png " +
                        "text \"У меня новое достижение в игре #MonstersGalleryPuzzle https://", Output);
        Assert.Contains("stream file://" + Path.Combine(folder, "MG_Screenshot.png"), Output);
    }

    [Fact]
    public void EscapeInALevelReturnsToLevelSelect()
    {
        OpenLevel(1);
        Run("key Escape", "wait 1");
        Assert.Equal("Select level", Scene);
    }

    [Fact]
    public void CellsCameraIsACentredSquareAndAllCamerasShareTheSize()
    {
        OpenLevel(1);
        Cameras cameras = Object.FindObjectOfType<Cameras>();

        Rect rect = cameras.cellsCamera.rect;
        // The cells camera is centred and square in pixels. The size 5.115 is 1.5 × cellSize, half
        // the height of three cells, and all three cameras share it.
        Assert.Equal(0.5f, rect.x + rect.width / 2f, 0.0001f);
        Assert.Equal(0.5f, rect.y + rect.height / 2f, 0.0001f);
        Assert.Equal(cameras.cellsCamera.pixelHeight, cameras.cellsCamera.pixelWidth);
        Assert.Equal(5.115f, cameras.cellsCamera.orthographicSize, 0.0001f);
        Assert.Equal(5.115f, cameras.mainCamera.orthographicSize, 0.0001f);
        Assert.Equal(5.115f, cameras.guiCamera.orthographicSize, 0.0001f);
    }

    [Fact]
    public void ScenesFadeInAndSceneChangesWaitForTheFadeOut()
    {
        // The scene fades in to alpha 0 within 1.25 s. After Play, the change waits for the fade
        // out: it is still Main menu at 0.7 s and scene 1 at 0.8 s.
        Assert.True(GUI.color.a > 0.9f);
        Run("wait 1.25");
        Assert.Equal(0f, GUI.color.a);

        Run("click Play", "wait 0.7");
        Assert.Equal("Main menu", Scene);
        Assert.True(GUI.color.a > 0.5f);
        Run("wait 0.1");
        Assert.Equal("1", Scene);
    }

    [Fact]
    public void InfoOverlayShowsScreenSizeAndDpi()
    {
        Assert.Equal("wdth: 1920 height: 1080", Find<Text>("Text_WidthHeight").text);
        Assert.Equal("dpi: 160", Find<Text>("Text_dpi").text);
    }
}

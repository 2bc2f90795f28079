/*
 * Builds each scene's objects in code when the engine loads it by name: the main menu, level
 * select and 38 numbered levels. Each builder makes objects through Make, adds the game's
 * components, sets the fields they read and ties each button's onClick to a method. The engine
 * wakes the new behaviours after the builder returns. A level adds cameras, a controller with four
 * edge triggers, panels switched by an Animator bool and a 27-cell board on a grid of cellSize
 * units.
 */
using System;
using System.Linq;
using belvoZa;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game's scenes as the engine loads them: the objects, their components and the fields set
/// on them. A button's onClick calls the method named after it.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// World units per cell, used for cell positions, cell colliders and triggers alike so they
    /// line up: column index 4 sits at x = (4 − 2) × 3.41 = 6.82.
    /// </summary>
    const float cellSize = 3.41f;

    public static void Register()
    {
        // The names are the keys LoadScene looks up; a name with no builder is logged as an error
        // and no scene loads.
        Engine.RegisterScene("Main menu", MainMenu);
        Engine.RegisterScene("Select level", SelectLevel);
        for (int n = 1; n <= 38; n++)
        {
            // A copy per pass, because a for loop's variable is shared by all its closures.
            // Capturing n directly would give every level builder 39.
            int level = n;
            Engine.RegisterScene(level.ToString(), () => Level(level));
        }
    }

    static void MainMenu()
    {
        Make("Background Music", null, typeof(AudioSource), typeof(BackgroundMusic));
        GameObject sounds = Make("Sounds", null);
        SoundsControll soundsControll = sounds.AddComponent<SoundsControll>();
        // Three AudioSources sit on one object. GetComponent would return only the first, so each
        // is stored in its own field as it is made.
        soundsControll.snapAudioSource_ = sounds.AddComponent<AudioSource>();
        soundsControll.buttonAudioSource_ = sounds.AddComponent<AudioSource>();
        soundsControll.bonesAudioSource_ = sounds.AddComponent<AudioSource>();
        Make("Language Manager", null, typeof(LanguageManager));
        Make("ScenesFadeController", null, typeof(ScenesFading));

        GameObject menu = Make("Main Menu", null, typeof(Animator));
        MainMenuManager manager = menu.AddComponent<MainMenuManager>();
        MyAdvertisement advertisement = menu.AddComponent<MyAdvertisement>();
        Text play = Label("Play Label", MakeButton("Play", manager.StartGame, null).transform, 14);
        Text settings = Label("Settings Label", MakeButton("Settings", manager.ShowSettings, null).transform, 14);
        MakeButton("Close Settings", manager.HideSettings, null);
        manager.MusicOnOffButton = Toggle("Music Button", manager.MuteMusic, "MusicOnImage", "MusicOffImage");
        manager.SoundsOnOffButton = Toggle("Sounds Button", manager.MuteSounds, "SoundsOnImage", "SoundsOffImage");
        manager.ChangeLanguageButton = Toggle("Language Button", manager.ChangeLanguage, "LanguageEnImage", "LanguageRuImage");
        MakeButton("Gallery", manager.OpenMyGallery, null);
        MakeButton("Watch Video", advertisement.ShowRewardedVideo, null);
        MakeButton("Show Ad", advertisement.ShowInterstitial, null);
        Labels((play, "play"), (settings, "settings"));
        BonesCounter();

        // Listing RectTransform makes the object's transform a RectTransform instead of adding
        // another component; the two labels below hang under it.
        GameObject info = Make("Info", null, typeof(RectTransform), typeof(Info));
        Label("Text_WidthHeight", info.transform, 14);
        Label("Text_dpi", info.transform, 14);
    }

    static void SelectLevel()
    {
        Make("ScenesFadeController", null, typeof(ScenesFading));
        LoadLevel loadLevel = Make("Level Select", null, typeof(LoadLevel)).GetComponent<LoadLevel>();
        for (int n = 1; n <= 38; n++)
        {
            string level = n.ToString();
            loadLevel.listOfButtons.Add(MakeButton("Level " + level, () => loadLevel.loadSelectedLevel(level), null));
        }
    }

    static void Level(int level)
    {
        Make("ScenesFadeController", null, typeof(ScenesFading));
        Cameras cameras = Make("Cameras", null, typeof(Cameras)).GetComponent<Cameras>();
        cameras.mainCamera = MakeCamera("Main Camera", cameras.transform);
        cameras.guiCamera = MakeCamera("GUI Camera", cameras.transform);
        cameras.cellsCamera = MakeCamera("Cells Camera", cameras.transform);
        cameras.cellsCamera.tag = "CellsCamera";
        cameras.playZoneHeightInPixels = 1023f;

        GameObject controller = Make("Game Controller", null);
        GameController game = controller.AddComponent<GameController>();
        game.canMove = game.canRotate = true;
        LevelEnd levelEnd = controller.AddComponent<LevelEnd>();
        levelEnd.BonesParticle = Make("Bones Particle", controller.transform);
        SocialShareComponent share = controller.AddComponent<SocialShareComponent>();
        // Half a cell beyond the line ends, each spanning the board along the other axis.
        Trigger(controller.transform, ReplacePlace.Right, -3.5f, -0.5f, 1f, 6f);
        // Each trigger is named for the far end. The Right one sits at x −3.5 cells, left of
        // column index 0 at −2; the Left one is at 4.5, right of index 5 at 3. Bottom is above row
        // 0 and Top below row 5. Rows run from y 2 down to −3 cells, so a centre of −0.5 and a
        // height of 6 cover all six.
        Trigger(controller.transform, ReplacePlace.Left, 4.5f, -0.5f, 1f, 6f);
        Trigger(controller.transform, ReplacePlace.Bottom, 0.5f, 3.5f, 6f, 1f);
        Trigger(controller.transform, ReplacePlace.Top, 0.5f, -4.5f, 6f, 1f);

        BonesCounter();
        MyAdvertisement advertisement = Make("Advertisement", null, typeof(MyAdvertisement)).GetComponent<MyAdvertisement>();
        HelpComponent help = Make("Help", null, typeof(HelpComponent)).GetComponent<HelpComponent>();
        // The help eye starts shown. The resume button, both help images, the need more bones
        // popup and the level end menu start hidden.
        Panel(MakeButton("Help Eye", help.ShowHelpImage, null).gameObject, false);
        Panel(MakeButton("Button Resume", help.HideHelpImage, null).gameObject, true);
        Transform helpImages = Make("Help Images", null, typeof(RectTransform)).transform;
        Panel(Make("Help Image 1", helpImages), true);
        Panel(Make("Help Image 2", helpImages), true);
        Transform needMoreBones = Panel(Make("Need More Bones", null), true).transform;
        Text needMoreBonesLabel = Label("Need More Bones Label", needMoreBones, 14);
        MakeButton("Skip", help.SkipNeedMoreBonesMenu, needMoreBones);
        MakeButton("Get Bones", advertisement.ShowRewardedVideo, needMoreBones);
        Transform menu = Panel(Make("Level End Menu", null), true).transform;
        Text next = Label("Next Label", MakeButton("Next", levelEnd.NextLevel, menu).transform, 14);
        Text replay = Label("Replay Label", MakeButton("Replay", levelEnd.ReplayLevel, menu).transform, 14);
        Text shareLabel = Label("Share Label", MakeButton("Share", share.Share, menu).transform, 14);
        Labels((next, "next"), (replay, "replay"), (shareLabel, "share"), (needMoreBonesLabel, "need_more_bones"));

        Board(level);
    }

    // A line's index 0 holds a copy of its index 3, index 4 of 1 and index 5 of 2.
    static int Visible(int index) => (index + 2) % 3 + 1;

    /// <summary>
    /// The plus of 27 cells: the visible 3 × 3 and the arms of copies. Row ((level − 1) mod 3) + 1
    /// starts shifted one cell to the right and the centre tile turned once.
    /// </summary>
    static void Board(int level)
    {
        // Which row starts shifted cycles with the level: level 1 gives row 1, 2 gives 2, 3 gives
        // 3, 4 gives 1, and 38 gives (37 mod 3) + 1 = 2.
        int shiftedRow = (level - 1) % 3 + 1;
        // Indices run 0 to 5 both ways, keeping a place where the row or the column is 1..3. The
        // 36 places less the 9 corners, where both indices are 0, 4 or 5, leave the 27 of the
        // plus.
        for (int r = 0; r <= 5; r++)
            for (int c = 0; c <= 5; c++)
                if (r >= 1 && r <= 3 || c >= 1 && c <= 3)
                {
                    // In the shifted row each place holds the tile from one column to its left,
                    // wrapping round. So c = 1 gives Visible(Visible(1) − 1) = Visible(0) = 3, c =
                    // 2 gives 1 and c = 3 gives 2. Copy index 0 gives 2, matching index 3.
                    int row = Visible(r), column = row == shiftedRow ? Visible(Visible(c) - 1) : Visible(c);
                    // Turn 3 goes to every place holding home tile (2, 2), copies included, so it
                    // follows the shift: when row 2 is the shifted row, that tile sits at column
                    // index 3 rather than 2.
                    Cell(row, column, r, c, row == 2 && column == 2 ? 3 : 0);
                }
    }

    static void Cell(int homeRow, int homeColumn, int r, int c, int turn)
    {
        // The name comes from the home numbers, not the place, so copies share their original's
        // name and "Tile23" can occur more than once.
        GameObject cell = Make("Tile" + homeRow + homeColumn, null, typeof(SpriteRenderer));
        cell.tag = "Cell";
        // Index 2 is the centre at the origin, and y falls as the row index grows: r = 0, c = 4
        // gives (6.82, 6.82).
        cell.transform.position = new Vector3((c - 2) * cellSize, (2 - r) * cellSize, 0f);
        // Turn counts quarter-turns of −90° about the z axis, so turn 3 gives −270°; curRotNum
        // below records the same count.
        cell.transform.rotation = Quaternion.AngleAxis(-90f * turn, Vector3.forward);
        CellInfo info = cell.AddComponent<CellInfo>();
        info.hLineNum = homeRow;
        info.vLineNum = homeColumn;
        info.curHLineNum = r;
        info.curVLineNum = c;
        info.curRotNum = turn;
        cell.AddComponent<BoxCollider2D>().size = new Vector2(cellSize, cellSize);
        // Sorting order 1 draws the picture over the cell's own renderer, which keeps the default
        // 0.
        Make("Picture", cell.transform, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>().sortingOrder = 1;
    }

    static void Trigger(Transform parent, ReplacePlace place, float x, float y, float width, float height)
    {
        GameObject trigger = Make("Trigger " + place, parent, typeof(BoxCollider2D));
        trigger.transform.position = new Vector3(x * cellSize, y * cellSize, 0f);
        BoxCollider2D box = trigger.GetComponent<BoxCollider2D>();
        box.isTrigger = true;
        box.size = new Vector2(width * cellSize, height * cellSize);
        trigger.AddComponent<TriggerForCells>().replacePlace = place;
    }

    static Camera MakeCamera(string name, Transform parent)
    {
        Camera camera = Make(name, parent, typeof(Camera)).GetComponent<Camera>();
        camera.transform.position = new Vector3(0f, 0f, -10f);
        return camera;
    }

    static void BonesCounter()
    {
        // Shared by the main menu and the levels; the counter's text is size 90 against 14 for the
        // other labels.
        Label("Bones Count", Make("Bones", null, typeof(Bones)).transform, 90);
    }

    static void Labels(params (Text text, string key)[] items)
    {
        // One SetText per call; each TextItem's name holds the key paired with its Text.
        Make("SetText", null, typeof(SetText)).GetComponent<SetText>().items =
            items.Select(i => new TextItem { GUI_Text = i.text, name = i.key }).ToArray();
    }

    static Button Toggle(string name, Action onClick, string onImage, string offImage)
    {
        Button button = MakeButton(name, onClick, null);
        Transform images = Make("Images", button.transform).transform;
        Make(onImage, images, typeof(Image));
        Make(offImage, images, typeof(Image));
        return button;
    }

    static Button MakeButton(string name, Action onClick, Transform parent)
    {
        GameObject go = Make(name, parent, typeof(Image), typeof(Button));
        Button button = go.GetComponent<Button>();
        button.image = go.GetComponent<Image>();
        button.onClick.AddListener(onClick);
        return button;
    }

    // Shown and hidden by the Animator bool "isHidden".
    static GameObject Panel(GameObject go, bool hidden)
    {
        go.AddComponent<Animator>().SetBool("isHidden", hidden);
        return go;
    }

    static Text Label(string name, Transform parent, int fontSize)
    {
        Text text = Make(name, parent, typeof(Text)).GetComponent<Text>();
        text.fontSize = fontSize;
        return text;
    }

    static GameObject Make(string name, Transform parent, params Type[] types)
    {
        GameObject go = new GameObject(name, types);
        // A null parent leaves the object at the root. The engine destroys root objects not kept
        // on the next load, taking their children with them.
        go.transform.SetParent(parent);
        return go;
    }
}

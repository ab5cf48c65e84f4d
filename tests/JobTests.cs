/*
 * Runs the cutscene-editing plug-in end to end through a simulated game loop, issuing text
 * commands such as "click", "key", "tick" and "frames" the way a user would. Assertions then read
 * the plug-in's static fields, the current main loop and the rendered screen text. Plugin and
 * ModOptions values are static and carry over between tests. OpenList therefore resets the filter,
 * the page and both options before reopening the scenes list, and tests that need other values set
 * them after that call.
 */
using System.IO;
using System.Linq;
using CutsceneEdittingTools;
using CutsceneEdittingTools.Example;
using Menu;
using Menu.Remix.MixedUI;
using Xunit;

// Each job as a user runs it: through the example's commands, with the plug-in loaded as BepInEx would.
public class JobTests
{
    /// <summary>
    /// The static constructor runs Program.Start once, before any test, so every test in the class
    /// shares one started program and process manager.
    /// </summary>
    static JobTests() => Program.Start();

    static ProcessManager Manager => Program.manager;

    /// <summary>
    /// Keeps only button signal texts that are registered MenuScene.SceneID values. This drops
    /// navigation buttons such as BACK, PAGE1 or the filters, leaving the scene buttons currently
    /// shown, in on-screen order.
    /// </summary>
    static string[] Scenes() => Program.Buttons().Select(x => x.signalText).Where(ExtEnum<MenuScene.SceneID>.values.entries.Contains).ToArray();

    static void OpenList(string filter = "ALL")
    {
        Plugin.currentFilter = filter;
        Plugin.lastSelectedPage = 0;
        ModOptions.ShowDefaults.Value = true;
        ModOptions.ShowButtonColors.Value = true;
        // The switch is only requested here; Program.Frame lets it take effect so the main menu
        // exists before its SCENES button is clicked.
        Manager.RequestMainProcessSwitch(ProcessManager.ProcessID.MainMenu);
        Program.Frame();
        Program.Run("click SCENES");
        Assert.IsType<MenuScenesList>(Manager.currentMainLoop);
    }

    [Fact]
    public void StartRegistersOptionsAndTheMainMenuButton()
    {
        OpenList();
        Assert.Same(ModOptions.Instance, MachineConnector.GetRegisteredOI(Plugin.MOD_ID));
    }

    [Fact]
    public void OptionsShowLabelledCheckboxesAndTickingChangesTheList()
    {
        OpenList();
        Program.Run("options");
        OpTab tab = Assert.Single(ModOptions.Instance.Tabs);
        Assert.Equal("General", tab.name);
        Assert.Equal(new[] { "Show Default Slideshows?", "Show Button Colors?" }, tab.items.OfType<OpLabel>().Select(x => x.text));
        Program.Run("tick Show Default Slideshows?");
        Assert.False(ModOptions.ShowDefaults.Value);
        Program.Run("click BACK");
        Program.Run("click SCENES");
        Assert.Equal(new[] { "Custom_Yellow_Shore" }, Scenes());
    }

    [Fact]
    public void ScenesListPagesFiltersAndGoesBack()
    {
        OpenList();
        string[] firstPage = Scenes();
        // With both options on and the ALL filter, one page holds twelve scene buttons, sorted by
        // ordinal string order, and the scene named "Empty" is left out.
        Assert.Equal(12, firstPage.Length);
        Assert.Equal(firstPage.OrderBy(x => x, System.StringComparer.Ordinal), firstPage);
        Assert.DoesNotContain("Empty", firstPage);
        Program.Run("click PAGE1");
        Assert.Equal(1, Plugin.lastSelectedPage);
        // The second page holds the rest, so the two pages together show sixteen scenes.
        Assert.Equal(16, Scenes().Length + firstPage.Length);
        Program.Run("click DREAMS FILTER");
        Assert.Equal(new[] { "Dream_Sleep" }, Scenes());
        Program.Run("click BACK");
        Assert.IsType<MainMenu>(Manager.currentMainLoop);
        OpenList();
        // Escape on the list leaves it just as the BACK button does.
        Program.Run("key Escape");
        Assert.IsType<MainMenu>(Manager.currentMainLoop);
    }

    [Fact]
    public void MiscFilterIsEveryButtonNoOtherFilterKeyMatches()
    {
        OpenList("MISC FILTER");
        // MISC gathers every scene that no other filter key matches. Switching to SLUGCATS
        // afterwards swaps MainMenu for slugcat scenes such as Red_Ascend.
        Assert.Equal(new[] { "Custom_Yellow_Shore", "MainMenu" }, Scenes());
        Program.Run("click SLUGCATS FILTER");
        Assert.Contains("Red_Ascend", Scenes());
        Assert.DoesNotContain("MainMenu", Scenes());
    }

    [Fact]
    public void SceneButtonsTakeTheirSlugcatsColourOnlyWhenAsked()
    {
        OpenList("SLUGCATS FILTER");
        SimpleButton Red() => Program.Buttons().First(x => x.signalText == "Slugcat_Red");
        Assert.Equal("HSL(0, 1, 0.73)", Red().labelColor.ToString());
        // Turning the option off does not repaint existing buttons. Clicking the filter again
        // rebuilds them, and the rebuilt button has no rect colour.
        ModOptions.ShowButtonColors.Value = false;
        Program.Run("click SLUGCATS FILTER");
        Assert.Null(Red().rectColor);
    }

    [Fact]
    public void ViewerShowsTheSceneWithToolsAndPauseGoesBackToTheList()
    {
        OpenList();
        Program.Run("click PAGE1");
        Program.Run("click ALL");
        Program.Run("click Landscape_CC");
        Assert.Equal("Landscape_CC", Plugin.testSceneID.value);
        Assert.IsType<TestMenuScene>(Manager.currentMainLoop);
        string screen = Program.Screen();
        Assert.Contains("Slideshow Debug Tools Active: Layer Mode", screen);
        Assert.Contains("sprite pixel (0, 0) RGBA(1, 0, 0, 1) alpha 0.25 Basic", screen);
        Assert.Contains("label \"cc_fog - 2 - Rain\"", screen);
        Assert.Contains("Up / Down - Navigate layers\" (1086, 216)", screen);
        Assert.Contains("Left / Right (Shift) - Change depth\" (1086, 196)", screen); //no gap after the first label
        Program.Run("key Escape");
        Assert.IsType<MenuScenesList>(Manager.currentMainLoop);
        // Leaving the viewer returns to the list on the page the scene was picked from, and the
        // layer labels are removed from the screen.
        Assert.Equal(1, ((MenuScenesList)Manager.currentMainLoop).scenePage);
        Assert.DoesNotContain("label", Program.Screen());
    }

    static LayerToolsMenu View(string sceneID)
    {
        OpenList();
        Program.Run("click " + sceneID);
        return Plugin.layerTools;
    }

    [Fact]
    public void LayerModeSelectsLayersChangesDepthAndShaderAndLogs()
    {
        LayerToolsMenu tools = View("Landscape_CC");
        // Layer 1 of the MenuScene that is the first sub-object of the viewer's first page; the
        // depth and shader checks below read it directly.
        MenuDepthIllustration towers = ((MenuScene)((TestMenuScene)Manager.currentMainLoop).pages[0].subObjects[0]).depthIllustrations[1];
        UnityEngine.Input.held.Add(UnityEngine.KeyCode.DownArrow);
        Program.Run("frames 3"); //held, it acts once
        UnityEngine.Input.held.Clear();
        // The selected layer's label turns yellow. The unselected label keeps a blue channel of 1.
        Assert.Equal((1f, 1f, 0f), (tools.depthLabels[1].layerInformation.color.r, tools.depthLabels[1].layerInformation.color.g, tools.depthLabels[1].layerInformation.color.b));
        Assert.Equal(1f, tools.depthLabels[0].layerInformation.color.b);
        Program.Run("key RightArrow");
        Program.Run("key LeftArrow LeftShift");
        Assert.Equal(4.59f, towers.depth);
        Program.Run("key R");
        // R steps the selected layer's shader forward. The layer records the shader as LightEdges,
        // and its sprite gets the matching SceneBlurLightEdges shader.
        Assert.Equal(("LightEdges", "SceneBlurLightEdges"), (towers.shader.value, towers.sprite.shader.name));
        Assert.Equal("cc_towers - 4.59 - LightEdges", tools.depthLabels[1].layerInformation.text);
        // Deleting the log first ensures the text checked after V comes only from this dump, which
        // adds the image position to the label text.
        File.Delete("ConsoleLog.txt");
        Program.Run("key V");
        Assert.Contains("cc_towers - 4.59 - LightEdges - (0, 40)", File.ReadAllText("ConsoleLog.txt"));
    }

    [Fact]
    public void ShaderSteppingWrapsAtBothEnds()
    {
        LayerToolsMenu tools = View("NewDeath");
        // R steps the shader forward and E steps it back. The label reads name, depth and shader,
        // separated by " - ".
        Program.Run("key R");
        Assert.Equal("death_bg - 5 - Normal", tools.depthLabels[0].layerInformation.text);
        Program.Run("key E");
        Assert.Equal("death_bg - 5 - Basic", tools.depthLabels[0].layerInformation.text);
    }

    [Fact]
    public void PositionModeMovesTheImageAndAltKeepsLayerKeys()
    {
        LayerToolsMenu tools = View("Landscape_CC");
        MenuDepthIllustration sky = ((MenuScene)((TestMenuScene)Manager.currentMainLoop).pages[0].subObjects[0]).depthIllustrations[0];
        // Tab switches to Position Mode: the title changes, the layer label's green channel drops
        // to 0, and the help text swaps navigation for movement keys.
        Program.Run("key Tab");
        Assert.Equal("Slideshow Debug Tools Active: Position Mode", tools.menuTitle.text);
        Assert.Equal(0f, tools.depthLabels[0].layerInformation.color.g);
        Assert.Contains("Up / Down (Shift/Alt) - Move image up / down", Program.Screen());
        Assert.DoesNotContain("Up / Down - Navigate layers", Program.Screen());
        Program.Run("key UpArrow");
        Program.Run("key RightArrow LeftShift");
        Assert.Equal((1f, 10f), (sky.pos.x, sky.pos.y));
        // With Alt held, the arrow keys still navigate layers in Position Mode, so Down selects
        // layer 1.
        Program.Run("key DownArrow LeftAlt");
        Assert.Equal(1, tools.layerselected);
        // T changes the tint of the debug pixel drawn over the image from red to green.
        Program.Run("key T");
        Assert.Contains("RGBA(0, 1, 0, 1) alpha 0.25", Program.Screen());
    }

    static SlideShow Play()
    {
        OpenList();
        // Plays a two-scene slideshow, Landscape_CC then Intro_1_Tree, with the layer tools
        // attached.
        Program.Run("slideshow Landscape_CC Intro_1_Tree");
        return Assert.IsType<SlideShow>(Manager.currentMainLoop);
    }

    [Fact]
    public void SlideshowCarriesToolsOnEachSceneAndClearsThemAtTheEnd()
    {
        SlideShow slideShow = Play();
        Assert.Equal(3, Plugin.layerTools.depthLabels.Count);
        Assert.Contains("Z / X - Advance scenes", Program.Screen());
        // After 200 frames the second scene is showing, and the tools have been rebuilt for its
        // layers.
        Program.Run("frames 200");
        Assert.Equal("tree_fg - 1.5 - Basic", Plugin.layerTools.depthLabels[1].layerInformation.text);
        Program.Run("key RightArrow");
        Assert.Equal(7.1f, slideShow.scene.depthIllustrations[0].depth);
        // Once the last scene ends, play returns to the main menu and every layer label is
        // cleared.
        Program.Run("frames 200");
        Assert.IsType<MainMenu>(Manager.currentMainLoop);
        Assert.DoesNotContain("label", Program.Screen());
    }

    [Fact]
    public void TimeKeysMoveTheTimeAndTheDotFollows()
    {
        SlideShow slideShow = Play();
        Program.Run("key F");
        Program.Run("key D LeftShift");
        float time = slideShow.inSceneTime;
        Assert.Equal(0.9f + 5 / 40f, time, 3);
        // The time dot's x position follows 966 + 380 × time / 5 at y 748. For example, at time
        // 1.025 it sits at 966 + 77.9 = 1043.9.
        Assert.Contains($"sprite Circle20 ({966 + 380 * time / 5:0.#}, 748)", Program.Screen());
    }

    [Fact]
    public void HiddenFadeoutKeepsTheAlphaLayersHadWhenToolsWereBuilt()
    {
        SlideShow slideShow = Play();
        Program.Run("frames 180");
        Assert.True(slideShow.scene.depthIllustrations[0].alpha < 1f);
        // Q hides the fade-out and restores each layer's alpha as it was when the tools were built
        // (1, 1 and 0.5). Pressing Q again lets the fade apply once more.
        Program.Run("key Q");
        Assert.Equal(new[] { 1f, 1f, 0.5f }, slideShow.scene.depthIllustrations.Select(x => x.alpha));
        Program.Run("key Q");
        Assert.True(slideShow.scene.depthIllustrations[0].alpha < 1f);
    }

    [Fact]
    public void SceneKeysGoBackOnAndRestart()
    {
        SlideShow slideShow = Play();
        // X moves to the next scene and Z to the previous one. Z on the first scene stays at index
        // 0, and C restarts from scene 0.
        Program.Run("key X");
        Assert.Equal("Intro_1_Tree", slideShow.scene.sceneID.value);
        Program.Run("key Z");
        Assert.Equal("Landscape_CC", slideShow.scene.sceneID.value);
        Program.Run("key Z");
        Assert.Equal(0, slideShow.current);
        Program.Run("key X");
        Program.Run("key C");
        Assert.Equal((0, "Landscape_CC"), (slideShow.current, slideShow.scene.sceneID.value));
    }
}

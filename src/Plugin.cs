using BepInEx;
using BepInEx.Logging;
using Menu;
using UnityEngine;

namespace CutsceneEdittingTools;

[BepInPlugin(MOD_ID, "Cutscene Editting Tools", "1.0.0")]
public class Plugin : BaseUnityPlugin
{
    public const string MOD_ID = "cutsceneeddittingtools";

    public static string currentFilter = "ALL"; //filter the scenes list opens with
    public static int lastSelectedPage; //page the scenes list opens on
    public static MenuScene.SceneID testSceneID; //scene the viewer shows

    private static ManualLogSource logger;
    public static LayerToolsMenu layerTools;
    public static LayerControlsUI controlsUI;
    private static MenuScene toolsScene; //scene the tools were built over

    public static void Log(object message)
    {
        logger.LogInfo(message);
    }

    public void OnEnable()
    {
        logger = Logger;

        On.RainWorld.OnModsInit += (orig, self) =>
        {
            // The game's own init runs first, and the options are registered after it.
            orig(self);
            ModOptions.RegisterOI();
        };

        On.Menu.MainMenu.ctor += (orig, self, manager, showRegionSpecificBkg) =>
        {
            orig(self, manager, showRegionSpecificBkg);
            self.AddMainMenuButton(new SimpleButton(self, self.pages[0], self.Translate("SCENES"), "SCENES", Vector2.zero, new Vector2(110f, 30f)),
                () => self.manager.RequestMainProcessSwitch(Enums.MenuScenesList), 0);
        };

        On.ProcessManager.PostSwitchMainProcess += (orig, self, ID) =>
        {
            ClearTools(); //tools belong to the process that is leaving
            if (ID == Enums.MenuScenesList)
            {
                // The mod's processes are made before orig runs.
                self.currentMainLoop = new MenuScenesList(self);
            }
            else if (ID == Enums.TestMenuScene)
            {
                self.currentMainLoop = new TestMenuScene(self);
            }
            orig(self, ID);
        };

        On.Menu.SlideShow.Update += (orig, self) =>
        {
            orig(self);
            // This runs after orig, so a scene the slideshow has just moved to gets its own tools.
            UpdateTools(self.scene);
        };
    }

    /// <summary>
    /// Builds the tools and the controls list over the scene the first time it is shown, then reads
    /// the keys once a frame.
    /// </summary>
    public static void UpdateTools(MenuScene scene)
    {
        // Compared by reference: any new scene object, such as the next slide, rebuilds the tools.
        if (toolsScene != scene)
        {
            ClearTools();
            toolsScene = scene;
            layerTools = new LayerToolsMenu(scene);
            controlsUI = new LayerControlsUI(scene);
        }
        // Only layerTools is updated each frame; controlsUI is only built and removed.
        layerTools.Update();
    }

    public static void ClearTools()
    {
        // Null-conditional, so this can run before any tools exist.
        layerTools?.RemoveSprites();
        controlsUI?.RemoveSprites();
        layerTools = null;
        controlsUI = null;
        toolsScene = null;
    }
}

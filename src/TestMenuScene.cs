using Menu;

namespace CutsceneEdittingTools;

/// <summary>
/// Shows Plugin.testSceneID with the layer tools over it; the pause key goes back to the scenes
/// list.
/// </summary>
public class TestMenuScene : Menu.Menu
{
    private readonly MenuScene scene;

    public TestMenuScene(ProcessManager manager) : base(manager, Enums.TestMenuScene)
    {
        pages.Add(new Page(this, null, "main", 0));
        scene = new MenuScene(this, pages[0], Plugin.testSceneID);
        pages[0].subObjects.Add(scene);
    }

    public override void Update()
    {
        base.Update();
        Plugin.UpdateTools(scene);
        if (RWInput.CheckPauseButton(0))
        {
            PlaySound(SoundID.MENU_Switch_Page_Out);
            manager.RequestMainProcessSwitch(Enums.MenuScenesList);
        }
    }
}

/*
 * Registers the two process IDs under which the scenes list and the scene viewer run.
 */
namespace CutsceneEdittingTools;

public static class Enums
{
    public static readonly ProcessManager.ProcessID MenuScenesList = new("MenuScenesList", true);
    public static readonly ProcessManager.ProcessID TestMenuScene = new("TestMenuScene", true);
}

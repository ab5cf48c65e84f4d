// Stand-in for the host game's own types: the process manager, its extensible enums, input, colours
// and the `On.` hook events that the mod loader generates. Only the members the mod calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using On;
using UnityEngine;

public class ExtEnumType
{
    public readonly List<string> entries = new();
    internal readonly Dictionary<string, ExtEnumBase> registered = new();
}

public abstract class ExtEnumBase
{
    public string value;

    /// <summary>
    /// ignoreCase is not used here, so the match is always exact; the game's Parse honours it.
    /// </summary>
    public static ExtEnumBase Parse(Type enumType, string value, bool ignoreCase) =>
        ((ExtEnumType)enumType.BaseType.GetField("values").GetValue(null)).registered[value];

    public override string ToString() => value;
}

public class ExtEnum<T> : ExtEnumBase where T : ExtEnum<T>
{
    public static readonly ExtEnumType values = new();

    // The game registers its own values at start: running T's static fields here does the same.
    static ExtEnum() => RuntimeHelpers.RunClassConstructor(typeof(T).TypeHandle);

    public ExtEnum(string value, bool register)
    {
        this.value = value;
        if (register)
        {
            values.entries.Add(value);
            values.registered[value] = this;
        }
    }
}

public struct HSLColor
{
    public float hue, saturation, lightness;

    public HSLColor(float hue, float saturation, float lightness)
    {
        this.hue = hue;
        this.saturation = saturation;
        this.lightness = lightness;
    }

    public override string ToString() => $"HSL({hue:0.##}, {saturation:0.##}, {lightness:0.##})";
}

public enum SoundID { MENU_Switch_Page_Out, MENU_MultipleChoice_Clicked, MENU_Add_Level, MENU_Karma_Ladder_Hit_Upper_Cap }

public static class RWInput
{
    /// <summary>
    /// This checks Escape for any player number, while the game checks the given player's pause
    /// binding.
    /// </summary>
    public static bool CheckPauseButton(int playerNumber) => Input.GetKey(KeyCode.Escape);
}

public class SlugcatStats
{
    public class Name : ExtEnum<Name>
    {
        public Name(string value, bool register = false) : base(value, register) { }

        public static readonly Name White = new("White", true), Yellow = new("Yellow", true), Red = new("Red", true);
    }
}

public static class PlayerGraphics
{
    /// <summary>
    /// Only Yellow and Red get their own colour here and every other name gives white, while the
    /// game has colours for further slugcats.
    /// </summary>
    public static Color DefaultSlugcatColor(SlugcatStats.Name i) => i.value switch
    {
        "Yellow" => new Color(1f, 1f, 0.45f),
        "Red" => new Color(1f, 0.45f, 0.45f),
        _ => new Color(1f, 1f, 1f)
    };
}

namespace RWCustom
{
    public static class Custom
    {
        public static string GetFont() => "font";

        public static Vector3 RGB2HSL(Color c)
        {
            float max = Math.Max(c.r, Math.Max(c.g, c.b)), min = Math.Min(c.r, Math.Min(c.g, c.b)), d = max - min;
            float l = (max + min) / 2f, s = d == 0f ? 0f : d / (1f - Math.Abs(2f * l - 1f)), h = 0f;
            if (d != 0f)
            {
                h = max == c.r ? (c.g - c.b) / d : max == c.g ? (c.b - c.r) / d + 2f : (c.r - c.g) / d + 4f;
                h = (h / 6f + 1f) % 1f;
            }
            return new Vector3(h, s, l);
        }
    }
}

public class RainWorld
{
    public class Options
    {
        /// <summary>
        /// This is fixed at 1366 by 768 here; in the game it follows the chosen resolution.
        /// </summary>
        public Vector2 ScreenSize = new(1366f, 768f);
    }

    public class InGameTranslator
    {
        /// <summary>
        /// The text comes back unchanged here, while the game's translator looks it up for the
        /// current language.
        /// </summary>
        public string Translate(string s) => s;
    }

    public Vector2 screenSize = new(1366f, 768f);
    public Options options = new();
    public InGameTranslator inGameTranslator = new();
    public Dictionary<string, FShader> Shaders = Menu.MenuDepthIllustration.internalShaderNames.Values.ToDictionary(n => n, n => new FShader(n));
    public ProcessManager processManager;

    // Called once the mods are loaded; mods hook it. The stand-in then registers the scene table's
    // IDs that the game lacks, as another mod would.
    public void OnModsInit() => On.RainWorld.OnModsInit.Call(self =>
    {
        foreach (string id in Menu.MenuScene.table.Select(x => x[0]).Distinct())
        {
            if (!ExtEnum<Menu.MenuScene.SceneID>.values.entries.Contains(id))
            {
                new Menu.MenuScene.SceneID(id, true);
            }
        }
    }, this);
}

public class MainLoopProcess
{
    public ProcessManager manager;
    public ProcessManager.ProcessID ID;

    public MainLoopProcess(ProcessManager manager, ProcessManager.ProcessID ID)
    {
        this.manager = manager;
        this.ID = ID;
    }

    /// <summary>
    /// Update runs exactly once per call whatever dt is. The game's RawUpdate builds up dt and runs
    /// Update at the process's frame rate.
    /// </summary>
    public virtual void RawUpdate(float dt) => Update();

    public virtual void Update() { }

    public virtual void ShutDownProcess() { }
}

public class ProcessManager
{
    public class ProcessID : ExtEnum<ProcessID>
    {
        public ProcessID(string value, bool register = false) : base(value, register) { }

        public static readonly ProcessID MainMenu = new("MainMenu", true), SlideShow = new("SlideShow", true);
    }

    public RainWorld rainWorld;
    public MainLoopProcess currentMainLoop;
    public ProcessID upcomingProcess;
    public List<Menu.MenuScene.SceneID> nextSlideshow;

    public ProcessManager(RainWorld rainWorld)
    {
        this.rainWorld = rainWorld;
        rainWorld.processManager = this;
        PostSwitchMainProcess(ProcessID.MainMenu);
    }

    public void RequestMainProcessSwitch(ProcessID ID) => upcomingProcess = ID;

    // One frame: the current process updates, then a requested switch shuts it down and makes the next.
    public void Update(float dt)
    {
        currentMainLoop.RawUpdate(dt);
        if (upcomingProcess != null)
        {
            ProcessID ID = upcomingProcess;
            upcomingProcess = null;
            currentMainLoop.ShutDownProcess();
            PostSwitchMainProcess(ID);
        }
    }

    /// <summary>
    /// Only MainMenu and SlideShow are built here. Any other ID keeps the current process unless a
    /// hook replaces it.
    /// </summary>
    public void PostSwitchMainProcess(ProcessID ID) => On.ProcessManager.PostSwitchMainProcess.Call((self, id) =>
    {
        if (id == ProcessID.MainMenu)
        {
            self.currentMainLoop = new Menu.MainMenu(self, false);
        }
        else if (id == ProcessID.SlideShow)
        {
            self.currentMainLoop = new Menu.SlideShow(self, self.nextSlideshow);
        }
    }, this, ID);
}

namespace On
{
    public delegate void Hook<TSelf>(Action<TSelf> orig, TSelf self);
    public delegate void Hook<TSelf, TArg>(Action<TSelf, TArg> orig, TSelf self, TArg arg);
    public delegate void Hook<TSelf, TArg, TArg2>(Action<TSelf, TArg, TArg2> orig, TSelf self, TArg arg, TArg2 arg2);

    public static class HookChain
    {
        public static void Call<TSelf>(this Hook<TSelf> hooks, Action<TSelf> orig, TSelf self)
        {
            foreach (Hook<TSelf> hook in hooks?.GetInvocationList() ?? Array.Empty<Delegate>())
            {
                Action<TSelf> inner = orig;
                orig = s => hook(inner, s);
            }
            orig(self);
        }

        public static void Call<TSelf, TArg>(this Hook<TSelf, TArg> hooks, Action<TSelf, TArg> orig, TSelf self, TArg arg)
        {
            foreach (Hook<TSelf, TArg> hook in hooks?.GetInvocationList() ?? Array.Empty<Delegate>())
            {
                Action<TSelf, TArg> inner = orig;
                orig = (s, a) => hook(inner, s, a);
            }
            orig(self, arg);
        }

        public static void Call<TSelf, TArg, TArg2>(this Hook<TSelf, TArg, TArg2> hooks, Action<TSelf, TArg, TArg2> orig, TSelf self, TArg arg, TArg2 arg2)
        {
            foreach (Hook<TSelf, TArg, TArg2> hook in hooks?.GetInvocationList() ?? Array.Empty<Delegate>())
            {
                Action<TSelf, TArg, TArg2> inner = orig;
                orig = (s, a, b) => hook(inner, s, a, b);
            }
            orig(self, arg, arg2);
        }
    }

    public static class RainWorld
    {
        public static Hook<global::RainWorld> OnModsInit;
    }

    public static class ProcessManager
    {
        public static Hook<global::ProcessManager, global::ProcessManager.ProcessID> PostSwitchMainProcess;
    }
}

namespace On.Menu
{
    public static class MainMenu
    {
        public static Hook<global::Menu.MainMenu, global::ProcessManager, bool> ctor;
    }

    public static class SlideShow
    {
        public static Hook<global::Menu.SlideShow> Update;
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using BepInEx;
using Menu;
using Menu.Remix.MixedUI;
using UnityEngine;

namespace CutsceneEdittingTools.Example;

/// <summary>
/// The loader's and the game's part: loads the plug-in as BepInEx would, starts the game, then runs
/// one typed command a line from standard input and prints what the screen holds after each.
/// </summary>
public static class Program
{
    public static ProcessManager manager;
    private static OptionInterface openOptions;

    public static void Main()
    {
        Start();
        Console.WriteLine(Screen());
        string line;
        // Stops at the end of input or on a line reading quit, spaces aside.
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            try
            {
                Run(line);
            }
            catch (Exception e)
            {
                // A failing command prints its message and the loop goes on; the screen is still
                // printed below.
                Console.WriteLine("error: " + e.Message);
            }
            Console.WriteLine(Screen());
        }
    }

    public static void Start()
    {
        // BepInEx makes each class marked BepInPlugin in a plug-in's assembly; Unity then calls its
        // Awake and OnEnable.
        foreach (Type type in Assembly.Load("CutsceneEdittingTools").GetTypes().Where(x => x.GetCustomAttribute<BepInPlugin>() != null))
        {
            object plugin = Activator.CreateInstance(type);
            foreach (string message in new[] { "Awake", "OnEnable" })
            {
                // Private methods are found too, and a plug-in lacking either message is skipped.
                type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(plugin, null);
            }
        }
        // Plug-ins come first so their OnEnable hooks are in place when OnModsInit and the main
        // menu's constructor run.
        RainWorld rainWorld = new();
        rainWorld.OnModsInit();
        manager = new ProcessManager(rainWorld);
    }

    public static void Run(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string rest = string.Join(" ", words.Skip(1));
        // Cleared for each command, so the screen shows the options only straight after options or
        // tick.
        openOptions = null;
        switch (words.FirstOrDefault())
        {
            case "key": //hold these keys for one frame, then let go of them for one
                foreach (string key in words.Skip(1))
                {
                    // Key names ignore case; an unknown name throws and is reported as an error.
                    Input.held.Add(Enum.Parse<KeyCode>(key, true));
                }
                Frame();
                Input.held.Clear();
                Frame();
                break;
            case "click": //a button of the current menu, by its text or signal
                // Throws when no button matches. A switch that the click requests happens at the
                // end of the next frame.
                Buttons().First(x => x.menuLabel.text == rest || x.signalText == rest).Clicked();
                Frame();
                Frame(); //the first frame of the screen it opens
                break;
            case "frames":
                // A count of zero or less runs no frames; text that is not a number throws.
                for (int i = int.Parse(rest); i > 0; i--)
                {
                    Frame();
                }
                break;
            case "options": //the mod's options, as the game's options menu opens them
                openOptions = MachineConnector.GetRegisteredOI(Plugin.MOD_ID);
                openOptions.Initialize();
                break;
            case "tick": //a checkbox of the open options, by its label or key
                OptionInterface options = MachineConnector.GetRegisteredOI(Plugin.MOD_ID);
                options.Tabs.SelectMany(x => x.items).OfType<OpCheckBox>()
                    .First(x => x.cfg.key == rest || (string)x.cfg.info.Tags[0] == rest).Click();
                openOptions = options;
                break;
            case "slideshow": //play these scenes as a slideshow
                manager.nextSlideshow = words.Skip(1).Select(x => (MenuScene.SceneID)ExtEnumBase.Parse(typeof(MenuScene.SceneID), x, false)).ToList();
                manager.RequestMainProcessSwitch(ProcessManager.ProcessID.SlideShow);
                Frame();
                Frame();
                break;
            default:
                throw new ArgumentException("commands: key K..., click TEXT, frames N, options, tick LABEL, slideshow ID..., quit");
        }
    }

    /// <summary>
    /// One frame is 1/40 of a second, the same step the slideshow counts by.
    /// </summary>
    public static void Frame() => manager.Update(1f / 40f);

    /// <summary>The current menu's buttons, page by page.</summary>
    public static IEnumerable<SimpleButton> Buttons() => ((Menu.Menu)manager.currentMainLoop).pages.SelectMany(x => x.subObjects).OfType<SimpleButton>();

    public static string Screen()
    {
        StringBuilder screen = new();
        if (openOptions != null)
        {
            foreach (OpTab tab in openOptions.Tabs)
            {
                screen.AppendLine($"tab \"{tab.name}\"");
                foreach (UIelement item in tab.items)
                {
                    // Any item that is not a checkbox is taken to be an OpLabel; another kind
                    // throws InvalidCastException.
                    screen.AppendLine(item is OpCheckBox box ? $"  checkbox {box.cfg.key} {(box.cfg.Value ? "[x]" : "[ ]")} {box.pos}" : $"  label \"{((OpLabel)item).text}\" {item.pos}");
                }
            }
            return screen.ToString();
        }
        screen.AppendLine("process " + manager.currentMainLoop.ID);
        Print(Futile.stage, screen);
        foreach (SimpleButton button in Buttons())
        {
            screen.AppendLine($"button \"{button.menuLabel.text}\" [{button.signalText}] {button.pos} {button.labelColor}");
        }
        return screen.ToString();
    }

    /// <summary>
    /// Walks depth first, children in list order.
    /// </summary>
    static void Print(FNode node, StringBuilder screen)
    {
        if (node is FLabel label)
        {
            screen.AppendLine($"label \"{label.text}\" ({label.x:0.#}, {label.y:0.#}) {label.color}");
        }
        else if (node is FSprite sprite)
        {
            screen.AppendLine($"sprite {sprite.element} ({sprite.x:0.#}, {sprite.y:0.#}) {sprite.color} alpha {sprite.alpha:0.##} {sprite.shader?.name}");
        }
        else if (node is FContainer container)
        {
            foreach (FNode child in container.children)
            {
                Print(child, screen);
            }
        }
    }
}

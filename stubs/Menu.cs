// Stand-in for the host game's menus, scenes, slideshow and Remix options: only the members the mod
// calls. A scene's layers come from scenes.txt beside this file: one layer a line, as
// "sceneID fileName depth shader x y alpha". The game's keyframe editor is not rebuilt.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Menu.Remix.MixedUI;
using On;
using UnityEngine;

namespace Menu
{
    public class Menu : MainLoopProcess
    {
        public List<Page> pages = new();
        public FContainer container = new();

        public Menu(ProcessManager manager, ProcessManager.ProcessID ID) : base(manager, ID) => Futile.stage.AddChild(container);

        public virtual void Singal(MenuObject sender, string message) { }

        /// <summary>
        /// This does nothing here; the game plays the sound.
        /// </summary>
        public void PlaySound(SoundID soundID) { }

        public string Translate(string s) => manager.rainWorld.inGameTranslator.Translate(s);

        public override void ShutDownProcess() => container.RemoveFromContainer();
    }

    public class MenuObject
    {
        public Menu menu;
        public MenuObject owner;
        public List<MenuObject> subObjects = new();

        public MenuObject(Menu menu, MenuObject owner)
        {
            this.menu = menu;
            this.owner = owner;
        }

        public virtual void RemoveSprites()
        {
            foreach (MenuObject subObject in subObjects)
            {
                subObject.RemoveSprites();
            }
        }

        public void RemoveSubObject(MenuObject obj) => subObjects.RemoveAll(x => x == obj);
    }

    public class Page : MenuObject
    {
        public Page(Menu menu, MenuObject owner, string name, int index) : base(menu, owner) { }
    }

    public class MenuLabel
    {
        public string text;
    }

    public class SimpleButton : MenuObject
    {
        public MenuLabel menuLabel;
        public string signalText;
        public Vector2 pos, size;
        public HSLColor? rectColor;
        public HSLColor labelColor = new(0f, 0f, 1f);

        public SimpleButton(Menu menu, MenuObject owner, string displayText, string singalText, Vector2 pos, Vector2 size) : base(menu, owner)
        {
            menuLabel = new MenuLabel { text = displayText };
            signalText = singalText;
            this.pos = pos;
            this.size = size;
        }

        public void Clicked() => menu.Singal(this, signalText);
    }

    public class RoundedRect : MenuObject
    {
        public Vector2 pos, size;

        public RoundedRect(Menu menu, MenuObject owner, Vector2 pos, Vector2 size, bool filled) : base(menu, owner)
        {
            this.pos = pos;
            this.size = size;
        }
    }

    public class MenuScene : MenuObject
    {
        public class SceneID : ExtEnum<SceneID>
        {
            public SceneID(string value, bool register = false) : base(value, register) { }

            public static readonly SceneID Empty = new("Empty", true), MainMenu = new("MainMenu", true),
                Dream_Sleep = new("Dream_Sleep", true), End_Artificer = new("End_Artificer", true),
                Endgame_Survivor = new("Endgame_Survivor", true), Ghost_White = new("Ghost_White", true),
                Intro_1_Tree = new("Intro_1_Tree", true), Landscape_CC = new("Landscape_CC", true),
                NewDeath = new("NewDeath", true), Outro_1_Left_Swim = new("Outro_1_Left_Swim", true),
                Red_Ascend = new("Red_Ascend", true), RedsDeathStatisticsBkg = new("RedsDeathStatisticsBkg", true),
                SaintMaxKarma = new("SaintMaxKarma", true), SleepScreen = new("SleepScreen", true),
                StarveScreen = new("StarveScreen", true), Slugcat_Red = new("Slugcat_Red", true);
        }

        public static readonly string[][] table = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "scenes.txt"))
            .Select(x => x.Split(' ')).ToArray();

        public SceneID sceneID;
        public List<MenuDepthIllustration> depthIllustrations = new();

        public MenuScene(Menu menu, MenuObject owner, SceneID sceneID) : base(menu, owner)
        {
            this.sceneID = sceneID;
            foreach (string[] l in table.Where(x => x[0] == sceneID.value))
            {
                float[] n = l.Skip(4).Select(x => float.Parse(x, CultureInfo.InvariantCulture)).ToArray();
                depthIllustrations.Add(new MenuDepthIllustration(menu, this, l[1], new Vector2(n[0], n[1]),
                    float.Parse(l[2], CultureInfo.InvariantCulture), new MenuDepthIllustration.MenuShader(l[3])) { alpha = n[2] });
            }
            subObjects.AddRange(depthIllustrations);
        }
    }

    public class MenuDepthIllustration : MenuObject
    {
        public class MenuShader : ExtEnum<MenuShader>
        {
            public MenuShader(string value, bool register = false) : base(value, register) { }
        }

        public static readonly Dictionary<string, string> internalShaderNames = new()
        {
            ["Normal"] = "SceneBlur", ["Lighten"] = "SceneLighten", ["LightEdges"] = "SceneBlurLightEdges",
            ["Overlay"] = "SceneOverlay", ["SoftLights"] = "SceneSoftLight", ["Multiply"] = "SceneMultiply",
            ["Rain"] = "SceneRain", ["Basic"] = "Basic"
        };

        public string fileName;
        public float depth;
        public MenuShader shader;
        public FSprite sprite;

        public MenuDepthIllustration(Menu menu, MenuObject owner, string fileName, Vector2 pos, float depth, MenuShader shader) : base(menu, owner)
        {
            this.fileName = fileName;
            this.depth = depth;
            this.shader = shader;
            // No image is loaded and the sprite keeps only the file name, whereas the game loads
            // the illustration's texture.
            sprite = new FSprite(fileName) { shader = menu.manager.rainWorld.Shaders[internalShaderNames[shader.value]] };
            this.pos = pos;
            Container.AddChild(sprite);
        }

        public FContainer Container => menu.container;

        public Vector2 pos { get => new(sprite.x, sprite.y); set { sprite.x = value.x; sprite.y = value.y; } }

        public float alpha { get => sprite.alpha; set => sprite.alpha = value; }

        public override void RemoveSprites() => sprite.RemoveFromContainer();
    }

    public class SlideShowMenuScene : MenuScene
    {
        public KeyframeEditor moveEditor;

        public class KeyframeEditor
        {
            public FNode mainPosViz;
        }

        public SlideShowMenuScene(Menu menu, MenuObject owner, SceneID sceneID) : base(menu, owner, sceneID) { }
    }

    public class MainMenu : Menu
    {
        private readonly Dictionary<SimpleButton, Action> mainMenuButtons = new();

        public MainMenu(ProcessManager manager, bool showRegionSpecificBkg) : base(manager, ProcessManager.ProcessID.MainMenu)
        {
            // Only an empty page is made here. The game's main menu also builds its background
            // scene and its own buttons.
            On.Menu.MainMenu.ctor.Call((self, m, bkg) => self.pages.Add(new Page(self, null, "main", 0)), this, manager, showRegionSpecificBkg);
        }

        public void AddMainMenuButton(SimpleButton button, Action callback, int indexFromBottomOfList)
        {
            button.pos = new Vector2(683f - button.size.x / 2f, 200f + 40f * indexFromBottomOfList);
            pages[0].subObjects.Add(button);
            mainMenuButtons[button] = callback;
        }

        public override void Singal(MenuObject sender, string message)
        {
            if (sender is SimpleButton button && mainMenuButtons.TryGetValue(button, out Action callback))
            {
                callback();
            }
        }
    }

    // Plays its scenes in turn, 40 frames a second, each for sceneLength seconds, its layers fading
    // out in the last second; after the last scene, the main menu.
    public class SlideShow : Menu
    {
        public List<MenuScene.SceneID> playList;
        public int current = -1;
        public SlideShowMenuScene scene;
        public float inSceneTime, sceneLength = 5f;

        public SlideShow(ProcessManager manager, List<MenuScene.SceneID> playList) : base(manager, ProcessManager.ProcessID.SlideShow)
        {
            this.playList = playList;
            pages.Add(new Page(this, null, "main", 0));
            NextScene();
        }

        public void NextScene()
        {
            scene?.RemoveSprites();
            pages[0].RemoveSubObject(scene);
            current++;
            inSceneTime = 0f;
            if (current >= playList.Count)
            {
                // This always goes to the main menu here. The game's slideshow moves on to a
                // process that depends on which slideshow played.
                manager.RequestMainProcessSwitch(ProcessManager.ProcessID.MainMenu);
                return;
            }
            scene = new SlideShowMenuScene(this, pages[0], playList[current]);
            pages[0].subObjects.Add(scene);
        }

        public override void Update() => On.Menu.SlideShow.Update.Call(self =>
        {
            // Each scene lasts a fixed five seconds here and its layers never move. The game's
            // slideshow gives each scene its own timing and camera keyframes.
            self.inSceneTime += 1f / 40f;
            foreach (MenuDepthIllustration illustration in self.scene.depthIllustrations)
            {
                illustration.alpha = Math.Min(illustration.alpha, self.sceneLength - self.inSceneTime);
            }
            if (self.inSceneTime >= self.sceneLength)
            {
                self.NextScene();
            }
        }, this);
    }
}

namespace Menu.Remix.MixedUI
{
    public class UIelement
    {
        public Vector2 pos;
    }

    public class OpTab
    {
        public string name;
        public List<UIelement> items = new();

        public OpTab(OptionInterface owner, string name = "") => this.name = name;

        public void AddItems(params UIelement[] items) => this.items.AddRange(items);
    }

    public class OpCheckBox : UIelement
    {
        public Configurable<bool> cfg;
        public bool greyedOut;

        public OpCheckBox(Configurable<bool> config, Vector2 pos)
        {
            cfg = config;
            this.pos = pos;
        }

        public void Click()
        {
            if (!greyedOut)
            {
                cfg.Value = !cfg.Value;
            }
        }
    }

    public class OpLabel : UIelement
    {
        public string text;

        public OpLabel(Vector2 pos, Vector2 size, string text = "TEXT")
        {
            this.pos = pos;
            this.text = text;
        }
    }
}

public class OptionInterface
{
    public class ConfigHolder
    {
        public Configurable<T> Bind<T>(string key, T defaultValue, ConfigurableInfo info = null) => new(key, defaultValue, info);
    }

    public ConfigHolder config = new();
    public OpTab[] Tabs;

    public virtual void Initialize() { }
}

public class ConfigurableInfo
{
    public string description;
    public object[] Tags;

    /// <summary>
    /// acceptable and autoTab are dropped here, while Remix's ConfigurableInfo keeps the acceptable
    /// values.
    /// </summary>
    public ConfigurableInfo(string description, object acceptable = null, string autoTab = "", params object[] tags)
    {
        this.description = description;
        Tags = tags;
    }
}

public class Configurable<T>
{
    public string key;
    /// <summary>
    /// This is a plain field here, so setting it saves nothing and raises no change event. In
    /// Remix, Value is a property whose changes fire OnChange.
    /// </summary>
    public T Value;
    public ConfigurableInfo info;

    public Configurable(string key, T defaultValue, ConfigurableInfo info)
    {
        this.key = key;
        Value = defaultValue;
        this.info = info;
    }
}

public static class MachineConnector
{
    private static readonly Dictionary<string, OptionInterface> registered = new();

    public static OptionInterface GetRegisteredOI(string modID) => registered.TryGetValue(modID, out OptionInterface oi) ? oi : null;

    public static void SetRegisteredOI(string modID, OptionInterface oi) => registered[modID] = oi;
}

// Stand-in for Unity, Futile and BepInEx: only the members the mod calls, with no renderer behind
// them. Nodes keep their values so that example/ can print what the screen holds.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1f)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color red => new(1f, 0f, 0f);
        public static Color green => new(0f, 1f, 0f);
        public static Color blue => new(0f, 0f, 1f);
        public static Color yellow => new(1f, 0.92f, 0.016f);
        public override string ToString() => $"RGBA({r:0.##}, {g:0.##}, {b:0.##}, {a:0.##})";
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero => new(0f, 0f);
        public static Vector2 operator +(Vector2 a, Vector2 b) => new(a.x + b.x, a.y + b.y);
        public override string ToString() => $"({x:0.##}, {y:0.##})";
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }

    public enum KeyCode { UpArrow, DownArrow, LeftArrow, RightArrow, LeftShift, LeftAlt, Tab, Escape, C, D, E, F, Q, R, T, V, X, Z }

    public static class Input
    {
        public static readonly HashSet<KeyCode> held = new();

        /// <summary>
        /// Only keys put in held count, and the example program fills and clears them. Unity's
        /// GetKey reads the keyboard.
        /// </summary>
        public static bool GetKey(KeyCode key) => held.Contains(key);
    }

    public static class Debug
    {
        /// <summary>
        /// This appends to ConsoleLog.txt in the working directory, where Unity's Debug.Log writes
        /// to the player log.
        /// </summary>
        public static void Log(object message) => File.AppendAllText("ConsoleLog.txt", message + Environment.NewLine);
    }
}

public class FShader
{
    public string name;

    public FShader(string name) => this.name = name;
}

public enum FLabelAlignment { Center, Left, Right }

public class FNode
{
    public float x, y, anchorX = 0.5f, anchorY = 0.5f, scaleX = 1f, scaleY = 1f, alpha = 1f;
    public UnityEngine.Color color = new(1f, 1f, 1f);
    public FContainer container;

    public float scale { get => scaleX; set => scaleX = scaleY = value; }

    public void RemoveFromContainer()
    {
        container?.children.Remove(this);
        container = null;
    }

    public void MoveBehindOtherNode(FNode otherNode)
    {
        RemoveFromContainer();
        container = otherNode.container;
        container.children.Insert(container.children.IndexOf(otherNode), this);
    }
}

public class FContainer : FNode
{
    public readonly List<FNode> children = new();

    public void AddChild(FNode node)
    {
        node.RemoveFromContainer();
        children.Add(node);
        node.container = this;
    }
}

public class FSprite : FNode
{
    public string element;
    public FShader shader;

    /// <summary>
    /// Only the name is kept here. Futile's FSprite looks the element up in its loaded atlases and
    /// fails on a name none of them holds.
    /// </summary>
    public FSprite(string elementName) => element = elementName;
}

public class FLabel : FNode
{
    public string text;
    public FLabelAlignment alignment;

    public FLabel(string fontName, string text) => this.text = text;
}

public static class Futile
{
    public static readonly FContainer stage = new();
}

namespace BepInEx
{
    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin : Attribute
    {
        public string Name;

        /// <summary>
        /// Only the name is kept here. BepInEx's attribute also stores the GUID and the version.
        /// </summary>
        public BepInPlugin(string GUID, string Name, string Version) => this.Name = Name;
    }

    public class BaseUnityPlugin
    {
        protected Logging.ManualLogSource Logger { get; }

        protected BaseUnityPlugin()
        {
            Logger = new Logging.ManualLogSource(((BepInPlugin)Attribute.GetCustomAttribute(GetType(), typeof(BepInPlugin))).Name);
        }
    }
}

namespace BepInEx.Logging
{
    public class ManualLogSource
    {
        public string SourceName;

        public ManualLogSource(string sourceName) => SourceName = sourceName;

        public void LogInfo(object data) => Console.Error.WriteLine($"[Info   :{SourceName}] {data}");
    }
}

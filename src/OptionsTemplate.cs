using System.Collections.Generic;
using Menu.Remix.MixedUI;
using UnityEngine;

namespace CutsceneEdittingTools;

/// <summary>
/// Lays out option tabs top to bottom: each AddNewLine steps one line down, and checkboxes queued
/// by AddCheckBox are drawn, each with its label, by DrawCheckBoxes.
/// </summary>
public class OptionsTemplate : OptionInterface
{
    private const float LINE_HEIGHT = 30f;
    private readonly List<Configurable<bool>> boxConfigurables = new();
    private float y;

    protected void AddTab(ref int tabIndex, string tabName)
    {
        tabIndex++;
        Tabs[tabIndex] = new OpTab(this, tabName);
        y = 600f; //top of the options canvas
    }

    protected void AddNewLine()
    {
        y -= LINE_HEIGHT;
    }

    protected void AddCheckBox(Configurable<bool> configurable)
    {
        boxConfigurables.Add(configurable);
    }

    /// <summary>
    /// greyedOut holds one flag per queued checkbox, in the order they were added.
    /// </summary>
    protected void DrawCheckBoxes(ref OpTab tab, bool[] greyedOut)
    {
        for (int i = 0; i < boxConfigurables.Count; i++)
        {
            AddNewLine();
            tab.AddItems(new OpCheckBox(boxConfigurables[i], new Vector2(20f, y)) { greyedOut = greyedOut[i] },
                new OpLabel(new Vector2(60f, y), new Vector2(300f, 24f), (string)boxConfigurables[i].info.Tags[0]));
        }
        boxConfigurables.Clear();
    }
}

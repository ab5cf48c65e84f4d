/*
 * Draws debugging overlays for menu scenes and slideshows with Futile sprites and labels, and lets
 * the keyboard edit the scene's layers: which layer is selected, its depth, shader and position,
 * plus slideshow time and scene order. LayerToolsMenu owns one LayerVisuals label per depth
 * illustration, reads keys once a frame, and redraws all labels only when updatePending is set.
 * Tab flips the static positionEditor flag and swaps Plugin.controlsUI for a new LayerControlsUI,
 * whose label set depends on that flag. MenuScenesList routes button signals: filters set
 * Plugin.currentFilter, page buttons pick a page, and scene IDs set Plugin.testSceneID before a
 * process switch. ModOptions registers a Remix options page with two checkboxes, and each
 * overlay's RemoveSprites detaches what it added to the stage.
 */
using System;
using System.Collections.Generic;
using System.Security.Permissions;
using BepInEx;
using Menu;
using UnityEngine;
using System.Security;
using System.Linq;
using RWCustom;
using Action = System.Action;
using BepInEx.Logging;
using Menu.Remix.MixedUI;

#pragma warning disable CS0618
[module: UnverifiableCode]
[assembly: SecurityPermission(SecurityAction.RequestMinimum, SkipVerification = true)]
#pragma warning restore CS0618

namespace CutsceneEdittingTools;

/// <summary>
/// A dark panel in the bottom-right corner listing the keyboard controls. The text depends on the
/// mode and on whether the menu is a slideshow, and is fixed once built, so a mode change needs a
/// new instance after RemoveSprites on the old one.
/// </summary>
public class LayerControlsUI
{
    /// <summary>
    /// A one-pixel sprite stretched to 290 wide and 25 units per label tall, anchored at its
    /// bottom-right corner so it grows upward from the screen's bottom-right.
    /// </summary>
    private readonly FSprite controlsBox;
    private readonly List<FLabel> controlLabels;

    /// <summary>
    /// Reads LayerToolsMenu.positionEditor while building, so the flag must already hold the new
    /// mode when this runs.
    /// </summary>
    public LayerControlsUI(MenuScene scene)
    {
        //create list of controls
        controlsBox = new FSprite("pixel")
        {
            x = scene.menu.manager.rainWorld.screenSize.x,
            y = 0,
            anchorX = 1,
            anchorY = 0,
            scaleX = 290,
            color = new Color(0f, 0f, 0f), //controls list
            alpha = 0.8f

        };

        Futile.stage.AddChild(controlsBox);

        // Position mode lists six controls and layer mode seven; later entries are appended to
        // whichever list is chosen here.
        if (LayerToolsMenu.positionEditor == true)
        {
            controlLabels = new List<FLabel>()
            {
                new FLabel(Custom.GetFont(),
                    scene.menu.manager.rainWorld.inGameTranslator.Translate("Up / Down (Shift/Alt) - Move image up / down")), //controls list

                new FLabel(Custom.GetFont(),
                    scene.menu.manager.rainWorld.inGameTranslator.Translate("Left / Right (Shift/Alt) - Move image left / right")), //controls list

                new FLabel(Custom.GetFont(),
                    scene.menu.manager.rainWorld.inGameTranslator.Translate("T - Change backdrop color")), //controls list

                new FLabel(Custom.GetFont(),
                    scene.menu.manager.rainWorld.inGameTranslator.Translate("Hold Shift - Precision / fast mode")), //controls list

                new FLabel(Custom.GetFont(),
                    scene.menu.manager.rainWorld.inGameTranslator.Translate("Hold Alt - Switch layers / depth")), //controls list

                new FLabel(Custom.GetFont(),
                    scene.menu.manager.rainWorld.inGameTranslator.Translate("Tab - Switch modes")),

            };
        }
        else
        {
            controlLabels = new List<FLabel>()
            {
                new FLabel(Custom.GetFont(),
                    scene.menu.manager.rainWorld.inGameTranslator.Translate("Up / Down - Navigate layers")), //controls list

                new FLabel(Custom.GetFont(),
                    scene.menu.manager.rainWorld.inGameTranslator.Translate("Left / Right (Shift) - Change depth")), //controls list

                new FLabel(Custom.GetFont(),
                    scene.menu.manager.rainWorld.inGameTranslator.Translate("E / R - Navigate shaders")), //controls list

                new FLabel(Custom.GetFont(),
                    scene.menu.manager.rainWorld.inGameTranslator.Translate("D / F (Shift) - Change timeline position")), //controls list

                new FLabel(Custom.GetFont(),
                    scene.menu.manager.rainWorld.inGameTranslator.Translate("Hold Shift - Precision / fast mode")), //controls list

                new FLabel(Custom.GetFont(),
                    scene.menu.manager.rainWorld.inGameTranslator.Translate("Tab - Switch modes")), //controls list

                new FLabel(Custom.GetFont(),
                    scene.menu.manager.rainWorld.inGameTranslator.Translate("V - Export layer info to ConsoleLog.txt")),

            };
        }


        // Index of the last mode-specific label; the layout loop leaves an extra gap after it. In
        // layer mode, with seven labels, this is 6.
        int firstDivider = controlLabels.Count - 1;

        // Stays -1, matching no label, outside slideshows; in slideshows it is overwritten with the
        // index of the "C - Restart slideshow" label.
        int secondDivider = -1;

        // Slideshows get twelve more labels (scene, keyframe and playback keys); other menus get a
        // single one.
        if (scene.menu is Menu.SlideShow)
        {
            controlLabels.Add(new FLabel(Custom.GetFont(),
                scene.menu.manager.rainWorld.inGameTranslator.Translate("Q - Show / hide scene fadeout"))); //controls list

            controlLabels.Add(new FLabel(Custom.GetFont(),
                scene.menu.manager.rainWorld.inGameTranslator.Translate("Z / X - Advance scenes"))); //controls list

            controlLabels.Add(new FLabel(Custom.GetFont(),
                scene.menu.manager.rainWorld.inGameTranslator.Translate("C - Restart slideshow"))); //controls list

            // In a slideshow in layer mode this is 7 + 3 - 1 = 9, the "C - Restart slideshow"
            // entry, so a gap follows the restart key.
            secondDivider = controlLabels.Count - 1;

            controlLabels.Add(new FLabel(Custom.GetFont(),
                scene.menu.manager.rainWorld.inGameTranslator.Translate("M - Opens / closes keyframe editor"))); //controls list

            controlLabels.Add(new FLabel(Custom.GetFont(),
                scene.menu.manager.rainWorld.inGameTranslator.Translate("Left click (O) - Move keyframe"))); //controls list

            controlLabels.Add(new FLabel(Custom.GetFont(),
                scene.menu.manager.rainWorld.inGameTranslator.Translate("O - Changes depth of selected keyframe"))); //controls list

            controlLabels.Add(new FLabel(Custom.GetFont(),
                scene.menu.manager.rainWorld.inGameTranslator.Translate("J - Add keyframe"))); //controls list

            controlLabels.Add(new FLabel(Custom.GetFont(),
                scene.menu.manager.rainWorld.inGameTranslator.Translate("K - Removes last keyframe"))); //controls list

            controlLabels.Add(new FLabel(Custom.GetFont(),
                scene.menu.manager.rainWorld.inGameTranslator.Translate("L - Drag all keyframes"))); //controls list

            controlLabels.Add(new FLabel(Custom.GetFont(),
                scene.menu.manager.rainWorld.inGameTranslator.Translate("I - Test playback")));

            controlLabels.Add(new FLabel(Custom.GetFont(),
                scene.menu.manager.rainWorld.inGameTranslator.Translate("B (keyframes on) - Saves keyframes to camera.txt")));

            controlLabels.Add(new FLabel(Custom.GetFont(),
                scene.menu.manager.rainWorld.inGameTranslator.Translate("Hold N - Manually move image positions")));
        }
        else
        {
            controlLabels.Add(new FLabel(Custom.GetFont(),
                scene.menu.manager.rainWorld.inGameTranslator.Translate("Jump + Hold N - Manually move image positions")));

        }



            // Appended in every case, after the slideshow branch, so it is always the last label.
            controlLabels.Add(new FLabel(Custom.GetFont(),
                scene.menu.manager.rainWorld.inGameTranslator.Translate("B - Saves keyframes to positions.txt")));



        // Height grows with the label count: a slideshow in layer mode has 7 + 12 + 1 = 20 labels,
        // giving a 500-unit box.
        controlsBox.scaleY = controlLabels.Count * 25;

        // The first label sits at 24 units per label, and each later one is 20 lower, or 40 lower
        // right after a divider. With 20 labels it starts at 480, and label 19 lands at 480 - 380
        // - 40 = 60, inside the 500-unit box.
        float labelY = (controlLabels.Count * 24);

        for (int i = 0; i < controlLabels.Count; i++)
        {
            Futile.stage.AddChild(controlLabels[i]);
            // 280 in from the right edge, so text starts just inside the 290-wide box.
            controlLabels[i].x = scene.menu.manager.rainWorld.screenSize.x - 280 + 0.01f;
            controlLabels[i].y = labelY;
            // Left anchor makes each line grow rightward from that x, so lines of different
            // lengths stay left-aligned.
            controlLabels[i].anchorX = 0;

            // The gap is added after the divider label is placed, so it separates the divider from
            // the line below it.
            if (i == firstDivider || i == secondDivider)
            {
                labelY = labelY - 20;
            }
            labelY = labelY - 20;



        }

        Plugin.Log("Controls peeked");
    }
    /// <summary>
    /// Detaches the box and every label; Tab in LayerToolsMenu calls this before creating the
    /// replacement panel.
    /// </summary>
    internal void RemoveSprites()
    {
        controlsBox.RemoveFromContainer();
        foreach (FLabel label in controlLabels)
        {
            label.RemoveFromContainer();
        }
    }
}

/// <summary>
/// The editing overlay for one MenuScene: a title, a translucent backdrop tint, a left toolbox
/// panel, a label per layer and, on slideshows, a timeline. Update must be called every frame for
/// key presses to register.
/// </summary>
public class LayerToolsMenu
{
    public FLabel menuTitle;
    /// <summary>
    /// Full-screen tint placed inside the first layer's container; T cycles its color through
    /// tintColors.
    /// </summary>
    private readonly FSprite backdropBox;

    public FSprite toolBox;

    /// <summary>
    /// Parallel to shaderInternalNames: entry i in one corresponds to entry i in the other.
    /// SetShader and LayerVisuals.Update index one array by a position found in the other, so both
    /// must keep the same length and order.
    /// </summary>
    public static string[] shaderNames = new string[]
                                                            {
                                                        "Normal",
                                                        "Lighten",
                                                        "LightEdges",
                                                        "Overlay",
                                                        "SoftLights",
                                                        "Multiply",
                                                        "Rain",
                                                        "Basic"
                                                            }; //official names of shaders in the files

    public static string[] shaderInternalNames = new string[]
                                                {
                                                    "SceneBlur",
                                                    "SceneLighten",
                                                    "SceneBlurLightEdges",
                                                    "SceneOverlay",
                                                    "SceneSoftLight",
                                                    "SceneMultiply",
                                                    "SceneRain",
                                                    "Basic"
                                                }; //the name of the shaders internally

    private readonly MenuScene scene;

    /// <summary>
    /// Index into both scene.depthIllustrations and depthLabels; the Up and Down clamps keep it
    /// between 0 and the last layer.
    /// </summary>
    public int layerselected;
    /// <summary>
    /// Running label offset during construction; after it, it holds -20 times the layer count.
    /// </summary>
    public float depthOffset;
    private readonly FSprite timelineDot; //controls where our image is in animation; and how far forward we can scrub the timeline
    /// <summary>
    /// Timeline sprites exist only for slideshows and stay null otherwise.
    /// </summary>
    private readonly FSprite timeline;
    private readonly FSprite[] timelineEnds;

    /// <summary>
    /// Set by any change that affects label text or color; Update redraws every label once, then
    /// clears it.
    /// </summary>
    public bool updatePending;
    /// <summary>
    /// Each of these flags stores whether its key was down on the previous frame, for Pressed. Some
    /// names don't match their key: upDepthButton tracks RightArrow and downDepthButton tracks
    /// LeftArrow.
    /// </summary>
    public bool upLayerButton;
    public bool downLayerButton;
    public bool upDepthButton;
    public bool downDepthButton;
    public bool shaderPrevButton;
    public bool shaderNextButton;
    public bool logButton;

    public List<LayerVisuals> depthLabels;

    /// <summary>
    /// Each layer's alpha captured at construction; written back every frame while fadeoutHidden is
    /// set.
    /// </summary>
    private readonly List<float> depthOpacity;
    /// <summary>
    /// Per layer, the position of its shader in shaderNames, or -1 when the name isn't found. From
    /// -1, E calls SetShader(-2), which wraps to 6 ("Rain"), and R calls SetShader(0) ("Normal").
    /// </summary>
    public int[] shaderIndex;
    /// <summary>
    /// Static, so LayerControlsUI and LayerVisuals read it to pick labels and the highlight color.
    /// Each new LayerToolsMenu resets it to false.
    /// </summary>
    public static bool positionEditor; //used for changing between positional shifts and layer switching keys
    bool positionEditorButton;
    bool colorButton;
    bool fadeoutButton;
    bool prevSceneButton;
    bool nextSceneButton;
    bool restartButton;
    bool timeBackButton;
    bool timeOnButton;
    bool fadeoutHidden; //layers keep depthOpacity instead of fading out
    /// <summary>
    /// Index into tintColors; 0 matches the backdrop's initial red, so the first T press turns it
    /// green.
    /// </summary>
    int tintColor;
    static readonly Color[] tintColors = { Color.red, Color.green, Color.blue };

    public LayerToolsMenu(MenuScene scene)
    {
        Debug.Log("[Cutscene Debug Tools] Menu initiated!");
        this.scene = scene;
        layerselected = 0; //reset controlled layer upon menu open
        positionEditor = false; //and the mode, which the title below names
        menuTitle = new FLabel(Custom.GetFont(), "Slideshow Debug Tools Active: Layer Mode")
        {

            color = Color.yellow
        };
        menuTitle.x = scene.menu.manager.rainWorld.screenSize.x
                      / 2f + 0.01f;
        menuTitle.y = scene.menu.manager.rainWorld.screenSize.y - 20f;
        Futile.stage.AddChild(menuTitle);

        backdropBox = new FSprite("pixel")
        {
            scaleX = scene.menu.manager.rainWorld.screenSize.x,
            scaleY = scene.menu.manager.rainWorld.screenSize.y, //fullscreen
            color = Color.red,
            alpha = 0.25f,
            shader = scene.menu.manager.rainWorld.Shaders["Basic"],
            x = 0,
            y = 0,
            anchorX = 0,
            anchorY = 0
        };
        // The null-conditional call means the backdrop is added only when the first layer's
        // container exists; otherwise it is never shown.
        scene.depthIllustrations[0].Container?.AddChild(backdropBox);

        toolBox = new FSprite("pixel")
        {
            scaleX = 300,
            scaleY = scene.menu.manager.rainWorld.screenSize.y,
            x = 0,
            y = 0,
            anchorX = 0,
            anchorY = 0,
            color = new Color(0f, 0f, 0f),
            alpha = 0.7f
        };

        Futile.stage.AddChild(toolBox);
        // Only when a slideshow scene has a move editor is the toolbox moved behind that editor's
        // position sprite, keeping it visible over the panel.
        if (scene is SlideShowMenuScene slideShowScene && slideShowScene.moveEditor != null)
        {
            toolBox.MoveBehindOtherNode(slideShowScene.moveEditor.mainPosViz);

        }

        // One slot per layer, matching depthLabels and depthOpacity, which are filled in the same
        // loop.
        shaderIndex = new int[scene.depthIllustrations.Count];
        depthLabels = new List<LayerVisuals>();
        depthOpacity = new List<float>();

        depthOffset = 0;
        for (int j = 0; j < scene.depthIllustrations.Count; j++)
        { //start populating banners
            // Array.IndexOf returns -1 when the shader's text isn't among shaderNames.
            shaderIndex[j] = Array.IndexOf(shaderNames, scene.depthIllustrations[j].shader.ToString());
            depthLabels.Add(new LayerVisuals(scene, j, depthOffset));
            depthOpacity.Add(scene.depthIllustrations[j].alpha);
            depthOffset -= 20;
        }
        // Initial coloring: layer 0 is selected and the mode is layer mode, so its label turns
        // yellow and the rest white.
        for (int j = 0; j < depthLabels.Count; j++)
        {
            depthLabels[j].Update(scene, j, layerselected);
        }


        // Only slideshows get the timeline sprites; elsewhere timeline, timelineEnds and
        // timelineDot stay null, which RemoveSprites checks through timeline.
        if (scene.menu is Menu.SlideShow)
        { //control displays only if we have timelines to display. GODDAMN
            // Anchored at its right end, the 380-wide line spans from 400 to 20 units left of the
            // right edge; the two end ticks and the dot's start sit on those x values.
            timeline = new FSprite("pixel")
            { //draw timeline
                scaleX = 380,
                x = scene.menu.manager.rainWorld.screenSize.x - 20,
                y = scene.menu.manager.rainWorld.screenSize.y - 20,
                anchorX = 1,
                color = Color.blue
            };
            Futile.stage.AddChild(timeline);
            timelineEnds = new FSprite[]
            {
                new("pixel")
                {
                    scaleY = 20,
                    scaleX = 1,
                    x = scene.menu.manager.rainWorld.screenSize.x - 20,
                    y = scene.menu.manager.rainWorld.screenSize.y - 20,
                    color = Color.blue
                },
                new("pixel")
                {
                    scaleY = 20,
                    scaleX = 1,
                    x = scene.menu.manager.rainWorld.screenSize.x - 400,
                    y = scene.menu.manager.rainWorld.screenSize.y - 20,
                    color = Color.blue
                }
            };

            for (int j = 0; j < timelineEnds.Length; j++)
                Futile.stage.AddChild(timelineEnds[j]);

            // The dot starts at the left end, which Update treats as time zero.
            timelineDot = new FSprite("Circle20")
            {
                scale = .5f, //make circle look smaller
                x = scene.menu.manager.rainWorld.screenSize.x - (400),
                y = scene.menu.manager.rainWorld.screenSize.y - 20,
                color = Color.red
            };
            Futile.stage.AddChild(timelineDot);
        }

    }

    /// <summary>
    /// The timeline null check covers menus that aren't slideshows, where no timeline was made. The
    /// controls panel is not removed here.
    /// </summary>
    public void RemoveSprites()
    {
        menuTitle.RemoveFromContainer();
        toolBox.RemoveFromContainer();
        backdropBox.RemoveFromContainer();
        for (int i = 0; i < depthLabels.Count; i++)
        {
            depthLabels[i].RemoveSprites();
        }

        if (timeline != null)
        {
            timeline.RemoveFromContainer();
            timelineDot.RemoveFromContainer();
            foreach (FSprite timelineEnd in timelineEnds)
            {
                timelineEnd.RemoveFromContainer();
            }
        }

    }

    /// <summary>
    /// True on the frame the key goes down; button remembers whether it was held the frame before.
    /// </summary>
    static bool Pressed(KeyCode key, ref bool button)
    {
        // Edge detection: with a key held for three frames this returns true, false, false, and
        // after release the next press fires again.
        bool pressed = Input.GetKey(key) && !button;
        button = Input.GetKey(key);
        return pressed;
    }

    /// <summary>
    /// Reads the keys once a frame, each acting once a press, in the modes the controls list names
    /// them; Shift takes a tenth of each step.
    /// </summary>
    public void Update()
    {
        // A step is 1 normally and 0.1 with LeftShift. Moves are then 10 or 1 units, depth changes
        // 0.1 or 0.01, and time changes 1 or 0.1.
        float step = Input.GetKey(KeyCode.LeftShift) ? 0.1f : 1f;
        // In position mode the arrows move the image; held Alt gives them back to layers and depth.
        bool layerKeys = !positionEditor || Input.GetKey(KeyCode.LeftAlt);
        // Taken before any key is handled, so if Up or Down changes the selection this frame, the
        // remaining keys still act on the previous layer.
        MenuDepthIllustration layer = scene.depthIllustrations[layerselected];

        if (Pressed(KeyCode.UpArrow, ref upLayerButton))
        {
            if (layerKeys)
            {
                layerselected = Math.Max(layerselected - 1, 0);
            }
            else
            {
                layer.pos += new Vector2(0f, 10f * step);
            }
            updatePending = true;
        }
        if (Pressed(KeyCode.DownArrow, ref downLayerButton))
        {
            if (layerKeys)
            {
                layerselected = Math.Min(layerselected + 1, depthLabels.Count - 1);
            }
            else
            {
                layer.pos += new Vector2(0f, -10f * step);
            }
            updatePending = true;
        }
        if (Pressed(KeyCode.RightArrow, ref upDepthButton))
        {
            if (layerKeys)
            {
                // Rounding to two decimals keeps repeated 0.1 steps from adding float error, so
                // the label shows values such as 1.3.
                layer.depth = (float)Math.Round(layer.depth + 0.1f * step, 2);
            }
            else
            {
                layer.pos += new Vector2(10f * step, 0f);
            }
            updatePending = true;
        }
        if (Pressed(KeyCode.LeftArrow, ref downDepthButton))
        {
            if (layerKeys)
            {
                layer.depth = (float)Math.Round(layer.depth - 0.1f * step, 2);
            }
            else
            {
                layer.pos += new Vector2(-10f * step, 0f);
            }
            updatePending = true;
        }
        // Pressed runs before the mode test, so key state is tracked in both modes and switching
        // modes with E held doesn't fire a press.
        if (Pressed(KeyCode.E, ref shaderPrevButton) && !positionEditor)
        {
            SetShader(shaderIndex[layerselected] - 1);
        }
        if (Pressed(KeyCode.R, ref shaderNextButton) && !positionEditor)
        {
            SetShader(shaderIndex[layerselected] + 1);
        }
        // V writes each layer's file name, depth, shader and position to Unity's log.
        if (Pressed(KeyCode.V, ref logButton) && !positionEditor)
        {
            foreach (MenuDepthIllustration illustration in scene.depthIllustrations)
            {
                Debug.Log(illustration.fileName + " - " + illustration.depth + " - " + illustration.shader + " - " + illustration.pos);
            }
        }
        // Position mode only; the tint cycles red, green, blue, then back to red.
        if (Pressed(KeyCode.T, ref colorButton) && positionEditor)
        {
            tintColor = (tintColor + 1) % tintColors.Length;
            backdropBox.color = tintColors[tintColor];
        }
        // After the flag flips, the old panel is removed and a new LayerControlsUI is built,
        // reading the new flag. This needs Plugin.controlsUI to be set already; updatePending
        // recolors the selected label for the new mode.
        if (Pressed(KeyCode.Tab, ref positionEditorButton))
        {
            positionEditor = !positionEditor;
            menuTitle.text = "Slideshow Debug Tools Active: " + (positionEditor ? "Position Mode" : "Layer Mode");
            Plugin.controlsUI.RemoveSprites();
            Plugin.controlsUI = new LayerControlsUI(scene);
            updatePending = true;
        }

        // The constructor created the timeline sprites under this same test, so timelineDot and
        // timelineEnds exist inside this block.
        if (scene.menu is SlideShow slideShow)
        {
            if (Pressed(KeyCode.D, ref timeBackButton) && !positionEditor)
            {
                // The time is moved by one step with no clamp at this point.
                slideShow.inSceneTime -= step;
            }
            if (Pressed(KeyCode.F, ref timeOnButton) && !positionEditor)
            {
                slideShow.inSceneTime += step;
            }
            if (Pressed(KeyCode.Q, ref fadeoutButton))
            {
                fadeoutHidden = !fadeoutHidden;
            }
            // While hidden, the captured alphas are written back each time Update runs, overriding
            // any fading the slideshow applied to the layers.
            if (fadeoutHidden)
            {
                for (int j = 0; j < depthOpacity.Count; j++)
                {
                    scene.depthIllustrations[j].alpha = depthOpacity[j];
                }
            }
            // The next scene gets its own tools on the next frame.
            if (Pressed(KeyCode.Z, ref prevSceneButton))
            {
                // Lowers current by 2, floored at -1, before the same NextScene call X uses. For
                // example, current 3 becomes 1; C sets -1 before that call to start over.
                slideShow.current = Math.Max(slideShow.current - 2, -1);
                slideShow.NextScene();
            }
            if (Pressed(KeyCode.X, ref nextSceneButton))
            {
                slideShow.NextScene();
            }
            if (Pressed(KeyCode.C, ref restartButton))
            {
                slideShow.current = -1;
                slideShow.NextScene();
            }
            // Linear placement between the ends: left end plus the 380-unit span times time /
            // length. Time 5 of 10 puts the dot 210 from the right edge. Time outside 0 to length
            // moves the dot past the ends.
            timelineDot.x = timelineEnds[1].x + (timelineEnds[0].x - timelineEnds[1].x) * slideShow.inSceneTime / slideShow.sceneLength;
        }

        // Every label is redrawn, since a selection change alters two labels and Tab alters the
        // highlight color.
        if (updatePending)
        {
            for (int j = 0; j < depthLabels.Count; j++)
            {
                depthLabels[j].Update(scene, j, layerselected);
            }
            updatePending = false;
        }
    }

    /// <summary>
    /// Sets the selected layer's shader and its sprite's shader to entry i of the parallel arrays,
    /// wrapping at both ends.
    /// </summary>
    void SetShader(int i)
    {
        // Wraps in both directions: -1 gives (7 % 8) = 7 ("Basic") and 8 gives 0 ("Normal"). This
        // holds for any i down to -8.
        i = (i + shaderNames.Length) % shaderNames.Length;
        shaderIndex[layerselected] = i;
        // The layer's shader record takes the display name, while the sprite gets the internal
        // shader looked up from the game's shader table.
        scene.depthIllustrations[layerselected].shader = new MenuDepthIllustration.MenuShader(shaderNames[i]);
        scene.depthIllustrations[layerselected].sprite.shader = scene.menu.manager.rainWorld.Shaders[shaderInternalNames[i]];
        updatePending = true;
    }

}

/// <summary>
/// One label per layer showing its file name, depth and shader, stacked down the top-left of the
/// screen.
/// </summary>
public class LayerVisuals
{
    public FLabel layerInformation;

    public LayerVisuals(MenuScene scene, int j, float depthOffset)
    {
        layerInformation = new FLabel(Custom.GetFont(),
            scene.depthIllustrations[j].fileName + " - " +
            scene.depthIllustrations[j].depth + " - " +
            scene.depthIllustrations[j].sprite.shader.name) //makes the text readable
        { alignment = FLabelAlignment.Left };
        // Equal to 2% of the screen width from the left edge; for example 27.32 on a 1366-wide
        // screen, plus 0.01.
        layerInformation.x = scene.menu.manager.rainWorld.screenSize.x -
                              scene.menu.manager.rainWorld.screenSize.x
                              * .98f + 0.01f;
        // 96% of the screen height plus depthOffset, so layer j sits 20 units lower than layer j -
        // 1.
        layerInformation.y = scene.menu.manager.rainWorld.screenSize.y * .96f +
                                    0.01f + depthOffset; //top left
        Futile.stage.AddChild(layerInformation);
    }

    /// <summary>
    /// Called for every label whenever LayerToolsMenu sets updatePending; it recolors the label and
    /// rebuilds its text from the layer's current state.
    /// </summary>
    public void Update(MenuScene scene, int j, int layerselected)
    {
        // The selected layer is red in position mode and yellow in layer mode; all others are
        // white.
        if (j == layerselected)
        {

            if (LayerToolsMenu.positionEditor)
            {
                layerInformation.color = new Color(1f, 0f, 0f);
            }
            else
            {
                layerInformation.color = new Color(1f, 1f, 0f);
            }

        }
        else
        {
            layerInformation.color = new Color(1f, 1f, 1f);
        }
        // The constructor shows the sprite's internal shader name. Here it is mapped back through
        // the parallel arrays to the display name.
        layerInformation.text =
            scene.depthIllustrations[j].fileName + " - " +
            scene.depthIllustrations[j].depth + " - " +
            LayerToolsMenu.shaderNames[Array.IndexOf(LayerToolsMenu.shaderInternalNames, scene.depthIllustrations[j].sprite.shader.name)]; //makes the text readable
    }

    public void RemoveSprites()
    {
        layerInformation.RemoveFromContainer();
    }
}

public partial class MenuScenesList : Menu.Menu
{
    /// <summary>
    /// Holds the most recently created filter button; each one is also kept in filterButtons.
    /// </summary>
    public SimpleButton filterButton;
    public SimpleButton pageButton;
    public SimpleButton menuButton;
    /// <summary>
    /// ShutDownProcess removes the sprites of every button in this list and in pageButtons and
    /// filterButtons.
    /// </summary>
    public List<SimpleButton> menuButtons; //buttons that make you enter the slideshow immediately
    public List<SimpleButton> pageButtons; //button that shifts the page at the bottom
    public List<SimpleButton> filterButtons; //buttons that sort the filters
    private readonly RoundedRect buttonContainer;
    public FSprite[] scrollDots;
    public FSprite scrollBar;
    public FSprite[] focusBar;
    public int buttonRows;
    public int scenePage;
    List<int> pageCutoffs;
    /// <summary>
    /// Filter strings serve as button labels and as the signal messages Singal looks for.
    /// AddFilterButtons reads filterColors by the same position, so it needs at least as many
    /// entries.
    /// </summary>
    public List<string> filters;
    public List<HSLColor> filterColors;

    /// <summary>
    /// Builds a new list of every SceneID entry name except "Empty", sorted with List.Sort's
    /// default string comparison.
    /// </summary>
    List<string> SortItems() //sort alphabetically
    {
        List<string> enumEntries = new();

        foreach (string entryStr in ExtEnum<MenuScene.SceneID>.values.entries)
        {
            if (entryStr != "Empty")
            {
                enumEntries.Add(entryStr);
            }
        }
        enumEntries.Sort();
        return enumEntries;
    }
    /// <summary>
    /// Readonly, so it is set only in a constructor; it is the left x and top inset of the filter
    /// buttons.
    /// </summary>
    readonly float margin;

    public Vector2 menuButtonSize;

    /// <summary>
    /// Filter buttons stack down from screenHeight - 40 - margin, 60 apart, each 40 tall and 32% of
    /// the screen width, leaving 20-unit gaps. Each uses its filter string as both label and
    /// signal.
    /// </summary>
    void AddFilterButtons() //add selection buttons to menu
    {
        filterButtons = new List<SimpleButton>();
        float buttonY = manager.rainWorld.options.ScreenSize.y - 40 - margin;
        int i = 0;
        foreach (string filter in filters) //starts loading the buttons
        {
            filterButton = new SimpleButton(this, pages[0], filter, filter, new Vector2(margin, buttonY),
                                                                  new Vector2(manager.rainWorld.options.ScreenSize.x * .32f, 40))
            {
                rectColor = filterColors[i],
                labelColor = filterColors[i]
            };
            filterButtons.Add(filterButton);
            pages[0].subObjects.Add(filterButton);
            buttonY -= 60;
            i++;
        } //LOAD 'EM ALL
    }

    /// <summary>
    /// Picks which of menuButtons to show for Plugin.currentFilter. "ALL" returns the passed list
    /// itself, not a copy. Other filters match keys as substrings of button labels, and an
    /// unrecognized filter name leaves no keys and so returns an empty list.
    /// </summary>
    List<SimpleButton> GatherFilterButtons(List<SimpleButton> menuButtons)
    { //puts buttons inside the container. might as well stuff them in one set.
        List<SimpleButton> buttons = new();
        if (Plugin.currentFilter == "ALL")
        { //first entry
            buttons = menuButtons;
        }
        else
        {
            //check the filter. then look for the button with the corresponding shit.
            //filter the menu buttons so only cutscenes with "names containing" are stacked in our button list.

            List<string> buttonNames = new();
            switch (Plugin.currentFilter)
            {
                case "PASSAGES FILTER": //endings only
                    buttonNames.Add("Endgame");
                    break;
                case "DREAMS FILTER": //dreams specifically
                    buttonNames.Add("Dream");
                    break;
                case "REGIONS FILTER": //filter by region title; eg Chimney Canopy. still some left in MISC filter.
                    buttonNames.Add("Landscape");
                    break;
                case "SLUGCATS FILTER": //filter by slugcat. still some left in MISC filter.
                    buttonNames.Add("Slugcat");
                    buttonNames.Add("SleepScreen");
                    buttonNames.Add("StarveScreen");
                    buttonNames.Add("Ghost");
                    buttonNames.Add("End_");
                    buttonNames.Add("NewDeath");
                    buttonNames.Add("RedsDeathStatisticsBkg");
                    buttonNames.Add("Red_Ascend");
                    buttonNames.Add("SaintMaxKarma");
                    break;
                case "SLIDESHOW FILTER": //stuff that was in slideshows.
                    buttonNames.Add("Intro");
                    buttonNames.Add("Outro");
                    break;
                // Built from the other filters' keys, then inverted below, so MISC is every button
                // none of those keys match.
                case "MISC FILTER": //anything that wasn't in any of the categories
                    buttonNames.Add("Endgame");
                    buttonNames.Add("Dream");
                    buttonNames.Add("Landscape");
                    buttonNames.Add("Slugcat");
                    buttonNames.Add("SleepScreen");
                    buttonNames.Add("StarveScreen");
                    buttonNames.Add("Ghost");
                    buttonNames.Add("End_");
                    buttonNames.Add("NewDeath");
                    buttonNames.Add("RedsDeathStatisticsBkg");
                    buttonNames.Add("Red_Ascend");
                    buttonNames.Add("SaintMaxKarma");
                    buttonNames.Add("Intro");
                    buttonNames.Add("Outro");
                    break;

            }
            // Sorting the keys groups the output by key in alphabetical order rather than in
            // menuButtons order. A label containing two keys is added once per key.
            buttonNames.Sort();
            foreach (string buttonID in buttonNames)
            {
                // string.Contains here is case-sensitive, so a key matches only with its exact
                // capitalization.
                buttons.AddRange(menuButtons.Where(x => x.menuLabel.text.Contains(buttonID)));
            }

            // For MISC, the keys gathered above are every other filter's keys; this keeps the
            // buttons none of them matched, in menuButtons order.
            if (Plugin.currentFilter == "MISC FILTER")
            {
                List<SimpleButton> buttonsToIgnore = new();
                foreach (SimpleButton button in menuButtons)
                {
                    if (!buttons.Contains(button))
                        buttonsToIgnore.Add(button); //get our filter buttons first. then we invert.
                }
                buttons = buttonsToIgnore;
            }
            foreach (SimpleButton button in buttons)
            {
                Plugin.Log(button.menuLabel.text);
            }
        }
        return buttons;
    }

    public override void RawUpdate(float dt)
    {
        base.RawUpdate(dt);
        // The pause button leaves this menu: it plays a sound, shuts the process down, then
        // requests the main menu.
        if (RWInput.CheckPauseButton(0))
        {
            PlaySound(SoundID.MENU_Switch_Page_Out);
            ShutDownProcess();
            manager.RequestMainProcessSwitch(ProcessManager.ProcessID.MainMenu);
        }
    }

    /// <summary>
    /// Messages are tested in a fixed order: filter names, "BACKBUTTON", anything containing
    /// "PAGE", then scene ID names. A message matching an earlier test never reaches a later one.
    /// </summary>
    public override void Singal(MenuObject sender, string message)
    {
        base.Singal(sender, message);
        if (filters.Contains(message))
        { //clicking filter buttons
            PlaySound(SoundID.MENU_MultipleChoice_Clicked);
            Plugin.currentFilter = message;

            // Refreshes the shown buttons from page 0 under the new filter.
            MoveButtons(0); //update the loaded buttons screen.
        }
        else if (message == "BACKBUTTON")
        { //back button shit
            PlaySound(SoundID.MENU_Switch_Page_Out);
            manager.RequestMainProcessSwitch(ProcessManager.ProcessID.MainMenu);
        }
        else if (message.Contains("PAGE"))
        { //getting int out of the buttons
            // Reads only the character at index 4, so "PAGE3" gives 3 and only single-digit pages
            // can be chosen; a non-digit there leaves page at 0.
            int.TryParse(message[4].ToString(), out int page);
            PlaySound(SoundID.MENU_Add_Level);
            Plugin.lastSelectedPage = page;
            MoveButtons(page);
        }
        else if (ExtEnum<MenuScene.SceneID>.values.entries.Contains(message))
        {
            PlaySound(SoundID.MENU_Karma_Ladder_Hit_Upper_Cap);
            // The scene name is parsed case-sensitively into a SceneID and stored in
            // Plugin.testSceneID before the process switch is requested.
            Plugin.testSceneID = (MenuScene.SceneID)ExtEnumBase.Parse(typeof(MenuScene.SceneID), message, false);
            manager.RequestMainProcessSwitch(Enums.TestMenuScene);
        }
    }

    /// <summary>
    /// The button lists are null-checked because they may not have been built. buttonContainer is
    /// readonly and is removed unconditionally.
    /// </summary>
    public override void ShutDownProcess()
    {
        base.ShutDownProcess();
        buttonContainer.RemoveSprites();
        if (menuButtons != null)
        {
            foreach (SimpleButton menuButton in menuButtons) //clear old buttons
            {
                menuButton.RemoveSprites();
            }
        }
        if (pageButtons != null)
        {
            foreach (SimpleButton button in pageButtons)
            {
                button.RemoveSprites();
            }
        }

        if (filterButtons != null)
        {
            foreach (SimpleButton button in filterButtons)
            {
                button.RemoveSprites();
            }
        }
    }
}

/// <summary>
/// Remix options page for this mod: one shared instance holding two checkbox configurables,
/// registered under Plugin.MOD_ID.
/// </summary>
public class ModOptions : OptionsTemplate
{
    /// <summary>
    /// Static initializers run in textual order and the Bind calls below use Instance.config, so
    /// Instance must stay declared before them.
    /// </summary>
    public static ModOptions Instance { get; } = new();
    private const int NUMBER_OF_TABS = 1;

    public static Configurable<bool> ShowDefaults { get; } = Instance.config.Bind(
      "ShowDefaults", true, new ConfigurableInfo(
        "When checked, shows basegame and downpour slideshows / menuscenes in the debug menu.", null, "",
        ["Show Default Slideshows?"]));

    public static Configurable<bool> ShowButtonColors { get; } = Instance.config.Bind(
      "ShowButtonColors", true, new ConfigurableInfo(
        "When checked, color coats buttons with slugcat colors.", null, "",
        ["Show Button Colors?"]));

    public static void RegisterOI()
    {
        // Registers only when a different instance or none is registered, so repeated calls leave
        // the current registration alone.
        if (MachineConnector.GetRegisteredOI(Plugin.MOD_ID) != Instance)
        {
            MachineConnector.SetRegisteredOI(Plugin.MOD_ID, Instance);
        }

    }

    public override void Initialize()
    {
        base.Initialize();

        // AddTab receives currentTab by reference, and the value it leaves is used to index Tabs
        // when the checkboxes are drawn.
        Tabs = new OpTab[NUMBER_OF_TABS];
        int currentTab = -1;

        AddTab(ref currentTab, "General");

        AddNewLine();
        AddCheckBox(ShowDefaults);
        AddCheckBox(ShowButtonColors);


        // One flag per checkbox added above, all false here.
        bool[] greyedOut = new bool[2];

        DrawCheckBoxes(ref Tabs[currentTab], greyedOut);



    }
}

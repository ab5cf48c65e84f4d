/*
 * Builds the scene browser. The constructor adds the page, seven filter names with seven colours,
 * the filter buttons, a panel and a BACK button, then shows the stored page through MoveButtons.
 * Each MoveButtons call first drops the previous scene and page buttons. It then makes one button
 * per scene ID from SortItems and narrows them with GatherFilterButtons. Finally it places one
 * page of twelve in the panel, with a numbered button for every page.
 */
using System.Collections.Generic;
using System.Linq;
using Menu;
using RWCustom;
using UnityEngine;

namespace CutsceneEdittingTools;

public partial class MenuScenesList
{
    public MenuScenesList(ProcessManager manager) : base(manager, Enums.MenuScenesList)
    {
        pages.Add(new Page(this, null, "main", 0));
        margin = 40f;
        filters = new List<string> { "ALL", "PASSAGES FILTER", "DREAMS FILTER", "REGIONS FILTER", "SLUGCATS FILTER", "SLIDESHOW FILTER", "MISC FILTER" };
        filterColors = new List<HSLColor>
        {
            new(0f, 0f, 0.9f),
            new(0.13f, 0.9f, 0.6f),
            new(0.75f, 0.6f, 0.7f),
            new(0.33f, 0.6f, 0.6f),
            new(0.55f, 0.7f, 0.6f),
            new(0.08f, 0.8f, 0.6f),
            new(0f, 0f, 0.6f)
        };
        AddFilterButtons();

        // With a 1366 by 768 screen and a margin of 40, the panel starts at (517.12, 80) and is
        // 808.88 by 648.
        Vector2 screenSize = manager.rainWorld.options.ScreenSize;
        // Right of the filter buttons, above the page buttons, up to the top margin.
        buttonContainer = new RoundedRect(this, pages[0], new Vector2(screenSize.x * .32f + margin * 2, margin * 2),
                                          new Vector2(screenSize.x * .68f - margin * 3, screenSize.y - margin * 3), true);
        pages[0].subObjects.Add(buttonContainer);
        pages[0].subObjects.Add(new SimpleButton(this, pages[0], Translate("BACK"), "BACKBUTTON", new Vector2(margin, margin), new Vector2(110f, 30f)));

        buttonRows = 6;
        // Two columns share the panel's width less three margins, so 808.88 gives buttons 344.44
        // wide.
        menuButtonSize = new Vector2((buttonContainer.size.x - margin * 3) / 2, 30f);
        MoveButtons(Plugin.lastSelectedPage);
    }

    /// <summary>
    /// Rebuilds the scene buttons under the current filter and options, and shows the given page of
    /// them, two columns of buttonRows each, with one page button a page.
    /// </summary>
    void MoveButtons(int page)
    {
        scenePage = page;
        // Both lists are null on the first call. Taking the old buttons off the page keeps each
        // rebuild from stacking duplicates.
        foreach (SimpleButton button in (menuButtons ?? new()).Concat(pageButtons ?? new()))
        {
            button.RemoveSprites();
            pages[0].RemoveSubObject(button);
        }

        menuButtons = new List<SimpleButton>();
        foreach (string sceneID in SortItems())
        {
            // Scene IDs the game defines are the static fields of SceneID; mods register their own.
            if (!ModOptions.ShowDefaults.Value && typeof(MenuScene.SceneID).GetField(sceneID) != null)
            {
                continue;
            }
            menuButton = new SimpleButton(this, pages[0], sceneID, sceneID, Vector2.zero, menuButtonSize);
            // This is a substring test, so Ghost_White counts as White. When several names match,
            // the last one in the list sets the colour. White's (1, 1, 1) becomes HSL (0, 0, 1).
            foreach (string slugcat in ExtEnum<SlugcatStats.Name>.values.entries)
            {
                if (ModOptions.ShowButtonColors.Value && sceneID.Contains(slugcat))
                {
                    Vector3 hsl = Custom.RGB2HSL(PlayerGraphics.DefaultSlugcatColor(new SlugcatStats.Name(slugcat)));
                    menuButton.rectColor = new HSLColor(hsl.x, hsl.y, hsl.z);
                    menuButton.labelColor = new HSLColor(hsl.x, hsl.y, hsl.z);
                }
            }
            menuButtons.Add(menuButton);
        }

        List<SimpleButton> buttons = GatherFilterButtons(menuButtons);
        int buttonsPerPage = buttonRows * 2;
        pageButtons = new List<SimpleButton>();
        // There is one page button for each started group of twelve. For example, 25 buttons give
        // pages 1 to 3, signalled PAGE0 to PAGE2, and no buttons give no page button.
        for (int i = 0; i * buttonsPerPage < buttons.Count; i++)
        {
            pageButton = new SimpleButton(this, pages[0], (i + 1).ToString(), "PAGE" + i,
                                          new Vector2(buttonContainer.pos.x + i * 40f, margin), new Vector2(30f, 30f));
            pageButtons.Add(pageButton);
            pages[0].subObjects.Add(pageButton);
        }

        int slot = 0;
        // Buttons off this page are never added to the page's objects. A page past the end places
        // none.
        foreach (SimpleButton button in buttons.Skip(page * buttonsPerPage).Take(buttonsPerPage))
        {
            // slot / buttonRows is the column and slot % buttonRows the row from the top. With the
            // sizes above, slot 0 sits at y 688, slot 5 at y 488, and slot 6 at x 941.56, y 688.
            button.pos = new Vector2(buttonContainer.pos.x + margin + slot / buttonRows * (menuButtonSize.x + margin),
                                     buttonContainer.pos.y + buttonContainer.size.y - (slot % buttonRows + 1) * (menuButtonSize.y + 10f));
            pages[0].subObjects.Add(button);
            slot++;
        }
    }
}

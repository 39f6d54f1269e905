/*
 * Lays out XNum by YNum copies of ItemPrefab as a grid inside the target panel. All copies are
 * instantiated and parented to the panel first. Then each cell's size is taken from the panel rect
 * after the gaps are removed. The prefab's scale is shrunk or grown uniformly to fit one cell. The
 * copies are placed from the first cell's center, stepping right along a row and then down to the
 * next row.
 */
using UnityEngine;
using System.Collections.Generic;

namespace RalraLia.UILogic
{
    /// <summary>
    /// Auto generate UIItemList
    /// </summary>
    public class UICommandGenerateItemList : UICommand
    {
        public bool FilterItemByName; // True: only show information items (has name). False: show all
        public GameObject ItemPrefab; // UIItem
        public int XNum = 2;
        public int YNum = 2;
        /// <summary>
        /// Each gap is this fraction of the panel's full width (or height), and the XNum-1 gaps
        /// come out of the row before the cells share what is left.
        /// </summary>
        public float SpacePercentage = 0.1f; // Space percentage (per total width)

        public UICommandGenerateItemList() : base()
        {
        }

        public override void Execute(UINode target, List<UICommand> debugStack = null)
        {
            // Check parameters
            if (XNum == 0 || YNum == 0)
            {
                Debug.LogError("[ERROR] GenerateUIItemList config is not correct");
            }

            // Auto generate items
            int x, y;
            // Items are stored row-major, so this count covers every cell of the grid.
            int itemCount = XNum * YNum;

            // Prebuild objects
            GameObject[] itemObjects = new GameObject[itemCount];
            for (x = 0; x < itemCount; ++x)
            {
                itemObjects[x] = GameObject.Instantiate(ItemPrefab);
                itemObjects[x].transform.SetParent(target.transform);
            }

            // Calculation the layout
            RectTransform panelRect = target.transform.GetComponent<RectTransform>();
            RectTransform itemRect = ItemPrefab.GetComponent<RectTransform>();

            // Resize
            float scale = 1.0f;
            // Example: a 400-wide panel with XNum 2 and 0.1 spacing gives (1 - 0.1) / 2 * 400 =
            // 180 per cell, and 180 + 40 gap + 180 fills the 400.
            float width = (1.0f - SpacePercentage * (XNum - 1)) / XNum * panelRect.rect.width;
            float height = (1.0f - SpacePercentage * (YNum - 1)) / YNum * panelRect.rect.height;
            float tempScale = width / itemRect.rect.width;
            scale = tempScale;
            tempScale = height / itemRect.rect.height;
            // The smaller ratio wins so the item fits both the cell's width and its height while
            // keeping its aspect: a 100x100 prefab in a 180x90 cell gives ratios 1.8 and 0.9, so
            // the scale is 0.9.
            if (tempScale < scale)
            {
                scale = tempScale;
            }

            // Init Position
            float startX = panelRect.rect.position.x + width / 2;
            float startY = -panelRect.rect.position.y - height / 2;
            float spaceX = panelRect.rect.width * SpacePercentage;
            float spaceY = panelRect.rect.height * SpacePercentage;

            for (y = 0; y < YNum; ++y)
            {
                for (x = 0; x < XNum; ++x)
                {
                    // Row-major index: with XNum 2, the cell at x 1, y 1 is index 3 and is named
                    // "Item3".
                    int index = x + (y * XNum);
                    itemObjects[index].name = "Item" + (index);

                    RectTransform childItemRect = itemObjects[index].GetComponent<RectTransform>();

                    Vector2 pos = childItemRect.anchoredPosition;
                    // Each step is one cell plus one gap, so the second column in the example sits
                    // at -110 + 220 = 110.
                    pos.x = startX + (spaceX + width) * x;
                    pos.y = startY - (spaceY + height) * y;
                    childItemRect.anchoredPosition = pos;

                    // The scale starts from the prefab's own localScale, so any base scale on the
                    // prefab is kept and multiplied.
                    Vector3 itemScale = itemRect.localScale;
                    itemScale.x *= scale;
                    itemScale.y *= scale;
                    childItemRect.localScale = itemScale;

                    UINode child = itemObjects[index].GetComponent<UINode>();
                    if (child != null && FilterItemByName)
                    {
                    }
                }
            }
        }
    }
}

/*
 * Lays out equally sized items in a grid of rows holding up to mMaxColumn items each, parents them
 * to this object and returns the width of the widest row. Spacing comes only from the first item's
 * size, so every item is treated as that size. Rows run downward from y = 0. When row centering is
 * on and there is more than one row, only a partly filled last row is shifted to sit centered
 * under the full rows.
 */
using UnityEngine;

public class LayoutSizerDynamic : MonoBehaviour
{
    [SerializeField]
    int mMaxColumn      = 7;

    [SerializeField]
    private bool mRowCentered = true;

    [SerializeField]
    Vector2 mSpacing;

    tk2dUILayoutContainerSizer[] mSizers;

    /// <summary>
    /// Reparents, positions and activates every item, then returns the row width. An empty array
    /// returns 0 and nothing is touched. Example: 9 items of width 1 with mSpacing.x 0.2 give
    /// pxSpacing 1.2, unitMaxWidth 8.4 and a return of 8.4. Three items would return 3 * 1.2 = 3.6.
    /// </summary>
    public float AssignPos<T> (T[] items) where T : Component, IHasSize
    {
        if (items.Length == 0)
            return 0;

        // 9 items with 7 per row gives 2 rows.
        int rows                        = Mathf.CeilToInt((float)items.Length / (float)mMaxColumn);
        Vector2 frameBounds             = items[0].size;
        int frameIdx                    = 0;
        float y                         = 0;
        float xx                        = 0;
        float pxSpacing                 = frameBounds.x + mSpacing.x;
        float unitMaxWidth              = mMaxColumn * pxSpacing;
        float totalBoundsH              = items.Length > mMaxColumn ? unitMaxWidth : items.Length * pxSpacing;

        for (int row = 0; row < rows; row++)
        {
            // Each row steps down by one item height plus the vertical spacing, so row 0 sits at y
            // = 0.
            y                   = row * -(frameBounds.y + mSpacing.y);

            // xx starts at 0 and is only changed on the last row, so all earlier rows stay
            // left-aligned at x = 0.
            if (mRowCentered && rows > 1)
            {
                if (row == rows - 1)
                {
                    // Counts the items left for the last row. For 9 items and 7 columns that is 2,
                    // giving x = 2.4 and an offset of (8.4 - 2.4) / 2 = 3.0. A full last row, such
                    // as 14 items, gives 7 % 7 = 0, so its offset stays 0.
                    int lastRow     = items.Length - ((rows - 1) * mMaxColumn);
                    float x         = (lastRow % mMaxColumn) * pxSpacing;
                    xx              = (x == 0) ? 0 : (unitMaxWidth - x) * 0.5f;
                }
            }

            for (int i = 0; i < mMaxColumn; i++)
            {
                if (frameIdx >= items.Length)
                    break;

                Transform t         = items[frameIdx].transform;
                t.parent            = transform;
                t.localPosition     = new Vector3(xx + (i * pxSpacing), y, 0);
                t.gameObject.SetActive(true);
                frameIdx++;
            }
        }

        return totalBoundsH;
    }
}

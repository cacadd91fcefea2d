/*
 * Describes how an element's rect is split into a table and styled per cell. columnWidths and
 * rowHeights hold boundary positions from 0 to 1, one more than the column or row count. The
 * GetRect methods map two neighbouring boundaries through Aspect.TransformFromRect into the
 * container, then shrink the result by pixel margins. UpdateArrays resets the boundaries to equal
 * spacing when the counts no longer match and rebuilds styleBlend, a GUIStyle per cell mixed from
 * a wrapped column TableStyle and row TableStyle. GetStyle reads that grid, so UpdateArrays must
 * run first.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
//kind of builds a repeating array of styles... if you want equals, what you could do is somehow normalize the style weight!
public class TableStyle
{
    static public TableStyle defaultStyle = new TableStyle();
    public Texture2D background;
    public Font font;
    public int fontSize;
    /// <summary>
    /// Alpha is 0 by default, so this colour adds nothing to a cell's blended text colour.
    /// </summary>
    public Color textColor = new Color(1,1,1,0);
    public TextAnchor textAlignment  = TextAnchor.MiddleLeft;
    public Vector2 contentOffset = new Vector2(0,0);
}

[System.Serializable]
public class StyleArray
{
    public GUIStyle[] array = new GUIStyle[0];
    public StyleArray(int size)
    {
        array = new GUIStyle[size];
    }

    public GUIStyle this[int idx] {
        get
        {
            return array[idx];
        }
        set
        {
            array[idx] = value;
        }
    }

    public int Length
    {
        get
        {
            return array.Length;
        }
    }
}

[System.Serializable]
public class TableSettings{
    public StyleWrap columnStyleWrapping;
    public int columns = 1;
    public int rows = 1;
    public StyleWrap rowStyleWrapping = StyleWrap.repeat;

    /// <summary>
    /// These are boundaries, not widths: the default {0, 1} is a single column spanning the whole
    /// rect.
    /// </summary>
    public List<float> columnWidths = new List<float>(new float[]{0,1});
    public List<float> rowHeights = new List<float>(new float[]{0,1});

    /// <summary>
    /// Pixels taken off row and column rects, split evenly between both sides; shrinkCellPixels
    /// does the same for single cells.
    /// </summary>
    public Vector2 shrinkRowPixels = Vector2.zero;
    public Vector2 shrinkCellPixels = Vector2.zero;

    public List<TableStyle> columnStyles = new List<TableStyle>();
    public List<TableStyle> rowStyles = new List<TableStyle>();

    /// <summary>
    /// Indexed by column, then row, and filled by MakeBlend.
    /// </summary>
    [HideInInspector]
    public StyleArray[] styleBlend = null;

    /// <summary>
    /// Returns count evenly spaced values from 0 to 1; count 3 gives 0, 0.5, 1. The capacity is at
    /// least 2, and count 0 returns an empty list.
    /// </summary>
    List<float> GetEqualDistribution(int count)
    {       
        List<float> dist = new List<float>(System.Math.Max(2,count));
        float cumulator = 0;
        for (int i = 0; i < count; i++)
        {
            dist.Add(cumulator);
            cumulator += 1.0f / (count-1);
        }
        return dist;
    }

    public void UpdateArrays()
    {
        // Boundary counts are one more than cell counts: 3 columns need 4 positions.
        int colc = Mathf.Max(0, columns+1);
        int rowc = Mathf.Max(0, rows+1);
        if (columnWidths.Count != colc) columnWidths = GetEqualDistribution(colc);
        if (rowHeights.Count != rowc) rowHeights = GetEqualDistribution(rowc);
        // The style grid is built only when there is at least one column and one row.
        if (colc > 1 && rowc > 1)
        {
            MakeBlend(colc - 1, rowc - 1);
        }
    }

    /// <summary>
    /// clamp clamps the position to the last style, and repeat cycles through them. For example,
    /// pos 5 with max 3 gives 2 under repeat and 2 under clamp as well, but pos 7 gives 1 under
    /// repeat and 2 under clamp.
    /// </summary>
    int Wrap(int pos, int max, StyleWrap wrap)
    {

        if (wrap == StyleWrap.clamp)
        {
            return Mathf.Clamp(pos,0,max-1);
        }
        else
        {
            // Under repeat, a negative position is treated as 0.
            return Mathf.Max(0,pos) % max;
        }
    }

    /// <summary>
    /// Fills one cell's style. The column TableStyle wins for font, font size and background, with
    /// the row style as fallback, and alignment comes from the column only. Empty style lists fall
    /// back to TableStyle.defaultStyle.
    /// </summary>
    void BlendStyles(int col, int row)
    {
        int columnStyleIndex = 0;
        int rowStyleIndex = 0;
        if (columnStyles.Count > 0)
            columnStyleIndex = Wrap(col, columnStyles.Count, columnStyleWrapping);

        if (rowStyles.Count > 0)
            rowStyleIndex = Wrap(row, rowStyles.Count, rowStyleWrapping);
        
        TableStyle columnStyle = TableStyle.defaultStyle;
        TableStyle rowStyle = TableStyle.defaultStyle;

        if (columnStyleIndex < columnStyles.Count)
            columnStyle = columnStyles[columnStyleIndex];

        if (rowStyleIndex < rowStyles.Count)
            rowStyle = rowStyles[rowStyleIndex];
      
        styleBlend[col][row].wordWrap = true;
        if (columnStyle.font != null)
        {
            styleBlend[col][row].font = columnStyle.font;
        } 
        else if (rowStyle.font != null)
        {
            styleBlend[col][row].font = rowStyle.font;        
        }

        if (columnStyle.fontSize != 0)
        {
            styleBlend[col][row].fontSize = columnStyle.fontSize;
        }
        else if (rowStyle.fontSize != 0)
        {
            styleBlend[col][row].fontSize = rowStyle.fontSize;
        }

        if (columnStyle.background != null)
        {
            styleBlend[col][row].normal.background = columnStyle.background;
        }
        else if (rowStyle.background != null)
        {
            styleBlend[col][row].normal.background = rowStyle.background;
        }
        styleBlend[col][row].alignment = columnStyle.textAlignment;

        // Each colour is weighted by its own alpha, and alpha then becomes the larger of the two.
        // Example: column (1,1,1,0.5) with a default row gives rgb 0.5 and alpha 0.5.
        Color c = columnStyle.textColor * columnStyle.textColor.a + rowStyle.textColor * rowStyle.textColor.a;
        c.a = Mathf.Max(columnStyle.textColor.a, rowStyle.textColor.a);
        styleBlend[col][row].normal.textColor = c;
        // Offsets are averaged, so column (4, 0) with row (0, 0) gives (2, 0).
        styleBlend[col][row].contentOffset = (columnStyle.contentOffset + rowStyle.contentOffset) / 2;

    }

    void MakeBlend(int col, int row)
    {      
        // Reallocates only when the grid size has changed. Otherwise the existing GUIStyle objects
        // are kept and reblended below, so TableStyle edits still reach every cell.
        if (styleBlend == null || col != styleBlend.Length || (styleBlend.Length > 0 && row != styleBlend[0].Length))
        {
            styleBlend = new StyleArray[System.Math.Max(1, col)];
            for (int i = 0; i < col; i++)
            {
                styleBlend[i] = new StyleArray(System.Math.Max(1, row));
                for (int j = 0; j < row; j++)
                {
                    styleBlend[i][j] = new GUIStyle();
                }
            }
        }
        for (int i = 0; i < col; i++)
        {
            for (int j = 0; j < row; j++)
            {
                BlendStyles(i,j);
            }
        }
        
    }

    /// <summary>
    /// Column and row are clamped to the last cell, whose far edge is the last entry.
    /// </summary>
    public Rect GetRect(Rect container, int column, int row)
    {
        column = Mathf.Clamp(column,0, columnWidths.Count-2);
        row = Mathf.Clamp(row, 0, rowHeights.Count - 2);
        Vector2 tl = Aspect.TransformFromRect(new Vector2(columnWidths[column], rowHeights[row]), container);
        Vector2 br = Aspect.TransformFromRect(new Vector2(columnWidths[column + 1], rowHeights[row + 1]), container);
        // Half the shrink goes on each side: a 100-pixel cell with shrinkCellPixels.x of 10 starts
        // 5 pixels in and is 90 wide.
        return new Rect(tl.x + shrinkCellPixels.x/2, tl.y + shrinkCellPixels.y/2, br.x - tl.x - shrinkCellPixels.x, br.y - tl.y - shrinkCellPixels.y);        
    }

    /// <summary>
    /// Covers a whole column, spanning row positions 0 to 1 of the container, shrunk by
    /// shrinkRowPixels rather than the cell margin.
    /// </summary>
    public Rect GetRectColumn(Rect container, int column)
    {
        column = Mathf.Clamp(column, 0, columnWidths.Count - 2);
        Vector2 tl = Aspect.TransformFromRect(new Vector2(columnWidths[column], 0), container);
        Vector2 br = Aspect.TransformFromRect(new Vector2(columnWidths[column + 1], 1), container);
        return new Rect(tl.x + shrinkRowPixels.x / 2, tl.y + shrinkRowPixels.y / 2, br.x - tl.x - shrinkRowPixels.x, br.y - tl.y - shrinkRowPixels.y);
    }

    /// <summary>
    /// Covers a whole row across the container, likewise shrunk by shrinkRowPixels.
    /// </summary>
    public Rect GetRectRow(Rect container, int row)
    {
        row = Mathf.Clamp(row, 0, rowHeights.Count - 2);
        Vector2 tl = Aspect.TransformFromRect(new Vector2(0, rowHeights[row]), container);
        Vector2 br = Aspect.TransformFromRect(new Vector2(1, rowHeights[row + 1]), container);
        return new Rect(tl.x + shrinkRowPixels.x / 2, tl.y + shrinkRowPixels.y / 2, br.x - tl.x - shrinkRowPixels.x, br.y - tl.y - shrinkRowPixels.y);
    }

    /// <summary>
    /// No clamping, unlike GetRect: indices must be within the built grid.
    /// </summary>
    public GUIStyle GetStyle(int column, int row)
    {
        return styleBlend[column][row];
    }
}

// Stand-in for 2D Toolkit's text mesh: keeps the text and shows at most maxChars characters of it; with no font
// to measure, its bounds count characters of a fixed glyph size.
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour, IMeshBounds
{
    // The approximate size of one character, in world units (native pixels).
    internal const float GlyphWidth = 40f, GlyphHeight = 64f;

    string fullText = "";
    public Color color = Color.white;
    public int textureGradient;
    public int maxChars { get; set; } = 16;
    public TextAnchor anchor { get; set; } = TextAnchor.UpperLeft;
    public int SortingOrder { get; set; }

    public string text
    {
        get { return fullText; }
        set { fullText = value ?? ""; }
    }

    /// <summary>What the mesh shows: the text cut to maxChars characters.</summary>
    internal string ShownText
    {
        get { return fullText.Length <= maxChars ? fullText : fullText.Substring(0, System.Math.Max(maxChars, 0)); }
    }

    public void Commit()
    {
        // Nothing to build: the shown text is worked out from the text and maxChars whenever it is asked for.
    }

    /// <summary>Local-space box of the shown text: longest line by line count in glyphs, placed by the anchor.</summary>
    internal Bounds GetBounds()
    {
        string[] lines = ShownText.Split('\n');
        int longest = 0;
        foreach (string line in lines)
            longest = System.Math.Max(longest, line.Length);
        Vector3 size = longest == 0 ? Vector3.zero : new Vector3(longest * GlyphWidth, lines.Length * GlyphHeight, 0f);
        return new Bounds(new Vector3(Side(anchor, "Left", "Right") * size.x * 0.5f,
            Side(anchor, "Lower", "Upper") * size.y * 0.5f, 0f), size);
    }

    // 1 when the anchor sits on the low side (the box lies on the positive side of the origin), -1 on the high, 0 between.
    static int Side(TextAnchor a, string low, string high)
    {
        string n = a.ToString();
        return n.Contains(low) ? 1 : n.Contains(high) ? -1 : 0;
    }

    Bounds IMeshBounds.GetBounds()
    {
        return GetBounds();
    }
}

// Stand-in for the 2D Toolkit text mesh (tk2dTextMesh) and its font asset (tk2dFontData).
// Nothing is drawn: the mesh keeps its text and settings, and estimates the text's size from
// the font's line height.
using UnityEngine;

public class tk2dFontData : ScriptableObject
{
    public float lineHeight = 0.6f;
}

[RequireComponent(typeof(MeshRenderer))]
public class tk2dTextMesh : MonoBehaviour
{
    [SerializeField] private string _text = "";
    [SerializeField] private Color _color = Color.white;
    [SerializeField] private Color _color2 = Color.white;
    [SerializeField] private Vector3 _scale = Vector3.one;
    [SerializeField] private TextAnchor _anchor = TextAnchor.LowerLeft;
    [SerializeField] private int _maxChars = 16;
    [SerializeField] private tk2dFontData _font;
    [SerializeField] private bool _formatting;
    [SerializeField] private int _wordWrapWidth;
    [SerializeField] private float _lineSpacing;
    [SerializeField] private bool _inlineStyling;

    public string text
    {
        get { return _text; }
        set { _text = value; }
    }

    public Color color
    {
        get { return _color; }
        set { _color = value; }
    }

    public Color color2
    {
        get { return _color2; }
        set { _color2 = value; }
    }

    public Vector3 scale
    {
        get { return _scale; }
        set { _scale = value; }
    }

    public TextAnchor anchor
    {
        get { return _anchor; }
        set { _anchor = value; }
    }

    public int maxChars
    {
        get { return _maxChars; }
        set { _maxChars = value; }
    }

    public tk2dFontData font
    {
        get { return _font; }
        set { _font = value; }
    }

    public bool formatting
    {
        get { return _formatting; }
        set { _formatting = value; }
    }

    public int wordWrapWidth
    {
        get { return _wordWrapWidth; }
        set { _wordWrapWidth = value; }
    }

    public float LineSpacing
    {
        get { return _lineSpacing; }
        set { _lineSpacing = value; }
    }

    public bool inlineStyling
    {
        get { return _inlineStyling; }
        set { _inlineStyling = value; }
    }

    // Builds the mesh in the real library; the state above is all there is here.
    public void Commit()
    {
    }

    // Local bounds of the string as this mesh would lay it out: every character is half a line
    // high wide, lines split at '\n', inline colour codes take no room, scale included.
    public Bounds GetEstimatedMeshBoundsForString(string str)
    {
        float lineHeight = _font != null && _font.lineHeight > 0f ? _font.lineHeight : 0.6f;
        string[] lines = (str ?? "").Split('\n');
        int longest = 0;
        foreach (string line in lines)
        {
            longest = Mathf.Max(longest, VisibleLength(line));
        }
        float width = longest * lineHeight * 0.5f * _scale.x;
        float height = (lines.Length * lineHeight + (lines.Length - 1) * _lineSpacing) * _scale.y;
        Vector3 center = new Vector3(AnchorShift((int)_anchor % 3) * width, -AnchorShift((int)_anchor / 3) * height, 0f);
        return new Bounds(center, new Vector3(width, height, 0f));
    }

    // TextAnchor columns/rows run left to right and upper to lower: 0 -> +0.5, 1 -> 0, 2 -> -0.5.
    private static float AnchorShift(int index)
    {
        return 0.5f - index * 0.5f;
    }

    // Length without the ^cRGBA / ^CRRGGBBAA colour codes (when inline styling is on).
    private int VisibleLength(string line)
    {
        if (!_inlineStyling)
        {
            return line.Length;
        }
        int count = 0;
        for (int i = 0; i < line.Length; i++)
        {
            if (line[i] == '^' && i + 1 < line.Length)
            {
                char code = line[i + 1];
                if (code == 'c')
                {
                    i += 5;
                    continue;
                }
                if (code == 'C')
                {
                    i += 9;
                    continue;
                }
                if (code == '^')
                {
                    i++;
                }
            }
            count++;
        }
        return count;
    }
}

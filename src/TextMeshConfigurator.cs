/*
 * Applies a preset scale and colour to the tk2dTextMesh on the same GameObject, in edit mode as
 * well as play mode. Each enum field has a private cache that starts at None. Awake and every
 * Update compare field and cache and touch the mesh only when the selection changed, so None is
 * never applied and hand edits survive until the selection changes.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TextMeshConfigurator : MonoBehaviour
{
    public const int MAX_CHARS = 160;

    public enum TextFormat
    {
        None  = 0,
        Num   = 1,
        Str   = 2,
        Mix   = 3
    }
    private TextFormat textFormatCache = TextFormat.None;
    [SerializeField] public TextFormat textFormat;
    
    

    public enum TextColor
    {
        None  = 0,
        White = 1,
        Blue  = 2,
        Gold  = 3,
        LightBlue = 4
    }
    private TextColor textColorCache = TextColor.None;
    
    [SerializeField] public TextColor textColor;
    

    
    /// <summary>
    /// Values are percentages of unit scale: Per85 is 0.85 and Per130 is 1.3, while Per0 is 1,
    /// giving 0.01.
    /// </summary>
    public enum TextSize
    {
        None      = 0,
        Per00     = 100,
        Per95     = 95,
        Per90     = 90,
        Per85     = 85,
        Per80     = 80,
        Per75     = 75,
        Per70     = 70,
        Per65     = 65,
        Per60     = 60,
        Per55     = 55,
        Per50     = 50,
        Per45     = 45,
        Per40     = 40,
        Per35     = 35,
        Per30     = 30,
        Per25     = 25,
        Per20     = 20,
        Per15     = 15,
        Per10     = 10,
        Per05     = 5,
        Per0      = 1,
        Per110    = 110,
        Per120    = 120,
        Per130    = 130
    }
    private TextSize textSizeCache = TextSize.None;
    [SerializeField] public TextSize textSize;
    

    
    private tk2dTextMesh textMeshCache = null;
    private tk2dTextMesh textMesh
    {
        get
        {
            if (textMeshCache == null)
                textMeshCache = gameObject.GetComponent<tk2dTextMesh>();
            if (textMeshCache == null)
                Debug.LogWarning("TextMeshConfigurator.textMesh : tk2dTextMesh on GameObject (" + gameObject.name + ") not founded.");

            return textMeshCache;
        }
        set
        {
            // An assignment is ignored until the getter has cached a mesh.
            if (textMeshCache == null)
                return;
            textMeshCache = value;
        }
    }
    
    
    void Awake()
    {
        // Raises maxChars to at least MAX_CHARS, so 50 becomes 160 and 200 stays 200.
        textMesh.maxChars = textMesh.maxChars <= MAX_CHARS ? MAX_CHARS : textMesh.maxChars;
        textSizeInit();
        textColorInit();
    }
    
    void Update()
    {
        textSizeInit();
        textColorInit();
    }

    private void textSizeInit()
    {
        if (textSizeCache == this.textSize)
            return;
        textSizeCache = this.textSize;
        if (textSizeCache == TextSize.None)
            return;

        float textSize = (int)textSizeCache / 100f;
        textMesh.scale = new Vector3(textSize, textSize, textSize); //scale
    }

    private void textColorInit()
    {
        if (textColorCache == textColor)
            return;
        textColorCache = textColor;
        if (textColorCache == TextColor.None)
            return;

        Color color = Color.white;
        switch (textColor)
        {
            case TextColor.Blue : color = ColorPresets.DARK_BLUE; break;
            case TextColor.Gold : color = ColorPresets.GOLD; break;
            case TextColor.LightBlue : color = ColorPresets.LIGHT_BLUE; break;
        }
        // White and any unlisted value leave color as Color.white, which this check skips, so
        // choosing White does not recolour the mesh.
        if (color != Color.white)
            textMesh.color = color; //color
    }
}

/*
 * Pairs a tk2dTextMesh with a second mesh drawn as a drop shadow and keeps their text identical.
 * The shadow is a child named shadow, found or created on first need. It is then parented under
 * the main mesh at shadowPosition, with the main mesh's font, layout and layer copied and
 * shadowColor applied. Awake and OnEnable localize the main text from keyValue through TextPresets
 * and push it to both meshes via setText.
 */
using UnityEngine;


public class ShadowTextMesh : MonoBehaviour 
{
	[SerializeField] 
	private tk2dTextMesh mainMesh;
	public tk2dTextMesh MainMesh
	{ 
		get { return mainMesh; }
	}

	[SerializeField] 
	private tk2dTextMesh shadowMesh;
	public tk2dTextMesh ShadowMesh
	{ 
		get { 
			// Lazily finds or builds the shadow, so reading this property can create a GameObject.
			if (shadowMesh == null)
				InstanceMesh();
			return shadowMesh; 
		}
	}

	[SerializeField] 
	public string keyValue;
	
	[SerializeField] 
	public bool needToTranslate = true;

	[SerializeField] 
	private Color shadowColor = ColorPresets.TEXT_SHADOW_COLOR;
	
	[SerializeField] 
	private Vector3 shadowPosition = SHADOW_POSITION;


	private static readonly Vector3 SHADOW_POSITION = new Vector3(-0.04f, -0.04f, 0.01f);
	
	private Transform _shadowTransform;
	public Transform ShadowMeshtransform
	{
        get
        {
            if (_shadowTransform == null)
            {
                if (shadowMesh == null)
                    InstanceMesh();
                // The transform is cached after the first read; the setter can point it at another
                // transform without touching shadowMesh.
                _shadowTransform = shadowMesh.transform;

            }
            return _shadowTransform;
        }

        set { _shadowTransform = value; }
	}

	public string text
	{
		get { return mainMesh.text; }
	}
	
	void Awake()
	{
        if (shadowMesh == null)
            InstanceMesh();

		LocalizeTextMesh(keyValue);
        setText(mainMesh.text);
	}

	void  OnEnable()
	{
		LocalizeTextMesh(keyValue);
        setText(mainMesh.text);
	}
	
	void ChangedLanguage(LanguageCode code) 
	{
		LocalizeTextMesh(keyValue);
	}
	
	/// <summary>
	/// Localizes the text mesh.
	/// </summary>
	/// <param name='_keyValue'>
	/// Key value to localization</param>
	public void LocalizeTextMesh(string _keyValue)
	{
		// With translation off or an empty key, the current main text is kept and still copied to
		// the shadow.
		if (needToTranslate == true) 
		{
			if (_keyValue == null || _keyValue == string.Empty)
				Debug.LogError("ShadowTextMesh.LocalizeTextMesh : Please set the KeyValue that should be used for this TextMesh (" + this.name + ")");
            else
				mainMesh.text = TextPresets.Get(_keyValue);
		}

        setText(mainMesh.text);
	}

	public void creatShadow()
	{

        setText(mainMesh.text);
	}

    public void setText(string str)
	{
		// Each mesh is rewritten and committed only when its text differs, so repeated identical
		// calls rebuild nothing.
		if (!str.Equals(mainMesh.text))
		{
			mainMesh.text = str;
			mainMesh.Commit();
		}

		if (shadowMesh != null && !str.Equals(shadowMesh.text))
		{
			shadowMesh.text = str;
			shadowMesh.Commit();
		}
	}
	
	public void setText(string str,Color textColor)
	{
		setText(str);
		// Only the main mesh is recoloured; the shadow keeps shadowColor.
		mainMesh.color = textColor;
		mainMesh.Commit();
	}
	
	public void setText(object obj){
		setText(obj.ToString());
	}
	
	public float getTextLenght(){
		return calculateWidthOfBloc();
	}
	
	private void InstanceMesh()
	{
		shadowMesh = findShadowMesh();
		if (shadowMesh == null)
		{
            GameObject so = new GameObject("shadow");
            shadowMesh = so.AddComponent<tk2dTextMesh>();
		}
		cloneProperties();
	}
	
	private tk2dTextMesh findShadowMesh()
	{
		// Iterating a Transform visits only direct children, so a deeper object named shadow is
		// not found. A shadow child without a tk2dTextMesh yields null, and a new mesh is then
		// created.
		foreach( Transform gm in this.gameObject.transform)
		{
			if(gm.name.Equals("shadow"))
				return gm.GetComponent<tk2dTextMesh>();
		}
		return null;
	}
	
	private void cloneProperties()
    {
		shadowMesh.gameObject.SetActive(mainMesh.gameObject.activeSelf);

		ShadowMeshtransform.parent = mainMesh.transform;
		ShadowMeshtransform.localPosition = shadowPosition;
        ShadowMeshtransform.localScale = Vector3.one;
		ShadowMeshtransform.rotation = mainMesh.transform.rotation;
		
		shadowMesh.gameObject.layer = mainMesh.gameObject.layer;
		
		shadowMesh.color = shadowColor;
		shadowMesh.font = mainMesh.font;
		shadowMesh.maxChars = mainMesh.maxChars;
		shadowMesh.anchor = mainMesh.anchor;
		shadowMesh.scale = mainMesh.scale;
		shadowMesh.wordWrapWidth = mainMesh.wordWrapWidth;
		shadowMesh.formatting = mainMesh.formatting;
		shadowMesh.LineSpacing = mainMesh.LineSpacing;
		shadowMesh.inlineStyling = mainMesh.inlineStyling;

        useTextMeshConfigurator();
	}

    private void useTextMeshConfigurator()
    {
        TextMeshConfigurator textMeshConfigurator = gameObject.GetComponent<TextMeshConfigurator>();
        if (textMeshConfigurator != null)
        {
            // Overrides the copied scale with the configurator's percentage. For example, Per80
            // gives 0.8 on all axes and None gives 0.
            float textSize = (int)textMeshConfigurator.textSize / 100f;
            shadowMesh.scale = new Vector3(textSize, textSize, textSize);
        }
    }

	private float calculateWidthOfBloc()
	{
		float lenght;
		Bounds bBounds = mainMesh.GetEstimatedMeshBoundsForString(mainMesh.text);
		lenght = bBounds.size.x * mainMesh.scale.x;
		// Multiplying and then dividing by scale.x cancel out, so the result is the estimated
		// bounds width of the main text, for example 3 * 0.5 / 0.5 = 3.
		return lenght / mainMesh.scale.x;
	}
}

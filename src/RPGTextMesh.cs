/*
 * Builds a Unity mesh of textured glyph quads from a dynamic Font, with optional rich-text tags,
 * wrapping, a drop shadow and an outline, and keeps it in step with the font atlas and the
 * camera's pixel scale. RefreshMesh is the central path. It derives a pixel font size, parses the
 * text into per-character entries and requests those glyphs in the font texture. It then fills
 * shared vertex, uv, color and triangle arrays one block per pass (shadow, each outline direction,
 * then main text), aligns and anchors them, and uploads them. Line-layout lists are reset for
 * every pass, so anchoring reads the metrics left by the main pass, which always runs last.
 * Property setters write into _privateProperties, then trigger a full rebuild, a material
 * reassignment or an in-place recolor of the kept arrays.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using RPG.Text;

/// <summary>
/// Runs in edit mode too, so building and rebuilding happen in the editor; CacheTextVars marks the
/// mesh it creates DontSave so it is not stored in the scene.
/// </summary>
[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
[ExecuteInEditMode]
public class RPGTextMesh : MonoBehaviour
{
    /// <summary>
    /// Where the object's origin sits on the text block; SetAnchor shifts the vertices by it, and
    /// GetAnchorOffset and ReshapeBounds map the same nine positions onto the drawSize rectangle.
    /// </summary>
    public enum TEXT_ANCHOR
    {
        UpperLeft = 0,
        UpperRight,
        UpperCenter,
        MiddleLeft,
        MiddleRight,
        MiddleCenter,
        LowerLeft,
        LowerRight,
        LowerCenter,
    };

    /// <summary>
    /// Horizontal placement of each line. SetAlignment shifts each line by its own width, then
    /// SetAnchor shifts the whole block by the widest line.
    /// </summary>
    public enum TEXT_ALIGNMENT
    {
        left = 0,
        right,
        center,
    };

    /// <summary>
    /// ResizeFreely never wraps, and SetAnchor fits both sides of drawSize to the text.
    /// ClampContent wraps at drawSize.x and stops a pass at the first line that would pass
    /// drawSize.y. ResizeHeight wraps at drawSize.x and fits only drawSize.y.
    /// </summary>
    public enum TEXT_OVERFLOW {ResizeFreely = 0, ClampContent, ResizeHeight };
    /// <summary>
    /// single copies the top color to the bottom, gradient keeps both, and textureGradient makes
    /// SetColor use white vertex colors while SetFontMaterial picks fillMaterial.
    /// </summary>
    public enum FILL_COLOR_STYLE { single = 0, gradient, textureGradient };
    /// <summary>
    /// Angle step between outline copies: 90, 45 or 22.5 degrees, giving 4, 8 or 16 outline passes.
    /// </summary>
    public enum OUTLINE_QUALITY { low = 0, medium, high };

    /// <summary>
    /// Kind of geometry pass. The arrays store blocks in the order Shadow, Outline copies, Main,
    /// and the colorize helpers find each block by this kind.
    /// </summary>
    enum TEXT_COMPONENT { Main = 0, Shadow, Outline};

    /// <summary>
    /// Serialized settings; the public properties below read and write these fields and decide how
    /// much must be rebuilt after each change.
    /// </summary>
    [System.Serializable]
    public class TextProperties
    {
        public string text = "Hello World!";
        public bool richText = true;
        public Font font;
        public bool usePixelPerfect = true;
        public bool useTk2dUIMask;

        public Material customDetailMaterial;

        /// <summary>
        /// Pixel size at which glyphs are requested and measured. With usePixelPerfect,
        /// PixelPerfect overwrites it, and glyph metrics are scaled to local units by size /
        /// fontSize.
        /// </summary>
        public int fontSize = 16;

        /// <summary>
        /// Height of one line in local units; RefreshMesh does nothing while it is zero or
        /// negative.
        /// </summary>
        public float size = 16f;
        /// <summary>
        /// Layout box in local units: the width is the wrap limit and the height the clamp limit,
        /// and SetAnchor overwrites one or both depending on overFlow.
        /// </summary>
        public Vector2 drawSize = new Vector2(100, 100);

        public TEXT_OVERFLOW overFlow;

        public TEXT_ANCHOR textAnchor;
        public TEXT_ALIGNMENT textAlignment;

        /// <summary>
        /// Multiplier on size for the distance between baselines.
        /// </summary>
        public float lineSpacing = 1;
        /// <summary>
        /// Added in font pixel units to the advance after every character, not only after spaces.
        /// </summary>
        public float wordSpacing;

        public FontStyle fontStyle;

        public FILL_COLOR_STYLE fillColorStyle;

        public Color fontColorTop = new Color(1, 1, 1, 1);
        public Color fontColorBottom = new Color(1, 1, 1, 1);

        public Material fillMaterial;

        public bool enableShadow;
        public Color shadowColor = new Color(0, 0, 0, 1);
        /// <summary>
        /// Scaled by size * 0.1 in CreateCharacter, so (0, -1, 0) at size 16 moves the shadow 1.6
        /// units down.
        /// </summary>
        public Vector3 shadowDistance = new Vector3(0, -1, 0);

        public bool enableOutline;
        public Color outlineColor = new Color(0, 0, 0, 1f);
        /// <summary>
        /// Radius of the outline copies, also scaled by size * 0.1: 0.3 at size 16 offsets each
        /// copy by 0.48 units.
        /// </summary>
        public float outLineWidth = 0.3f;
        public OUTLINE_QUALITY outlineQuality;

        public int sortingLayerIndex = 0;
        public int sortingLayerOrder = 0;
        public string sortingLayerName;
    }

    [HideInInspector]
    public TextProperties _privateProperties;

    /// <summary>
    /// When set, every OnEnable rebuilds the mesh and re-requests glyphs.
    /// </summary>
    public bool updateAlwaysOnEnable;
    /// <summary>
    /// When set, SetFontMaterial and ChangeFont leave the renderer's materials as they are.
    /// </summary>
    public bool dontOverrideMaterials;
    /// <summary>
    /// Camera used to measure the pixel-perfect size; getTextCamera falls back to Camera.main and
    /// caches it here.
    /// </summary>
    public Camera textCamera;

    [HideInInspector]
    [SerializeField]
    private Material fontMaterial;
    private Mesh textMesh;
    private MeshFilter textMeshFilter;
	[HideInInspector]
	public Renderer textRenderer;

    /// <summary>
    /// Character entries from the last parse. Its length sets the size of every pass block, so the
    /// array indexing in CreateCharacters, SetAlignment, SetColor and the colorize helpers all
    /// depend on it matching the current buffers.
    /// </summary>
    private CustomFontParsing[] parsingList;
    

    /// <summary>
    /// Per line, the cumulative number of character slots up to and including that line within the
    /// current pass; SetAlignment reads consecutive entries as vertex ranges.
    /// </summary>
    private List<int> lineBreakCharCounter = new List<int>();
    /// <summary>
    /// Per line, the pen position in font pixel units after its last character (wordSpacing
    /// included); it serves as the line width for wrapping, alignment and anchoring.
    /// </summary>
    private List<float> lineBreakAccumulatedDistance = new List<float>();

    /// <summary>
    /// Zero-based index of the line being filled; after a pass it equals the line count minus one.
    /// </summary>
    private int currentLineBreak;
    private int characterLength;
    private char LINE_BREAK = Convert.ToChar("\n");

    /// <summary>
    /// Mesh buffers sized in RefreshMesh to passes × characters × 4 (× 6 for triangles), kept after
    /// upload so the color setters can patch them without a rebuild.
    /// </summary>
    private Vector3[] vertices;
    private int[] triangles;
    private Vector2[] uv;
    private Vector2[] uv2;
    private Color[] colors;
    [HideInInspector]
    public bool GUIChanged;

    #region Public Parameters

    /// <summary>
    /// Text, rich text and size change which glyphs or pixel sizes are needed, so their setters
    /// rebuild with a glyph request (true). Layout-only setters pass false.
    /// </summary>
    public string Text
    {
        get { return _privateProperties.text; }
        set
        {
            _privateProperties.text = value;
            RefreshMesh(true);
        }
    }
  
    public bool RichText
    {
        get { return _privateProperties.richText; }
        set
        {
            _privateProperties.richText = value;
            RefreshMesh(true);
        }
    }
    
    /// <summary>
    /// A new font needs its material reassigned and its glyphs requested, which ChangeFont does.
    /// </summary>
    public Font FontType
    {
        get { return _privateProperties.font; }
        set
        {
            _privateProperties.font = value;
            ChangeFont();
        }
    }
  
    public bool UsePixelPerfect
    {
        get { return _privateProperties.usePixelPerfect; }
        set { _privateProperties.usePixelPerfect = value; }
    }
   
    public bool UseTk2dUIMask
    {
        get { return _privateProperties.useTk2dUIMask; }
        set { _privateProperties.useTk2dUIMask = value; }
    }
    
    public Material CustomDetailMaterial
    {
        get { return _privateProperties.customDetailMaterial; }
        set
        {
            _privateProperties.customDetailMaterial = value;
            RefreshMesh(false);
        }
    }
   
    public float Size
    {
        get { return _privateProperties.size; }
        set
        {
            _privateProperties.size = value;
            RefreshMesh(true);
        }
    }
   
    public TEXT_OVERFLOW Overflow
    {
        get { return _privateProperties.overFlow; }
        set
        {
            _privateProperties.overFlow = value;
            RefreshMesh(false);
        }
    }
   
    public Vector2 DrawSize
    {
        get { return _privateProperties.drawSize; }
        set
        {
            _privateProperties.drawSize = value;
            RefreshMesh(false);
        }
    }
    
    public TEXT_ANCHOR Textanchor
    {
        get { return _privateProperties.textAnchor; }
        set
        {
            _privateProperties.textAnchor = value;
            RefreshMesh(false);
        }
    }
    
    public TEXT_ALIGNMENT Textalignment
    {
        get { return _privateProperties.textAlignment; }
        set
        {
            _privateProperties.textAlignment = value;
            RefreshMesh(false);
        }
    }
    
    public float LineSpacing
    {
        get { return _privateProperties.lineSpacing; }
        set
        {
            _privateProperties.lineSpacing = value;
            RefreshMesh(false);
        }
    }
    
    public float WordSpacing
    {
        get { return _privateProperties.wordSpacing; }
        set
        {
            _privateProperties.wordSpacing = value;
            RefreshMesh(false);
        }
    }
    
    public FontStyle FontStyle
    {
        get { return _privateProperties.fontStyle; }
        set
        {
            _privateProperties.fontStyle = value;
            RefreshMesh(false);
        }
    }
    
    /// <summary>
    /// Reapplies the stored colors through SetColor, so the new style's rule (copy, keep or white)
    /// reaches the vertex colors at once.
    /// </summary>
    public FILL_COLOR_STYLE FillColorStyle
    {
        get { return _privateProperties.fillColorStyle; }
        set
        {
            _privateProperties.fillColorStyle = value;
            SetColor(_privateProperties.fontColorTop, _privateProperties.fontColorBottom);
        }
    }
    
    /// <summary>
    /// Both color properties go through SetColor, so the fill style can still replace the value
    /// that ends up stored.
    /// </summary>
    public Color FontColorTop
    {
        get { return _privateProperties.fontColorTop; }
        set { SetColor(value, _privateProperties.fontColorBottom); }
    }
    
    public Color FontColorBottom
    {
        get { return _privateProperties.fontColorBottom; }
        set { SetColor(_privateProperties.fontColorTop, value); }
    }
   
    public Material FillMaterial
    {
        get { return _privateProperties.fillMaterial; }
        set
        {
            _privateProperties.fillMaterial = value;
            SetFontMaterial();
        }
    }
    
    /// <summary>
    /// Shadow and outline decide whether the renderer gets one or two materials, so materials are
    /// reassigned before the rebuild. The font check guards SetFontMaterial, which reads
    /// font.material.
    /// </summary>
    public bool EnableShadow
    {
        get { return _privateProperties.enableShadow; }
        set
        {
            _privateProperties.enableShadow = value;
            if (_privateProperties.font != null)
            {
                SetFontMaterial();
            }
            RefreshMesh(false);
        }
    }
    
    /// <summary>
    /// Recolors only the shadow block of the existing color array; no rebuild.
    /// </summary>
    public Color ShadowColor
    {
        get { return _privateProperties.shadowColor; }
        set { SetShadowColor(value); }
    }
    
    public Vector3 ShadowDistance
    {
        get { return _privateProperties.shadowDistance; }
        set
        {
            _privateProperties.shadowDistance = value;
            RefreshMesh(false);
        }
    }
    
    public bool EnableOutline
    {
        get { return _privateProperties.enableOutline; }
        set
        {
            _privateProperties.enableOutline = value;
            if (_privateProperties.font != null)
            {
                SetFontMaterial();
            }
            RefreshMesh(false);
        }
    }
    
    public Color OutlineColor
    {
        get { return _privateProperties.outlineColor; }
        set { SetOutlineColor(value); }
    }
    
    public float OutLineWidth
    {
        get { return _privateProperties.outLineWidth; }
        set
        {
            _privateProperties.outLineWidth = value;
            RefreshMesh(false);
        }
    }
   
    public OUTLINE_QUALITY OutlineQuality
    {
        get { return _privateProperties.outlineQuality; }
        set
        {
            _privateProperties.outlineQuality = value;
            RefreshMesh(false);
        }
    }

    /// <summary>
    /// Sorting changes go straight to the renderer; the mesh is untouched.
    /// </summary>
    public int SortingLayerOrder
    {
        get { return _privateProperties.sortingLayerOrder; }
        set
        {
            _privateProperties.sortingLayerOrder = value;
            RefreshRenderLayerSettings();
        }
    }
    
    public string SortingLayerName
    {
        get { return _privateProperties.sortingLayerName; }
        set
        {
            _privateProperties.sortingLayerName = value;
            RefreshRenderLayerSettings();
        }
    }
    
    /// <summary>
    /// The font-owned material unless fontMaterial is set. Setting it reassigns the renderer's
    /// materials.
    /// </summary>
    public Material MainFontMaterial
    {
        get
        {
            if (fontMaterial)
            {
                return fontMaterial;
            }
            return _privateProperties.font.material;
        }
        set
        {
            fontMaterial = value;
            SetFontMaterial();
        }
    }
    #endregion

    #region LifeCicle
    /// <summary>
    /// Finds or creates the mesh and renderer, then builds once. In play mode the atlas-rebuild
    /// handler is added here and removed in OnDestroy; in edit mode OnEnable and OnDisable add and
    /// remove it instead, so each add has exactly one matching removal.
    /// </summary>
    void Awake()
    {
        CacheTextVars();
        RefreshMesh(true);
        if (Application.isPlaying)
        {
            Font.textureRebuilt += FontTexureRebuild;
        }
    }

    void OnDestroy()
    {
        if (Application.isPlaying)
        {
            Font.textureRebuilt -= FontTexureRebuild;
        }
        DestoryTextMesh();
    }

    /// <summary>
    /// Layer settings are reapplied on every enable, whether or not the mesh is rebuilt.
    /// </summary>
    void OnEnable()
    {
        if (!Application.isPlaying)
        {
            Font.textureRebuilt += FontTexureRebuild;
        }

        if (updateAlwaysOnEnable)
        {
            RefreshMesh(true);
        }
        RefreshRenderLayerSettings();
    }

    void OnDisable()
    {
        if (!Application.isPlaying)
        {
            Font.textureRebuilt -= FontTexureRebuild;
        }
    }

    /// <summary>
    /// Rechecks the pixel font size every frame and rebuilds when camera zoom, distance or object
    /// scale changes the on-screen height of size.
    /// </summary>
    void LateUpdate()
    {
        PixelPerfect(true);
    }
    #endregion

    /// <summary>
    /// Destroys whatever mesh the filter holds, assets included, and detaches it. textMesh still
    /// refers to the destroyed object, but Unity compares destroyed objects equal to null, so a
    /// following CacheTextVars creates a fresh mesh.
    /// </summary>
    void DestoryTextMesh()
    {
        if (textMeshFilter == null)
        {
            textMeshFilter = gameObject.GetComponent<MeshFilter>();
        }
        if (textMeshFilter != null)
        {
            textMesh = textMeshFilter.sharedMesh;
        }
        if (textMesh)
        {
            DestroyImmediate(textMesh, true);
            textMeshFilter.mesh = null;
        }
    }

    /// <summary>
    /// A rebuilt dynamic-font atlas invalidates glyph UVs read earlier, so the mesh is rebuilt, but
    /// only when the rebuilt font is this component's font.
    /// </summary>
    void FontTexureRebuild(Font changedFont)
    {
        if (_privateProperties.font != changedFont)
        {
            return;
        }

        RefreshMesh(true);
    }

    /// <summary>
    /// Resolves the camera lazily and keeps it, so later calls skip the Camera.main lookup.
    /// </summary>
    public Camera getTextCamera()
    {
        if (textCamera == null)
        {
            textCamera = Camera.main;
        }
        return textCamera;
    }

    /// <summary>
    /// Creates the mesh first if none exists; CacheTextVars also reassigns materials. Then the full
    /// rebuild requests the new font's glyphs.
    /// </summary>
    void ChangeFont()
    {
        if (textMesh == null)
        {
            CacheTextVars();
        }
        if (!dontOverrideMaterials)
        {
            SetFontMaterial();
        }

        RefreshMesh(true);
    }

    /// <summary>
    /// Without a font there is nothing to build, so mesh and renderer setup is skipped until one is
    /// assigned.
    /// </summary>
    void CacheTextVars()
    {
        if (_privateProperties.font == null)
        {
            return;
        }

        if (!_privateProperties.useTk2dUIMask)
        {
            fontMaterial = null;
        }

        if (textMesh == null)
        {
            textMeshFilter = gameObject.GetComponent<MeshFilter>();
            if (textMeshFilter == null)
            {
                textMeshFilter = gameObject.AddComponent<MeshFilter>();
            }
            // The mesh is named after the instance id and marked DontSave, so each component owns
            // a separate generated mesh that is not written into the scene.
            textMesh = new Mesh();
            textMesh.name = GetInstanceID().ToString();
            textMesh.hideFlags = HideFlags.DontSave;
            textMeshFilter.sharedMesh = textMesh;
        }

        if (textRenderer == null)
        {
            Renderer rendererCache = GetComponent<MeshRenderer>();
            textRenderer = rendererCache;
            if (rendererCache == null)
            {
                textRenderer = gameObject.AddComponent<MeshRenderer>();
            }
        }
        
        SetFontMaterial();
    }

    /// <summary>
    /// Chooses the renderer's materials. customDetailMaterial wins; otherwise fillMaterial is used
    /// under textureGradient; otherwise only the main font material is assigned.
    /// </summary>
    void SetFontMaterial()
    {
        if (!dontOverrideMaterials)
        {
            Material materialToUse = null;

            if (_privateProperties.customDetailMaterial != null)
            {
                materialToUse = _privateProperties.customDetailMaterial;
            }
            else if (_privateProperties.fillColorStyle == FILL_COLOR_STYLE.textureGradient && _privateProperties.fillMaterial != null)
            {
                materialToUse = _privateProperties.fillMaterial;
            }

            if (materialToUse != null)
            {
                // Points the chosen material at the font atlas, because glyph UVs from
                // GetCharacterInfo address that texture.
                if (materialToUse.mainTexture != _privateProperties.font.material.mainTexture)
                {
                    materialToUse.mainTexture = _privateProperties.font.material.mainTexture;
                }

                // With shadow or outline, slot 0 (the main font material) draws submesh 0, the
                // shadow and outline quads, and slot 1 draws the main glyphs;
                // SetTrianglesForMultimesh builds the submeshes in that order.
                if (_privateProperties.enableShadow || _privateProperties.enableOutline)
                {
                    textRenderer.sharedMaterials = new Material[2] { MainFontMaterial, materialToUse};
                }
                else
                {
                    textRenderer.sharedMaterials = new Material[1] { materialToUse };
                }
            }
            else
            {
                textRenderer.sharedMaterials = new Material[1] { MainFontMaterial };
            }
            
        }
    }
   
    /// <summary>
    /// Turns text into one entry per character, carrying the colors and style of the rich-text tags
    /// around it; tagged spans are parsed recursively with the tag's style or colors. A Normal
    /// style argument means "no tag style", so the component's fontStyle applies; an explicit
    /// Normal therefore cannot override a bold or italic component style.
    /// </summary>
    CustomFontParsing[] ParsingText(string text, Color colorTop, Color colorBottom, FontStyle fontStyle = FontStyle.Normal)
    {
        // Windows line endings become a single line-break character, so each line break uses one
        // slot and breaks the line once.
        text = text.Replace("\r\n", "\n");

        if (fontStyle == FontStyle.Normal)
        {
            fontStyle = _privateProperties.fontStyle;
        }

        List<CustomFontParsing> parsings = new List<CustomFontParsing>();

        int i = 0;
        int len = text.Length;
        string word = null;
        string options = null;

        while (i < len)
        {
            if (_privateProperties.richText)
            {
                // Tags are tried in the order b, i, bi, color, gradient; i is passed by reference
                // to the matcher, and word and options receive the tagged text and tag argument.
                if (CustomRichText.findTextIndex(text, "b", ref i, ref word, ref options))
                {
                    parsings.AddRange(ParsingText(word, colorTop, colorBottom, FontStyle.Bold));
                }
                else if (CustomRichText.findTextIndex(text, "i", ref i, ref word, ref options))
                {
                    parsings.AddRange(ParsingText(word, colorTop, colorBottom, FontStyle.Italic));
                }
                else if (CustomRichText.findTextIndex(text, "bi", ref i, ref word, ref options))
                {
                    parsings.AddRange(ParsingText(word, colorTop, colorBottom, FontStyle.BoldAndItalic));
                }
                else if (CustomRichText.findTextIndex(text, "color", ref i, ref word, ref options))
                {
                    // A color tag sets top and bottom alike, overriding any gradient outside it.
                    Color color = CustomRichText.ConvertColor(options);
                    parsings.AddRange(ParsingText(word, color, color, fontStyle));
                }
                else if (CustomRichText.findTextIndex(text, "gradient", ref i, ref word, ref options))
                {
                    // The gradient argument holds two comma-separated colors; with fewer than two,
                    // the tagged text adds no entries at all.
                    string[] splitColors = options.Split(",".ToCharArray());
                    if (splitColors.Length > 1)
                    {
                        Color Ctop = CustomRichText.ConvertColor(splitColors[0]);
                        Color Cbot = CustomRichText.ConvertColor(splitColors[1]);

                        parsings.AddRange(ParsingText(word, Ctop, Cbot, fontStyle));
                    }
                }
                else //other char
                {
                    // Untagged characters keep the colors and style handed down from the enclosing
                    // call.
                    parsings.Add(new CustomFontParsing(text[i], colorTop, colorBottom, fontStyle));
                }
            }
            else //other char
            {
                parsings.Add(new CustomFontParsing(text[i], colorTop, colorBottom, fontStyle));
            }
            // i moves on by one after every branch, including after a tag match.
            i++;
        }

        // Runs on every recursion level, so escapes are resolved inside tagged spans as well as in
        // the outer list.
        AnalizeText(parsings);

        return parsings.ToArray();
    }
    
    /// <summary>
    /// Requests all characters of one style at the current fontSize in a single call; RefreshMesh
    /// calls it once per style because each request takes one style. Styles with no characters are
    /// skipped.
    /// </summary>
    void updateTextureInfo(FontStyle fontStyle)
    {
        List<char> charList = new List<char>();

        for (int i = 0; i < parsingList.Length; i++)
        {
            CustomFontParsing current = parsingList[i];
            if (fontStyle == current.Style)
            {
                charList.Add(current.Char);
            }
        }

        if (charList.Count > 0)
        {
            _privateProperties.font.RequestCharactersInTexture(new string(charList.ToArray()), _privateProperties.fontSize, fontStyle);
        }
    }

    /// <summary>
    /// Derives fontSize from how many screen pixels size world units cover at the object's depth,
    /// times the larger lossy scale. E.g. if size 16 spans 32 pixels and the scale is 1, fontSize
    /// becomes 32 and glyphs are scaled by 16 / 32 = 0.5. The rebuild runs only when the rounded
    /// value changes and the caller allows it.
    /// </summary>
    void PixelPerfect(bool isRefreshMesh)
    {
        if (_privateProperties.usePixelPerfect)
        {
            Vector3 origin_Point = getTextCamera().WorldToScreenPoint(new Vector3(0, 0, transform.position.z));
            Vector3 ref_pos = getTextCamera().WorldToScreenPoint(new Vector3(0, _privateProperties.size, transform.position.z));

            float distance = ref_pos.y - origin_Point.y;
            float scale = Mathf.Max(transform.lossyScale.x, transform.lossyScale.y);
            int fSize = Mathf.RoundToInt(distance * scale);
            // If the size has changed, we need to mark the mesh as dirty.
            if (_privateProperties.fontSize != fSize)
            {
                _privateProperties.fontSize = fSize;
                if (isRefreshMesh)
                {
                    RefreshMesh(true);
                }
            }
        }
    }
   
    /// <summary>
    /// Full rebuild: size, parse, optional glyph request, pass-by-pass quad generation, alignment,
    /// anchoring and upload. It returns early with no font, with a non-positive size, or when the
    /// measured fontSize is not positive; in those cases the mesh keeps its previous contents.
    /// </summary>
    public void RefreshMesh(bool _updateTexureInfo)
    {
        if (_privateProperties.font == null)
        {
            return;
        }
        if (_privateProperties.size <= 0)
        {
            return;
        }
        
        // Updates fontSize without recursing into another rebuild, because this call is already
        // rebuilding.
        PixelPerfect(false);
        if (_privateProperties.fontSize <= 0)
        {
            return;
        }

        // Under single fill the stored bottom color is forced to the top color before parsing, so
        // every glyph is flat-colored.
        if (_privateProperties.fillColorStyle == FILL_COLOR_STYLE.single)
        {
            _privateProperties.fontColorBottom = _privateProperties.fontColorTop;
        }
        parsingList = ParsingText(_privateProperties.text, _privateProperties.fontColorTop, _privateProperties.fontColorBottom);
        // Glyphs must be in the atlas before CreateCharacter asks for their info; layout-only
        // changes skip the request because nothing new is needed.
        if (_updateTexureInfo)
        {
            updateTextureInfo(FontStyle.Normal);
            updateTextureInfo(FontStyle.Bold);
            updateTextureInfo(FontStyle.Italic);
            updateTextureInfo(FontStyle.BoldAndItalic);
        }

        // The step matches the pass count GetVertexIndexPosition reserves, so the outline loop
        // fills exactly its blocks.
        float incrementAngle = 90;

        if (_privateProperties.enableOutline)
        {
            switch (_privateProperties.outlineQuality)
            {
                case OUTLINE_QUALITY.low:
                    incrementAngle = 90;
                    break;
                case OUTLINE_QUALITY.medium:
                    incrementAngle = 45;
                    break;
                case OUTLINE_QUALITY.high:
                    incrementAngle = 22.5f;
                    break;
            }
        }

        // One block per non-main pass plus one for the main text. E.g. 5 characters with shadow
        // and medium outline give 1 + 8 + 1 = 10 blocks: 200 vertices and 300 triangle indices.
        int VertexIndexPosition = GetVertexIndexPosition() + 1;

        vertices = new Vector3[parsingList.Length * 4 * VertexIndexPosition];
        triangles = new int[parsingList.Length * 6 * VertexIndexPosition];
        uv = new Vector2[parsingList.Length * 4 * VertexIndexPosition];
        uv2 = new Vector2[parsingList.Length * 4 * VertexIndexPosition];
        colors = new Color[parsingList.Length * 4 * VertexIndexPosition];

        int arrayPosition = 0;
        int alignmentPass = 0;

        // Passes run in block order (shadow, outlines, main), so main glyphs come last in the
        // arrays.
        if (_privateProperties.enableShadow)
        {
            CreateCharacters(ref alignmentPass, ref arrayPosition, _privateProperties.shadowDistance, TEXT_COMPONENT.Shadow);
        }
        if (_privateProperties.enableOutline)
        {
            // Each outline copy is the glyphs shifted along a unit direction at the current angle.
            // At 22.5 degrees the loop runs 16 times, matching the 16 blocks reserved for high
            // quality.
            for (float fx = 0; fx < 360; fx += incrementAngle)
            {
                Vector3 v = Vector3.right;
                v.x = Mathf.Cos(fx * Mathf.Deg2Rad);
                v.y = Mathf.Sin(fx * Mathf.Deg2Rad);
                CreateCharacters(ref alignmentPass, ref arrayPosition, v * _privateProperties.outLineWidth, TEXT_COMPONENT.Outline);
            }
        }
        // The main pass runs last, so the line metrics left in the helper lists are the ones
        // SetAnchor uses.
        CreateCharacters(ref alignmentPass, ref arrayPosition, Vector3.zero, TEXT_COMPONENT.Main);
        
        if (textMesh != null)
        {
            // Clearing first drops the old triangles, so assigning a vertex array of a different
            // length is not checked against stale indices.
            textMesh.Clear();

            // Anchoring changes only the vertex array, so it must run before the vertices are
            // assigned.
            SetAnchor();

            textMesh.vertices = vertices;
            textMesh.uv = uv;
            textMesh.uv2 = uv2;

            // Two submeshes are needed only when a custom or fill material is combined with shadow
            // or outline, matching the two-material array SetFontMaterial assigns in that case.
            if ((_privateProperties.customDetailMaterial != null || _privateProperties.fillColorStyle == FILL_COLOR_STYLE.textureGradient)
                && (_privateProperties.enableShadow || _privateProperties.enableOutline))
            {
                SetTrianglesForMultimesh();
            }
            else
            {
                textMesh.triangles = triangles;
            }

            textMesh.colors = colors;
        }
    }
    
    /// <summary>
    /// Clears the line layout before each pass, so every pass lays out the same text from scratch.
    /// </summary>
    void ResetHelperVariables()
    {
        lineBreakAccumulatedDistance.Clear();
        lineBreakCharCounter.Clear();
        currentLineBreak = 0;
        characterLength = 0;
    }

    /// <summary>
    /// Turns a literal backslash followed by 'n' into one line-break entry that keeps the
    /// backslash's colors and style. The scan restarts after each replacement. E.g. entries A, \,
    /// n, B become A, line break, B.
    /// </summary>
    void AnalizeText(List<CustomFontParsing> texts)
    {
        bool hasSomethingInScape = true;
        while (hasSomethingInScape)
        {
            hasSomethingInScape = false;
            for (int i = 0; i < texts.Count-1; i++)
            {
                if (texts[i].Char == '\\' && texts[i+1].Char == 'n')
                {
                    texts[i].Char = LINE_BREAK;
                    texts.RemoveAt(i + 1);
                    hasSomethingInScape = true;
                    break;
                }
            }
        }
    }

    bool CheckCharacterLine()
    {
        if (_privateProperties.overFlow == TEXT_OVERFLOW.ClampContent)
        {
            if (_privateProperties.drawSize.y + 0.01f < (_privateProperties.size + _privateProperties.size * currentLineBreak * _privateProperties.lineSpacing))
            {
                currentLineBreak = (int)(((_privateProperties.drawSize.y + 0.01f - _privateProperties.size) / _privateProperties.lineSpacing) / _privateProperties.size);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Lays out one pass into slots starting at characterPosition, with colors replaced for shadow
    /// and outline passes, then aligns that pass's lines. When clamping stops the pass early, the
    /// remaining slots keep their zero defaults.
    /// </summary>
    void CreateCharacters(ref int alignmentPass, ref int characterPosition, Vector3 _offset, TEXT_COMPONENT _textComponent)
    {
        bool hasToCreateMoreCharaters;
        CustomFontParsing current;
        Color cTop;
        Color cBottom;

        ResetHelperVariables();

        for (int i = 0; i < parsingList.Length; i++)
        {
            current = parsingList[i];

            cTop = current.ColorTop;
            cBottom = current.ColorBottom;

            // Shadow and outline passes ignore per-character rich-text colors and use one flat
            // color.
            switch (_textComponent)
            {
                case TEXT_COMPONENT.Shadow:
                    cTop = cBottom = _privateProperties.shadowColor;
                    break;
                case TEXT_COMPONENT.Outline:
                    cTop = cBottom = _privateProperties.outlineColor;
                    break;
            }

            // A false result means the clamp height was reached, so later characters in this pass
            // are not placed.
            hasToCreateMoreCharaters = CreateCharacter(current.Char, characterPosition, _offset, cTop, cBottom, current.Style);
            if (!hasToCreateMoreCharaters)
            {
                break;
            }
            characterPosition++;
        }
        // Every pass owns a full block of parsingList.Length slots, even when clamping stops it
        // early, so the next pass starts at the next block boundary.
        characterPosition = (alignmentPass + 1) * parsingList.Length;
        // The pass index is used before it is incremented, so SetAlignment works on the block just
        // filled.
        SetAlignment(alignmentPass++, parsingList.Length);
    }

    /// <summary>
    /// Places one glyph quad in slot _arrayPosition and advances the current line, wrapping or
    /// clamping as overFlow requires. Returns false only when clamping stops the pass.
    /// </summary>
    bool CreateCharacter(
        char _character,
        int _arrayPosition,
        Vector3 _offset,
        Color _colorTop,
        Color _colorBottom,
        FontStyle fontStyle
    )
    {
        //CREATES THE FIRST POINT OF LINE SPACING
        if (lineBreakAccumulatedDistance.Count == 0)
        {
            // Guarantees a first line entry, since ResetHelperVariables leaves both lists empty.
            lineBreakAccumulatedDistance.Add(0.0f);
        }
        if (lineBreakCharCounter.Count == 0)
        {
            lineBreakCharCounter.Add(0);
        }

        // Converts font pixel units to local units, e.g. size 16 at fontSize 32 gives 0.5.
        float ratio = _privateProperties.size / _privateProperties.fontSize;

        // Makes shadow and outline offsets proportional to the text size.
        _offset *= _privateProperties.size * 0.1f;

        CharacterInfo info = new CharacterInfo();
        bool success = _privateProperties.font.GetCharacterInfo(_character, out info, _privateProperties.fontSize, fontStyle);

        // Any character the font gives no info for is handled as a line break, including one
        // simply missing from the font. The new line starts from the previous cumulative count and
        // includes this slot. The slot's vertices and triangle indices keep their zero defaults,
        // giving a degenerate quad.
        if (!success)
        {
            lineBreakCharCounter.Add(lineBreakCharCounter[currentLineBreak]);
            lineBreakAccumulatedDistance.Add(0.0f);
            currentLineBreak++;
            lineBreakCharCounter[currentLineBreak]++;
            
            if (CheckCharacterLine())
            {
                return false;
            }
            characterLength++;
            return true;
        }

        // Wrapping happens before placing a glyph that would cross drawSize.x. E.g. ratio 0.5,
        // width 100, pen at 190 and advance 20: (190 + 20) × 0.5 = 105 > 100, so the glyph starts
        // a new line.
        if (_privateProperties.overFlow == TEXT_OVERFLOW.ClampContent || _privateProperties.overFlow == TEXT_OVERFLOW.ResizeHeight)
        {
            if ((lineBreakAccumulatedDistance[currentLineBreak] + info.advance) * ratio > _privateProperties.drawSize.x)
            {
                lineBreakCharCounter.Add(lineBreakCharCounter[currentLineBreak]);
                lineBreakAccumulatedDistance.Add(0.0f);
                currentLineBreak++;
                
                if (CheckCharacterLine())
                {
                    return false;
                }
            }
        }
        
        // The slot counts toward the current line only once it is actually placed.
        lineBreakCharCounter[currentLineBreak]++;
        characterLength++;

        // Pen position for this glyph: x from the line's advance so far, y one line step down per
        // line break. Glyph corners come from the font metrics around that point.
        Vector3 offset = new Vector3(lineBreakAccumulatedDistance[currentLineBreak] * ratio, -_privateProperties.size * currentLineBreak * _privateProperties.lineSpacing, 0.0f);
        //creates the vertices (mesh points)
        vertices[4 * _arrayPosition + 0] = offset + _offset + new Vector3(info.minX, info.maxY, 0) * ratio;
        // Corner order is top-left, top-right, bottom-right, bottom-left; the uv, uv2 and color
        // writes below follow the same order.
        vertices[4 * _arrayPosition + 1] = offset + _offset + new Vector3(info.maxX, info.maxY, 0) * ratio;
        vertices[4 * _arrayPosition + 2] = offset + _offset + new Vector3(info.maxX, info.minY, 0) * ratio;
        vertices[4 * _arrayPosition + 3] = offset + _offset + new Vector3(info.minX, info.minY, 0) * ratio;
        lineBreakAccumulatedDistance[currentLineBreak] += info.advance + _privateProperties.wordSpacing;

        // Two triangles (0,1,2) and (0,2,3) per quad, indexing this slot's four vertices in the
        // shared vertex array.
        triangles[6 * _arrayPosition + 0] = (_arrayPosition) * 4 + 0;
        triangles[6 * _arrayPosition + 1] = (_arrayPosition) * 4 + 1;
        triangles[6 * _arrayPosition + 2] = (_arrayPosition) * 4 + 2;
        triangles[6 * _arrayPosition + 3] = (_arrayPosition) * 4 + 0;
        triangles[6 * _arrayPosition + 4] = (_arrayPosition) * 4 + 2;
        triangles[6 * _arrayPosition + 5] = (_arrayPosition) * 4 + 3;

        // Atlas UVs come straight from the glyph info, so they are valid only until the font
        // texture is rebuilt.
        uv[4 * _arrayPosition + 0] = info.uvTopLeft;
        uv[4 * _arrayPosition + 1] = info.uvTopRight;
        uv[4 * _arrayPosition + 2] = info.uvBottomRight;
        uv[4 * _arrayPosition + 3] = info.uvBottomLeft;

        // With a detail material (and no texture gradient), uv2 is the glyph's local position
        // before anchoring, so the detail texture runs continuously across the whole text.
        if (_privateProperties.customDetailMaterial != null && _privateProperties.fillColorStyle != FILL_COLOR_STYLE.textureGradient)
        {
            //UV2
            Vector2 offset_uv = new Vector2(_offset.x, _offset.y);
            Vector2 offset_uv2 = new Vector2(offset.x, offset.y);

            uv2[4 * _arrayPosition + 0] = offset_uv2 + offset_uv + new Vector2(info.minX, info.maxY) * ratio;
            uv2[4 * _arrayPosition + 1] = offset_uv2 + offset_uv + new Vector2(info.maxX, info.maxY) * ratio;
            uv2[4 * _arrayPosition + 2] = offset_uv2 + offset_uv + new Vector2(info.maxX, info.minY) * ratio;
            uv2[4 * _arrayPosition + 3] = offset_uv2 + offset_uv + new Vector2(info.minX, info.minY) * ratio;
        }
        else
        {
            // Otherwise every glyph gets its own unit square, with (0,0) at the top-left corner
            // and v growing downward.
            uv2[4 * _arrayPosition + 0] = new Vector2(0.0f, 0.0f);
            uv2[4 * _arrayPosition + 1] = new Vector2(1.0f, 0.0f);
            uv2[4 * _arrayPosition + 2] = new Vector2(1.0f, 1.0f);
            uv2[4 * _arrayPosition + 3] = new Vector2(0.0f, 1.0f);
        }
        
        // Top corners take the top color and bottom corners the bottom color, giving a vertical
        // gradient across each glyph.
        colors[4 * _arrayPosition + 0] = _colorTop;
        colors[4 * _arrayPosition + 1] = _colorTop;
        colors[4 * _arrayPosition + 2] = _colorBottom;
        colors[4 * _arrayPosition + 3] = _colorBottom;

        return true;
    }

    /// <summary>
    /// Fits drawSize to the text when overFlow allows, then moves every vertex of every pass so the
    /// block sits against the origin as the anchor requires.
    /// </summary>
    void SetAnchor()
    {
        Vector2 offset = Vector2.zero;
        
        float ratio = _privateProperties.size / _privateProperties.fontSize;

        float drawLength = 0;
        // The first baseline is at y = 0; dropping it by 0.8 × size puts the top of the first line
        // near the origin for upper anchors.
        float drawHeight = _privateProperties.size * 0.8f;

        // The widest line of the main pass, in font pixel units.
        for (int i = 0; i < lineBreakAccumulatedDistance.Count; i++)
        {
            if (lineBreakAccumulatedDistance[i] > drawLength)
            {
                drawLength = lineBreakAccumulatedDistance[i];
            }
        }

        if (_privateProperties.overFlow == TEXT_OVERFLOW.ResizeFreely)
        {
            _privateProperties.drawSize.x = Mathf.Ceil(drawLength * ratio);
        }
        // Height covers the first line plus one step per extra line, e.g. size 16, three lines,
        // spacing 1.2: ceil(16 + 16 × 2 × 1.2) = 55.
        if (_privateProperties.overFlow == TEXT_OVERFLOW.ResizeFreely || _privateProperties.overFlow == TEXT_OVERFLOW.ResizeHeight)
        {
            _privateProperties.drawSize.y = Mathf.Ceil(_privateProperties.size + _privateProperties.size * currentLineBreak * _privateProperties.lineSpacing);
        }

        // SetAlignment has already shifted each line by its own width (or half of it). These
        // offsets then move the block so left anchors span from 0 to the widest line, right
        // anchors end at 0, and center anchors are centered on 0.
        switch (_privateProperties.textAnchor)
        {
            case TEXT_ANCHOR.UpperLeft:
            case TEXT_ANCHOR.MiddleLeft:
            case TEXT_ANCHOR.LowerLeft:
                switch (_privateProperties.textAlignment)
                {
                    case TEXT_ALIGNMENT.right:
                        offset.x = (drawLength) * ratio;
                        break;
                    case TEXT_ALIGNMENT.center:
                        offset.x += drawLength * 0.5f * ratio;
                        break;
                }
                break;
            case TEXT_ANCHOR.UpperRight:
            case TEXT_ANCHOR.MiddleRight:
            case TEXT_ANCHOR.LowerRight:
                switch (_privateProperties.textAlignment)
                {
                    case TEXT_ALIGNMENT.left:
                        offset.x -= drawLength * ratio;
                        break;
                    case TEXT_ALIGNMENT.center:
                        offset.x -= drawLength * 0.5f * ratio;
                        break;
                }
                break;
            case TEXT_ANCHOR.UpperCenter:
            case TEXT_ANCHOR.MiddleCenter:
            case TEXT_ANCHOR.LowerCenter:
                switch (_privateProperties.textAlignment)
                {
                    case TEXT_ALIGNMENT.left:
                        offset.x -= drawLength * 0.5f * ratio;
                        break;
                    case TEXT_ALIGNMENT.right:
                        offset.x = drawLength * 0.5f * ratio;
                        break;
                }
                break;
        }
        // Middle and lower anchors lift the block by half or all of its line height. E.g. size 16,
        // two lines, spacing 1: middle gives -12.8 + 16 = 3.2 and lower gives -12.8 + 32 = 19.2.
        switch (_privateProperties.textAnchor)
        {
            case TEXT_ANCHOR.UpperLeft:
            case TEXT_ANCHOR.UpperRight:
            case TEXT_ANCHOR.UpperCenter:
                offset.y = -drawHeight;
                break;
            case TEXT_ANCHOR.MiddleLeft:
            case TEXT_ANCHOR.MiddleRight:
            case TEXT_ANCHOR.MiddleCenter:
                offset.y = (-drawHeight + _privateProperties.size * (currentLineBreak + 1) * _privateProperties.lineSpacing * 0.5f);
                break;
            case TEXT_ANCHOR.LowerLeft:
            case TEXT_ANCHOR.LowerRight:
            case TEXT_ANCHOR.LowerCenter:
                offset.y = (-drawHeight + _privateProperties.size * (currentLineBreak + 1) * _privateProperties.lineSpacing);
                break;
        }
        // Shadow and outline blocks move with the main text, so their offsets relative to it are
        // kept.
        for (int i = 0; i < vertices.Length; i++)
        {
            vertices[i].x += offset.x;
            vertices[i].y += offset.y;
        }
    }

    /// <summary>
    /// Shifts each line of one pass block left by its full width (right alignment) or half its
    /// width (center). Left alignment leaves offset at zero. Works in local units through size /
    /// fontSize.
    /// </summary>
    void SetAlignment(int _pass, int _count)
    {
        if (_count == 0)
        {
            _count = parsingList.Length;
        }
        // First vertex of this pass's block.
        int VerticesPass = _pass * _count * 4;
        float offset = 0;
        for (int uu = 0; uu < lineBreakCharCounter.Count; uu++)
        {
            switch (_privateProperties.textAlignment)
            {
                case TEXT_ALIGNMENT.left:
                    break;
                case TEXT_ALIGNMENT.right:
                    offset = -lineBreakAccumulatedDistance[uu] * _privateProperties.size / _privateProperties.fontSize;
                    break;
                case TEXT_ALIGNMENT.center:
                    offset = -lineBreakAccumulatedDistance[uu] * 0.5f * _privateProperties.size / _privateProperties.fontSize;
                    break;
            }

            int initialPosition;
            if (uu == 0)
            {
                initialPosition = 0;
            }
            else
            {
                initialPosition = lineBreakCharCounter[uu - 1] * 4;
            }

            for (int i = lineBreakCharCounter[uu] * 4 - 1, j = (initialPosition) + VerticesPass; j <= i + VerticesPass; j++)
            {
                vertices[j].x += offset;
            }
        }
    }

    /// <summary>
    /// Splits the triangle list at the main block: everything before it (shadow and outline)
    /// becomes submesh 0 and the main glyphs submesh 1. E.g. 5 characters with shadow only: indices
    /// 0–29 go to submesh 0 and 30–59 to submesh 1. Vertex indices stay absolute because both
    /// submeshes share one vertex array.
    /// </summary>
    void SetTrianglesForMultimesh()
    {
        int VertexIndexPosition = GetVertexIndexPosition();
        
        int index = (VertexIndexPosition * 6) * parsingList.Length;

        int[] mainMesh = new int[(parsingList.Length * 6)];
        
        int it = index;
        int it2 = 0;
        while (it < triangles.Length)
        {
            mainMesh[it2] = (triangles[it]);
            it++;
            it2++;
        }

        int aux = parsingList.Length * VertexIndexPosition * 6;
        int[] auxMesh = new int[aux];

        for (int i = 0; i < aux; i++)
        {
            auxMesh[i] = (triangles[i]);
        }

        textMeshFilter.sharedMesh.subMeshCount = 2;
        textMeshFilter.sharedMesh.SetTriangles(mainMesh, 1);
        textMeshFilter.sharedMesh.SetTriangles(auxMesh, 0);
    }

    /// <summary>
    /// Throws the mesh away and rebuilds everything in dependency order: new mesh and materials,
    /// sorting, then a full rebuild with a glyph request.
    /// </summary>
    public void RefreshMeshEditor()
    {
        DestoryTextMesh();

        CacheTextVars();

        RefreshRenderLayerSettings();

        RefreshMesh(true);
    }

    /// <summary>
    /// Writes the stored sorting order and layer name to the renderer, looking it up first if it
    /// was never cached.
    /// </summary>
    void RefreshRenderLayerSettings()
    {
        if (textRenderer == null)
        {
            textRenderer = GetComponent<MeshRenderer>();
        }
        textRenderer.sortingOrder = _privateProperties.sortingLayerOrder;
        textRenderer.sortingLayerName = _privateProperties.sortingLayerName;
    }

    /// <summary>
    /// Counts every slot of every pass, including unused slots left by clamping.
    /// </summary>
    public int GetVertexCount()
    {
        if (vertices != null)
        {
            return vertices.Length;
        }
        return 0;
    }

    /// <summary>
    /// Applies the fill-style rule to the colors and stores them. If a mesh exists, it re-parses
    /// the text so rich-text colors still win, then rewrites only the main block's vertex colors in
    /// place. Shadow and outline keep their own colors.
    /// </summary>
    public void SetColor(Color _topColor, Color _bottomColor)
    {
        switch (_privateProperties.fillColorStyle)
        {
            case FILL_COLOR_STYLE.single:
                _bottomColor = _topColor;
                break;
            case FILL_COLOR_STYLE.gradient:

                break;
            // White vertex colors under textureGradient; the colors passed in are not stored.
            case FILL_COLOR_STYLE.textureGradient:
                _topColor = Color.white;
                _bottomColor = Color.white;
                break;
        }

        _privateProperties.fontColorTop = _topColor;
        _privateProperties.fontColorBottom = _bottomColor;

        // Before the first build the colors are only stored; RefreshMesh applies them later.
        if (colors == null || textMesh == null)
        {
            return;
        }

        parsingList = ParsingText(_privateProperties.text, _topColor, _bottomColor);

        // The start index grows by 3 per step plus the i inside the subscript, so character i's
        // four colors start at the main block start plus 4 × i.
        int initialPaCharal = GetInitialVertexToColorize(TEXT_COMPONENT.Main);
        for (int i = 0; i < parsingList.Length; i++)
        {
            CustomFontParsing current = parsingList[i];
            colors[i + initialPaCharal] = current.ColorTop;
            colors[i + initialPaCharal + 1] = current.ColorTop;
            colors[i + initialPaCharal + 2] = current.ColorBottom;
            colors[i + initialPaCharal + 3] = current.ColorBottom;
            initialPaCharal += 3;
        }

        textMesh.colors = colors;
    }

    public void SetColor(Color _topColor)
    {
        SetColor(_topColor, _topColor);
    }

    /// <summary>
    /// Stores the color; if a built mesh with shadow exists, repaints the whole first block and
    /// re-uploads the colors.
    /// </summary>
    public void SetShadowColor(Color _color)
    {
        _privateProperties.shadowColor = _color;

        if (colors == null || textMesh == null)
        {
            return;
        }

        if (!_privateProperties.enableShadow)
        {
            return;
        }
        int initialVertex = GetInitialVertexToColorize(TEXT_COMPONENT.Shadow);

        for (int i = initialVertex; i < GetFinalVertexToColorize(TEXT_COMPONENT.Shadow); i++)
        {
            colors[i] = _color;
        }
        textMesh.colors = colors;
    }

    /// <summary>
    /// Stores the color; if a built mesh with outline exists, repaints all outline blocks (between
    /// the shadow block and the main block) and re-uploads.
    /// </summary>
    public void SetOutlineColor(Color _color)
    {
        _privateProperties.outlineColor = _color;

        if (colors == null || textMesh == null)
        {
            return;
        }

        if (!_privateProperties.enableOutline)
        {
            return;
        }
        int initialVertex = GetInitialVertexToColorize(TEXT_COMPONENT.Outline);

        for (int i = initialVertex; i < GetFinalVertexToColorize(TEXT_COMPONENT.Outline); i++)
        {
            colors[i] = _color;
        }
        textMesh.colors = colors;
    }

    /// <summary>
    /// First vertex of a component's block: main comes after all non-main blocks, shadow is block
    /// 0, and outline is block 1 when a shadow exists, else block 0. E.g. 5 characters with shadow
    /// and low outline: outline starts at 20 and main at 100.
    /// </summary>
    int GetInitialVertexToColorize(TEXT_COMPONENT _textComponent)
    {
        int index = 0;
        switch (_textComponent)
        {
            case TEXT_COMPONENT.Main:
                index = index + GetVertexIndexPosition();
                break;
            case TEXT_COMPONENT.Shadow:
                index = 0;
                break;
            case TEXT_COMPONENT.Outline:
                if(_privateProperties.enableShadow)
                {
                    index = 1;
                }
                else
                {
                    index = 0;
                }
                break;
        }

        return (parsingList.Length * 4) * index;
    }

    /// <summary>
    /// Exclusive end vertex of a component's block range, so loops run start ≤ i &lt; end; outline
    /// ends where the main block begins.
    /// </summary>
    int GetFinalVertexToColorize(TEXT_COMPONENT _textComponent)
    {
        int max = 0;
        int index = 0;

        switch (_textComponent)
        {
            case TEXT_COMPONENT.Main:
                index = GetVertexIndexPosition() + 1;
                max = parsingList.Length * 4 * index;
                break;
            case TEXT_COMPONENT.Shadow:
                max = (parsingList.Length * 4);
                break;
            case TEXT_COMPONENT.Outline:
                index = GetVertexIndexPosition();
                max = parsingList.Length * 4 * index;
                break;
        }

        return max;
    }

    /// <summary>
    /// Number of non-main blocks: 4, 8 or 16 for outline quality (integer division gives 90 / 22 ×
    /// 4 = 16), plus one for the shadow.
    /// </summary>
    int GetVertexIndexPosition()
    {
        int index = 0;
        if (_privateProperties.enableOutline)
        {
            switch (_privateProperties.outlineQuality)
            {
                case OUTLINE_QUALITY.low:
                    index = index + (90 / 90 * 4);
                    break;
                case OUTLINE_QUALITY.medium:
                    index = index + (90 / 45 * 4);
                    break;
                case OUTLINE_QUALITY.high:
                    index = index + (90 / 22 * 4);
                    break;
            }
        }

        if (_privateProperties.enableShadow)
        {
            index = index + 1;
        }

        return index;
    }

    /// <summary>
    /// Lower-left corner of the drawSize rectangle relative to the origin for the current anchor.
    /// The rectangle runs from this offset to offset + drawSize; e.g. UpperRight with drawSize
    /// (100, 40) gives (-100, -40).
    /// </summary>
    public Vector2 GetAnchorOffset()
    {
        Vector2 offset = Vector3.zero;
        switch (_privateProperties.textAnchor)
        {
            case TEXT_ANCHOR.UpperLeft:
            case TEXT_ANCHOR.MiddleLeft:
            case TEXT_ANCHOR.LowerLeft:
                break;
            case TEXT_ANCHOR.UpperCenter:
            case TEXT_ANCHOR.MiddleCenter:
            case TEXT_ANCHOR.LowerCenter:
                offset.x = -(_privateProperties.drawSize.x / 2);
                break;
            case TEXT_ANCHOR.UpperRight:
            case TEXT_ANCHOR.MiddleRight:
            case TEXT_ANCHOR.LowerRight:
                offset.x = -(_privateProperties.drawSize.x);
                break;
        }

        switch (_privateProperties.textAnchor)
        {
            case TEXT_ANCHOR.LowerLeft:
            case TEXT_ANCHOR.LowerRight:
            case TEXT_ANCHOR.LowerCenter:
                break;
            case TEXT_ANCHOR.MiddleLeft:
            case TEXT_ANCHOR.MiddleRight:
            case TEXT_ANCHOR.MiddleCenter:
                offset.y = -(_privateProperties.drawSize.y / 2);
                break;
            case TEXT_ANCHOR.UpperLeft:
            case TEXT_ANCHOR.UpperRight:
            case TEXT_ANCHOR.UpperCenter:
                offset.y = -(_privateProperties.drawSize.y);
                break;
        }
        return offset;
    }
    
    /// <summary>
    /// Resizes drawSize from edge drags given as local deltas of the lower-left (dMin) and
    /// upper-right (dMax) corners, moving the object so the undragged edges stay put. E.g.
    /// UpperLeft, drawSize (100, 50): dMax (20, 0) leaves the position unchanged and gives width
    /// 120; dMin (-10, 0) moves the origin 10 units left and gives width 110. Each side is kept at
    /// least 0.1.
    /// </summary>
    public void ReshapeBounds(Vector3 dMin, Vector3 dMax)
    {
        float min_size = 0.1f;
        Vector3 current = new Vector3(_privateProperties.drawSize.x, _privateProperties.drawSize.y);
        Vector3 pivot = Vector3.zero;

        switch (_privateProperties.textAnchor)
        {
            case TEXT_ANCHOR.LowerLeft:
                pivot.Set(0, 0, 0);
                break;
            case TEXT_ANCHOR.LowerCenter:
                pivot.Set(0.5f, 0, 0);
                break;
            case TEXT_ANCHOR.LowerRight:
                pivot.Set(1, 0, 0);
                break;
            case TEXT_ANCHOR.MiddleLeft:
                pivot.Set(0, 0.5f, 0);
                break;
            case TEXT_ANCHOR.MiddleCenter:
                pivot.Set(0.5f, 0.5f, 0);
                break;
            case TEXT_ANCHOR.MiddleRight:
                pivot.Set(1, 0.5f, 0);
                break;
            case TEXT_ANCHOR.UpperLeft:
                pivot.Set(0, 1, 0);
                break;
            case TEXT_ANCHOR.UpperCenter:
                pivot.Set(0.5f, 1, 0);
                break;
            case TEXT_ANCHOR.UpperRight:
                pivot.Set(1, 1, 0);
                break;
        }

        // Lower-left corner relative to the pivot for the old size; comparing it with the same
        // corner scaled to the new size gives how far the pivot must move.
        Vector3 pivotOffset = Vector3.Scale(pivot, current) * -1;
        Vector3 target = current + dMax - dMin;

        target.x = target.x / _privateProperties.drawSize.x;
        target.y = target.y / _privateProperties.drawSize.y;
        Vector2 ratio = new Vector3(target.x, target.y);

        Vector3 est = new Vector3(pivotOffset.x * ratio.x, pivotOffset.y * ratio.y);
        Vector3 estimativa = dMin + pivotOffset - est;
        estimativa.z = 0;
        // The correction is in local space and is converted to world space before being applied.
        transform.position = transform.TransformPoint(estimativa);
        
        float s_x = _privateProperties.drawSize.x * ratio.x;
        float s_y = _privateProperties.drawSize.y * ratio.y;

        if (s_x < min_size)
        {
            s_x = min_size;
        }
        if (s_y < min_size)
        {
            s_y = min_size;
        }

        _privateProperties.drawSize = new Vector2(s_x, s_y);
        RefreshMesh(false);
    }

    /// <summary>
    /// One parsed character with the colors and style its rich-text context gave it; Char is
    /// writable because AnalizeText turns an escaped pair into a line break in place.
    /// </summary>
    public class CustomFontParsing
    {
        public Color ColorTop;
        public Color ColorBottom;
        public FontStyle Style;
        public char Char;

        public CustomFontParsing(char c, Color colorTop, Color colorBottom, FontStyle style)
        {
            Char = c;
            ColorTop = colorTop;
            ColorBottom = colorBottom;
            Style = style;
        }
    }
}

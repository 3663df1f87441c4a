/*
 * Turns a visualization's element list into drawing on a GDI+ Graphics for the offline editor. It
 * paints the background, the target-size frame and the grid, then each element. Each element's
 * paint commands are cached per element and per current element stack, so only new or invalidated
 * elements are rebuilt through OfflinePaintHelper. A stack of object GUIDs detects a visualization
 * that paints itself again through frames. Initialize or SetElementToPaint must supply the
 * elements before Paint, Paint2 or PaintScaled has anything to draw; the Invalidate* methods drop
 * cached commands and style-derived colours after edits.
 */
using _3S.ElreVia.VisualEditor;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using _3S.ElreVia.Controls.Controls;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Messages;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.ImagePool;
using _3S.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualEditor;
using PELTELOR.ElreVia.VisualEditor.OfflinePainting;
using _3S.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualPaintCommands;
using _3S.ElreVia.VisualStyles;

namespace PELTELOR.ElreVia.VisualEditor;

/// <summary>
/// Renderer used by the offline visual editor. It keeps the painting cache, the transformation,
/// style-derived colours and the recursion stack as shared state across Paint2, PaintElements and
/// the cache-invalidation entry points.
/// </summary>
[TypeGuid("{B383568C-993A-4E2E-9E63-DE47EB704BE9}")]
[StorageVersion("3.3.0.0")]
public class OfflineRenderer : BaseRenderer, IOfflineEditorRenderer3, IOfflineEditorRenderer2, IOfflineEditorRenderer, ITransformingRenderer2, ITransformingRenderer, IVisuUsageChecker, IVisualizationRenderer
{
    /// <summary>
    /// Elements painted when no override object is set; a null value makes Paint2 return without
    /// drawing anything.
    /// </summary>
    private IVisualElemList _elements;

    /// <summary>
    /// Grid dot brush; it starts opaque black and PaintGrid replaces it with the inverse of the
    /// style background colour when the style defines one.
    /// </summary>
    private SolidBrush _brushGrid = new SolidBrush(Color.FromArgb(255, 0, 0, 0));

    /// <summary>
    /// True only while PaintScaled runs; it suppresses the device image, target frame and grid, and
    /// changes how ScaledElementPainterFactory treats elements.
    /// </summary>
    private bool _toplevelScaledPainting;

    /// <summary>
    /// Display rectangle handed to PaintScaled, passed on to each scaled painter.
    /// </summary>
    private Rectangle _displayRect = default(Rectangle);

    private Guid _parentGuid = Guid.Empty;

    /// <summary>
    /// Project handle copied in DetermineParentObject; OfflinePaintHelper is created with this
    /// value, not with the current base project handle.
    /// </summary>
    private int _originalProjectHandle = 0;

    /// <summary>
    /// When set, Paint2 draws this object's elements and background instead of _elements, and
    /// ObjectGuid reports its GUID.
    /// </summary>
    private IVisualObject _overridePaintObject;

    private OfflinePaintHelper _paintHelper;

    /// <summary>
    /// Background colour that, when set, wins over both the style colour and the frame and
    /// device-image rules in Paint2.
    /// </summary>
    private Color? _bgColorOverride;

    private IVisualElemTargetConstraint[] _targetConstraints;

    private TransformationHelper _transformation = new TransformationHelper();

    private NotInstalledElementsReporting _missingElementsReporting = new NotInstalledElementsReporting();

    /// <summary>
    /// Cached style background colour; Color.Empty means "not yet looked up", so Paint2 resolves it
    /// again after InvalidatePaintCacheAndStyles.
    /// </summary>
    private Color _bgColorStyle = Color.Empty;

    /// <summary>
    /// Cache of paint command streams keyed by element id plus the current element stack text.
    /// </summary>
    private readonly PaintingCache _paintCache;

    private ScaledElementPropertiesCache _scaledElementsPropertiesCache = new ScaledElementPropertiesCache();

    private TemporaryUngroupingInfo _ungroupingInfo = new TemporaryUngroupingInfo();

    private VisualEditor _visualEditor;

    private readonly ElementStack _elementStack = new ElementStack();

    /// <summary>
    /// Ensures the recursion error message is added to the message storage at most once per
    /// renderer instance.
    /// </summary>
    private bool _errAlreadyDisp;

    private bool _artificialToplevelFrame;

    private readonly FrameParameterPlaceholderResolver _frameParameterPlaceholderResolver = new FrameParameterPlaceholderResolver();

    /// <summary>
    /// GUIDs of visualization objects currently being painted; a GUID already on this stack means a
    /// frame leads back to an object still in paint.
    /// </summary>
    private Stack<Guid> _objInPaint = new Stack<Guid>();

    /// <summary>
    /// Raw bytes collected from the paint helper when bit 1 of EditorRendererOptionalActivities is
    /// set. They are reset at the start of each PaintElements call; _paintStreamCmd counts the
    /// commands they hold.
    /// </summary>
    private readonly ArrayList _paintStream = new ArrayList();

    private int _paintStreamCmd;

    /// <summary>
    /// True while no element has cached commands, that is, when the next paint must build every
    /// element again.
    /// </summary>
    internal bool ShowWaitCursor => _paintCache.Empty;

    public FrameParameterPlaceholderResolver FramePlaceholderResolver => _frameParameterPlaceholderResolver;

    internal IVisualElemTargetConstraint[] TargetConstraints
    {
        // New target constraints change how elements are drawn, so cached commands, style data and
        // the paint helper (built with the old constraints) are all discarded.
        set
        {
            _targetConstraints = value;
            InvalidatePaintCacheAndStyles();
        }
    }

    /// <summary>
    /// The cache shares _elementStack with the renderer so that every cache key reflects the
    /// element stack at the moment of lookup.
    /// </summary>
    public OfflineRenderer()
    {
        _paintCache = new PaintingCache(_elementStack);
    }

    public OfflineRenderer(VisualEditor visualEditor)
    {
        _visualEditor = visualEditor;
        _errAlreadyDisp = false;
        _objInPaint.Clear();
        _paintCache = new PaintingCache(_elementStack);
    }

    /// <summary>
    /// Switches the renderer to a different element list and object and empties the recursion
    /// stack. bObjectCopy also clears the process-wide frames paint cache.
    /// </summary>
    public void SetElementToPaint(IVisualElemList visualElemList, IVisualObject visualObject, bool bObjectCopy)
    {
        VisualObject = visualObject;
        _elements = visualElemList;
        _objInPaint.Clear();
        if (bObjectCopy)
        {
            FramesPaintCache.Singleton.Clear();
        }
    }

    public override void ClearToBackground(Rectangle rect)
    {
        System.Diagnostics.Debug.Assert(condition: false, "TODO");
    }

    public override void AddInvalidRect(Rectangle rect)
    {
        System.Diagnostics.Debug.Assert(condition: false, "TODO");
    }

    public override void UnClipRect(Rectangle rect)
    {
        System.Diagnostics.Debug.Assert(condition: false, "TODO");
    }

    public override void ClipRect(Rectangle rect)
    {
        System.Diagnostics.Debug.Assert(condition: false, "TODO");
    }

    public override void Paint(Graphics g)
    {
        Paint2(g, bFromFrame: false);
    }

    public int TopLevelProjectHandle => _originalProjectHandle;

    public Guid TopLevelObjectGuid => _objectGuid;

    public OfflineEditorRendererOptionalActivities EditorRendererOptionalActivities { get; set; }

    /// <summary>
    /// Returns the bytes gathered during the last PaintElements call as a byte array; the ArrayList
    /// must hold only boxed bytes for the typed ToArray to succeed.
    /// </summary>
    public byte[] GetPaintBuffer(out int cmdCount)
    {
        cmdCount = _paintStreamCmd;
        return (byte[])_paintStream.ToArray(typeof(byte));
    }

    public Color BackGroundColor { get; set; }

    public string BackgroundBitmapId { get; set; }

    /// <summary>
    /// Pads cmd to a 4-byte boundary, then appends val little-endian: 0x11223344 becomes the bytes
    /// 44 33 22 11.
    /// </summary>
    private void WriteDWord(List<byte> cmd, uint val)
    {
        Align(cmd, 4);
        cmd.Add((byte)(val & 0xFF));
        cmd.Add((byte)((val & 0xFF00) >> 8));
        cmd.Add((byte)((val & 0xFF0000) >> 16));
        cmd.Add((byte)((val & 0xFF000000u) >> 24));
    }

    private void WriteWord(List<byte> cmd, ushort val)
    {
        Align(cmd, 2);
        cmd.Add((byte)(val & 0xFF));
        cmd.Add((byte)((val & 0xFF00) >> 8));
    }

    /// <summary>
    /// Appends zero bytes until cmd.Count is a multiple of alignBase; for Count 5 and base 4 the
    /// padding is 4 - 5 % 4 = 3, while a Count of 8 needs none.
    /// </summary>
    private void Align(List<byte> cmd, int alignBase)
    {
        int padding = ((cmd.Count % alignBase != 0) ? (alignBase - cmd.Count % alignBase) : 0);
        for (int i = 0; i < padding; i++)
        {
            cmd.Add(0);
        }
    }

    public override Size Size => Size.Empty;

    /// <summary>
    /// Draws the bitmap at the origin in its natural image-pool size, passing the current scale
    /// factors in their BitConverter byte form; a null or empty id draws nothing.
    /// </summary>
    public void PaintBackgroundBitmap(Graphics g, string stBitmapId)
    {
        if (stBitmapId != null && stBitmapId.Length > 0)
        {
            IVisualPaintCommandFactoryEx2 visualPaintCommandFactoryEx = APEnvironment.CreateFirstVisualPaintCommandFactory();
            IVisualPaintCommand[] cmdArray = new IVisualPaintCommand[1];
            Rectangle boundary = new Rectangle(0, 0, 0, 0);
            boundary.Size = GetImageSize(stBitmapId);
            byte[] horzFactor = BitConverter.GetBytes(_transformation.HorizontalScaleFactor);
            byte[] vertFactor = BitConverter.GetBytes(_transformation.VerticalScaleFactor);
            cmdArray[0] = visualPaintCommandFactoryEx.CreateDrawBitmap(stBitmapId, boundary, 4u, 0xFF000000u, horzFactor, vertFactor);
            cmdArray[0].Execute(g, this);
        }
    }

    /// <summary>
    /// Builds a one-command stream that draws a fixed placeholder bitmap over the element's own
    /// rectangle. It is used when an element type is not installed or its painting throws.
    /// </summary>
    private IOfflinePaintCommandStream CreateInvalidElement(IVisualElem elem)
    {
        System.Diagnostics.Debug.Assert(elem != null, "");
        Rectangle boundary = new Rectangle(0, 0, 0, 0);
        elem.GetRect(ref boundary, pattern: true);
        Guid invalidElementGuid = new Guid("{c14f2200-4a8e-4520-8730-3505cf19c4a6}");
        IVisualPaintCommand[] cmds = new IVisualPaintCommand[1];
        IVisualPaintCommandFactoryEx2 factory = APEnvironment.CreateFirstVisualPaintCommandFactory();
        string id = invalidElementGuid.ToString();
        byte[] horzFactor = BitConverter.GetBytes(_transformation.HorizontalScaleFactor);
        byte[] vertFactor = BitConverter.GetBytes(_transformation.VerticalScaleFactor);
        cmds[0] = factory.CreateDrawBitmap(id, boundary, 1u, 0u, horzFactor, vertFactor);
        return new OfflinePaintCommandStream(cmds);
    }

    /// <summary>
    /// Looks the id up in the image pools visible from this project and object; it returns
    /// Size.Empty for an empty id, a missing pool or a missing image.
    /// </summary>
    private Size GetImageSize(string stId)
    {
        if (stId != null && stId.Length > 0)
        {
            IImagePoolSearcher2 searcher = APEnvironment.CreateImagePoolSearcher();
            searcher.Initialize(base.ProjectHandle, base.ObjectGuid, false);
            IImagePoolObject imagePoolObj = searcher.SearchForImagePool(stId);
            if (imagePoolObj != null)
            {
                Image image = imagePoolObj.GetImageFromID(stId);
                if (image != null)
                {
                    return image.Size;
                }
            }
        }
        return Size.Empty;
    }

    /// <summary>
    /// Reads the style entry named for the visualization background; anything other than a colour
    /// entry, or no style at all, yields Color.Empty.
    /// </summary>
    private Color GetBackgroundColorStyleEntry()
    {
        IVisualizationStyle style = Utilities.DeriveStyleCached(base.ProjectHandle, base.ObjectGuid);
        IVisualizationStyleEntry styleEntry = null;
        style?.TryGetEntry("Visualization-Background-Color", out styleEntry);
        if (styleEntry != null && styleEntry.Type == VisualizationStyleEntryType.Color)
        {
            return (Color)styleEntry.Value;
        }
        return Color.Empty;
    }

    public override Guid ObjectGuid
    {
        get
        {
            // An override object takes precedence, so code asking for the object GUID gets the one
            // actually being painted; the setter still only changes _objectGuid.
            if (_overridePaintObject != null)
            {
                return _overridePaintObject.MetaObject.ObjectGuid;
            }
            return _objectGuid;
        }
        set
        {
            _objectGuid = value;
        }
    }

    /// <summary>
    /// Paints the background and decorations, then the elements, and returns true only if the
    /// elements were painted. It returns false with nothing drawn when no element list is set, or
    /// when recursion is detected, in which case a warning box is drawn instead. BackGroundColor
    /// and BackgroundBitmapId are reset first and then report what this call actually used.
    /// </summary>
    public bool Paint2(Graphics g, bool bFromFrame)
    {
        bool painted = false;
        BackgroundBitmapId = "";
        BackGroundColor = Color.Empty;
        if (_elements == null)
        {
            return painted;
        }
        IVisualElemList elements = _elements;
        if (_overridePaintObject != null)
        {
            elements = _overridePaintObject.VisualElemList;
        }
        IBackgroundSettings background = (elements as IVisualElemList3)?.Background;
        Size size = CachedTargetDisplaySize();
        // The device image is drawn first, behind everything else, only for normal top-level
        // painting when a target display size is known.
        if (_overridePaintObject == null && !_toplevelScaledPainting && _deviceImageRenderer != null && _deviceImageRenderer.ShowDeviceImage(bThumbnail: false) && size != Size.Empty)
        {
            Size targetSize = CachedTargetDisplaySize();
            Rectangle displayRect = new Rectangle(0, 0, targetSize.Width, targetSize.Height);
            _deviceImageRenderer.DrawDeviceImageAndTransformOrigin(g, bOnlySize: false, bFromDll: false, Rectangle.Empty, displayRect);
        }
        Rectangle rectToFill = Rectangle.Empty;
        // Colour fallback order: cached style colour, else the style entry, else white. A second
        // Color.Empty check is needed because the style may define no background.
        if (_bgColorStyle == Color.Empty)
        {
            _bgColorStyle = GetBackgroundColorStyleEntry();
            if (_bgColorStyle == Color.Empty)
            {
                _bgColorStyle = Color.White;
            }
        }
        Color bgStyleColor = _bgColorStyle;
        // Frames and a device image without an explicit style colour leave the background unfilled
        // so the content underneath shows through.
        if (bFromFrame || (_deviceImageRenderer != null && _deviceImageRenderer.ShowDeviceImage(bThumbnail: false) && GetBackgroundColorStyleEntry() == Color.Empty))
        {
            bgStyleColor = Color.Empty;
        }
        if (_bgColorOverride.HasValue)
        {
            bgStyleColor = _bgColorOverride.Value;
        }
        BackGroundColor = bgStyleColor;
        if ((background != null && background.UseBackgroundColor) || bgStyleColor != Color.Empty)
        {
            // An override object fills only its own size, mapped to device coordinates. Otherwise
            // the whole visible clip area of the Graphics is filled.
            if (_overridePaintObject != null)
            {
                Rectangle localRect = CalculateCurrentVisuRectangle();
                rectToFill = _transformation.TransformRectangleExact(localRect);
            }
            else
            {
                rectToFill = Rectangle.Round(g.VisibleClipBounds);
            }
            // Chooses the fill colour. If the element list does not ask for a background colour,
            // the style colour is used. Otherwise a named colour that the style resolves to a
            // colour entry wins. Failing that, the stored ARGB BackgroundColor is used.
            Color drawColor = ((background == null || !background.UseBackgroundColor) ? bgStyleColor : ((!(background is IBackgroundSettings2 background2) || background2.NamedBackgroundColor == null || !NamedColorHelper.IsNamedColor(background2.NamedBackgroundColor)) ? Color.FromArgb(background.BackgroundColor) : (((Utilities.DeriveStyleCached(base.ProjectHandle, base.ObjectGuid)?.TryGetEntry(NamedColorHelper.GetCanonicalName(background2.NamedBackgroundColor), out var namedBackgroundColorEntry) == true && namedBackgroundColorEntry.Type == VisualizationStyleEntryType.Color) ? ((Color)namedBackgroundColorEntry.Value) : Color.FromArgb(background.BackgroundColor)))));
            SolidBrush brush = new SolidBrush(drawColor);
            g.FillRectangle(brush, rectToFill);
            BackGroundColor = drawColor;
        }
        if (background != null && background.UseBackgroundBitmap)
        {
            PaintBackgroundBitmap(g, background.BackgroundBitmapId);
            BackgroundBitmapId = background.BackgroundBitmapId;
        }
        // Target-size shading and the grid belong only to top-level, unscaled editor painting, not
        // to frames or scaled output.
        if (_overridePaintObject == null && !_toplevelScaledPainting)
        {
            rectToFill = Rectangle.Round(g.VisibleClipBounds);
            PaintTargetSize(g, rectToFill);
            PaintGrid(g, rectToFill);
        }
        // Clipping to the device's display rectangle keeps elements from drawing outside the
        // device image.
        if (_deviceImageRenderer != null && _deviceImageRenderer.ShowDeviceImage(bThumbnail: false))
        {
            Size targetDisplaySize = CachedTargetDisplaySize();
            if (targetDisplaySize != Size.Empty)
            {
                Rectangle displayRectangle = new Rectangle(0, 0, targetDisplaySize.Width, targetDisplaySize.Height);
                _deviceImageRenderer.SetClippingRegion(g, bOnlySize: false, bFromDll: false, Rectangle.Empty, displayRectangle);
            }
        }
        bool recursion = false;
        IMetaObject currentMetaObject = null;
        if (_overridePaintObject != null)
        {
            currentMetaObject = _overridePaintObject.MetaObject;
        }
        else if (VisualObject != null)
        {
            currentMetaObject = VisualObject.MetaObject;
        }
        // A GUID already on the stack means this object is being painted inside itself through a
        // frame; an artificial top-level frame is exempt from this check.
        if (currentMetaObject != null && _objInPaint.Contains(currentMetaObject.ObjectGuid) && !ArtificialToplevelFrame)
        {
            recursion = true;
        }
        if (!recursion)
        {
            if (currentMetaObject != null)
            {
                // Push and pop bracket PaintElements so nested frame painting sees exactly the
                // chain of objects above it.
                _objInPaint.Push(currentMetaObject.ObjectGuid);
            }
            PaintElements(g, elements);
            if (currentMetaObject != null)
            {
                _objInPaint.Pop();
            }
            painted = true;
        }
        else
        {
            // Recursion output: a white outline, an inner black outline and a white fill, each
            // inset by one pixel, with centred "RECURSION !!" text.
            rectToFill = Rectangle.Empty;
            if (_overridePaintObject != null)
            {
                Rectangle localRect = CalculateCurrentVisuRectangle();
                rectToFill = _transformation.TransformRectangleExact(localRect);
            }
            else
            {
                rectToFill = Rectangle.Round(g.VisibleClipBounds);
            }
            Pen pen = new Pen(Color.White, 1f);
            pen.DashStyle = DashStyle.Solid;
            g.DrawRectangle(pen, rectToFill);
            rectToFill.Inflate(-1, -1);
            pen.Color = Color.Black;
            g.DrawRectangle(pen, rectToFill);
            rectToFill.Inflate(-1, -1);
            SolidBrush textBrush = new SolidBrush(Color.White);
            g.FillRectangle(textBrush, rectToFill);
            textBrush.Color = Color.Black;
            Font fontText = new Font("Arial", 10f);
            StringFormat fmtText = new StringFormat();
            fmtText.Alignment = StringAlignment.Center;
            fmtText.LineAlignment = StringAlignment.Center;
            g.DrawString("RECURSION !!", fontText, textBrush, rectToFill, fmtText);
            if (!_errAlreadyDisp)
            {
                _errAlreadyDisp = true;
                string msg = string.Format(Strings.UpdatingElementError_Recursion, currentMetaObject.Name);
                APEnvironment.MessageStorage.AddMessage(new VisualMessageCategory(), new VisualMessage(Severity.Error, msg));
            }
        }
        return painted;
    }

    /// <summary>
    /// Shades the area outside the target display rectangle. Nothing is done when a device image is
    /// shown. When the target size is unknown, shading happens only if the area reaches into
    /// negative coordinates, using the default target size.
    /// </summary>
    private void PaintTargetSize(Graphics g, Rectangle rect)
    {
        if (_deviceImageRenderer != null && _deviceImageRenderer.ShowDeviceImage(bThumbnail: false))
        {
            return;
        }
        Size targetSize = CachedTargetDisplaySize();
        if (targetSize == Size.Empty)
        {
            if (0 <= rect.X && 0 <= rect.Y)
            {
                return;
            }
            targetSize = BaseRenderer.DEFAULT_TARGET_SIZE;
        }
        Color bgStyleColor = GetBackgroundColorStyleEntry();
        if (bgStyleColor != Color.Empty)
        {
            // Inverts the style colour's RGB and forces alpha 0x88, for example white 0xFFFFFFFF
            // becomes semi-transparent black 0x88000000.
            int argb = ~bgStyleColor.ToArgb();
            argb &= 0xFFFFFF;
            argb |= unchecked((int)0x88000000u);
            _brushTargetFrame = new SolidBrush(Color.FromArgb(argb));
        }
        else
        {
            _brushTargetFrame = new SolidBrush(Color.FromArgb(255, 128, 128, 128));
        }
        Rectangle rectTarget = new Rectangle(0, 0, targetSize.Width, targetSize.Height);
        // Excluding the target rectangle from the clip makes the fill cover only the area outside
        // it.
        g.ExcludeClip(rectTarget);
        g.FillRectangle(_brushTargetFrame, rect);
        g.ResetClip();
    }

    /// <summary>
    /// Draws one-pixel dots on a grid whose spacing comes from the options but is never below 10.
    /// Starting values are rounded to grid multiples, so X = 25 with spacing 10 starts at 20.
    /// </summary>
    private void PaintGrid(Graphics g, Rectangle rect)
    {
        if (!OptionHelper.GridVisible || rect.IsEmpty)
        {
            return;
        }
        Color bgStyleColor = GetBackgroundColorStyleEntry();
        if (bgStyleColor != Color.Empty)
        {
            // Unlike the target frame, grid dots are the fully opaque inverse of the background
            // colour so they stay visible on it.
            int argb = ~bgStyleColor.ToArgb();
            argb |= unchecked((int)0xFF000000u);
            _brushGrid = new SolidBrush(Color.FromArgb(argb));
        }
        int gridDotDist = OptionHelper.GridSize;
        if (gridDotDist < 10)
        {
            gridDotDist = 10;
        }
        int visRectLeftAligned = rect.X / gridDotDist * gridDotDist;
        int visRectTopAligned = rect.Y / gridDotDist * gridDotDist;
        for (int x = visRectLeftAligned; x < rect.X + rect.Width; x += gridDotDist)
        {
            for (int y = visRectTopAligned; y < rect.Y + rect.Height; y += gridDotDist)
            {
                g.FillRectangle(_brushGrid, x, y, 1, 1);
            }
        }
    }

    internal bool PaintElements(Graphics g, IVisualElem[] elements)
    {
        System.Diagnostics.Debug.Assert(elements != null);
        return PaintElements(g, (IEnumerable)elements);
    }

    internal bool PaintElements(Graphics g, IVisualElemList elements)
    {
        System.Diagnostics.Debug.Assert(elements != null);
        return PaintElements(g, (IEnumerable)elements);
    }

    /// <summary>
    /// Paints each element in list order, using cached commands when present and building and
    /// caching them otherwise. Every call restarts the raw paint buffer, so GetPaintBuffer reflects
    /// only the most recent call.
    /// </summary>
    private bool PaintElements(Graphics g, IEnumerable elements)
    {
        _paintStream.Clear();
        _paintStreamCmd = 0;
        foreach (IVisualElem elem in elements)
        {
            // A VisuFbGroup element empties the whole cache before its own lookup, so it and every
            // later element in this pass are rebuilt.
            if (elem.TypeName == "VisuFbGroup")
            {
                _paintCache.Invalidate();
            }
            var markedForUpdate = false;
            if (!_paintCache.TryGetPaintComands(elem, out var pcs))
            {
                pcs = AnalizeAndDrawVisualElement(elem);
                _paintCache.Add(elem, pcs);
                if (((int)EditorRendererOptionalActivities & 1) != 0)
                {
                    // The raw buffer is gathered only for freshly built elements; elements served
                    // from the cache add nothing to it.
                    _paintStream.AddRange(PaintHelper.GetPaintBuffer(out var cmdCount));
                    _paintStreamCmd += cmdCount;
                }
            }
            else if (_paintCache.TryGetMarkedForUpdate(elem, out markedForUpdate) && markedForUpdate)
            {
                DrawVisualElement(elem);
            }
            ScaledPainter painter = ScaledElementPainterFactory.Create(this, _transformation, elem, _toplevelScaledPainting && _overridePaintObject == null, _displayRect);
            // Tab controls and group boxes have their cached commands drawn before the scaled
            // painter gets its turn.
            if (elem.ElementName.Equals("TabControl") || elem.ElementName.Equals("GroupBox"))
            {
                PaintElementToScreen(elem, pcs, g);
            }

            // When a scaled painter handles the element, normal drawing is skipped. For a frame
            // content painter in top-level scaled mode, the whole loop stops after that element.
            if (painter != null && painter.PaintElement(g))
            {
                if (!(painter is FrameContentPainter fcp && fcp.ToplevelScaledPainting))
                {
                    continue;
                }

                break;
            }
            PaintElementToScreen(elem, pcs, g);
        }
        return true;
    }

    /// <summary>
    /// Builds the commands for one element. When bit 2 of the optional activities is set and the
    /// element has a NavigateURL input action, its text is temporarily replaced by
    /// "$URL$text$p1$p2$" while drawing. For text "Go" with snippets "'a'" and " b", the trimmed
    /// result is "$URL$Go$a$b$".
    /// </summary>
    private IOfflinePaintCommandStream AnalizeAndDrawVisualElement(IVisualElem elem)
    {
        IOfflinePaintCommandStream pcs = null;
        IVisualElem24 elem24 = null;
        if (((int)EditorRendererOptionalActivities & 2) != 0)
        {
            elem24 = elem as IVisualElem24;
            if (elem24 != null)
            {
                IInputConfiguration inputs = elem24.GetInputConfiguration(elem.DescriptionTree);
                string param1;
                string param2;
                if (TraverseInputTreeForURL(inputs, out param1, out param2))
                {
                    char[] characters = new char[2] { ' ', '\'' };
                    param1 = param1.Trim(characters);
                    param2 = param2.Trim(characters);
                    string tempText = $"$URL${elem.Text}${param1}${param2}$";
                    elem24.SetTemporaryText(tempText, force: false);
                }
                else
                {
                    // Clearing elem24 here means the finally block resets the temporary text only
                    // for elements whose text was actually replaced.
                    elem24 = null;
                }
            }
        }

        try
        {
            pcs = DrawVisualElement(elem);
        }
        finally
        {
            // The reset runs even when drawing throws, so the temporary URL text never outlives
            // this call.
            elem24?.SetTemporaryText("", force: true);
        }
        return pcs;
    }

    /// <summary>
    /// Scans events and their actions in order and stops at the first NavigateURL action; its
    /// parameters are returned, or empty strings if there is none.
    /// </summary>
    private bool TraverseInputTreeForURL(IInputConfiguration inputs, out string param1, out string param2)
    {
        bool result = false;
        param1 = "";
        param2 = "";
        foreach (IInputEvent item in inputs.InputEvents)
        {
            foreach (IInputAction action in item.Actions)
            {
                result = ElabAction(action, out param1, out param2);
                if (result)
                {
                    break;
                }
            }

            if (result)
            {
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// Matches actions by the text of ToString. A NavigateURL action that is not an IInputAction4
    /// still counts as found but yields empty parameters.
    /// </summary>
    private bool ElabAction(IInputAction action, out string param1, out string param2)
    {
        bool result = false;
        param1 = "";
        param2 = "";
        string actionText = action.ToString();
        if (!string.IsNullOrEmpty(actionText) && actionText.StartsWith("NavigateURL"))
        {
            if (action is IInputAction4 navigateURLAction && navigateURLAction != null)
            {
                string[] snippet = GetSnippet(navigateURLAction.STSnippets);
                param1 = ((snippet[0] != null) ? snippet[0] : "");
                param2 = ((snippet[1] != null) ? snippet[1] : "");
            }
            result = true;
        }
        return result;
    }

    /// <summary>
    /// Takes the code of at most the first two snippets; missing snippets leave "" in their slot,
    /// and null codes are turned into "" by the caller.
    /// </summary>
    private string[] GetSnippet(IEnumerable<IInputCodeSnippet> stSnippets)
    {
        string[] param = new string[2] { "", "" };
        int i = 0;
        foreach (IInputCodeSnippet snippet in stSnippets)
        {
            param[i++] = snippet.Code;
            if (i >= 2)
            {
                break;
            }
        }
        return param;
    }

    /// <summary>
    /// Runs the cached commands, or the element's own special painting. PreDraw and PostDraw wrap
    /// the drawing, and ReplaceDraw substitutes for the cached commands. With PaintMode None, only
    /// the commands run.
    /// </summary>
    private void PaintElementToScreen(IVisualElem elem, IOfflinePaintCommandStream pcs, Graphics g)
    {
        System.Diagnostics.Debug.Assert(elem != null, "elem != null");
        System.Diagnostics.Debug.Assert(pcs != null, "pcs != null");
        System.Diagnostics.Debug.Assert(g != null, "g != null");
        if (!(elem is IVisualElemSpecialPainting special) || special.PaintMode == SpecialPaintMode.None)
        {
            pcs.Execute(g, this);
            return;
        }
        System.Diagnostics.Debug.Assert(special != null, "special != null");
        if ((special.PaintMode & SpecialPaintMode.PreDraw) != 0)
        {
            special.Paint(SpecialPaintMode.PreDraw, g);
        }
        if ((special.PaintMode & SpecialPaintMode.ReplaceDraw) != 0)
        {
            special.Paint(SpecialPaintMode.ReplaceDraw, g);
        }
        else
        {
            pcs.Execute(g, this);
        }
        if ((special.PaintMode & SpecialPaintMode.PostDraw) != 0)
        {
            special.Paint(SpecialPaintMode.PostDraw, g);
        }
    }

    /// <summary>
    /// Uses the current scale factors to have the paint helper build commands. Types that are not
    /// installed are reported, and any exception becomes an error message, both yielding the
    /// placeholder stream instead of propagating.
    /// </summary>
    private IOfflinePaintCommandStream DrawVisualElement(IVisualElem elem)
    {
        try
        {
            if (!Utilities.IsElementInstalled(elem.TypeName))
            {
                _missingElementsReporting.ReportMissing(elem.ElementName, base.ProjectHandle, base.ObjectGuid, Severity.Error);
                return CreateInvalidElement(elem);
            }
            SizeF linearFactors = new SizeF(_transformation.HorizontalScaleFactor, _transformation.VerticalScaleFactor);
            // The helper records raw paint bytes only when bit 1 of the optional activities is
            // set.
            PaintHelper.MaintainPaintBuffer = ((int)EditorRendererOptionalActivities & 1) != 0;
            return PaintHelper.PaintElement(elem, linearFactors);
        }
        catch (Exception ex)
        {
            string msg = string.Format(Strings.UpdatingElementError_Pattern, elem.TypeName, ex.Message);
            APEnvironment.MessageStorage.AddMessage(new VisualMessageCategory(), new VisualMessage(Severity.Error, msg));
            return CreateInvalidElement(elem);
        }
    }

    /// <summary>
    /// Area of the override object in its own coordinates, starting at the origin; callers must
    /// only use this when an override object is set.
    /// </summary>
    private Rectangle CalculateCurrentVisuRectangle()
    {
        global::System.Diagnostics.Debug.Assert(_overridePaintObject != null);
        return new Rectangle(new Point(0, 0), _overridePaintObject.Size);
    }

    /// <summary>
    /// Created lazily and discarded by InvalidatePaintCacheAndStyles. It captures the project
    /// handle, object GUID and target constraints current at creation.
    /// </summary>
    private OfflinePaintHelper PaintHelper
    {
        get
        {
            if (_paintHelper == null)
            {
                _paintHelper = new OfflinePaintHelper(_originalProjectHandle, _objectGuid, _targetConstraints, this);
            }
            return _paintHelper;
        }
    }

    public IVisualObject OverrideVisualObjectToPaint
    {
        get
        {
            return _overridePaintObject;
        }
        set
        {
            _overridePaintObject = value;
        }
    }

    internal bool ArtificialToplevelFrame
    {
        get { return _artificialToplevelFrame; }
        set { _artificialToplevelFrame = value; }
    }

    public Size DeviceImageSize
    {
        get
        {
            Size size = Size.Empty;
            if (_deviceImageRenderer != null)
            {
                size = _deviceImageRenderer.TargetDisplaySize;
            }
            return size;
        }
    }

    /// <summary>
    /// Reports the device-image limit flag only while a device image exists and is shown; otherwise
    /// false.
    /// </summary>
    public bool IsDeviceImageLimit
    {
        get
        {
            if (_deviceImageRenderer != null && _deviceImageRenderer.DeviceImage != null && _deviceImageRenderer.ShowDeviceImage(bThumbnail: false))
            {
                return _bDeviceImageLimit;
            }
            return false;
        }
    }

    internal ScaledElementPropertiesCache ScaledElementPropertiesCache => _scaledElementsPropertiesCache;

    public Rectangle TransformRectangle(Rectangle rectOrg)
    {
        return _transformation.TransformRectangle(rectOrg);
    }

    public Point[] TransformPoints(Point[] pointsOrg)
    {
        return _transformation.TransformPoints(pointsOrg);
    }

    public int TransformInt(int iOrg)
    {
        return _transformation.TransformInt(iOrg);
    }

    public double TransformDouble(double dOrg)
    {
        return _transformation.TransformDouble(dOrg);
    }

    public Guid RootVisuParentObjectGuid => _parentGuid;

    internal void DetermineParentObject()
    {
        // Reads the parent GUID of the object identified by _projectHandle and _objectGuid, so
        // both must be set first, as Initialize does. It also fixes the project handle the paint
        // helper and the style cache will use.
        IMetaObjectStub vis = APEnvironment.ObjectMgr.GetMetaObjectStub(_projectHandle, _objectGuid);
        _parentGuid = vis.ParentObjectGuid;
        _originalProjectHandle = _projectHandle;
        _scaledElementsPropertiesCache.SetStyleContext(_originalProjectHandle, _objectGuid);
    }

    /// <summary>
    /// Drops everything derived from styles or constraints: cached commands, scaled style data, the
    /// paint helper and the cached background colour. The next paint rebuilds all of them.
    /// </summary>
    internal void InvalidatePaintCacheAndStyles()
    {
        _paintCache.Invalidate();
        _scaledElementsPropertiesCache.InvalidateStyle();
        _paintHelper = null;
        _bgColorStyle = Color.Empty;
    }

    /// <summary>
    /// Stores freshly built commands for one element, clearing any update mark, and asks the editor
    /// control to repaint.
    /// </summary>
    internal void InvalidateAndUpdatePaintCache(IVisualElem elem, IOfflinePaintCommandStream pcs)
    {
        if (elem != null)
        {
            _paintCache.Update(elem, pcs);
            if (_visualEditor != null)
            {
                _visualEditor.Invalidate();
            }
        }
    }

    /// <summary>
    /// A frame showing other visualizations may have cached entries under other element stacks, so
    /// changing it, beyond just moving it, flushes the whole cache. Any other element, or a move,
    /// removes only that element's entry.
    /// </summary>
    internal void InvalidatePaintCache(IVisualElem elem, bool positionOnly = false)
    {
        if (elem == null)
        {
            return;
        }
        if (Utilities.IsFrameElement(elem) && !positionOnly && elem.FrameInformation.ContainedVisualizations.Length != 0)
        {
            _paintCache.Invalidate();
        }
        else
        {
            _paintCache.Invalidate(elem);
        }
    }

    internal void InvalidateTargetDisplaySize()
    {
        _bDetermineTargetDisplaySize = true;
    }

    internal TemporaryUngroupingInfo UngroupingInfo => _ungroupingInfo;

    public IVisualObject VisualObject { get; set; }

    public ElementStack ElementStack => _elementStack;

    /// <summary>
    /// Binds the renderer to the object behind the meta object. It throws if the meta object is
    /// null or does not hold an IVisualObject, and resolves the parent object when a meta object is
    /// available.
    /// </summary>
    public void Initialize(IMetaObject metaObjectToVisual)
    {
        if (metaObjectToVisual == null)
        {
            throw new ArgumentNullException("metaObjectToVisual");
        }
        VisualObject = metaObjectToVisual.Object as IVisualObject;
        if (VisualObject == null)
        {
            throw new ArgumentException("metaObject does not point to an IVisualObject", "metaObjectToVisual");
        }
        _elements = VisualObject.VisualElemList;
        if (VisualObject.MetaObject != null)
        {
            _projectHandle = VisualObject.MetaObject.ProjectHandle;
            _objectGuid = VisualObject.MetaObject.ObjectGuid;
            DetermineParentObject();
        }
    }

    public void SetOverrideBackgroundColor(Color? c)
    {
        _bgColorOverride = c;
    }

    /// <summary>
    /// Paints as a frame into rect with scaled painting switched on. The previous flag is restored
    /// in finally, so nested or failing calls leave the renderer as it was.
    /// </summary>
    public void PaintScaled(Graphics g, Rectangle rect)
    {
        bool prev = _toplevelScaledPainting;
        try
        {
            _toplevelScaledPainting = true;
            _displayRect = rect;
            Paint2(g, bFromFrame: true);
        }
        finally
        {
            _toplevelScaledPainting = prev;
        }
    }

    public RectangleF TransformRectangle(RectangleF rectOrg)
    {
        return _transformation.TransformRectangle(rectOrg);
    }

    public PointF[] TransformPoints(PointF[] pointsOrg)
    {
        return _transformation.TransformPoints(pointsOrg);
    }

    internal override bool ShowDeviceImage(DeviceImageRenderer deviceImageRenderer)
    {
        return deviceImageRenderer.ShowDeviceImage(bThumbnail: false);
    }

    /// <summary>
    /// Maps element identity plus element-stack context to command streams. Add uses Dictionary.Add
    /// and throws on a key already present, so callers check for an entry first or go through
    /// Update.
    /// </summary>
    private sealed class PaintingCache
    {
        private readonly ElementStack _elementStackRef;

        private readonly Dictionary<PaintingCacheKey, PaintingCacheEntry> _dictElem2Commands = new Dictionary<PaintingCacheKey, PaintingCacheEntry>();

        public PaintingCache(ElementStack elementStackRef)
        {
            _elementStackRef = elementStackRef;
        }

        public void Add(IVisualElem elem, IOfflinePaintCommandStream pcs)
        {
            _dictElem2Commands.Add(new PaintingCacheKey(elem, _elementStackRef), new PaintingCacheEntry(pcs));
        }

        public bool Empty => _dictElem2Commands.Count == 0;

        public void Invalidate()
        {
            _dictElem2Commands.Clear();
        }

        /// <summary>
        /// Replaces the commands of an existing entry and clears its update mark, or adds a new
        /// entry if none exists.
        /// </summary>
        public void Update(IVisualElem elem, IOfflinePaintCommandStream pcs)
        {
            System.Diagnostics.Debug.Assert(elem != null, "elem != null");
            TryGetValue(elem, out var entry);
            if (entry == null)
            {
                Add(elem, pcs);
                return;
            }
            entry.Pcs = pcs;
            entry.MarkedForUpdate = false;
        }

        /// <summary>
        /// With markForUpdate and an existing entry, only the flag is set and the commands are
        /// kept. In every other case the entry, if any, is removed.
        /// </summary>
        public void Invalidate(IVisualElem elem, bool markForUpdate = false)
        {
            if (elem != null)
            {
                bool hasEntry = TryGetValue(elem, out var entry);
                if (markForUpdate && hasEntry)
                {
                    entry.MarkedForUpdate = true;
                }
                else
                {
                    Remove(elem);
                }
            }
        }

        public bool TryGetPaintComands(IVisualElem elem, out IOfflinePaintCommandStream pcs)
        {
            System.Diagnostics.Debug.Assert(elem != null, "elem != null");
            bool hasEntry = TryGetValue(elem, out var entry);
            pcs = null;
            if (hasEntry)
            {
                pcs = entry.Pcs;
            }
            return hasEntry;
        }

        public bool TryGetMarkedForUpdate(IVisualElem elem, out bool markedForUpdate)
        {
            System.Diagnostics.Debug.Assert(elem != null, "elem != null");
            var hasEntry = TryGetValue(elem, out var entry);
            markedForUpdate = false;
            if (hasEntry)
            {
                markedForUpdate = entry.MarkedForUpdate;
            }
            return hasEntry;
        }

        private bool TryGetValue(IVisualElem elem, out PaintingCacheEntry entry)
        {
            PaintingCacheKey key = new PaintingCacheKey(elem, _elementStackRef);
            return _dictElem2Commands.TryGetValue(key, out entry);
        }

        private void Remove(IVisualElem elem)
        {
            PaintingCacheKey key = new PaintingCacheKey(elem, _elementStackRef);
            _dictElem2Commands.Remove(key);
        }
    }

    /// <summary>
    /// Identifies a cached element by its IVisualElem6 id together with the element stack text. The
    /// same element painted inside different frame nestings therefore gets separate entries.
    /// </summary>
    private sealed class PaintingCacheKey
    {
        private string CurrentVisuStack { get; } = "";


        /// <summary>
        /// The cast requires every cached element to implement IVisualElem6. Without an element
        /// stack, the stack text stays empty.
        /// </summary>
        internal PaintingCacheKey(IVisualElem visualElem, ElementStack elementStack)
        {
            VisualElemId = ((IVisualElem6)visualElem).Id;
            if (elementStack != null)
            {
                CurrentVisuStack = elementStack.ToString();
            }
        }

        private int VisualElemId { get; }

        public override bool Equals(object obj)
        {
            if (obj is PaintingCacheKey paintingCacheKey)
            {
                if (VisualElemId != paintingCacheKey.VisualElemId)
                {
                    return false;
                }
                return CurrentVisuStack.Equals(paintingCacheKey.CurrentVisuStack, StringComparison.OrdinalIgnoreCase);
            }
            return false;
        }

        public override int GetHashCode()
        {
            return VisualElemId.GetHashCode() * 17 + CurrentVisuStack.GetHashCode();
        }
    }

    /// <summary>
    /// One cached command stream plus a flag that makes PaintElements redraw the element without
    /// dropping the entry.
    /// </summary>
    private class PaintingCacheEntry
    {
        private IOfflinePaintCommandStream _pcs;

        private bool _forUpdateMarked;

        public PaintingCacheEntry(IOfflinePaintCommandStream pcs)
        {
            _pcs = pcs;
        }

        public IOfflinePaintCommandStream Pcs
        {
            get
            {
                return _pcs;
            }
            set
            {
                _pcs = value;
            }
        }

        public bool MarkedForUpdate
        {
            get
            {
                return _forUpdateMarked;
            }
            set
            {
                _forUpdateMarked = value;
            }
        }
    }
}

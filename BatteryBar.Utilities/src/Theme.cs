/*
 * Represents one battery indicator theme: its metadata, up to five image layers read from a theme
 * XML file, and the current display values (state, percent, text, size). LoadFromFile records the
 * file's directory and name, then parses the document under a lock. Parsing fills the ThemeInfo
 * fields and builds one ThemeElement per recognized layer element, each with this theme as its
 * parent. The setters for display state, percent, text and size raise RefreshImageRequired only
 * when the value actually changes. GetImage and GetFont pick the layer for the current ThemeState,
 * and only GetImage falls back to the default layer. Dispose disposes whichever layers were
 * loaded.
 */
using System;
using System.IO;
using System.Drawing;
using System.Xml;
using System.Globalization;
using System.Xml.XPath;
using System.Security.Permissions;
using System.ComponentModel;
using System.Windows.Forms;
using BatteryBar.Utilities;
using BatteryBar.Utilities.Controls.Themes;

internal class Theme : IDisposable, IThemeParent, IThemeDisplayParent
{
    /// <summary>
    /// Serializes theme file parsing through TimedLock, so two loads on one instance don't
    /// interleave their info and layer assignments.
    /// </summary>
    private object _lockObj = new object();

    private EventHandler _refreshImageRequired;
    /// <summary>
    /// Holds the value read from the theme's winVersion element, exposed through GetIndex and
    /// SetIndex. It stays null until a valid value is read or set.
    /// </summary>
    private ushort? _returnCode;

    /// <summary>
    /// Starts at 100 percent. SetPercent replaces it and raises the refresh event only when the new
    /// value differs by Equals.
    /// </summary>
    private Percent _percent = new Percent(100.0);

    /// <summary>
    /// Backs the default layer, which GetImage also uses as the fallback for every other state.
    /// </summary>
    private ThemeElement _chargeIndicatorImage;
    private ThemeElement _dischargingIndicatorImage;
    private ThemeElement _lowBatteryIndicatorImage;
    private ThemeElement _criticalBatteryIndicatorImage;
    private ThemeElement _chargingdIndicatorImage;

    private ThemeInfo _themeInfo;
    private ThemeState _themeState;
    private DisplayState _displayState;
    private string _text;
    private string _themePath;
    private Size _imageSize;
    private Padding _imagePadding;

    /// <summary>
    /// Combines the new handler onto a snapshot of the delegate and publishes it with
    /// CompareExchange. If another thread changed the field in between, it retries with the fresh
    /// value, so concurrent subscriptions aren't lost without needing a lock.
    /// </summary>
    public event EventHandler RefreshImageRequired
    {
        add
        {
            EventHandler handler = _refreshImageRequired;
            EventHandler assumedHandler;
            do
            {
                assumedHandler = handler;
                EventHandler newHandler = (EventHandler)System.Delegate.Combine(assumedHandler, value);
                handler = System.Threading.Interlocked.CompareExchange(ref _refreshImageRequired, newHandler, assumedHandler);
            }
            while (handler != assumedHandler);
        }
        remove
        {
            // Mirrors add: removes the handler from a snapshot and retries until CompareExchange
            // finds the field unchanged.
            EventHandler handler = _refreshImageRequired;
            EventHandler assumedHandler;
            do
            {
                assumedHandler = handler;
                EventHandler newHandler = (EventHandler)System.Delegate.Remove(assumedHandler, value);
                handler = System.Threading.Interlocked.CompareExchange(ref _refreshImageRequired, newHandler, assumedHandler);
            }
            while (handler != assumedHandler);
        }
    }

    protected Theme()
    {
        // Every theme starts with an empty ThemeInfo, so LoadFromFile can write into GetInfo()
        // without a null check.
        SetInfo(new ThemeInfo());
    }

    public Theme(string themeFilename) : this()
    {
        // Throws FileNotFoundException if the file is absent and rethrows XmlException if its
        // content is malformed.
        LoadFromFile(themeFilename);
    }

    public virtual ushort? GetIndex()
    {
        return _returnCode;
    }

    public virtual void SetIndex(ushort? value)
    {
        _returnCode = value;
    }

    public ThemeElement GetDefaultLayer()
    {
        return _chargeIndicatorImage;
    }

    public void SetDefaultLayer(ThemeElement value)
    {
        _chargeIndicatorImage = value;
    }

    public ThemeElement GetDischargingLayer()
    {
        return _dischargingIndicatorImage;
    }

    public void SetDischargingLayer(ThemeElement value)
    {
        _dischargingIndicatorImage = value;
    }

    public ThemeElement GetLowBatteryLayer()
    {
        return _lowBatteryIndicatorImage;
    }

    public void SetLowBatteryLayer(ThemeElement value)
    {
        _lowBatteryIndicatorImage = value;
    }

    public ThemeElement GetCriticalBatteryLayer()
    {
        return _criticalBatteryIndicatorImage;
    }

    public void SetCriticalBatteryLayer(ThemeElement value)
    {
        _criticalBatteryIndicatorImage = value;
    }

    public ThemeElement GetChargingLayer()
    {
        return _chargingdIndicatorImage;
    }

    public void SetChargingLayer(ThemeElement value)
    {
        _chargingdIndicatorImage = value;
    }

    public ThemeInfo GetInfo()
    {
        return _themeInfo;
    }

    protected void SetInfo(ThemeInfo themeInfo)
    {
        _themeInfo = themeInfo;
    }

    public ThemeState GetState()
    {
        return _themeState;
    }

    public void SetState(ThemeState value)
    {
        _themeState = value;
    }

    public DisplayState DisplayState
    {
        get { return _displayState; }
    }

    public void SetDisplayState(DisplayState value)
    {
        // Setting the same state again is ignored, so repeated updates don't trigger redraws.
        if (_displayState != value)
        {
            _displayState = value;
            OnRefreshImageRequired();
        }
    }

    public Percent Percent
    {
        get { return _percent; }
    }

    public void SetPercent(Percent value)
    {
        if (!_percent.Equals(value))
        {
            _percent = value;
            OnRefreshImageRequired();
        }
    }

    public string Text
    {
        get { return _text; }
    }

    public void SetText(string value)
    {
        // Strings compare by value, so setting identical text, or null again, raises nothing.
        if (_text != value)
        {
            _text = value;
            OnRefreshImageRequired();
        }
    }

    public string ThemePath
    {
        get { return _themePath; }
    }

    private void SetThemePath(string value)
    {
        _themePath = value;
    }

    public Size Size
    {
        get { return _imageSize; }
    }

    public void SetSize(Size value)
    {
        if (!_imageSize.Equals(value))
        {
            _imageSize = value;
            OnRefreshImageRequired();
        }
    }

    public Padding GetPadding()
    {
        return _imagePadding;
    }

    public void SetPadding(Padding value)
    {
        // Unlike the size, text, percent and display-state setters, a padding change raises no
        // refresh event.
        _imagePadding = value;
    }

    public Bitmap GetImage()
    {
        Bitmap img = null;
        // Non-default states fall back to the default layer when their own layer is missing or has
        // no cached image, and an unlisted state also ends at the default layer. Example: state
        // LowBattery in a file without LowBatteryLayerElement yields the default layer's image.
        // Default returns directly, giving null if no default layer exists.
        switch (GetState())
        {
            case ThemeState.Discharging:
                img = (GetDischargingLayer() == null ? null : GetDischargingLayer().GetCachedImage());
                break;
            case ThemeState.LowBattery:
                img = (GetLowBatteryLayer() == null ? null : GetLowBatteryLayer().GetCachedImage());
                break;
            case ThemeState.CriticalBattery:
                img = (GetCriticalBatteryLayer() == null ? null : GetCriticalBatteryLayer().GetCachedImage());
                break;
            case ThemeState.Charging:
                img = (GetChargingLayer() == null ? null : GetChargingLayer().GetCachedImage());
                break;
            case ThemeState.Default:
                return (GetDefaultLayer() == null ? null : GetDefaultLayer().GetCachedImage());
        }
        if (img == null)
        {
            img = (GetDefaultLayer() == null ? null : GetDefaultLayer().GetCachedImage());
        }
        return img;
    }

    public Font GetFont()
    {
        // Unlike GetImage, there is no fallback: a missing layer for the current state gives null
        // even if a default layer exists.
        switch (GetState())
        {
            case ThemeState.Discharging:
                return GetDischargingLayer() == null ? null : GetDischargingLayer().GetTextFont();
            case ThemeState.LowBattery:
                return GetLowBatteryLayer() == null ? null : GetLowBatteryLayer().GetTextFont();
            case ThemeState.CriticalBattery:
                return GetCriticalBatteryLayer() == null ? null : GetCriticalBatteryLayer().GetTextFont();
            case ThemeState.Charging:
                return GetChargingLayer() == null ? null : GetChargingLayer().GetTextFont();
            case ThemeState.Default:
            default:
                return GetDefaultLayer() == null ? null : GetDefaultLayer().GetTextFont();
        }
    }

    protected virtual void OnRefreshImageRequired()
    {
        // Copies the field first, so a concurrent remove between the null check and the call can't
        // leave it null.
        EventHandler handler = _refreshImageRequired;
        if (handler != null)
        {
            handler(this, EventArgs.Empty);
        }
    }

    public void LoadFromFile(string themeFilename)
    {
        // Checked before any field changes, so a missing file leaves the path and info untouched.
        if (!File.Exists(themeFilename))
        {
            throw new FileNotFoundException("Theme file was not found");
        }

        // ThemePath is the file's directory: Themes\Blue\theme.xml gives Themes\Blue.
        SetThemePath(Path.GetDirectoryName(themeFilename));
        GetInfo().ThemeFilename = themeFilename;

        LoadThemeSettingsFile(themeFilename);
    }

    private void LoadThemeSettingsFile(string themeFilename)
    {
        string elementName = null;

        using (TimedLock.Lock(_lockObj))
        {
            // Load the theme file
            XmlDocument themeDoc = new XmlDocument();
            // A null resolver stops XmlDocument from fetching external DTDs or entities referenced
            // by the file.
            themeDoc.XmlResolver = null;
            try
            {
                themeDoc.Load(themeFilename);

                // Only direct children of the root are examined. A repeated element overwrites the
                // earlier value. An empty element has a null FirstChild, and the resulting
                // exception is not caught by the XmlException handler below.
                foreach (XmlNode topNode in themeDoc.DocumentElement.ChildNodes)
                {
                    XmlNode node = topNode;
                    elementName = node.Name;
                    switch (elementName)
                    {
                        case "date":
                            // Parsed with invariant formatting, and a value without an offset is
                            // taken as local time. An unparsable value throws FormatException out
                            // of the load.
                            GetInfo().Date = DateTime.Parse(node.FirstChild.Value, System.Globalization.DateTimeFormatInfo.InvariantInfo, System.Globalization.DateTimeStyles.AssumeLocal);
                            break;
                        case "description":
                            GetInfo().Description = node.FirstChild.Value;
                            break;
                        case "name":
                            GetInfo().Name = node.FirstChild.Value;
                            break;
                        case "version":
                            // Version needs a dotted numeric string such as 1.2 or 1.2.3.4.
                            // Anything else throws and ends the load.
                            GetInfo().Version = new Version(node.FirstChild.Value);
                            break;
                        case "winVersion":
                            // A non-numeric or out-of-range winVersion is only logged and leaves
                            // the index unchanged.
                            try
                            {
                                // For example "6" sets index 6, while "70000" exceeds the ushort
                                // maximum of 65535 and is dropped.
                                SetIndex(Convert.ToUInt16(node.FirstChild.Value));
                            }
                            catch (Exception ex) when (ex is FormatException || ex is OverflowException)
                            {
                                DebugLog.LogException(DebugLog.LogLevel.Warning, ex);
                            }
                            break;
                        case "author":
                            GetInfo().Author = node.FirstChild.Value;
                            break;
                        case "LayersElement":
                            // Each recognized layer child is handed to ThemeElement as its own XML
                            // fragment, with this theme as parent. A repeated layer name replaces
                            // the earlier element without disposing it, and unknown names are
                            // skipped.
                            if (node.HasChildNodes)
                            {
                                foreach (XmlNode layerNode in node.ChildNodes)
                                {
                                    elementName = layerNode.Name;
                                    switch (elementName)
                                    {
                                        case "DefaultLayerElement":
                                            SetDefaultLayer(new ThemeElement(layerNode.OuterXml, this));
                                            break;
                                        case "DischargingLayerElement":
                                            SetDischargingLayer(new ThemeElement(layerNode.OuterXml, this));
                                            break;
                                        case "LowBatteryLayerElement":
                                            SetLowBatteryLayer(new ThemeElement(layerNode.OuterXml, this));
                                            break;
                                        case "CriticalBatteryLayerElement":
                                            SetCriticalBatteryLayer(new ThemeElement(layerNode.OuterXml, this));
                                            break;
                                        case "ChargingLayerElement":
                                            SetChargingLayer(new ThemeElement(layerNode.OuterXml, this));
                                            break;
                                        default:
                                            break;
                                    }
                                }
                            }
                            break;
                        default:
                            break;
                    }
                }

            }
            catch (XmlException ex)
            {
                // An XmlException from Load happens before the loop, so nothing has been assigned.
                // It is logged at Critical level and rethrown to the caller.
                DebugLog.LogException(DebugLog.LogLevel.Critical, ex);
                throw;
            }
        }
    }

    /// <summary>
    /// Cleanup
    /// </summary>
    public void Dispose()
    {
        // Disposes each loaded layer. The layer fields still reference the disposed elements
        // afterward, so GetImage and GetFont would reach disposed layers.
        if (GetDefaultLayer() != null)
        {
            GetDefaultLayer().Dispose();
        }
        if (GetDischargingLayer() != null)
        {
            GetDischargingLayer().Dispose();
        }
        if (GetLowBatteryLayer() != null)
        {
            GetLowBatteryLayer().Dispose();
        }
        if (GetCriticalBatteryLayer() != null)
        {
            GetCriticalBatteryLayer().Dispose();
        }
        if (GetChargingLayer() != null)
        {
            GetChargingLayer().Dispose();
        }
    }
}

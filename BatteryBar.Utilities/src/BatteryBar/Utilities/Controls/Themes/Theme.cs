/*
 * Represents one battery theme loaded from an XML file: five State objects, one per battery
 * condition, plus the text, percent, size and display state that go with them. Load checks the
 * path and records its directory and full name, then LoadFile parses the document under a lock,
 * passing each state element's outer XML and this theme to a new State. GetImage and GetFont pick
 * the State that matches the current ThemeState, and only GetImage falls back to the default
 * state. The value setters raise RefreshImageRequired only on a real change, and Dispose releases
 * every State that was loaded.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Xml;

namespace BatteryBar.Utilities.Controls.Themes
{
    internal class Theme : IThemeParent, IThemeDisplayParent, IDisposable
    {
        /// <summary>
        /// Gives every theme a ThemeInfo before any loading, so Load can write the file name into
        /// it and LoadFile the metadata without a null check.
        /// </summary>
        protected Theme()
        {
            SetThemeInfo(new ThemeInfo());
        }

        /// <summary>
        /// Any exception from Load aborts construction, so an instance built this way has read its
        /// whole file; a missing file surfaces as FileNotFoundException.
        /// </summary>
        public Theme(string themePath)
            : this()
        {
            Load(themePath);
        }

        /// <summary>
        /// Serializes LoadFile so that two loads on the same instance cannot interleave their state
        /// assignments; the getters and setters do not take this lock.
        /// </summary>
        private readonly object _LockObject = new object();

        private EventHandler _RefreshImageRequired;

        /// <summary>
        /// The Synchronized accessors lock on this instance, so concurrent subscribe and
        /// unsubscribe calls cannot lose a handler during the non-atomic delegate combine.
        /// </summary>
        public event EventHandler RefreshImageRequired
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                _RefreshImageRequired += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                _RefreshImageRequired -= value;
            }
        }

        private DisplayState _DisplayState;
        /// <summary>
        /// Reports 100 until SetPercent supplies a different value.
        /// </summary>
        private Percent _Percent = new Percent(100);
        private string _Text;
        /// <summary>
        /// Holds the theme's directory, not the file path: Load stores Path.GetDirectoryName here,
        /// and the full path goes to ThemeInfo.ThemeFilename.
        /// </summary>
        private string _FileName;
        private Size _Size;

        /// <summary>
        /// The five state slots stay null until LoadFile finds the matching element, which is why
        /// every reader below checks for null first.
        /// </summary>
        private State _DefaultState;
        public State GetDefaultState()
        {
            return _DefaultState;
        }
        public void SetDefaultState(State value)
        {
            _DefaultState = value;
        }

        private State _DischargingState;
        public State GetDischargingState()
        {
            return _DischargingState;
        }
        public void SetDischargingState(State value)
        {
            _DischargingState = value;
        }

        private State _LowBatteryState;
        public State GetLowBatteryState()
        {
            return _LowBatteryState;
        }
        public void SetLowBatteryState(State value)
        {
            _LowBatteryState = value;
        }

        private State _CriticalBatteryState;
        public State GetCriticalBatteryState()
        {
            return _CriticalBatteryState;
        }
        public void SetCriticalBatteryState(State value)
        {
            _CriticalBatteryState = value;
        }

        private State _ChargingState;
        public State GetChargingState()
        {
            return _ChargingState;
        }
        public void SetChargingState(State value)
        {
            _ChargingState = value;
        }

        private ThemeInfo _ThemeInfo;
        public ThemeInfo GetThemeInfo()
        {
            return _ThemeInfo;
        }
        protected void SetThemeInfo(ThemeInfo value)
        {
            _ThemeInfo = value;
        }

        private ThemeState _ThemeState;
        public ThemeState GetThemeState()
        {
            return _ThemeState;
        }
        /// <summary>
        /// Selects which State GetImage and GetFont read. Unlike SetDisplayState, a change here
        /// raises no RefreshImageRequired.
        /// </summary>
        public void SetThemeState(ThemeState value)
        {
            _ThemeState = value;
        }

        public DisplayState DisplayState
        {
            get
            {
                return _DisplayState;
            }
        }
        /// <summary>
        /// The setters for DisplayState, Percent, Text and Size compare before they assign, so
        /// passing the current value again raises no event. A change raises RefreshImageRequired
        /// synchronously on the calling thread.
        /// </summary>
        public void SetDisplayState(DisplayState value)
        {
            if (_DisplayState != value)
            {
                _DisplayState = value;
                OnRefreshRequired();
            }
        }

        public Percent Percent
        {
            get
            {
                return _Percent;
            }
        }
        public void SetPercent(Percent pct)
        {
            if (!_Percent.Equals(pct))
            {
                _Percent = pct;
                OnRefreshRequired();
            }
        }

        public string Text
        {
            get
            {
                return _Text;
            }
        }
        /// <summary>
        /// Uses string equality, so null and the empty string count as different values and
        /// switching between them raises a refresh.
        /// </summary>
        public void SetText(string value)
        {
            if (_Text != value)
            {
                _Text = value;
                OnRefreshRequired();
            }
        }

        public string ThemePath
        {
            get
            {
                return _FileName;
            }
        }
        private void SetThemePath(string value)
        {
            _FileName = value;
        }

        public Size Size
        {
            get
            {
                return _Size;
            }
        }
        public void SetSize(Size value)
        {
            if (!_Size.Equals(value))
            {
                _Size = value;
                OnRefreshRequired();
            }
        }

        private Padding _Padding;
        public Padding GetPadding()
        {
            return _Padding;
        }
        /// <summary>
        /// Stores the padding without raising a refresh.
        /// </summary>
        public void SetPadding(Padding value)
        {
            _Padding = value;
        }

        /// <summary>
        /// Example: with ThemeState.Charging and no charging element in the file, GetChargingState
        /// is null and currentImage stays null, so the default state's image is returned instead.
        /// The result is null only when both the chosen state and the default state give no image.
        /// </summary>
        public Bitmap GetImage()
        {
            Bitmap currentImage = null;

            switch (GetThemeState())
            {
                case ThemeState.Discharging:
                    currentImage = (GetDischargingState() == null) ? null : GetDischargingState().GetImage();
                    break;
                case ThemeState.LowBattery:
                    currentImage = (GetLowBatteryState() == null) ? null : GetLowBatteryState().GetImage();
                    break;
                case ThemeState.CriticalBattery:
                    currentImage = (GetCriticalBatteryState() == null) ? null : GetCriticalBatteryState().GetImage();
                    break;
                case ThemeState.Charging:
                    currentImage = (GetChargingState() == null) ? null : GetChargingState().GetImage();
                    break;
                case ThemeState.Default:
                default:
                    currentImage = (GetDefaultState() == null) ? null : GetDefaultState().GetImage();
                    break;
            }
            // backup manner
            if (currentImage == null)
            {
                currentImage = (GetDefaultState() == null) ? null : GetDefaultState().GetImage();
            }
            return currentImage;
        }
        /// <summary>
        /// Has no fallback: if the state for the current ThemeState is missing, the result is null
        /// even when the default state has a font.
        /// </summary>
        public Font GetFont()
        {
            switch (GetThemeState())
            {
                case ThemeState.Discharging:
                    return (GetDischargingState() == null) ? null : GetDischargingState().GetFont();
                case ThemeState.LowBattery:
                    return (GetLowBatteryState() == null) ? null : GetLowBatteryState().GetFont();
                case ThemeState.CriticalBattery:
                    return (GetCriticalBatteryState() == null) ? null : GetCriticalBatteryState().GetFont();
                case ThemeState.Charging:
                    return (GetChargingState() == null) ? null : GetChargingState().GetFont();
                case ThemeState.Default:
                default:
                    return (GetDefaultState() == null) ? null : GetDefaultState().GetFont();
            }
        }

        /// <summary>
        /// Subclasses may override this, but subscribers are notified only through this base
        /// implementation.
        /// </summary>
        protected virtual void OnRefreshRequired()
        {
            if (_RefreshImageRequired != null)
            {
                _RefreshImageRequired(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The existence check runs first, so a missing file fails before any field is touched.
        /// ThemePath and ThemeFilename are set before parsing, so if parsing fails they already
        /// point at the new file.
        /// </summary>
        public void Load(string themePath)
        {
            if (!File.Exists(themePath))
            {
                throw new FileNotFoundException("Theme file could not be found!");
            }
            SetThemePath(Path.GetDirectoryName(themePath));
            GetThemeInfo().ThemeFilename = themePath;
            LoadFile(themePath);
        }

        /// <summary>
        /// Walks only the direct children of the root, by element name. Unknown names are skipped
        /// and a repeated element overwrites the earlier value. States set by an earlier load stay
        /// in place when the new file omits them.
        /// </summary>
        private void LoadFile(string themePath)
        {
            lock (_LockObject)
            {
                XmlDocument _themeInfo = new XmlDocument();
                try
                {
                    _themeInfo.Load(themePath);
                    XmlNode _themeNode = _themeInfo.DocumentElement;
                    foreach (XmlNode childNode in _themeNode.ChildNodes)
                    {
                        switch (childNode.Name)
                        {
                            case ThemeElement.AUTHOR:
                                // FirstChild.Value reads the element's first text node. An element
                                // with no content makes FirstChild null and throws
                                // NullReferenceException, which the XmlException handler below
                                // does not catch.
                                GetThemeInfo().Author = childNode.FirstChild.Value;
                                break;
                            case ThemeElement.DATE:
                                // Parsing with the invariant culture makes the file read the same
                                // under any machine locale, and AssumeLocal treats a date without
                                // a zone as local time.
                                GetThemeInfo().Date = DateTime.Parse(childNode.FirstChild.Value, DateTimeFormatInfo.InvariantInfo, DateTimeStyles.AssumeLocal);
                                break;
                            case ThemeElement.DESCRIPTION:
                                GetThemeInfo().Description = childNode.FirstChild.Value;
                                break;
                            case ThemeElement.NAME:
                                GetThemeInfo().Name = childNode.FirstChild.Value;
                                break;
                            case ThemeElement.VERSION:
                                GetThemeInfo().Version = new Version(childNode.FirstChild.Value);
                                break;
                            case ThemeElement.STATES:
                                // Each recognised child becomes a State built from its own outer
                                // XML, so the element's tag is part of what State receives, and
                                // the theme passes itself as the parent.
                                if (childNode.HasChildNodes)
                                {
                                    foreach (XmlNode stateNode in childNode.ChildNodes)
                                    {
                                        switch (stateNode.Name)
                                        {
                                            case ThemeElement.STATES_DEFAULT:
                                                SetDefaultState(new State(stateNode.OuterXml, this));
                                                break;
                                            case ThemeElement.STATES_DISCHARGING:
                                                SetDischargingState(new State(stateNode.OuterXml, this));
                                                break;
                                            case ThemeElement.STATES_LOWBATTERY:
                                                SetLowBatteryState(new State(stateNode.OuterXml, this));
                                                break;
                                            case ThemeElement.STATES_CRITICALBATTERY:
                                                SetCriticalBatteryState(new State(stateNode.OuterXml, this));
                                                break;
                                            case ThemeElement.STATES_CHARGING:
                                                SetChargingState(new State(stateNode.OuterXml, this));
                                                break;
                                        }
                                    }
                                }
                                break;
                        }
                    }
                }
                catch (XmlException ex)
                {
                    // Logs the error and rethrows with a bare throw, so the caller sees the
                    // original exception and stack. Exceptions of other types, such as those from
                    // DateTime.Parse or Version, pass through without being logged.
                    DebugLog.LogException(ex);
                    throw;
                }
            }
        }
        #region IDisposable Members
        /// <summary>
        /// Disposes each non-null state but keeps the references and the event subscribers, so the
        /// getters still return the disposed objects afterwards.
        /// </summary>
        public void Dispose()
        {
            if (GetDefaultState() != null)
            {
                GetDefaultState().Dispose();
            }
            if (GetDischargingState() != null)
            {
                GetDischargingState().Dispose();
            }
            if (GetLowBatteryState() != null)
            {
                GetLowBatteryState().Dispose();
            }
            if (GetCriticalBatteryState() != null)
            {
                GetCriticalBatteryState().Dispose();
            }
            if (GetChargingState() != null)
            {
                GetChargingState().Dispose();
            }
        }
        #endregion
    }
}

/*
 * Builds the built-in skin entirely in code. A static method describes the skin, and the
 * constructor fills the five state slots that the base Theme exposes through paired get and set
 * methods. One fully configured state supplies nine-piece back, front and pressed tiles from
 * embedded resources. The four other states reuse those same tile objects by reference, and each
 * adds its own progress tile whose only image is a state-specific center. That first state must be
 * built before the others, because they read their tiles from it.
 */
namespace BatteryBar.Utilities.Controls.Themes
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using BatteryBar.Utilities.Localization;
    #region DefaultTheme

    /// <summary>
    /// A Theme subclass whose work is all done in the constructor, by pushing State objects into
    /// the base class through the private properties below. The skin is fully populated once the
    /// constructor returns.
    /// </summary>
    internal class DefaultTheme : Theme
    {
        /// <summary>
        /// Static so the skin can be described without building any tiles. It returns a fresh
        /// ThemeInfo on each call, and the constructor hands that result to the base class through
        /// the Info property.
        /// </summary>
        static public ThemeInfo GetThemeInfo()
        {
            ThemeInfo info = new ThemeInfo();
            info.Author = "Selrelia Drataro";
            info.Date = new DateTime(2009, 1, 26);
            info.Description = "The default BatteryBar customizable skin";
            // Picks one of two fixed display names from the current translation's text direction.
            // A right-to-left culture gets the right-to-left name, and every other culture gets
            // the left-to-right one. Only the name varies; the other fields are the same for every
            // culture.
            if (Translate.GetCurrentTranslation().TextInfo.IsRightToLeft)
            {
                info.Name = "البطارية ثلاثة الشريط المتماثل \"الافتراضي\"";
            }
            else
            {
                info.Name = "Symmetrical BarThreeBars Default";
            }
            info.Version = new Version(1, 0);
            return info;
        }

        /// <summary>
        /// Write-only bridge to SetThemeInfo with no getter, so the info can only be pushed in,
        /// here once from the constructor.
        /// </summary>
        private ThemeInfo Info { set { SetThemeInfo(value); } }
        /// <summary>
        /// Each of these private properties maps a local name onto one base-class state slot.
        /// Assigning one stores the State, and reading one calls back into the base for whatever
        /// that slot currently holds.
        /// </summary>
        private State HorizontalScrollBarBatteryStateNormal { get { return GetDefaultState(); } set { SetDefaultState(value); } }
        /// <summary>
        /// Backed by the base class's discharging slot, so what is built under this name is what
        /// GetDischargingState returns.
        /// </summary>
        private State HorizontalScrollBarBatteryStatePowered { get { return GetDischargingState(); } set { SetDischargingState(value); } }
        /// <summary>
        /// Backed by the base class's low-battery slot.
        /// </summary>
        private State HorizontalScrollBarBatteryStateUnknown { get { return GetLowBatteryState(); } set { SetLowBatteryState(value); } }
        /// <summary>
        /// Backed by the base class's critical-battery slot.
        /// </summary>
        private State HorizontalScrollBarBatteryStateNoBattery { get { return GetCriticalBatteryState(); } set { SetCriticalBatteryState(value); } }
        /// <summary>
        /// Backed by the base class's charging slot.
        /// </summary>
        private State HorizontalScrollBarBatteryStateCharging { get { return GetChargingState(); } set { SetChargingState(value); } }

        /// <summary>
        /// Runs in a fixed order: theme info, then Normal, then Powered, Unknown, Charging and
        /// NoBattery. Each later state reads its back, front, hover and pressed tiles from Normal
        /// through a getter that calls into the base class. Normal therefore has to be stored
        /// before those reads, or they would not see its tiles.
        /// </summary>
        public DefaultTheme()
        {
            Info = GetThemeInfo();

            // Each State gets the theme as its display parent. It takes size, percent, text and
            // display state from the theme and subscribes to the theme's RefreshImageRequired
            // event.
            HorizontalScrollBarBatteryStateNormal = new State(this);
            // A null font makes State.GetFont fall back to the global Setting.Font, so text in
            // this skin follows that setting instead of a fixed font.
            HorizontalScrollBarBatteryStateNormal.SetFont(null);
            // Empty padding makes the text rectangle the full size of the control. State shifts it
            // one pixel for the shadow pass, or two when pressed.
            HorizontalScrollBarBatteryStateNormal.SetTextPadding(Padding.Empty);
            // State uses this colour to fill the text itself, not a background. It is white at
            // alpha 200 out of 255, so the text is about 78 percent opaque.
            HorizontalScrollBarBatteryStateNormal.SetBGColor(Color.FromArgb(200, 255, 255, 255));
            // With transparency on, State first draws the text in black at alpha 180, one pixel
            // right and down, then draws this white text over it.
            HorizontalScrollBarBatteryStateNormal.SetTransparency(true);
            // The back tile is a nine-piece box: four corners, four borders and a center, each
            // loaded from its own embedded resource. Its parent is the Normal state, not the
            // theme.
            HorizontalScrollBarBatteryStateNormal.SetBackTile(new BoxTile(HorizontalScrollBarBatteryStateNormal));
            HorizontalScrollBarBatteryStateNormal.GetBackTile().Margin = Padding.Empty;
            HorizontalScrollBarBatteryStateNormal.GetBackTile().Center = new Tile(DefaultThemeResources.HorizontalScrollBarBatteryStateNormal_BackTile_Center);
            HorizontalScrollBarBatteryStateNormal.GetBackTile().CornerBottomLeft = new Tile(DefaultThemeResources.HorizontalScrollBarBatteryStateNormal_BackTile_CornerBottomLeft);
            HorizontalScrollBarBatteryStateNormal.GetBackTile().CornerBottomRight = new Tile(DefaultThemeResources.HorizontalScrollBarBatteryStateNormal_BackTile_CornerBottomRight);
            HorizontalScrollBarBatteryStateNormal.GetBackTile().CornerTopLeft = new Tile(DefaultThemeResources.HorizontalScrollBarBatteryStateNormal_BackTile_CornerTopLeft);
            HorizontalScrollBarBatteryStateNormal.GetBackTile().CornerTopRight = new Tile(DefaultThemeResources.HorizontalScrollBarBatteryStateNormal_BackTile_CornerTopRight);
            HorizontalScrollBarBatteryStateNormal.GetBackTile().LeftBorder = new Tile(DefaultThemeResources.HorizontalScrollBarBatteryStateNormal_BackTile_LeftBorder);
            HorizontalScrollBarBatteryStateNormal.GetBackTile().RightBorder = new Tile(DefaultThemeResources.HorizontalScrollBarBatteryStateNormal_BackTile_RightBorder);
            HorizontalScrollBarBatteryStateNormal.GetBackTile().TopBorder = new Tile(DefaultThemeResources.HorizontalScrollBarBatteryStateNormal_BackTile_TopBorder);
            HorizontalScrollBarBatteryStateNormal.GetBackTile().BottomBorder = new Tile(DefaultThemeResources.HorizontalScrollBarBatteryStateNormal_BackTile_BottomBorder);
            // The front tile uses the same nine-piece layout. State draws it over the progress bar
            // only while the display state is None.
            HorizontalScrollBarBatteryStateNormal.SetFrontTile(new BoxTile(HorizontalScrollBarBatteryStateNormal));
            HorizontalScrollBarBatteryStateNormal.GetFrontTile().Margin = Padding.Empty;
            HorizontalScrollBarBatteryStateNormal.GetFrontTile().Center = new Tile(DefaultThemeResources.HorizontalScrollBarBatteryStateNormal_FrontTile_Center);
            HorizontalScrollBarBatteryStateNormal.GetFrontTile().CornerBottomLeft = new Tile(DefaultThemeResources.HorizontalScrollBarBatteryStateNormal_FrontTile_CornerBottomLeft);
            HorizontalScrollBarBatteryStateNormal.GetFrontTile().CornerBottomRight = new Tile(DefaultThemeResources.HorizontalScrollBarBatteryStateNormal_FrontTile_CornerBottomRight);
            HorizontalScrollBarBatteryStateNormal.GetFrontTile().CornerTopLeft = new Tile(DefaultThemeResources.HorizontalScrollBarBatteryStateNormal_FrontTile_CornerTopLeft);
            HorizontalScrollBarBatteryStateNormal.GetFrontTile().CornerTopRight = new Tile(DefaultThemeResources.HorizontalScrollBarBatteryStateNormal_FrontTile_CornerTopRight);
            HorizontalScrollBarBatteryStateNormal.GetFrontTile().LeftBorder = new Tile(DefaultThemeResources.HorizontalScrollBarBatteryStateNormal_FrontTile_LeftBorder);
            HorizontalScrollBarBatteryStateNormal.GetFrontTile().RightBorder = new Tile(DefaultThemeResources.HorizontalScrollBarBatteryStateNormal_FrontTile_RightBorder);
            HorizontalScrollBarBatteryStateNormal.GetFrontTile().TopBorder = new Tile(DefaultThemeResources.HorizontalScrollBarBatteryStateNormal_FrontTile_TopBorder);
            HorizontalScrollBarBatteryStateNormal.GetFrontTile().BottomBorder = new Tile(DefaultThemeResources.HorizontalScrollBarBatteryStateNormal_FrontTile_BottomBorder);
            // Hover gets the very same BoxTile object as the front tile, because the setter stores
            // the reference rather than a copy. State draws one or the other depending on display
            // state, so changing the front tile also changes the hover look.
            HorizontalScrollBarBatteryStateNormal.SetHoverTile(HorizontalScrollBarBatteryStateNormal.GetFrontTile());
            // The pressed tile is a separate nine-piece box. State draws it instead of the front
            // tile while the display state is Pressed.
            HorizontalScrollBarBatteryStateNormal.SetPressedTile(new BoxTile(HorizontalScrollBarBatteryStateNormal));
            HorizontalScrollBarBatteryStateNormal.GetPressedTile().Margin = Padding.Empty;
            HorizontalScrollBarBatteryStateNormal.GetPressedTile().Center = new Tile(DefaultThemeResources.HorizontalScrollBarBatteryStateNormal_PressedTile_Center);
            HorizontalScrollBarBatteryStateNormal.GetPressedTile().CornerBottomLeft = new Tile(DefaultThemeResources.HorizontalScrollBarBatteryStateNormal_PressedTile_CornerBottomLeft);
            HorizontalScrollBarBatteryStateNormal.GetPressedTile().CornerBottomRight = new Tile(DefaultThemeResources.HorizontalScrollBarBatteryStateNormal_PressedTile_CornerBottomRight);
            HorizontalScrollBarBatteryStateNormal.GetPressedTile().CornerTopLeft = new Tile(DefaultThemeResources.HorizontalScrollBarBatteryStateNormal_PressedTile_CornerTopLeft);
            HorizontalScrollBarBatteryStateNormal.GetPressedTile().CornerTopRight = new Tile(DefaultThemeResources.HorizontalScrollBarBatteryStateNormal_PressedTile_CornerTopRight);
            HorizontalScrollBarBatteryStateNormal.GetPressedTile().LeftBorder = new Tile(DefaultThemeResources.HorizontalScrollBarBatteryStateNormal_PressedTile_LeftBorder);
            HorizontalScrollBarBatteryStateNormal.GetPressedTile().RightBorder = new Tile(DefaultThemeResources.HorizontalScrollBarBatteryStateNormal_PressedTile_RightBorder);
            HorizontalScrollBarBatteryStateNormal.GetPressedTile().TopBorder = new Tile(DefaultThemeResources.HorizontalScrollBarBatteryStateNormal_PressedTile_TopBorder);
            HorizontalScrollBarBatteryStateNormal.GetPressedTile().BottomBorder = new Tile(DefaultThemeResources.HorizontalScrollBarBatteryStateNormal_PressedTile_BottomBorder);
            // Normal has no progress tile, so State draws no bar for it. This state and the three
            // after it repeat Normal's text settings and add a progress tile.
            HorizontalScrollBarBatteryStatePowered = new State(this);
            HorizontalScrollBarBatteryStatePowered.SetFont(null);
            HorizontalScrollBarBatteryStatePowered.SetTextPadding(Padding.Empty);
            HorizontalScrollBarBatteryStatePowered.SetBGColor(Color.FromArgb(200, 255, 255, 255));
            HorizontalScrollBarBatteryStatePowered.SetTransparency(true);
            // These lines hand over Normal's tile objects, not copies. The back, front, hover and
            // pressed tiles are therefore shared by all five states, and a change to one of those
            // tile objects shows up in every state.
            HorizontalScrollBarBatteryStatePowered.SetBackTile(HorizontalScrollBarBatteryStateNormal.GetBackTile());
            HorizontalScrollBarBatteryStatePowered.SetFrontTile(HorizontalScrollBarBatteryStateNormal.GetFrontTile());
            HorizontalScrollBarBatteryStatePowered.SetHoverTile(HorizontalScrollBarBatteryStateNormal.GetHoverTile());
            HorizontalScrollBarBatteryStatePowered.SetPressedTile(HorizontalScrollBarBatteryStateNormal.GetPressedTile());
            // Unlike the box tiles above, the progress tile is built with the theme as its parent,
            // not the state.
            HorizontalScrollBarBatteryStatePowered.SetProgressTile(new ProgressBarBoxTile(this));
            // State computes the bar width from the width left inside this 2-pixel margin. For a
            // 100-pixel control at 50 percent, ceil((100 - 4) * 0.5) = 48 pixels of bar, and the
            // tile is sized 48 + 4 = 52 pixels wide, plus the border width when the border lies
            // outside.
            HorizontalScrollBarBatteryStatePowered.GetProgressTile().Margin = new Padding(2, 2, 2, 2);
            // Only the center image is set. This resource is the one thing that differs between
            // the four progress-bearing states.
            HorizontalScrollBarBatteryStatePowered.GetProgressTile().Center = new Tile(DefaultThemeResources.HorizontalScrollBarBatteryStatePowered_ProgressTile_Bar_Center);
            // Built exactly like Powered except for the progress center resource; Charging and
            // NoBattery below follow the same pattern.
            HorizontalScrollBarBatteryStateUnknown = new State(this);
            HorizontalScrollBarBatteryStateUnknown.SetFont(null);
            HorizontalScrollBarBatteryStateUnknown.SetTextPadding(Padding.Empty);
            HorizontalScrollBarBatteryStateUnknown.SetBGColor(Color.FromArgb(200, 255, 255, 255));
            HorizontalScrollBarBatteryStateUnknown.SetTransparency(true);
            HorizontalScrollBarBatteryStateUnknown.SetBackTile(HorizontalScrollBarBatteryStateNormal.GetBackTile());
            HorizontalScrollBarBatteryStateUnknown.SetFrontTile(HorizontalScrollBarBatteryStateNormal.GetFrontTile());
            HorizontalScrollBarBatteryStateUnknown.SetHoverTile(HorizontalScrollBarBatteryStateNormal.GetHoverTile());
            HorizontalScrollBarBatteryStateUnknown.SetPressedTile(HorizontalScrollBarBatteryStateNormal.GetPressedTile());
            HorizontalScrollBarBatteryStateUnknown.SetProgressTile(new ProgressBarBoxTile(this));
            HorizontalScrollBarBatteryStateUnknown.GetProgressTile().Margin = new Padding(2, 2, 2, 2);
            HorizontalScrollBarBatteryStateUnknown.GetProgressTile().Center = new Tile(DefaultThemeResources.HorizontalScrollBarBatteryStateUnknown_ProgressTile_Bar_Center);
            HorizontalScrollBarBatteryStateCharging = new State(this);
            HorizontalScrollBarBatteryStateCharging.SetFont(null);
            HorizontalScrollBarBatteryStateCharging.SetTextPadding(Padding.Empty);
            HorizontalScrollBarBatteryStateCharging.SetBGColor(Color.FromArgb(200, 255, 255, 255));
            HorizontalScrollBarBatteryStateCharging.SetTransparency(true);
            HorizontalScrollBarBatteryStateCharging.SetBackTile(HorizontalScrollBarBatteryStateNormal.GetBackTile());
            HorizontalScrollBarBatteryStateCharging.SetFrontTile(HorizontalScrollBarBatteryStateNormal.GetFrontTile());
            HorizontalScrollBarBatteryStateCharging.SetHoverTile(HorizontalScrollBarBatteryStateNormal.GetHoverTile());
            HorizontalScrollBarBatteryStateCharging.SetPressedTile(HorizontalScrollBarBatteryStateNormal.GetPressedTile());
            HorizontalScrollBarBatteryStateCharging.SetProgressTile(new ProgressBarBoxTile(this));
            HorizontalScrollBarBatteryStateCharging.GetProgressTile().Margin = new Padding(2, 2, 2, 2);
            HorizontalScrollBarBatteryStateCharging.GetProgressTile().Center = new Tile(DefaultThemeResources.HorizontalScrollBarBatteryStateCharging_ProgressTile_Bar_Center);
            HorizontalScrollBarBatteryStateNoBattery = new State(this);
            HorizontalScrollBarBatteryStateNoBattery.SetFont(null);
            HorizontalScrollBarBatteryStateNoBattery.SetTextPadding(Padding.Empty);
            HorizontalScrollBarBatteryStateNoBattery.SetBGColor(Color.FromArgb(200, 255, 255, 255));
            HorizontalScrollBarBatteryStateNoBattery.SetTransparency(true);
            HorizontalScrollBarBatteryStateNoBattery.SetBackTile(HorizontalScrollBarBatteryStateNormal.GetBackTile());
            HorizontalScrollBarBatteryStateNoBattery.SetFrontTile(HorizontalScrollBarBatteryStateNormal.GetFrontTile());
            HorizontalScrollBarBatteryStateNoBattery.SetHoverTile(HorizontalScrollBarBatteryStateNormal.GetHoverTile());
            HorizontalScrollBarBatteryStateNoBattery.SetPressedTile(HorizontalScrollBarBatteryStateNormal.GetPressedTile());
            HorizontalScrollBarBatteryStateNoBattery.SetProgressTile(new ProgressBarBoxTile(this));
            HorizontalScrollBarBatteryStateNoBattery.GetProgressTile().Margin = new Padding(2, 2, 2, 2);
            HorizontalScrollBarBatteryStateNoBattery.GetProgressTile().Center = new Tile(DefaultThemeResources.HorizontalScrollBarBatteryStateNoBattery_ProgressTile_Bar_Center);
        }
    }

    #endregion //DefaultTheme
}

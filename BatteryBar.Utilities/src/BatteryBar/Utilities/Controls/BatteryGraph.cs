/*
 * Draws a battery chart that plots the cumulated average time from a TimeEstimate against each
 * charge percent from 0 to 100. It fills the area under the curve with a color gradient and
 * hatches percents that have too little data. All drawing goes into an off-screen bitmap through
 * one reused Graphics, and OnPaint rebuilds it through UpdateInternalImage only when the
 * invalidation flag is set or no bitmap exists; otherwise it just copies the bitmap. A rebuild
 * fills the cumulated-time table and hatched ranges, then draws axis titles, axis labels and
 * chart, and finally the legend. A RechargeTimeEstimate reverses the direction in which time
 * accumulates and switches the fill to a full-to-empty gradient.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.ComponentModel;
using System.ComponentModel.Design;
using BatteryBar.Utilities.Batteries;

namespace BatteryBar.Utilities.Controls {
	/// <summary>
	/// This control draws a graph representing a battery's discharging
	/// and recharching times per percent of charge.
	/// </summary>
	public partial class BatteryGraph : UserControl {
		/// <summary>
		/// Off-screen image that holds the whole rendered chart; it is sized to the client area
		/// when created and is replaced only after ResetResources sets it to null.
		/// </summary>
		private Bitmap _graphBitmap;
		/// <summary>
		/// Graphics bound to _graphBitmap and shared by every drawing helper, so each helper saves
		/// and restores its state; it must be disposed before the bitmap it draws into.
		/// </summary>
		private Graphics _graphOperative;
		/// <summary>
		/// Starts true so that the first paint builds the bitmap; OnPaint clears it after a
		/// rebuild.
		/// </summary>
		private bool _invalidateGraphContent = true;
		/// <summary>
		/// Text brushes are created lazily from the current color the first time they are needed
		/// and kept until ResetResources, so a color change alone does not reach them.
		/// </summary>
		private Brush _axisTitleBrush;
		private Brush _axisLabelBrush;
		private Brush _legendBrush;
		private Brush _chargeLabelBrush;

		/// <summary>
		/// Percent ranges whose estimate has no samples or an average under 1.0; these are drawn
		/// with a checkerboard overlay.
		/// </summary>
		private List<PercentageRelevance> _criticalPercents = new List<PercentageRelevance>();
		/// <summary>
		/// Minutes accumulated up to each percent, indexed 0 to 100; entry k holds the time of
		/// every percent before k in accumulation order, not the time of k itself.
		/// </summary>
		private double[] _cumulatedTimeAtPercent = new double[101];
		/// <summary>
		/// Total of all 101 per-percent averages in minutes; it scales the time axis and also gives
		/// the legend's average battery life.
		/// </summary>
		private double _cumulatedMaximumRange = 0.0;
		// graph colors and settings
		private Color _currentPositionBoxBorderColor = Color.Black;
		private Color _currentPositionBoxFillColor = Color.White;
		private Color _gridOverlayColor = Color.White;
		/// <summary>
		/// Both intensity bytes are used as alpha values, 0 being invisible and 255 opaque.
		/// </summary>
		private byte _gridOverlayIntensity = 50;
		private Color _estimationOverlayColor = Color.DarkGray;
		private byte _estimationOverlayIntensity = 150;
		private Color _criticalLevelsNormalColor = Color.Green;
		private Color _critialLevelsLowColor = Color.DarkOrange;
		private Color _critialLevelsCriticalColor = Color.Red;
		/// <summary>
		/// Low and critical levels are percents; the setters clamp them to 0..100 because they
		/// become gradient positions of 1 - level / 100.
		/// </summary>
		private int _crititalLevelsLowLevel = 30;
		private int _crititalLevelsCriticalLevel = 15;
		private Color _chargeFullColor = Color.LightBlue;
		private Color _chargeEmptyColor = Color.DarkBlue;
		private Color _currentPositionLineColor = Color.White;
		private Color _axisTitleFontColor = Color.Black;
		private string _axisTimeDischargeTitle = "Discharge Time (hour & minutes)";
		private string _axisTimeChargeTitle = "Recharge Time (hour & minutes)";
		private string _axisPercentTitle = "Battery Charge";
		private bool _axisPercentHorizontal = true;
		private Color _axisLabelFontColor = Color.DarkGray;
		private int _axisLabelCount = 10;
		private Color _stateFontColor = Color.DarkOrange;
		private string _stateDischargingText = "(Battery Discharging)";
		private string _stateChargingText = "(Battery Charging)";
		private Color _legendFontColor = Color.Black;
		/// <summary>
		/// Legend texts are composite format strings; {0} receives the percent, the formatted time
		/// or the efficiency value.
		/// </summary>
		private string _legendLevelText = "Current battery level: {0}%";
		private string _legendLifeText = "Average time remaining: {0}";
		private string _legendBatteryTimeText = "Average battery life: {0}";
		private string _legendEficiencyText = "Estimated operating efficiency: {0}%";
		/// <summary>
		/// Used directly as an index into _cumulatedTimeAtPercent, so the setter keeps it within
		/// 0..100.
		/// </summary>
		private int _currentPercentage = 100;

		/// <summary>
		/// Create a new instance of BatteryGraph.
		/// </summary>
		public BatteryGraph() {
			// The font properties carry no DefaultValue, so they are seeded from the control's own
			// Font after designer initialization.
			InitializeComponent();

			this.AxisLabelFont = this.Font;
			this.AxisTitleFont = this.Font;
			this.ChargeStateFont = this.Font;
			this.LegendFont = this.Font;
		}

		/// <summary>
		/// Call this method if you change any appearance properties
		/// so that the graph will be redrawn next time the Paint
		/// method is called.
		/// </summary>
		/// <remarks>
		/// If this method is not called, the graph will not be
		/// redrawn and instead will draw the last resulting bitmap
		/// from the most recent time this method was called.
		/// </remarks>
		public void InvalidateGraphContent() {
			// Only sets the flag and asks Windows for a paint; the costly rebuild happens later in
			// OnPaint, so several property changes in a row cost a single rebuild.
			_invalidateGraphContent = true;
			this.Invalidate();
		}

		/// <summary>
		/// The Graphics is disposed before the bitmap it draws into. The cached brushes are dropped
		/// so that they are re-created with the current colors. Setting the flag makes sure the
		/// next paint rebuilds, and because the bitmap is null it is allocated again at the current
		/// client size.
		/// </summary>
		private void ResetResources() {
			if(_graphOperative != null) {
				_graphOperative.Dispose();
				_graphOperative = null;
			}
			if(_graphBitmap != null) {
				_graphBitmap.Dispose();
				_graphBitmap = null;
			}
			if(_axisTitleBrush != null) {
				_axisTitleBrush.Dispose();
				_axisTitleBrush = null;
			}
			if(_axisLabelBrush != null) {
				_axisLabelBrush.Dispose();
				_axisLabelBrush = null;
			}
			if(_legendBrush != null) {
				_legendBrush.Dispose();
				_legendBrush = null;
			}
			if(_chargeLabelBrush != null) {
				_chargeLabelBrush.Dispose();
				_chargeLabelBrush = null;
			}
			_invalidateGraphContent = true;
		}

		protected override void OnBackColorChanged(System.EventArgs e) {
			// BackColor is used to clear the bitmap and to outline the chart, so the cached image
			// has to be rebuilt.
			InvalidateGraphContent();
			base.OnBackColorChanged(e);
		}

		[System.ComponentModel.DefaultValue(typeof(Color), "White"),
		System.ComponentModel.Category("Current Position"),
		System.ComponentModel.DisplayName("Line Color")]
		public Color CurrentPositionLineColor {
			get {
				return _currentPositionLineColor;
			}
			set {
				// Setters here compare first so that assigning the same value does not force a
				// rebuild; any real change goes through InvalidateGraphContent.
				if(value != _currentPositionLineColor) {
					_currentPositionLineColor = value;
					InvalidateGraphContent();
				}
			}
		}

		[System.ComponentModel.Category("Current Position"),
		System.ComponentModel.DisplayName("Box Border"),
		System.ComponentModel.DefaultValue(typeof(Color), "Black")]
		public Color CurrentPositionBoxBorder {
			get {
				return _currentPositionBoxBorderColor;
			}
			set {
				if(value != _currentPositionBoxBorderColor) {
					_currentPositionBoxBorderColor = value;
					InvalidateGraphContent();
				}
			}
		}

		[System.ComponentModel.Category("Current Position"),
		System.ComponentModel.DisplayName("Box Fill"),
		System.ComponentModel.DefaultValue(typeof(Color), "White")]
		public Color CurrentPositionBoxFill {
			get {
				return _currentPositionBoxFillColor;
			}
			set {
				if(value != _currentPositionBoxFillColor) {
					_currentPositionBoxFillColor = value;
					InvalidateGraphContent();
				}
			}
		}

		[System.ComponentModel.DefaultValue(typeof(Color), "White"),
		System.ComponentModel.Category("Grid Overlay"),
		System.ComponentModel.DisplayName("Grid Overlay Color")]
		public Color GridOverlayColor {
			get {
				return _gridOverlayColor;
			}
			set {
				if(value != _gridOverlayColor) {
					_gridOverlayColor = value;
					InvalidateGraphContent();
				}
			}
		}

		[System.ComponentModel.DefaultValue(typeof(byte), "50"),
		System.ComponentModel.Category("Grid Overlay"),
		System.ComponentModel.DisplayName("Grid Overlay Intensity")]
		public byte GridOverlayIntensity {
			get {
				return _gridOverlayIntensity;
			}
			set {
				if(value != _gridOverlayIntensity) {
					_gridOverlayIntensity = value;
					InvalidateGraphContent();
				}
			}
		}

		[System.ComponentModel.DefaultValue(typeof(Color), "DarkGray"),
		System.ComponentModel.Category("Estimation Overlay"),
		System.ComponentModel.DisplayName("Estimation Overlay Color")]
		public Color EstimationOverlayColor {
			get {
				return _estimationOverlayColor;
			}
			set {
				if(value != _estimationOverlayColor) {
					_estimationOverlayColor = value;
					InvalidateGraphContent();
				}
			}
		}

		[System.ComponentModel.DefaultValue(typeof(byte), "150"),
		System.ComponentModel.Category("Estimation Overlay"),
		System.ComponentModel.DisplayName("Estimation Overlay Intensity")]
		public byte EstimationOverlayIntensity {
			get {
				return _estimationOverlayIntensity;
			}
			set {
				if(value != _estimationOverlayIntensity) {
					_estimationOverlayIntensity = value;
					InvalidateGraphContent();
				}
			}
		}

		[System.ComponentModel.DefaultValue(typeof(Color), "Green"),
		System.ComponentModel.Category("Critical Levels"),
		System.ComponentModel.DisplayName("Normal Color")]
		public Color CriticalLevelsNormalColor {
			get {
				return _criticalLevelsNormalColor;
			}
			set {
				if(value != _criticalLevelsNormalColor) {
					_criticalLevelsNormalColor = value;
					InvalidateGraphContent();
				}
			}
		}

		[System.ComponentModel.DefaultValue(typeof(Color), "DarkOrange"),
		System.ComponentModel.Category("Critical Levels"),
		System.ComponentModel.DisplayName("Low Color")]
		public Color CriticalLevelsLowColor {
			get {
				return _critialLevelsLowColor;
			}
			set {
				if(value != _critialLevelsLowColor) {
					_critialLevelsLowColor = value;
					InvalidateGraphContent();
				}
			}
		}

		[System.ComponentModel.DefaultValue(typeof(Color), "Red"),
		System.ComponentModel.Category("Critical Levels"),
		System.ComponentModel.DisplayName("Critical Color")]
		public Color CriticalLevelsCriticalColor {
			get {
				return _critialLevelsCriticalColor;
			}
			set {
				if(value != _critialLevelsCriticalColor) {
					_critialLevelsCriticalColor = value;
					InvalidateGraphContent();
				}
			}
		}

		[System.ComponentModel.DefaultValue(30),
		System.ComponentModel.Category("Critical Levels"),
		System.ComponentModel.DisplayName("Low Level")]
		public int CriticalLevelsLowLevel {
			get {
				return _crititalLevelsLowLevel;
			}
			set {
				if(value != _crititalLevelsLowLevel) {
					// The value is clamped before storing, so setting 150 stores 100 and setting
					// -5 stores 0.
					_crititalLevelsLowLevel = Math.Max(0, Math.Min(100, value));
					InvalidateGraphContent();
				}
			}
		}

		[System.ComponentModel.DefaultValue(15),
		System.ComponentModel.Category("Critical Levels"),
		System.ComponentModel.DisplayName("Critical Level")]
		public int CriticalLevelsCriticalLevel {
			get {
				return _crititalLevelsCriticalLevel;
			}
			set {
				if(value != _crititalLevelsCriticalLevel) {
					_crititalLevelsCriticalLevel = Math.Max(0, Math.Min(100, value));
					InvalidateGraphContent();
				}
			}
		}

		[System.ComponentModel.DefaultValue(typeof(Color), "LightBlue"),
		System.ComponentModel.Category("Charge Colors"),
		System.ComponentModel.DisplayName("Full Color")]
		public Color ChargeFullColor {
			get {
				return _chargeFullColor;
			}
			set {
				if(value != _chargeFullColor) {
					_chargeFullColor = value;
					InvalidateGraphContent();
				}
			}
		}

		[System.ComponentModel.DefaultValue(typeof(Color), "DarkBlue"),
		System.ComponentModel.Category("Charge Colors"),
		System.ComponentModel.DisplayName("Empty Color")]
		public Color ChargeEmptyColor {
			get {
				return _chargeEmptyColor;
			}
			set {
				if(value != _chargeEmptyColor) {
					_chargeEmptyColor = value;
					InvalidateGraphContent();
				}
			}
		}

		private Font _axisTitleFont;
		[System.ComponentModel.Category("Axis Title"),
		System.ComponentModel.DisplayName("Axis Title Font")]
		public Font AxisTitleFont {
			get {
				return _axisTitleFont;
			}
			set {
				if(value != _axisTitleFont) {
					_axisTitleFont = value;
					InvalidateGraphContent();
				}
			}
		}

		[System.ComponentModel.DefaultValue(typeof(Color), "Black"),
		System.ComponentModel.Category("Axis Title"),
		System.ComponentModel.DisplayName("Axis Title Color")]
		public Color AxisTitleColor {
			get {
				return _axisTitleFontColor;
			}
			set {
				if(value != _axisTitleFontColor) {
					_axisTitleFontColor = value;

					// The axis title brush caches its color, so it must be released here or the
					// old color would keep being used; ResetResources also discards the bitmap.
					ResetResources();
					InvalidateGraphContent();
				}
			}
		}

		[System.ComponentModel.DefaultValue("Discharge Time (hour & minutes)"),
		System.ComponentModel.Category("Axis Title"),
		System.ComponentModel.DisplayName("Axis Discharge Title")]
		public string AxisTimeDischargeTitle {
			get {
				return _axisTimeDischargeTitle;
			}
			set {
				if(value != _axisTimeDischargeTitle) {
					_axisTimeDischargeTitle = value;
					InvalidateGraphContent();
				}
			}
		}

		[System.ComponentModel.DefaultValue("Recharge Time (hour & minutes)"),
		System.ComponentModel.Category("Axis Title"),
		System.ComponentModel.DisplayName("Charge Title")]
		public string AxisTimeChargeTitle {
			get {
				return _axisTimeChargeTitle;
			}
			set {
				if(value != _axisTimeChargeTitle) {
					_axisTimeChargeTitle = value;
					InvalidateGraphContent();
				}
			}
		}

		[System.ComponentModel.DefaultValue("Battery Charge"),
		System.ComponentModel.Category("Axis Title"),
		System.ComponentModel.DisplayName("Axis Percentage Title")]
		public string AxisPercentTitle {
			get {
				return _axisPercentTitle;
			}
			set {
				if(value != _axisPercentTitle) {
					_axisPercentTitle = value;
					InvalidateGraphContent();
				}
			}
		}

		[System.ComponentModel.DefaultValue(true),
		System.ComponentModel.Category("Axis Title"),
		System.ComponentModel.DisplayName("Horizontal Pct")]
		public bool AxisPercentageHorizontal {
			get {
				return _axisPercentHorizontal;
			}
			set {
				if(value != _axisPercentHorizontal) {
					_axisPercentHorizontal = value;
					InvalidateGraphContent();
				}
			}
		}

		private Font _axisLabelFont;
		[System.ComponentModel.Category("Axis Label"),
		System.ComponentModel.DisplayName("Axis Label Font")]
		public Font AxisLabelFont {
			get {
				return _axisLabelFont;
			}
			set {
				if(value != _axisLabelFont) {
					_axisLabelFont = value;
					InvalidateGraphContent();
				}
			}
		}

		[System.ComponentModel.DefaultValue(typeof(Color), "DarkGray"),
		System.ComponentModel.Category("Axis Label"),
		System.ComponentModel.DisplayName("Axis Label Color")]
		public Color AxisLabelColor {
			get {
				return _axisLabelFontColor;
			}
			set {
				if(value != _axisLabelFontColor) {
					_axisLabelFontColor = value;

					ResetResources();
					InvalidateGraphContent();
				}
			}
		}

		[System.ComponentModel.DefaultValue(10),
		System.ComponentModel.Category("Axis Label"),
		System.ComponentModel.DisplayName("Axis Label Count")]
		public int AxisLabelCount {
			get {
				return _axisLabelCount;
			}
			set {
				if(value != _axisLabelCount) {
					// No clamp is applied, but the label drawing divides by this value and reads
					// the last label of each list, so it must be at least 1; with 0 or less the
					// lists stay empty and that index throws.
					_axisLabelCount = value;
					InvalidateGraphContent();
				}
			}
		}

		private Font _chargeLabelFont;
		[System.ComponentModel.Category("Charge State"),
		System.ComponentModel.DisplayName("Charge State Font")]
		public Font ChargeStateFont {
			get {
				return _chargeLabelFont;
			}
			set {
				if(value != _chargeLabelFont) {
					_chargeLabelFont = value;
					InvalidateGraphContent();
				}
			}
		}

		[System.ComponentModel.DefaultValue(typeof(Color), "DarkOrange"),
		System.ComponentModel.Category("Charge State"),
		System.ComponentModel.DisplayName("Charge State Color")]
		public Color ChargeStateColor {
			get {
				return _stateFontColor;
			}
			set {
				if(value != _stateFontColor) {
					_stateFontColor = value;

					ResetResources();
					InvalidateGraphContent();
				}
			}
		}

		[System.ComponentModel.DefaultValue("(Battery Charging)"),
		System.ComponentModel.Category("Charge State"),
		System.ComponentModel.DisplayName("Charging Text")]
		public string ChargeStatusChargingText {
			get {
				return _stateChargingText;
			}
			set {
				if(value != _stateChargingText) {
					_stateChargingText = value;
					InvalidateGraphContent();
				}
			}
		}

		[System.ComponentModel.DefaultValue("(Battery Discharging)"),
		System.ComponentModel.Category("Charge State"),
		System.ComponentModel.DisplayName("Discharging Text")]
		public string ChargeStatusDischargingText {
			get {
				return _stateDischargingText;
			}
			set {
				if(value != _stateDischargingText) {
					_stateDischargingText = value;
					InvalidateGraphContent();
				}
			}
		}

		private Font _legendFont;
		[System.ComponentModel.Category("Legend"),
		System.ComponentModel.DisplayName("Legend Font")]
		public Font LegendFont {
			get {
				return _legendFont;
			}
			set {
				if(value != _legendFont) {
					_legendFont = value;
					InvalidateGraphContent();
				}
			}
		}

		[System.ComponentModel.DefaultValue(typeof(Color), "Black"),
		System.ComponentModel.Category("Legend"),
		System.ComponentModel.DisplayName("Legend Color")]
		public Color LegendColor {
			get {
				return _legendFontColor;
			}
			set {
				if(value != _legendFontColor) {
					_legendFontColor = value;

					ResetResources();
					InvalidateGraphContent();
				}
			}
		}

		[System.ComponentModel.DefaultValue("Current battery level: {0}%"),
		System.ComponentModel.Category("Legend"),
		System.ComponentModel.DisplayName("Current Level Text")]
		public string LegendCurrentLevelText {
			get {
				return _legendLevelText;
			}
			set {
				if(value != _legendLevelText) {
					_legendLevelText = value;
					InvalidateGraphContent();
				}
			}
		}

		[System.ComponentModel.DefaultValue("Average time remaining: {0}"),
		System.ComponentModel.Category("Legend"),
		System.ComponentModel.DisplayName("Average Remaining Text")]
		public string LegendAverageTimeRemainingText {
			get {
				return _legendLifeText;
			}
			set {
				if(value != _legendLifeText) {
					_legendLifeText = value;
					InvalidateGraphContent();
				}
			}
		}

		[System.ComponentModel.DefaultValue("Average battery life: {0}"),
		System.ComponentModel.Category("Legend"),
		System.ComponentModel.DisplayName("Average Life Text")]
		public string LegendAverageBatteryLifeText {
			get {
				return _legendBatteryTimeText;
			}
			set {
				if(value != _legendBatteryTimeText) {
					_legendBatteryTimeText = value;
					InvalidateGraphContent();
				}
			}
		}

		[System.ComponentModel.DefaultValue("Estimated operating efficiency: {0}%"),
		System.ComponentModel.Category("Legend"),
		System.ComponentModel.DisplayName("Estimated Efficiency")]
		public string LegendEstimatedEfficiencyText {
			get {
				return _legendEficiencyText;
			}
			set {
				if(value != _legendEficiencyText) {
					_legendEficiencyText = value;
					InvalidateGraphContent();
				}
			}
		}

		[System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		System.ComponentModel.Browsable(false)]
		public int CurrentPercentage {
			get {
				return _currentPercentage;
			}
			set {
				if(value != _currentPercentage) {
					// Clamped to 0..100 because it indexes the 101-entry cumulated table.
					_currentPercentage = Math.Max(0, Math.Min(100, value));
					InvalidateGraphContent();
				}
			}
		}

		private TimeEstimate _timeEstimate;
		[System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		System.ComponentModel.Browsable(false)]
		internal TimeEstimate TimeEstimate {
			get {
				return _timeEstimate;
			}
			// Setting null unsubscribes from the old estimate and redraws. A new estimate is
			// subscribed only when it differs from the current one, so the same handler instance
			// is never added twice.
			set {
				if(value == null) {
					if(_timeEstimate != null) {
						_timeEstimate.RemoveDataChangedHandler(EstimateChanged);
					}
					_timeEstimate = value;
					InvalidateGraphContent();
				} else if(_timeEstimate != value) {
					// One delegate is created lazily and kept in EstimateChanged, so the instance
					// removed from an old estimate is the same one that was added to it.
					if(EstimateChanged == null) {
						EstimateChanged = new System.EventHandler(this.internal_clhs_EstimateChanged);
					}

					if(_timeEstimate != null) {
						_timeEstimate.RemoveDataChangedHandler(EstimateChanged);
					}
					_timeEstimate = value;
					_timeEstimate.AddDataChangedHandler(EstimateChanged);
					InvalidateGraphContent();
				}
			}
		}

		/// <summary>
		/// Delegate registered with the current TimeEstimate; it stays null until the first
		/// non-null estimate is assigned.
		/// </summary>
		private System.EventHandler EstimateChanged;
		private void internal_clhs_EstimateChanged(object sender, System.EventArgs e) {
			// Any change in the estimate's data redraws the chart from the new averages.
			InvalidateGraphContent();
		}

		protected SizeF InternalMeasureText(string text, Font font, StringFormat sf) {
			// One range covering the whole text makes MeasureCharacterRanges return a single
			// region for the full string.
			sf.SetMeasurableCharacterRanges(new CharacterRange[] { new CharacterRange(0, text.Length) });

			// The layout box is very wide so that the text is not wrapped while it is measured.
			Region[] regions = _graphOperative.MeasureCharacterRanges(text, font, new RectangleF(0, 0, 100000, font.Height), sf);
			SizeF result = new SizeF(0.0f, 0.0f);
			if(regions.Length > 0) {
				RectangleF r = regions[0].GetBounds(_graphOperative);
				// Adding X and Y to the size includes any leading offset, so the result spans from
				// the origin to the far edge of the text and callers can right-align on it.
				result = new SizeF(r.Width + r.X, r.Height + r.Y);
			}
			return result;
		}

		/// <summary>
		/// Draws the percent and time titles along the bottom and left edges and returns the room
		/// they need; WorkArea is passed by ref but not changed here.
		/// </summary>
		protected SizeF DrawAxisTitle(ref RectangleF WorkArea) {
			GraphicsState state = _graphOperative.Save();

			// The time title follows the estimate's kind, and AxisPercentageHorizontal decides
			// which axis gets the percent title.
			string timeTitle = TimeEstimate is RechargeTimeEstimate ? AxisTimeChargeTitle : AxisTimeDischargeTitle;
			string horizontalTitle = AxisPercentageHorizontal ? AxisPercentTitle : timeTitle;
			string verticalTitle = AxisPercentageHorizontal ? timeTitle : AxisPercentTitle;

			SizeF horizontalSize = _graphOperative.MeasureString(horizontalTitle, AxisTitleFont, 0, StringFormat.GenericTypographic);
			SizeF verticalSize = _graphOperative.MeasureString(verticalTitle, AxisTitleFont, 0, StringFormat.GenericTypographic);
			// Width holds the height of the bottom band, that is the horizontal title's height *
			// 1.2 plus 10. Height holds the width of the left band, sized from the vertical title
			// in the same way because that title is rotated.
			SizeF req_size = new SizeF(horizontalSize.Height * 1.2f + 10, verticalSize.Height * 1.2f + 10);
			if(_axisTitleBrush == null) {
				_axisTitleBrush = new SolidBrush(this.AxisTitleColor);
			}

			// draw horizontal string
			_graphOperative.TranslateTransform(WorkArea.Left + (WorkArea.Width / 2),
				WorkArea.Bottom - ((req_size.Width) / 2));
			// The origin is moved to the center of the bottom band, so offsetting by half the text
			// size centers the title there.
			_graphOperative.DrawString(horizontalTitle, AxisTitleFont, _axisTitleBrush,
				new PointF(-horizontalSize.Width / 2, -horizontalSize.Height / 2));
			_graphOperative.ResetTransform();

			// draw vertical string
			_graphOperative.TranslateTransform(WorkArea.Left + (req_size.Height / 2),
				WorkArea.Top + (WorkArea.Height / 2));
			// A -90 degree rotation makes the left title read from bottom to top, and it is again
			// centered on the translated origin.
			_graphOperative.RotateTransform(-90.0f);
			_graphOperative.DrawString(verticalTitle, AxisTitleFont, _axisTitleBrush,
				new PointF(-verticalSize.Width / 2, -verticalSize.Height / 2));
			_graphOperative.ResetTransform();

			_graphOperative.Restore(state);
			return req_size;
		}

		/// <summary>
		/// Builds one time label and one percent label per step, places them on the axes chosen by
		/// AxisPercentageHorizontal, and then replaces WorkArea with the plot rectangle left inside
		/// the labels.
		/// </summary>
		protected void DrawGraphAxisLabels(ref RectangleF WorkArea) {
			GraphicsState state = _graphOperative.Save();

			TimeEstimate estimate = TimeEstimate;
			bool invertedX = estimate is RechargeTimeEstimate;

			if(_axisLabelBrush == null) {
				_axisLabelBrush = new SolidBrush(this.AxisLabelColor);
			}

			// draw axis numbers
			List<AxisMarkData> horiz_data = new List<AxisMarkData>();
			List<AxisMarkData> vert_data = new List<AxisMarkData>();
			for(int n = 0; n < AxisLabelCount; n++) {
				AxisMarkData data = new AxisMarkData();

				// time string
				TimeSpan t = TimeSpan.FromMinutes(_cumulatedMaximumRange * (n + 1) / AxisLabelCount);
				data.Text = TimeToString.SecondsToString((int)t.TotalSeconds, false, false);
				data.TextSize = _graphOperative.MeasureString(data.Text, AxisLabelFont, 0, StringFormat.GenericTypographic);
				if(AxisPercentageHorizontal) {
					vert_data.Add(data);
				} else {
					horiz_data.Add(data);
				}

				// percentage string
				data = new AxisMarkData();
				if(invertedX) {
					// For recharge, percent labels rise with n: with 10 labels they read 10, 20,
					// ... 100. The "0%" format turns 0.1 into "10%", and the % sign is then
					// stripped.
					data.Text = string.Format("{0:0%}", (double)(n + 1) / AxisLabelCount).Replace("%", string.Empty);
					data.TextSize = _graphOperative.MeasureString(data.Text, AxisLabelFont, 0, StringFormat.GenericTypographic);
					if(AxisPercentageHorizontal) {
						horiz_data.Add(data);
					} else {
						vert_data.Add(data);
					}
				} else {
					// For discharge, percent labels fall with n: with 10 labels they read 90, 80,
					// ... 0, which matches the chart where 100% sits at the axis origin.
					data.Text = string.Format("{0:0%}", (double)(AxisLabelCount - n - 1) / AxisLabelCount).Replace("%", string.Empty);
					data.TextSize = _graphOperative.MeasureString(data.Text, AxisLabelFont, 0, StringFormat.GenericTypographic);
					if(AxisPercentageHorizontal) {
						horiz_data.Add(data);
					} else {
						vert_data.Add(data);
					}
				}
			}

			RectangleF label_range = RectangleF.Empty;
			float max_hheight = 0f, max_vwidth = 0f;
			foreach(AxisMarkData data in horiz_data) {
				max_hheight = Math.Max(max_hheight, data.TextSize.Height);
			}
			foreach(AxisMarkData data in vert_data) {
				max_vwidth = Math.Max(max_vwidth, data.TextSize.Width);
			}

			// The last label on each axis is centered on the plot's far edge, so half its size
			// plus 4 pixels is kept free beyond that edge.
			float xoffset = horiz_data[horiz_data.Count - 1].TextSize.Width / 2 + 4;
			float yoffset = vert_data[vert_data.Count - 1].TextSize.Height / 2 + 4;

			// The plot keeps the widest vertical label plus 5 pixels on the left and the tallest
			// horizontal label plus 5 pixels at the bottom, with the half-label margins on the
			// right and top.
			label_range = new RectangleF(WorkArea.X + max_vwidth + 5, WorkArea.Y + yoffset,
				WorkArea.Width - max_vwidth - 5 - xoffset,
				WorkArea.Height - max_hheight - 5 - yoffset);

			float step;
			// The labels divide the range into AxisLabelCount steps, one label for each fraction
			// they show.
			step = label_range.Width / AxisLabelCount;

			// draw the horizontal axis numbers
			_graphOperative.TranslateTransform(label_range.Left, (float)WorkArea.Bottom);
			// Each label first moves one step right, so the first sits at one step from the plot's
			// left edge and the last sits at its right edge; labels are centered horizontally with
			// their bottom on WorkArea.Bottom.
			foreach(AxisMarkData data in horiz_data) {
				_graphOperative.TranslateTransform(step, 0.0f);
				_graphOperative.DrawString(data.Text, AxisLabelFont, _axisLabelBrush,
					new PointF(-data.TextSize.Width / 2,
						-data.TextSize.Height));
			}
			_graphOperative.ResetTransform();

			step = label_range.Height / AxisLabelCount;
			// draw the vertical axis numbers, bottom to top
			_graphOperative.TranslateTransform((float)WorkArea.Left, label_range.Bottom);
			// Vertical labels step upward from the plot bottom and are left-aligned at the work
			// area's left edge, so the widest one ends 5 pixels before the plot.
			foreach(AxisMarkData data in vert_data) {
				_graphOperative.TranslateTransform(0.0f, -step);
				_graphOperative.DrawString(data.Text, AxisLabelFont, _axisLabelBrush,
					new PointF(0.0f, (-data.TextSize.Height / 2)));
			}
			_graphOperative.ResetTransform();

			// Callers receive the reduced rectangle and must draw the chart inside it.
			WorkArea = label_range;
			_graphOperative.Restore(state);
		}

		protected void DrawLegendString(string Text, Font TextFont, Brush TextBrush, float LegendSpacing) {
			// Each legend line is right-aligned on the current origin and then moves the origin
			// down by its height plus LegendSpacing. The translation stays in the shared Graphics,
			// so consecutive calls stack lines, and DrawLegend's Restore removes the accumulated
			// offset.
			StringFormat f = StringFormat.GenericTypographic;

			SizeF stringsize = InternalMeasureText(Text, TextFont, f);
			_graphOperative.DrawString(Text, TextFont, TextBrush, new PointF(-stringsize.Width, 0f), f);
			_graphOperative.TranslateTransform(0f, stringsize.Height + LegendSpacing);
		}

		protected void DrawLegend(ref RectangleF WorkArea) {
			GraphicsState state = _graphOperative.Save();
			if(_legendBrush == null) {
				_legendBrush = new SolidBrush(this.LegendColor);
			}
			if(_chargeLabelBrush == null) {
				_chargeLabelBrush = new SolidBrush(this.ChargeStateColor);
			}

			SizeF headersize = SizeF.Empty;
			float spacer;
			spacer = 3f;

			// The origin starts 8 pixels inside the right edge at the top, so the lines stack
			// downward from the top-right corner.
			_graphOperative.TranslateTransform(WorkArea.Right - 8f, WorkArea.Top);

			// The efficiency value is always 100 in this method.
			int eficency = 100;

			TimeSpan remtime = new TimeSpan();
			TimeSpan battime = new TimeSpan();

			if(TimeEstimate != null) {
				// Remaining time is the cumulated time at the current percent; for example, when
				// every percent averages 60, at 50% discharging it is 50 minutes. Without an
				// estimate both spans stay zero.
				remtime = TimeSpan.FromMinutes(_cumulatedTimeAtPercent[CurrentPercentage]);
				battime = TimeSpan.FromMinutes(_cumulatedMaximumRange);
			}

			DrawLegendString(string.Format(LegendCurrentLevelText,
				CurrentPercentage), LegendFont, _legendBrush, spacer);
			DrawLegendString(string.Format(LegendAverageTimeRemainingText,
				TimeToString.SecondsToString((int)remtime.TotalSeconds, false, false)), LegendFont, _legendBrush, spacer);
			DrawLegendString(string.Format(LegendAverageBatteryLifeText,
				TimeToString.SecondsToString((int)battime.TotalSeconds, false, false)), LegendFont, _legendBrush, spacer);
			DrawLegendString(string.Format(LegendEstimatedEfficiencyText,
				eficency), LegendFont, _legendBrush, spacer);

			// The charging text appears only for a RechargeTimeEstimate; a null estimate or any
			// other estimate shows the discharging text.
			DrawLegendString(((TimeEstimate != null) && (TimeEstimate is RechargeTimeEstimate)) ?
				ChargeStatusChargingText : ChargeStatusDischargingText, ChargeStateFont, _chargeLabelBrush, spacer);

			_graphOperative.Restore(state);
		}

		protected void DrawGraph(ref RectangleF WorkArea) {
			GraphicsState state = _graphOperative.Save();
			bool invertedAxis = TimeEstimate is RechargeTimeEstimate;

			// Labels are always drawn, even when there is no data to chart, and they shrink
			// WorkArea to the plot area used below.
			DrawGraphAxisLabels(ref WorkArea);
			// With a null estimate the range is 0, and for any total under 0.1 minutes nothing
			// more is drawn, which also keeps the divisions by the range below away from zero.
			if(_cumulatedMaximumRange < 0.1)
				return;

			GraphicsPath gp_chart = new GraphicsPath();
			gp_chart.FillMode = FillMode.Winding;
			// The outline starts along the bottom edge from left to right, then follows 101 curve
			// points starting at the bottom-right corner, and returns to the bottom-left corner to
			// close the area under the curve.
			gp_chart.AddLine(WorkArea.Left, WorkArea.Bottom, WorkArea.Right, WorkArea.Bottom);
			PointF pos_last = new PointF(WorkArea.Right, WorkArea.Bottom),
				pos_curr = new PointF();

			for(int n = 0; n <= 100; n++) {
				if(invertedAxis) {
					if(AxisPercentageHorizontal) {
						// Recharge with percent horizontal: percent p = 100 - n lands at x = Left
						// + Width * p / 100, and its height is its cumulated time over the total
						// range.
						pos_curr = new PointF(WorkArea.Right - WorkArea.Width * n / 100,
							WorkArea.Bottom - WorkArea.Height * (float)_cumulatedTimeAtPercent[100 - n] / (float)_cumulatedMaximumRange);
					} else {
						pos_curr = new PointF(WorkArea.Left + WorkArea.Width * (float)_cumulatedTimeAtPercent[n] / (float)_cumulatedMaximumRange,
							WorkArea.Bottom - WorkArea.Height * n / 100);
					}
				} else {
					if(AxisPercentageHorizontal) {
						// Discharge with percent horizontal: percent n is drawn from the right
						// edge leftward, so 0% is at the right with zero time and 100% is at the
						// left with the largest cumulated time.
						pos_curr = new PointF(WorkArea.Right - WorkArea.Width * n / 100,
							WorkArea.Bottom - WorkArea.Height * (float)_cumulatedTimeAtPercent[n] / (float)_cumulatedMaximumRange);
					} else {
						// Discharge with percent vertical: height n stands for percent 100 - n, so
						// 100% is at the bottom and time grows to the right.
						pos_curr = new PointF(WorkArea.Left + WorkArea.Width * (float)_cumulatedTimeAtPercent[100 - n] / (float)_cumulatedMaximumRange,
							WorkArea.Bottom - WorkArea.Height * n / 100);
					}
				}
				gp_chart.AddLine(pos_last.X, pos_last.Y, pos_curr.X, pos_curr.Y);
				pos_last = pos_curr;
			}
			gp_chart.AddLine(pos_last.X, pos_last.Y, WorkArea.Left, WorkArea.Bottom);
			gp_chart.CloseFigure();
			// Clipping to the outline confines the gradient and the hatching below to the area
			// under the curve.
			_graphOperative.SetClip(new Region(gp_chart), CombineMode.Replace);

			LinearGradientBrush gp_content = null;
			ColorBlend cb = null;
			if(invertedAxis) {
				if(AxisPercentageHorizontal) {
					// The White end colors are placeholders; InterpolationColors below replaces
					// them. The 5-pixel overrun puts the gradient ends just outside the plot.
					gp_content = new LinearGradientBrush(
						new System.Drawing.Point((int)WorkArea.Right + 5, 0),
						new System.Drawing.Point((int)WorkArea.Left - 5, 0),
						Color.White, Color.White);
				} else {
					gp_content = new LinearGradientBrush(
						new System.Drawing.Point(0, (int)WorkArea.Top - 5),
						new System.Drawing.Point(0, (int)WorkArea.Bottom + 5),
						Color.White, Color.White);
				}
				cb = new ColorBlend(2);
				// Recharge uses a plain blend from the full color at gradient start (the 100%
				// side) to the empty color at its end.
				cb.Colors[0] = ChargeFullColor;
				cb.Colors[1] = ChargeEmptyColor;
				cb.Positions[0] = 0f;
				cb.Positions[1] = 1f;
			} else {
				if(AxisPercentageHorizontal) {
					gp_content = new LinearGradientBrush(
						new System.Drawing.Point((int)WorkArea.Left - 5, 0),
						new System.Drawing.Point((int)WorkArea.Right + 5, 0),
						Color.White, Color.White);
				} else {
					gp_content = new LinearGradientBrush(
						new System.Drawing.Point(0, (int)WorkArea.Bottom + 5),
						new System.Drawing.Point(0, (int)WorkArea.Top - 5),
						Color.White, Color.White);
				}

				cb = new ColorBlend(4);
				// Discharge stays in the normal color from 100% down to the low level, fades to
				// the low color by the critical level, and reaches the critical color at 0%. With
				// low 30 and critical 15 the positions are 0, 0.7, 0.85 and 1.
				cb.Colors[0] = CriticalLevelsNormalColor;
				cb.Colors[1] = CriticalLevelsNormalColor;
				cb.Colors[2] = CriticalLevelsLowColor;
				cb.Colors[3] = CriticalLevelsCriticalColor;

				cb.Positions[0] = 0f;
				cb.Positions[1] = 1f - CriticalLevelsLowLevel / 100.0f;
				// When the critical level is not below the low level, the third stop is placed
				// halfway between the low stop and the end so that the positions keep ascending;
				// for example, low 15 and critical 30 give 0.85 and 0.925.
				if(CriticalLevelsLowLevel > CriticalLevelsCriticalLevel) {
					cb.Positions[2] = 1f - CriticalLevelsCriticalLevel / 100.0f;
				} else {
					cb.Positions[2] = (cb.Positions[1] + 1) / 2.0f;
				}
				cb.Positions[3] = 1f;
			}

			gp_content.InterpolationColors = cb;
			_graphOperative.FillRectangle(gp_content, new RectangleF(WorkArea.Left, WorkArea.Top, WorkArea.Width, WorkArea.Height));
			gp_content.Dispose();

			// estimability hatching
			HatchBrush hb = new HatchBrush(HatchStyle.LargeCheckerBoard, Color.FromArgb(EstimationOverlayIntensity / 2, Color.Black), Color.FromArgb(EstimationOverlayIntensity, EstimationOverlayColor));
			foreach(PercentageRelevance pr in _criticalPercents) {
				if(invertedAxis) {
					if(AxisPercentageHorizontal) {
						// Each hatched range uses the same percent-to-position mapping as the
						// curve in that orientation, and the clip limits it to the filled area.
						_graphOperative.FillRectangle(hb, new RectangleF(WorkArea.Left + WorkArea.Width * pr.PercentStart / 100,
							WorkArea.Top, WorkArea.Width * pr.PercentLength / 100, WorkArea.Height));
					} else {
						_graphOperative.FillRectangle(hb, new RectangleF(WorkArea.Left,
							WorkArea.Bottom - WorkArea.Height * (pr.PercentStart + pr.PercentLength) / 100,
							WorkArea.Width, WorkArea.Height * pr.PercentLength / 100));
					}
				} else {
					if(AxisPercentageHorizontal) {
						_graphOperative.FillRectangle(hb, new RectangleF(WorkArea.Right - WorkArea.Width * (pr.PercentStart + pr.PercentLength) / 100,
							WorkArea.Top, WorkArea.Width * pr.PercentLength / 100, WorkArea.Height));
					} else {
						_graphOperative.FillRectangle(hb, new RectangleF(WorkArea.Left,
							WorkArea.Top + WorkArea.Height * (pr.PercentStart) / 100,
							WorkArea.Width, WorkArea.Height * pr.PercentLength / 100));
					}
				}
			}

			_graphOperative.ResetClip();
			// The outline is stroked after the clip is removed in a semi-transparent background
			// color, once at 1 pixel and once at 2 pixels, to soften the curve's edge.
			_graphOperative.DrawPath(new Pen(Color.FromArgb(150, this.BackColor), 1f), gp_chart);
			_graphOperative.DrawPath(new Pen(Color.FromArgb(150, this.BackColor), 2f), gp_chart);

			_graphOperative.CompositingMode = CompositingMode.SourceOver;

			// grid overlay lines
			float hstep, vstep;
			// The grid always has 10 divisions, independent of AxisLabelCount, so grid lines and
			// labels coincide only when the count is 10. Lines are drawn at n = 1..10, so they
			// reach the right and top edges but not the left and bottom ones.
			hstep = WorkArea.Width / 10;
			vstep = WorkArea.Height / 10;

			for(int n = 1; n < 11; n++) {
				Pen p = new Pen(Color.FromArgb(GridOverlayIntensity, GridOverlayColor), 2.0f);
				_graphOperative.DrawLine(p, WorkArea.Left + hstep * n, WorkArea.Bottom, WorkArea.Left + hstep * n, WorkArea.Top);
				_graphOperative.DrawLine(p, WorkArea.Left, WorkArea.Bottom - vstep * n, WorkArea.Right, WorkArea.Bottom - vstep * n);
				p.Dispose();
			}

			_graphOperative.CompositingMode = CompositingMode.SourceOver;
			Pen line_pen = new Pen(this.CurrentPositionLineColor);
			line_pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;

			PointF pt = PointF.Empty;

			// The marker position uses the same mapping as the curve, so it lies on the curve at
			// CurrentPercentage.
			if(AxisPercentageHorizontal) {
				if(invertedAxis) {
					pt = new PointF(WorkArea.Left + WorkArea.Width * CurrentPercentage / 100,
						WorkArea.Bottom -
							WorkArea.Height * (float)_cumulatedTimeAtPercent[CurrentPercentage] / (float)_cumulatedMaximumRange);
				} else {
					pt = new PointF(WorkArea.Left + WorkArea.Width * (100 - CurrentPercentage) / 100,
						WorkArea.Bottom -
							WorkArea.Height * (float)_cumulatedTimeAtPercent[CurrentPercentage] / (float)_cumulatedMaximumRange);
				}
			} else {
				if(invertedAxis) {
					pt = new PointF(WorkArea.Left + WorkArea.Width * (float)_cumulatedTimeAtPercent[CurrentPercentage] / (float)_cumulatedMaximumRange,
						WorkArea.Bottom -
							WorkArea.Height * CurrentPercentage / 100);
				} else {
					pt = new PointF(WorkArea.Left + WorkArea.Width * (float)_cumulatedTimeAtPercent[CurrentPercentage] / (float)_cumulatedMaximumRange,
						WorkArea.Bottom -
							WorkArea.Height * (100 - CurrentPercentage) / 100);
				}
			}

			// Dashed guides run from the bottom edge up to the point and from the left edge across
			// to it.
			_graphOperative.DrawLine(line_pen, pt.X, WorkArea.Bottom, pt.X, pt.Y);
			_graphOperative.DrawLine(line_pen, WorkArea.Left, pt.Y, pt.X, pt.Y);

			_graphOperative.TranslateTransform(pt.X, pt.Y);
			// A 4x4 square rotated 45 degrees around the point draws a small diamond marker.
			_graphOperative.RotateTransform(45.0f);
			_graphOperative.FillRectangle(new SolidBrush(this.CurrentPositionBoxFill), -2, -2, 4, 4);
			_graphOperative.DrawRectangle(new Pen(this.CurrentPositionBoxBorder), -2, -2, 4, 4);

			_graphOperative.Restore(state);
		}

		/// <summary>
		/// Rebuilds the whole cached image; OnPaint calls it only when content was invalidated or
		/// the bitmap is missing.
		/// </summary>
		protected void UpdateInternalImage() {
			/* allocate RAM for temp picture */
			if(_graphBitmap == null) {
				// The bitmap matches the client size; a zero-width or zero-height client area
				// makes the Bitmap constructor throw.
				_graphBitmap = new Bitmap(this.ClientRectangle.Width, this.ClientRectangle.Height);
			}
			if(_graphOperative == null) {
				_graphOperative = Graphics.FromImage(_graphBitmap);
			}

			// The same Graphics is reused across rebuilds, so its transform and rendering settings
			// are reset to plain pixels before each drawing pass.
			_graphOperative.ResetTransform();
			_graphOperative.PageUnit = GraphicsUnit.Pixel;
			_graphOperative.PageScale = 1.0f;
			_graphOperative.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
			_graphOperative.CompositingMode = CompositingMode.SourceOver;
			_graphOperative.SmoothingMode = SmoothingMode.HighQuality;
			_graphOperative.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
			_graphOperative.Clear(this.BackColor);

			int n, hratio;
			double prevtotal = 0;
			SizeF sf;
			RectangleF WorkArea = new RectangleF(0, 0, _graphBitmap.Width, _graphBitmap.Height);

			// The hatched ranges are recomputed from scratch on every rebuild.
			_criticalPercents.Clear();

			#region get cumulated average times per percent, and total time range
			prevtotal = 0;
			bool invertedAxis = TimeEstimate is RechargeTimeEstimate;

			for(n = 0; n <= 100; n++) {
				// Discharge accumulates from 0% upward, and recharge from 100% downward, so the
				// cumulated time always means the time spent reaching that percent from the far
				// end.
				hratio = invertedAxis ? 100 - n : n;

				// The running total is stored before this percent's own time is added, so the
				// first visited percent gets 0. Totals are divided by 60 here and later read as
				// minutes.
				_cumulatedTimeAtPercent[hratio] = prevtotal / 60;
				if(TimeEstimate != null) {
					double time = TimeEstimate.GetAverageTime(hratio);

					prevtotal += time;

					// Each percent with no samples or an average below 1.0 becomes a one-percent
					// range to hatch.
					if(TimeEstimate.GetSampleCount(hratio) == 0 || time < 1.0) {
						_criticalPercents.Add(new PercentageRelevance(hratio, 1));
					}
				}
			}
			#endregion
			// This total also includes the time of the last percent visited, which is not stored
			// in any table entry; with 60 for every percent it gives 101 minutes while entry 100
			// holds 100.
			_cumulatedMaximumRange = prevtotal / 60;

			if(TimeEstimate != null) {
				if(invertedAxis) {
					// Recharge adds ranges from 100 downward, so the list is reversed into
					// ascending order before merging.
					_criticalPercents.Reverse();
				}

				for(n = 0; n < _criticalPercents.Count - 1; ) {
					// Neighbors merge when they touch or overlap. The merged length runs from the
					// first start through the next start, so ranges 10 and 11 become 10 with
					// length 2, and then adding 12 gives length 3. The index is not advanced after
					// a merge, so longer runs keep growing.
					if(_criticalPercents[n].PercentStart + _criticalPercents[n].PercentLength >= _criticalPercents[n + 1].PercentStart) {
						// merge with next
						_criticalPercents[n].PercentLength = _criticalPercents[n + 1].PercentStart - _criticalPercents[n].PercentStart + 1;
						_criticalPercents.RemoveAt(n + 1);
					} else {
						n++;
					}
				}
			}

			#region draw axis titles
			// The returned size says how much room the axis titles took.
			sf = DrawAxisTitle(ref WorkArea);
			#endregion
			// The title bands and 5-pixel margins are cut from the left and bottom, plus 5 pixels
			// at the top, before labels and chart are drawn.
			WorkArea = new RectangleF(WorkArea.X + sf.Width, WorkArea.Y + 5,
				WorkArea.Width - sf.Width - 5,
				WorkArea.Height - sf.Height - 5);

			#region draw battery graph
			DrawGraph(ref WorkArea);
			#endregion

			// area after all drawings
			WorkArea = new RectangleF(0f, 0f, _graphBitmap.Width - 6f, _graphBitmap.Height - 6f);

			#region draw legend
			// The legend is positioned against the full bitmap inset by 6 pixels, not against the
			// plot rectangle.
			DrawLegend(ref WorkArea);
			#endregion
		}

		protected override void OnResize(System.EventArgs e) {
			// Disposing the bitmap here makes the next paint allocate one at the new client size.
			ResetResources();
			InvalidateGraphContent();
			base.OnResize(e);
		}

		/// <summary>
		/// Left empty because OnPaint draws a client-sized bitmap over the whole area, so erasing
		/// first would only add a second paint.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e) {
		}

		protected override void OnPaint(PaintEventArgs e) {
			// The flag is cleared only after a rebuild has finished, so the next paint without
			// changes just copies the cached image.
			if(_invalidateGraphContent || _graphBitmap == null) {
				UpdateInternalImage();
				_invalidateGraphContent = false;
			}

			e.Graphics.DrawImage(_graphBitmap, 0, 0, _graphBitmap.Width, _graphBitmap.Height);
			base.OnPaint(e);
		}

		protected override void Dispose(bool disposing) {
			if(disposing && (components != null)) {
				components.Dispose();
			}
			if(disposing) {
				// Releases the Graphics, bitmap and cached brushes only on an explicit dispose,
				// not from finalization.
				ResetResources();
			}
			base.Dispose(disposing);
		}
	}
}

/*
 * Shows a battery's stored discharge or recharge time profile as a graph, chosen by device, power
 * scheme and direction. On Load the form fills the device list from TimeEstimateStore's known
 * names and preselects the first battery that has a unique ID, choosing discharge or recharge by
 * whether it is charging. It then fills the scheme list with <None> followed by the enumerated
 * schemes, and only after that wires the selection handlers, so filling the lists does not redraw
 * the graph. deviceCombo_SelectedIndexChanged is the one refresh path, and the scheme combo, the
 * radio buttons and Load all route to it. Battery status events move the chart's marker and the
 * track bar unless history browsing is on, in which case the track bar drives the marker; closing
 * the form unregisters those handlers and clears the chart's estimate.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using BatteryBar.Utilities.Localization;
using BatteryBar.Utilities.Settings;
using BatteryBar.Utilities.Win32;
using BatteryBar.Utilities.Batteries;
using BatteryBar.Utilities.Controls;

namespace BatteryBar.Utilities.Controls
{
	/// <summary>
	/// Provides an interface for the user to view the discharge/charge
	/// time profile for a battery.
	/// </summary>
	public class BatteryProfileDetailsForm : Form
	{
		/// <summary>
		/// Disposed together with the form, but only when it is not null.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		/// <summary>
		/// Draws the selected TimeEstimate; its CurrentPercentage marker follows either live
		/// battery status or indexBar.
		/// </summary>
		private BatteryGraph chart1;
		private TableLayoutPanel bodyTable;
		private GroupBox selectionBox;
		private TableLayoutPanel selectionTable;
		/// <summary>
		/// Index 0 is always "&lt;None&gt;", meaning a battery with no power scheme; later entries
		/// are scheme names.
		/// </summary>
		private ComboBox chooseProfileCombo;
		private Label chooseSchemeLabel;
		/// <summary>
		/// Holds names from TimeEstimateStore, which are compared with each battery's UniqueID.
		/// </summary>
		private ComboBox deviceCombo;
		private Label chooseProfileLabel;
		/// <summary>
		/// Only dischargeButton's CheckedChanged is handled; the two buttons share a parent, so
		/// toggling either one raises it.
		/// </summary>
		private RadioButton rechargeButton;
		private RadioButton dischargeButton;
		private TableLayoutPanel footerTable;
		/// <summary>
		/// Load binds indexBar.Enabled to this box's Checked state, and while it is checked, live
		/// status no longer moves the marker.
		/// </summary>
		private CheckBox enableBrowseCheck;
		/// <summary>
		/// Ranges from 0 to 100, matching the percentage that HandleBatteryStatusChanged clamps.
		/// </summary>
		private TrackBar indexBar;

		#region Constructor(s) And Methods Called Directly By Constructors

		#region BatteryProfileDetailsForm()

		/// <summary>
		/// Creates a new instance of the <see cref="T:BatteryBar.Utilities.Controls.BatteryProfileDetailsForm"></see>
		/// class.
		/// </summary>
		public BatteryProfileDetailsForm()
		{
			DebugLog.LogMethod();

			// default to using the default font instead
			// of the actual desktop font
			this.Font = SerializableFont.GetDefaultFont();

			// The form's Font is set first so that controls which do not set their own font
			// inherit it.
			this.InitializeComponent();

			Icon = BatteryBar.Utilities.Properties.Resources.laptopBatteryIcon;

			// These replace the Verdana fonts from InitializeComponent; Load later replaces them
			// again with base and bold fonts.
			chart1.LegendFont = SerializableFont.GetDefaultFont();
			chart1.ChargeStateFont = SerializableFont.GetDefaultFont();

			chart1.DoubleClick += this.chart1_DoubleClick;

			// Overrides the designer's value of 30 with the user's low-battery setting.
			chart1.CriticalLevelsCriticalLevel = Setting.BatteryLowPercent;

		}

		#endregion

		#region chart1_DoubleClick(object sender, EventArgs e)

		/// <summary>
		/// Handles the DoubleClick event of the chart1 control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="T:System.EventArgs"></see> instance containing the event data.</param>
		private void chart1_DoubleClick(object sender, EventArgs e)
		{
			DebugLog.LogMethod();

			// Each double-click flips the horizontal axis between percentage and the other scale.
			this.chart1.AxisPercentageHorizontal = !this.chart1.AxisPercentageHorizontal;
		}

		#endregion

		#region Dispose(bool disposing)

		/// <summary>
		/// Releases the resources used by the form.
		/// </summary>
		/// <param name="disposing">true to release managed resources as well.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion

		#region InitializeComponent()

		/// <summary>
		/// Creates and lays out the form's controls.
		/// </summary>
		private void InitializeComponent()
		{
			this.bodyTable = new TableLayoutPanel();
			this.selectionBox = new GroupBox();
			this.selectionTable = new TableLayoutPanel();
			this.chooseProfileCombo = new ComboBox();
			this.chooseSchemeLabel = new Label();
			this.deviceCombo = new ComboBox();
			this.chooseProfileLabel = new Label();
			this.rechargeButton = new RadioButton();
			this.dischargeButton = new RadioButton();
			this.footerTable = new TableLayoutPanel();
			this.enableBrowseCheck = new CheckBox();
			this.indexBar = new TrackBar();
			this.chart1 = new BatteryGraph();

			this.bodyTable.SuspendLayout();
			this.selectionBox.SuspendLayout();
			this.selectionTable.SuspendLayout();
			this.footerTable.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.indexBar)).BeginInit();
			this.SuspendLayout();

			#region bodyTable
			this.bodyTable.AutoSize = true;
			this.bodyTable.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.bodyTable.ColumnCount = 1;
			this.bodyTable.ColumnStyles.Add(new ColumnStyle());
			this.bodyTable.Controls.Add(this.selectionBox, 0, 0);
			this.bodyTable.Dock = DockStyle.Top;
			this.bodyTable.Location = new Point(8, 8);
			this.bodyTable.Name = "bodyTable";
			this.bodyTable.RowCount = 1;
			this.bodyTable.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
			this.bodyTable.Size = new Size(393, 85);
			this.bodyTable.TabIndex = 4;
			#endregion

			#region selectionBox
			this.selectionBox.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
				| AnchorStyles.Left)
				| AnchorStyles.Right)));
			this.selectionBox.AutoSize = true;
			this.selectionBox.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.selectionBox.Controls.Add(this.selectionTable);
			this.selectionBox.Location = new Point(3, 3);
			this.selectionBox.Name = "selectionBox";
			this.selectionBox.Size = new Size(387, 79);
			this.selectionBox.TabIndex = 0;
			this.selectionBox.TabStop = false;
			this.selectionBox.Text = "Select Profile";
			#endregion

			#region selectionTable
			this.selectionTable.AutoSize = true;
			this.selectionTable.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.selectionTable.ColumnCount = 3;
			this.selectionTable.ColumnStyles.Add(new ColumnStyle());
			this.selectionTable.ColumnStyles.Add(new ColumnStyle());
			this.selectionTable.ColumnStyles.Add(new ColumnStyle());
			this.selectionTable.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
			this.selectionTable.Controls.Add(this.chooseProfileCombo, 1, 1);
			this.selectionTable.Controls.Add(this.chooseSchemeLabel, 0, 1);
			this.selectionTable.Controls.Add(this.deviceCombo, 1, 0);
			this.selectionTable.Controls.Add(this.chooseProfileLabel, 0, 0);
			this.selectionTable.Controls.Add(this.rechargeButton, 2, 1);
			this.selectionTable.Controls.Add(this.dischargeButton, 2, 0);
			this.selectionTable.Dock = DockStyle.Fill;
			this.selectionTable.Location = new Point(3, 16);
			this.selectionTable.Name = "selectionTable";
			this.selectionTable.RowCount = 3;
			this.selectionTable.RowStyles.Add(new RowStyle());
			this.selectionTable.RowStyles.Add(new RowStyle());
			this.selectionTable.RowStyles.Add(new RowStyle(SizeType.Absolute, 6F));
			this.selectionTable.Size = new Size(381, 60);
			this.selectionTable.TabIndex = 4;
			#endregion

			#region chooseProfileCombo
			this.chooseProfileCombo.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
				| AnchorStyles.Left)
				| AnchorStyles.Right)));
			this.chooseProfileCombo.DropDownStyle = ComboBoxStyle.DropDownList;
			this.chooseProfileCombo.FormattingEnabled = true;
			this.chooseProfileCombo.Location = new Point(91, 30);
			this.chooseProfileCombo.Name = "chooseProfileCombo";
			this.chooseProfileCombo.Size = new Size(208, 21);
			this.chooseProfileCombo.TabIndex = 3;
			#endregion

			#region chooseSchemeLabel
			this.chooseSchemeLabel.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom)
				| AnchorStyles.Left)));
			this.chooseSchemeLabel.AutoSize = true;
			this.chooseSchemeLabel.Location = new Point(3, 27);
			this.chooseSchemeLabel.Name = "chooseSchemeLabel";
			this.chooseSchemeLabel.Size = new Size(82, 27);
			this.chooseSchemeLabel.TabIndex = 2;
			this.chooseSchemeLabel.Text = "Power scheme:";
			this.chooseSchemeLabel.TextAlign = ContentAlignment.MiddleLeft;
			#endregion

			#region deviceCombo
			this.deviceCombo.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
				| AnchorStyles.Left)
				| AnchorStyles.Right)));
			this.deviceCombo.DropDownStyle = ComboBoxStyle.DropDownList;
			this.deviceCombo.FormattingEnabled = true;
			this.deviceCombo.Location = new Point(91, 3);
			this.deviceCombo.Name = "deviceCombo";
			this.deviceCombo.Size = new Size(208, 21);
			this.deviceCombo.TabIndex = 1;
			#endregion

			#region chooseProfileLabel
			this.chooseProfileLabel.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom)
				| AnchorStyles.Left)));
			this.chooseProfileLabel.AutoSize = true;
			this.chooseProfileLabel.Location = new Point(3, 0);
			this.chooseProfileLabel.Name = "chooseProfileLabel";
			this.chooseProfileLabel.Size = new Size(39, 27);
			this.chooseProfileLabel.TabIndex = 0;
			this.chooseProfileLabel.Text = "Device:";
			this.chooseProfileLabel.TextAlign = ContentAlignment.MiddleLeft;
			#endregion

			#region rechargeButton
			this.rechargeButton.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom)
				| AnchorStyles.Left)));
			this.rechargeButton.AutoSize = true;
			this.rechargeButton.Location = new Point(305, 30);
			this.rechargeButton.Name = "rechargeButton";
			this.rechargeButton.Size = new Size(72, 21);
			this.rechargeButton.TabIndex = 5;
			this.rechargeButton.Text = "Discharge";
			this.rechargeButton.UseVisualStyleBackColor = true;
			#endregion

			#region dischargeButton
			this.dischargeButton.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom)
				| AnchorStyles.Left)));
			this.dischargeButton.AutoSize = true;
			this.dischargeButton.Checked = true;
			this.dischargeButton.Location = new Point(305, 3);
			this.dischargeButton.Name = "dischargeButton";
			this.dischargeButton.Size = new Size(73, 21);
			this.dischargeButton.TabIndex = 6;
			this.dischargeButton.TabStop = true;
			this.dischargeButton.Text = "Recharge";
			this.dischargeButton.UseVisualStyleBackColor = true;
			#endregion

			#region footerTable
			this.footerTable.AutoSize = true;
			this.footerTable.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.footerTable.ColumnCount = 2;
			this.footerTable.ColumnStyles.Add(new ColumnStyle());
			this.footerTable.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 263F));
			this.footerTable.Controls.Add(this.enableBrowseCheck, 0, 0);
			this.footerTable.Controls.Add(this.indexBar, 1, 0);
			this.footerTable.Dock = DockStyle.Bottom;
			this.footerTable.Location = new Point(8, 488);
			this.footerTable.Name = "footerTable";
			this.footerTable.RowCount = 1;
			this.footerTable.RowStyles.Add(new RowStyle());
			this.footerTable.Size = new Size(393, 34);
			this.footerTable.TabIndex = 5;
			#endregion

			#region enableBrowseCheck
			this.enableBrowseCheck.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
				| AnchorStyles.Left)
				| AnchorStyles.Right)));
			this.enableBrowseCheck.AutoSize = true;
			this.enableBrowseCheck.Location = new Point(3, 3);
			this.enableBrowseCheck.Name = "enableBrowseCheck";
			this.enableBrowseCheck.Size = new Size(124, 28);
			this.enableBrowseCheck.TabIndex = 8;
			this.enableBrowseCheck.Text = "Browse history";
			this.enableBrowseCheck.UseVisualStyleBackColor = true;
			#endregion

			#region indexBar
			this.indexBar.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
				| AnchorStyles.Left)
				| AnchorStyles.Right)));
			this.indexBar.AutoSize = false;
			this.indexBar.Location = new Point(133, 3);
			this.indexBar.Maximum = 100;
			this.indexBar.Name = "indexBar";
			this.indexBar.Size = new Size(257, 28);
			this.indexBar.TabIndex = 7;
			this.indexBar.TickFrequency = 10;
			#endregion

			#region chart1
			this.chart1.AxisLabelFont = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.chart1.AxisTitleFont = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.chart1.BackColor = SystemColors.Window;
			this.chart1.BorderStyle = BorderStyle.FixedSingle;
			this.chart1.ChargeStateFont = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.chart1.ChargeStatusChargingText = String.Empty;
			this.chart1.ChargeStatusDischargingText = String.Empty;
			this.chart1.CriticalLevelsCriticalLevel = 30;
			this.chart1.CriticalLevelsLowLevel = 50;
			this.chart1.Dock = DockStyle.Fill;
			this.chart1.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.chart1.LegendEstimatedEfficiencyText = String.Empty;
			this.chart1.LegendFont = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.chart1.Location = new Point(8, 93);
			this.chart1.Name = "chart1";
			this.chart1.Size = new Size(393, 395);
			this.chart1.TabIndex = 0;
			#endregion

			#region BatteryProfileDetailsForm
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = AutoScaleMode.Dpi;
			this.AutoSize = true;
			this.ClientSize = new Size(409, 530);
			this.Controls.Add(this.chart1);
			this.Controls.Add(this.footerTable);
			this.Controls.Add(this.bodyTable);
			this.Name = "BatteryProfileDetailsForm";
			this.Padding = new Padding(8);
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "Battery Profile Details";
			this.FormClosed += delegate(object sender, FormClosedEventArgs e)
			{
				if (this.chart1 != null)
				{
					this.chart1.DoubleClick -= this.chart1_DoubleClick;
					this.chart1.TimeEstimate = null;
				}

				foreach (IProfiledBattery battery in BatteryBar.Utilities.Batteries.BatteryManager.Instance.GetBatteries())
				{
					if (battery != null)
					{
						battery.UnregisterForBatteryStatus(this.HandleBatteryStatusChanged);
					}
				}
			};

			this.Load += delegate(object sender, EventArgs e)
			{
				Size maxSize = new Size();
				DebugLog.LogMethod();

				// set fonts for controls
				Font baseFont = SerializableFont.GetDefaultFont();
				Font boldFont = new Font(baseFont, FontStyle.Bold);
				this.chart1.AxisTitleFont = baseFont;
				this.chart1.AxisLabelFont = baseFont;
				this.chart1.LegendFont = baseFont;
				this.chart1.ChargeStateFont = boldFont;

				this.InitializationMethod();

				Size box = selectionBox.PreferredSize;
				if (box.Width > maxSize.Width)
				{
					maxSize = box;
				}

				this.Width = maxSize.Width + 40;
				DebugLog.Log(DebugLog.LogLevel.Info, "this.Width: " + this.Width);

				DebugLog.Log(DebugLog.LogLevel.Info, "Data binding indexBar.Value to enableBrowseCheck.Checked.");
				indexBar.DataBindings.Add("Enabled", enableBrowseCheck, "Checked");

				// first find the current selection
				string currentSelection = String.Empty;
				bool currentState = false;

				DebugLog.Log(DebugLog.LogLevel.Info, "Computing currentSelection.");
				if (BatteryManager.Instance.GetBatteries() != null && BatteryManager.Instance.GetBatteries().Count > 0)
				{
					foreach (IProfiledBattery battery in BatteryManager.Instance.GetBatteries())
					{
						if (battery != null && !String.IsNullOrEmpty(battery.UniqueID))
						{
							currentSelection = battery.UniqueID;
							currentState = battery.Status.SimplePowerState == BatteryStatusPowerState.Charging;

							// got one
							break;
						}
					}
				}

				// add devices to combo
				DebugLog.Log(DebugLog.LogLevel.Info, "Enumerating via BatteryManager.");
				deviceCombo.Items.Clear();
				if (TimeEstimateStore.GetKnownNames() != null && TimeEstimateStore.GetKnownNames().Count > 0)
				{
					foreach (string s in TimeEstimateStore.GetKnownNames())
					{
						deviceCombo.Items.Add(s);
						if (!String.IsNullOrEmpty(currentSelection) && s == currentSelection)
						{
							// we've found the current device
							try
							{
								deviceCombo.SelectedItem = s;
								dischargeButton.Checked = !currentState;
								rechargeButton.Checked = currentState;

								dischargeButton_CheckedChanged(null, EventArgs.Empty);
							}
							catch (Exception xa)
							{
								DebugLog.LogException(DebugLog.LogLevel.Critical, xa, "Unable to set the currently configured battery item.");
							}
						}
					}
				}

				DebugLog.Log(DebugLog.LogLevel.Info, "Selecting " + "[Local System Battery]" + " from name list.");
				if (deviceCombo.SelectedIndex < 0 && deviceCombo.Items.Count > 0)
				{ deviceCombo.SelectedIndex = 0; }

				// add profiles to combo
				string activeProfile = String.Empty;
				try
				{ activeProfile = PowerSchemeNative.GetActiveScheme().Name; }
				catch (Exception xa)
				{
					DebugLog.LogException(DebugLog.LogLevel.Critical, xa, "Unable to get the currently configured scheme.");
				}

				chooseProfileCombo.Items.Clear();
				chooseProfileCombo.Items.Add("<None>");
				chooseProfileCombo.SelectedIndex = 0;

				try
				{
					foreach (ItemIdentity pScheme in PowerSchemeNative.EnumerateSchemes())
					{
						chooseProfileCombo.Items.Add(pScheme.Name);

						if (Setting.UseSeparateBatteryProfilesPerPowerScheme && pScheme.Name == activeProfile)
						{
							// we've found the active 'power scheme'
							try
							{
								chooseProfileCombo.SelectedItem = pScheme.Name;
							}
							catch (Exception xa)
							{
								DebugLog.LogException(DebugLog.LogLevel.Critical, xa, "Unable to set the currently configured battery item.");
							}
						}
					}
				}
				catch (Exception xa)
				{
					DebugLog.LogException(DebugLog.LogLevel.Critical, xa, "Errors occurred while enumerating all \"schemes\".");
				}

				// hook up event handling
				this.deviceCombo.SelectedIndexChanged += this.deviceCombo_SelectedIndexChanged;
				this.chooseProfileCombo.SelectedIndexChanged += this.deviceCombo_SelectedIndexChanged;
				this.dischargeButton.CheckedChanged += this.dischargeButton_CheckedChanged;
				this.indexBar.ValueChanged += this.indexBar_ValueChanged;

				// hook up the event handling delegate for
				// all batteries in the system, and manually
				// force-run the delegate to initialize from
				// the current status information
				foreach (IProfiledBattery battery in BatteryManager.Instance.GetBatteries())
				{
					if (battery != null)
					{
						battery.RegisterForBatteryStatus(this.HandleBatteryStatusChanged);
						this.HandleBatteryStatusChanged(battery, new BatteryStatusEventArgs(battery.Status));
					}
				}

				// again manually run the graph-refreshing event
				this.deviceCombo_SelectedIndexChanged(null, EventArgs.Empty);
			};
			this.bodyTable.ResumeLayout(false);
			this.bodyTable.PerformLayout();
			this.selectionBox.ResumeLayout(false);
			this.selectionBox.PerformLayout();
			this.selectionTable.ResumeLayout(false);
			this.selectionTable.PerformLayout();
			this.footerTable.ResumeLayout(false);
			this.footerTable.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.indexBar)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
			#endregion
		}

		#endregion

		#endregion

		#region InitializationMethod()

		/// <summary>
		/// Applies the localized texts to the form and the chart.
		/// </summary>
		void InitializationMethod()
		{
			DebugLog.LogMethod();

			// Called from Load, so these localized texts replace every designer text set in
			// InitializeComponent.
			this.chart1.LegendCurrentLevelText = Translate.BatteryProfileDetailsForm_LegendCurrentBatteryLevel;
			this.chart1.LegendAverageBatteryLifeText = Translate.BatteryProfileDetailsForm_LegendAverageBatteryLife;
			this.chart1.LegendAverageTimeRemainingText = Translate.BatteryProfileDetailsForm_LegendAverageTimeRemaining;
			this.chart1.LegendEstimatedEfficiencyText = String.Empty;
			this.chart1.AxisPercentTitle = Translate.BatteryProfileDetailsForm_GraphAxisLabelBatteryCharge;
			this.chart1.AxisTimeChargeTitle = Translate.BatteryProfileDetailsForm_GraphAxisLabelRechargeTime;
			this.chart1.AxisTimeDischargeTitle = Translate.BatteryProfileDetailsForm_GraphAxisLabelDischargeTime;
			this.Text = Translate.BatteryProfileDetailsForm_Title;
			this.chooseProfileLabel.Text = Translate.BatteryProfileDetailsForm_ChooseProfile;
			this.chooseSchemeLabel.Text = Translate.BatteryProfileDetailsForm_ChoosePowerScheme;
			this.selectionBox.Text = Translate.BatteryProfileDetailsForm_ChooseProfileGroup;
			this.dischargeButton.Text = Translate.BatteryProfileDetailsForm_DischargeButton;
			this.rechargeButton.Text = Translate.BatteryProfileDetailsForm_RechargeButton;
			this.enableBrowseCheck.Text = Translate.BatteryProfileDetailsForm_EnableBrowsePercentages;
		}

		#endregion

		#region indexBar_ValueChanged(object sender, EventArgs e)

		/// <summary>
		/// Handles the ValueChanged event of the indexBar control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="T:System.EventArgs"></see> instance containing the event data.</param>
		private void indexBar_ValueChanged(object sender, EventArgs e)
		{
			// The Enabled check lets only user browsing move the marker, and the equality check
			// skips a redundant chart update.
			if (this.indexBar.Enabled && this.indexBar.Value != this.chart1.CurrentPercentage)
			{
				this.chart1.CurrentPercentage = this.indexBar.Value;
			}
		}

		#endregion

		#region HandleBatteryStatusChanged(object sender, BatteryStatusEventArgs e)

		/// <summary>
		/// Handles the battery status changed.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="T:BatteryBar.Utilities.Batteries.BatteryStatusEventArgs"></see> instance containing the event data.</param>
		private void HandleBatteryStatusChanged(object sender, BatteryStatusEventArgs e)
		{
			// Status changes are raised on the battery timer's thread, so the handler runs again
			// on the UI thread before it touches the controls.
			if (this.InvokeRequired)
			{
				// BeginInvoke queues the call and returns at once, so the battery thread is not
				// blocked waiting on the UI.
				this.BeginInvoke(new EventHandler<BatteryStatusEventArgs>(this.HandleBatteryStatusChanged), sender, e);
				return;
			}
			DebugLog.LogMethod();
			// The sender is the battery whose status changed; Load also calls this directly for
			// each battery to seed the display.
			if (sender != null)
			{
				if (this.deviceCombo.SelectedItem != null)
				{
					IProfiledBattery battery = (IProfiledBattery)sender;

					// Status from any battery other than the selected device is ignored.
					if (!String.IsNullOrEmpty(battery.UniqueID) && battery.UniqueID == this.deviceCombo.SelectedItem.ToString())
					{
						if (!this.enableBrowseCheck.Checked)
						{
							if (this.chart1 != null)
							{
								// The value is clamped to 0–100 (a reading of 104 becomes 100 and
								// -3 becomes 0), because a TrackBar throws when Value is outside
								// Minimum..Maximum.
								int currentPercentage = e.Status.Percent.ToWholeNumber();

								// sanity-cap
								currentPercentage = Math.Max(0, Math.Min(100, currentPercentage));

								// check the current value
								if (this.chart1.CurrentPercentage != currentPercentage)
								{
									this.chart1.CurrentPercentage = currentPercentage;
								}

								// indexBar is disabled while not browsing, so its ValueChanged
								// handler does not push this value back to the chart.
								this.indexBar.Value = currentPercentage;

								this.Refresh();
							}
						}
					}
				}
			}
		}

		#endregion

		#region dischargeButton_CheckedChanged(object sender, EventArgs e)

		/// <summary>
		/// Handles the CheckedChanged event of the dischargeButton control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="T:System.EventArgs"></see> instance containing the event data.</param>
		private void dischargeButton_CheckedChanged(object sender, EventArgs e)
		{
			// The legend caption follows the chosen direction, either time remaining or time to
			// charge.
			this.chart1.LegendAverageTimeRemainingText = this.dischargeButton.Checked ? Translate.BatteryProfileDetailsForm_LegendAverageTimeRemaining : Translate.BatteryProfileDetailsForm_LegendAverageTimeToCharge;
			// Load calls this with a null sender only to set the caption, because Load runs the
			// graph refresh itself afterwards.
			if (sender != null)
			{
				this.deviceCombo_SelectedIndexChanged(sender, e);
			}
		}

		#endregion

		#region LookupBattery(string deviceName, string schemeName)

		/// <summary>
		/// Looks up battery.
		/// </summary>
		/// <param name="deviceName">Name of the device.</param>
		/// <param name="schemeName">Name of the scheme.</param>
		/// <returns></returns>
		private IProfiledBattery LookupBattery(string deviceName, string schemeName)
		{
			// Finds the live battery for a device and scheme, or returns null when none matches.
			IProfiledBattery battery = null;
			IProfiledBattery chosenBattery = null;
			foreach (IProfiledBattery bat in BatteryManager.Instance.GetBatteries())
			{
				battery = bat;
				if (battery.UniqueID == deviceName)
				{
					// A null or empty scheme name matches only a battery with no scheme; for
					// example, ("BAT0", null) skips a BAT0 bound to any scheme.
					if (String.IsNullOrEmpty(schemeName) && battery.GetScheme() == null)
					{
						chosenBattery = battery;
						// The first match wins, so later duplicates are never considered.
						break;
					}
					else if (!String.IsNullOrEmpty(schemeName) && battery.GetScheme() != null && battery.GetScheme().Name == schemeName)
					{
						chosenBattery = battery;
						break;
					}
				}
			}

			return chosenBattery;
		}

		#endregion

		#region deviceCombo_SelectedIndexChanged(object sender, EventArgs e)

		/// <summary>
		/// Handles the SelectedIndexChanged event of the deviceCombo control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="T:System.EventArgs"></see> instance containing the event data.</param>
		private void deviceCombo_SelectedIndexChanged(object sender, EventArgs e)
		{
			DebugLog.LogMethod();

			if (this.deviceCombo.SelectedItem != null)
			{
				if (this.chooseProfileCombo.SelectedItem != null)
				{
					// The scheme is resolved up front because the stored-estimate fallback below
					// needs it.
					ItemIdentity schemePowerScheme = PowerSchemeNative.FindSchemeByName(this.chooseProfileCombo.SelectedItem.ToString());
					// The first entry, <None>, stands for a battery without a scheme.
					IProfiledBattery battery = this.LookupBattery(this.deviceCombo.SelectedItem.ToString(), this.chooseProfileCombo.SelectedIndex > 0 ? this.chooseProfileCombo.SelectedItem.ToString() : null);

					// choices!
					if (this.dischargeButton.Checked)
					{
						// A live battery's own profile takes priority; otherwise the estimate
						// saved for this device, direction and scheme is read.
						this.chart1.TimeEstimate = battery != null ? battery.GetDischargeProfile() : TimeEstimateStore.ReadEstimate(this.deviceCombo.SelectedItem.ToString(), TimeEstimateStore.EstimateKind.Discharge, schemePowerScheme);
					}
					else if (this.rechargeButton.Checked)
					{
						this.chart1.TimeEstimate = battery != null ? battery.GetRechargeProfile() : TimeEstimateStore.ReadEstimate(this.deviceCombo.SelectedItem.ToString(), TimeEstimateStore.EstimateKind.Recharge, schemePowerScheme);
					}

					// Only a live battery can be asked for fresh status, since a stored estimate
					// has no device behind it.
					if (battery != null)
						battery.UpdateStatus(true);
				}
			}
		}

		#endregion
	}
}

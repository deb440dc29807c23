/*
 * A notice control with an icon, title, message, close button and optional confirm and cancel
 * buttons, placed inside a Popup that becomes its Parent. Callers subscribe through the Add/Remove
 * pairs, set the texts, and call RefreshLayout after changing ShowButtons so the panel and the
 * hosting Popup resize. Every way out ends in CloseButton_Click: cancel runs its handlers
 * synchronously first, confirm queues its handlers asynchronously, and either one then closes the
 * hosting Popup, or raises closed when there is no parent. Clicks on the labels, icon and panels
 * are forwarded as mouseClicked.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

internal sealed class LowBatteryPopup : System.Windows.Forms.UserControl
{
	/// <summary>
	/// Backing delegates for the four events; each is changed only through its lock-free Add/Remove
	/// pair and read when the event is raised.
	/// </summary>
	private System.EventHandler closed;

	private System.EventHandler cancelClicked;

	private System.EventHandler confirmClicked;

	private System.EventHandler<System.Windows.Forms.MouseEventArgs> mouseClicked;

	private string title;

	private string message;

	/// <summary>
	/// Only stored by its setter; RefreshLayout reads it to show or hide buttonPanel.
	/// </summary>
	private bool showButtons;

	private System.ComponentModel.IContainer components;

	private PaintNotifyLabel titleLabel;

	private System.Windows.Forms.TableLayoutPanel tableLayoutPanel;

	private System.Windows.Forms.Label messageLabel;

	private TriStateIcon closeButton;

	private BorderExtender borderExtender;

	private System.Windows.Forms.PictureBox iconPictureBox;

	private System.Windows.Forms.FlowLayoutPanel buttonPanel;

	private System.Windows.Forms.Button confirmButton;

	private System.Windows.Forms.Button cancelButton;
	/// <summary>
	/// The font is set before InitializeComponent so the child controls, which inherit it, lay out
	/// with it. Translated title and message are applied only outside the designer, and the button
	/// handlers are attached after InitializeComponent because the buttons don't exist before it.
	/// </summary>
	public LowBatteryPopup()
	{
		BatteryBar.Utilities.DebugLog.LogMethod(BatteryBar.Utilities.DebugLog.LogLevel.Debug, null);
		this.Font = BatteryBar.Utilities.SerializableFont.GetDefaultFont();
		this.InitializeComponent();
		if (!this.DesignMode)
		{
			this.Title(BatteryBar.Utilities.Localization.Translate.LowBatteryPopup_Title);
			this.Message(BatteryBar.Utilities.Localization.Translate.LowBatteryPopup_Message);
		}

		this.closeButton.Click += new System.EventHandler(this.CloseButton_Click);
		this.cancelButton.Click += new System.EventHandler(this.CancelButton_Click);
		this.confirmButton.Click += new System.EventHandler(this.ConfirmButton_Click);
	}

	/// <summary>
	/// Adds without a lock: the handler is combined with a snapshot, and the result is stored only
	/// if closed still holds that snapshot. If another thread changed it in the meantime,
	/// CompareExchange returns the newer list, which becomes the next snapshot. For example, with
	/// snapshot A, another thread stores A+B, the first swap fails, and the retry stores
	/// A+B+handler.
	/// </summary>
	public void AddClosed(System.EventHandler handler)
	{
		System.EventHandler current = closed;
		System.EventHandler original;
		do
		{
			original = current;
			System.EventHandler updated = (System.EventHandler)System.Delegate.Combine(original, handler);
			current = System.Threading.Interlocked.CompareExchange<System.EventHandler>(ref closed, updated, original);
		} while ((object)current != (object)original);
	}

	/// <summary>
	/// Same retry loop with Delegate.Remove, which drops the last occurrence of the handler;
	/// removing a handler that isn't subscribed leaves the list unchanged, and removing the only
	/// one leaves null.
	/// </summary>
	public void RemoveClosed(System.EventHandler handler)
	{
		System.EventHandler current = closed;
		System.EventHandler original;
		do
		{
			original = current;
			System.EventHandler updated = (System.EventHandler)System.Delegate.Remove(original, handler);
			current = System.Threading.Interlocked.CompareExchange<System.EventHandler>(ref closed, updated, original);
		} while ((object)current != (object)original);
	}

	/// <summary>
	/// The remaining Add/Remove pairs repeat these two loops, each on its own field.
	/// </summary>
	public void AddCancelClicked(System.EventHandler handler)
	{
		System.EventHandler current = cancelClicked;
		System.EventHandler original;
		do
		{
			original = current;
			System.EventHandler updated = (System.EventHandler)System.Delegate.Combine(original, handler);
			current = System.Threading.Interlocked.CompareExchange<System.EventHandler>(ref cancelClicked, updated, original);
		} while ((object)current != (object)original);
	}

	public void RemoveCancelClicked(System.EventHandler handler)
	{
		System.EventHandler current = cancelClicked;
		System.EventHandler original;
		do
		{
			original = current;
			System.EventHandler updated = (System.EventHandler)System.Delegate.Remove(original, handler);
			current = System.Threading.Interlocked.CompareExchange<System.EventHandler>(ref cancelClicked, updated, original);
		} while ((object)current != (object)original);
	}

	public void AddConfirmClicked(System.EventHandler handler)
	{
		System.EventHandler current = confirmClicked;
		System.EventHandler original;
		do
		{
			original = current;
			System.EventHandler updated = (System.EventHandler)System.Delegate.Combine(original, handler);
			current = System.Threading.Interlocked.CompareExchange<System.EventHandler>(ref confirmClicked, updated, original);
		} while ((object)current != (object)original);
	}

	public void RemoveConfirmClicked(System.EventHandler handler)
	{
		System.EventHandler current = confirmClicked;
		System.EventHandler original;
		do
		{
			original = current;
			System.EventHandler updated = (System.EventHandler)System.Delegate.Remove(original, handler);
			current = System.Threading.Interlocked.CompareExchange<System.EventHandler>(ref confirmClicked, updated, original);
		} while ((object)current != (object)original);
	}

	public void AddMouseClicked(System.EventHandler<System.Windows.Forms.MouseEventArgs> handler)
	{
		System.EventHandler<System.Windows.Forms.MouseEventArgs> current = mouseClicked;
		System.EventHandler<System.Windows.Forms.MouseEventArgs> original;
		do
		{
			original = current;
			System.EventHandler<System.Windows.Forms.MouseEventArgs> updated = (System.EventHandler<System.Windows.Forms.MouseEventArgs>)System.Delegate.Combine(original, handler);
			current = System.Threading.Interlocked.CompareExchange<System.EventHandler<System.Windows.Forms.MouseEventArgs>>(ref mouseClicked, updated, original);
		} while ((object)current != (object)original);
	}

	public void RemoveMouseClicked(System.EventHandler<System.Windows.Forms.MouseEventArgs> handler)
	{
		System.EventHandler<System.Windows.Forms.MouseEventArgs> current = mouseClicked;
		System.EventHandler<System.Windows.Forms.MouseEventArgs> original;
		do
		{
			original = current;
			System.EventHandler<System.Windows.Forms.MouseEventArgs> updated = (System.EventHandler<System.Windows.Forms.MouseEventArgs>)System.Delegate.Remove(original, handler);
			current = System.Threading.Interlocked.CompareExchange<System.EventHandler<System.Windows.Forms.MouseEventArgs>>(ref mouseClicked, updated, original);
		} while ((object)current != (object)original);
	}

	public System.Drawing.Image Icon()
	{
		return iconPictureBox.Image;
	}

	/// <summary>
	/// The picture box auto-sizes to its image, so the old size is read first. The control is
	/// repainted at once only when the size changes, it is visible and not in the designer. An
	/// InvalidOperationException while reading the size is logged, and the size is then treated as
	/// 0x0.
	/// </summary>
	public void Icon(System.Drawing.Image value)
	{
		{
			System.Drawing.Size previousSize = default(System.Drawing.Size);
			if (iconPictureBox != null)
			{
				try
				{
					previousSize = iconPictureBox.Size;
				}
				catch (System.InvalidOperationException ex)
				{
					BatteryBar.Utilities.DebugLog.LogException(BatteryBar.Utilities.DebugLog.LogLevel.Error, ex, StringTable.aaa(-1649942203));
				}
			}

			iconPictureBox.Image = value;
			if (!this.DesignMode && previousSize != value.Size && this.Visible)
			{
				this.Refresh();
			}
		}
	}

	public string Title()
	{
		return title;
	}

	/// <summary>
	/// Updates the label at once but not the layout; call RefreshLayout to resize for a longer
	/// text.
	/// </summary>
	public void Title(string value)
	{
		title = value;
		titleLabel.Text = title;
	}

	public string Message()
	{
		return message;
	}

	public void Message(string value)
	{
		message = value;
		messageLabel.Text = message;
	}

	public bool ShowButtons()
	{
		return showButtons;
	}

	/// <summary>
	/// Only records the choice; the button panel changes on the next RefreshLayout.
	/// </summary>
	public void ShowButtons(bool value)
	{
		showButtons = value;
	}

	public string CancelText()
	{
		return cancelButton.Text;
	}

	/// <summary>
	/// A null or empty text hides the button, so emptying both texts leaves the panel with no
	/// buttons.
	/// </summary>
	public void CancelText(string value)
	{
		cancelButton.Visible = !string.IsNullOrEmpty(value);
		cancelButton.Text = value;
	}

	public string ConfirmText()
	{
		return confirmButton.Text;
	}

	public void ConfirmText(string value)
	{
		confirmButton.Visible = !string.IsNullOrEmpty(value);
		confirmButton.Text = value;
	}

	/// <summary>
	/// When hosted, the Parent is cast to Popup and closed; a Parent of any other type throws
	/// InvalidCastException. closed is raised only when there is no parent, so this method never
	/// raises it for a hosted popup.
	/// </summary>
	private void CloseButton_Click(object sender, System.EventArgs args)
	{
		BatteryBar.Utilities.DebugLog.LogMethod(BatteryBar.Utilities.DebugLog.LogLevel.Debug, null);
		if (this.Parent != null)
		{
			((BatteryBar.Utilities.Controls.PopupControl.Popup)this.Parent).Close();
		}
		else
		{
			this.RaiseClosed();
		}
	}

	/// <summary>
	/// The button is disabled first so a second click can't run the handlers again, and nothing
	/// here re-enables it. Handlers run synchronously with cancelButton as sender, so the popup
	/// closes only after they return, and an exception in one of them stops the close.
	/// </summary>
	private void CancelButton_Click(object sender, System.EventArgs args)
	{
		cancelButton.Enabled = false;
		if (cancelClicked != null)
		{
			cancelClicked(cancelButton, args);
		}

		this.CloseButton_Click(sender, args);
	}

	/// <summary>
	/// Confirm handlers run asynchronously via BeginInvoke, one call per handler, so the popup
	/// closes without waiting for them; cancel handlers run synchronously.
	/// </summary>
	private void ConfirmButton_Click(object sender, System.EventArgs args)
	{
		// Disabled first, as in CancelButton_Click, so a double click can't queue the handlers
		// twice.
		confirmButton.Enabled = false;
		if (confirmClicked != null)
		{
			foreach (System.EventHandler handler in confirmClicked.GetInvocationList())
				handler.BeginInvoke(confirmButton, args, new System.AsyncCallback(this.ConfirmClickedCallback), handler);
		}

		this.CloseButton_Click(sender, args);
	}

	protected void RaiseClosed()
	{
		if (closed != null)
		{
			closed(this, System.EventArgs.Empty);
		}
	}

	/// <summary>
	/// Subscribers receive the popup itself as sender, not the label or panel that was clicked,
	/// with the original mouse arguments.
	/// </summary>
	private void Control_MouseClick(object sender, System.Windows.Forms.MouseEventArgs args)
	{
		if (mouseClicked != null)
		{
			mouseClicked(this, args);
		}
	}

	/// <summary>
	/// The panel's visibility is set first so PreferredSize reflects it, and hiding the buttons
	/// shrinks the popup. The hosting Popup is resized next; its OnSizeChanged copies the size to
	/// its host item and to this control, and the last line sets the size again for the unhosted
	/// case.
	/// </summary>
	public void RefreshLayout()
	{
		buttonPanel.Visible = this.ShowButtons();
		if (this.Parent != null)
		{
			this.Parent.Size = this.PreferredSize;
		}

		this.Size = this.PreferredSize;
	}

	/// <summary>
	/// Paints a vertical gradient from white at the top to BackColor at the bottom, then a gray
	/// one-pixel border. DrawRectangle covers Width+1 by Height+1 pixels, so the bounds shrink by
	/// one; on a 248x114 client the border runs from 0,0 to 247,113.
	/// </summary>
	protected override void OnPaintBackground(System.Windows.Forms.PaintEventArgs e)
	{
		base.OnPaintBackground(e);
		System.Drawing.Brush brush = new System.Drawing.Drawing2D.LinearGradientBrush(this.ClientRectangle, System.Drawing.Color.White, this.BackColor, System.Drawing.Drawing2D.LinearGradientMode.Vertical);
		try
		{
			e.Graphics.FillRectangle(brush, this.ClientRectangle);
		}
		finally
		{
			brush.Dispose();
		}

		System.Drawing.Pen pen = new System.Drawing.Pen(System.Drawing.Color.FromArgb(118, 118, 118));
		try
		{
			System.Drawing.Rectangle bounds = this.ClientRectangle;
			int size = bounds.Width;
			bounds.Width = size - 1;
			size = bounds.Height;
			bounds.Height = size - 1;
			e.Graphics.DrawRectangle(pen, bounds);
		}
		finally
		{
			pen.Dispose();
		}
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
		{
			components.Dispose();
		}

		base.Dispose(disposing);
	}

	/// <summary>
	/// Builds a three-column table: the icon spans two rows in column 0, the title and close button
	/// share row 0, the message spans columns 1-2, and the right-to-left button panel spans columns
	/// 0-1 in row 2, which puts Confirm rightmost. The message wraps at 400 pixels and the control
	/// is capped at 600 wide.
	/// </summary>
	private void InitializeComponent()
	{
		messageLabel = new System.Windows.Forms.Label();
		tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
		titleLabel = new PaintNotifyLabel();
		closeButton = new TriStateIcon();
		iconPictureBox = new System.Windows.Forms.PictureBox();
		buttonPanel = new System.Windows.Forms.FlowLayoutPanel();
		confirmButton = new System.Windows.Forms.Button();
		cancelButton = new System.Windows.Forms.Button();
		borderExtender = new BorderExtender();
		tableLayoutPanel.SuspendLayout();
		buttonPanel.SuspendLayout();
		this.SuspendLayout();
		// 
		// label2
		// 
		messageLabel.AutoSize = true;
		tableLayoutPanel.SetColumnSpan(messageLabel, 2);
		messageLabel.Dock = System.Windows.Forms.DockStyle.Fill;
		messageLabel.Location = new System.Drawing.Point(42, 35);
		messageLabel.Margin = new System.Windows.Forms.Padding(0);
		messageLabel.MaximumSize = new System.Drawing.Size(400, 0);
		messageLabel.Name = "label2";
		messageLabel.Padding = new System.Windows.Forms.Padding(6, 0, 10, 8);
		messageLabel.Size = new System.Drawing.Size(206, 23);
		messageLabel.TabIndex = 1;
		messageLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		messageLabel.MouseClick += new System.Windows.Forms.MouseEventHandler(this.Control_MouseClick);
		// 
		// tableLayoutPanel1
		// 
		tableLayoutPanel.AutoSize = true;
		tableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
		tableLayoutPanel.BackColor = System.Drawing.Color.Transparent;
		tableLayoutPanel.ColumnCount = 3;
		tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
		tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
		tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
		tableLayoutPanel.Controls.Add(titleLabel, 1, 0);
		tableLayoutPanel.Controls.Add(messageLabel, 1, 1);
		tableLayoutPanel.Controls.Add(closeButton, 2, 0);
		tableLayoutPanel.Controls.Add(iconPictureBox, 0, 0);
		tableLayoutPanel.Controls.Add(buttonPanel, 0, 2);
		tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
		tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
		tableLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
		tableLayoutPanel.Name = "tableLayoutPanel1";
		tableLayoutPanel.RowCount = 3;
		tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
		tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
		tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
		tableLayoutPanel.Size = new System.Drawing.Size(248, 114);
		tableLayoutPanel.TabIndex = 1;
		tableLayoutPanel.MouseClick += new System.Windows.Forms.MouseEventHandler(this.Control_MouseClick);
		// 
		// titleLabel
		// 
		titleLabel.AutoSize = true;
		titleLabel.Dock = System.Windows.Forms.DockStyle.Fill;
		titleLabel.Location = new System.Drawing.Point(42, 0);
		titleLabel.Margin = new System.Windows.Forms.Padding(0);
		titleLabel.Name = "titleLabel";
		titleLabel.Padding = new System.Windows.Forms.Padding(2, 10, 4, 0);
		titleLabel.Size = new System.Drawing.Size(179, 35);
		titleLabel.TabIndex = 0;
		titleLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		titleLabel.MouseClick += new System.Windows.Forms.MouseEventHandler(this.Control_MouseClick);
		// 
		// closeButton
		// 
		closeButton.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
		closeButton.BackColor = System.Drawing.Color.Transparent;
		closeButton.SetImage(BatteryBar.Utilities.Properties.Resources.close);
		closeButton.Location = new System.Drawing.Point(224, 6);
		closeButton.Margin = new System.Windows.Forms.Padding(3, 6, 4, 2);
		closeButton.Name = "closeButton";
		closeButton.Size = new System.Drawing.Size(20, 20);
		closeButton.TabIndex = 2;
		// 
		// pictureBox2
		// 
		iconPictureBox.Dock = System.Windows.Forms.DockStyle.Fill;
		iconPictureBox.Location = new System.Drawing.Point(8, 8);
		iconPictureBox.Margin = new System.Windows.Forms.Padding(8, 8, 2, 0);
		iconPictureBox.Name = "pictureBox2";
		tableLayoutPanel.SetRowSpan(iconPictureBox, 2);
		iconPictureBox.Size = new System.Drawing.Size(32, 50);
		iconPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
		iconPictureBox.TabIndex = 3;
		iconPictureBox.TabStop = false;
		iconPictureBox.MouseClick += new System.Windows.Forms.MouseEventHandler(this.Control_MouseClick);
		// 
		// button_insertPanel
		// 
		buttonPanel.AutoSize = true;
		buttonPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
		tableLayoutPanel.SetColumnSpan(buttonPanel, 2);
		buttonPanel.Controls.Add(confirmButton);
		buttonPanel.Controls.Add(cancelButton);
		buttonPanel.Dock = System.Windows.Forms.DockStyle.Fill;
		buttonPanel.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
		buttonPanel.ForeColor = System.Drawing.SystemColors.ControlText;
		buttonPanel.Location = new System.Drawing.Point(3, 61);
		buttonPanel.Name = "button_insertPanel";
		buttonPanel.Size = new System.Drawing.Size(215, 50);
		buttonPanel.TabIndex = 4;
		buttonPanel.MouseClick += new System.Windows.Forms.MouseEventHandler(this.Control_MouseClick);
		// 
		// button_confirm
		// 
		confirmButton.AutoSize = true;
		confirmButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
		confirmButton.Location = new System.Drawing.Point(152, 0);
		confirmButton.Margin = new System.Windows.Forms.Padding(0);
		confirmButton.Name = "button_confirm";
		confirmButton.Padding = new System.Windows.Forms.Padding(4, 0, 4, 0);
		confirmButton.Size = new System.Drawing.Size(63, 25);
		confirmButton.TabIndex = 0;
		confirmButton.Text = "Confirm";
		confirmButton.UseVisualStyleBackColor = true;
		// 
		// button_cancel
		// 
		cancelButton.AutoSize = true;
		cancelButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
		cancelButton.Location = new System.Drawing.Point(98, 0);
		cancelButton.Margin = new System.Windows.Forms.Padding(0, 0, 12, 0);
		cancelButton.Name = "button_cancel";
		cancelButton.Padding = new System.Windows.Forms.Padding(4, 0, 4, 0);
		cancelButton.Size = new System.Drawing.Size(42, 25);
		cancelButton.TabIndex = 0;
		cancelButton.Text = "Cancel";
		cancelButton.UseVisualStyleBackColor = true;
		// 
		// Popup
		// 
		this.AutoSize = true;
		this.BackColor = System.Drawing.Color.FromArgb(210, 217, 239);
		this.Controls.Add(tableLayoutPanel);
		this.ForeColor = System.Drawing.Color.FromArgb(76, 76, 76);
		this.MaximumSize = new System.Drawing.Size(600, 0);
		this.MinimumSize = new System.Drawing.Size(0, 60);
		this.Name = "Popup";
		this.Size = new System.Drawing.Size(248, 114);
		tableLayoutPanel.ResumeLayout(false);
		tableLayoutPanel.PerformLayout();
		buttonPanel.ResumeLayout(false);
		buttonPanel.PerformLayout();
		this.ResumeLayout(false);
		this.PerformLayout();
	}

	/// <summary>
	/// EndInvoke completes each asynchronous call, on the handler that started it, so its result
	/// and any exception are collected.
	/// </summary>
	private void ConfirmClickedCallback(System.IAsyncResult result)
	{
		((System.EventHandler)result.AsyncState).EndInvoke(result);
	}
}

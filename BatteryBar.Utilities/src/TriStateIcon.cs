using System;
using System.ComponentModel;
using System.Windows.Forms;
using BatteryBar.Utilities;

/// <summary>
/// A user control that can be used to replace a button on a form, and allows
/// for the appearance of the button to be themed.
/// </summary>
internal sealed class TriStateIcon : UserControl
{
    // We need to store an image as a bitmap
    // I originally used an image, but there is no function to break the bitmap up into its 3
    // useful parts (default, hovering, clicked), which were the design of the class.
    private System.Drawing.Bitmap _buttonStateBitmap;
    private System.Drawing.Size _partImageSize;
    private System.Drawing.Point _partLocation;

    // Used to determine which image to pull when drawing the control image
    private bool _isMouseHovering;
    private bool _isMouseDown;
    private System.ComponentModel.IContainer components;

    /// <summary>
    /// Constructor
    /// </summary>
    public TriStateIcon()
    {
        DebugLog.LogMethod(DebugLog.LogLevel.Debug);
        InitializeComponent();
    }
    
    /// <summary>
    /// Returns the bitmap holding all 3 images that make up the 3 button states
    /// </summary>
    public System.Drawing.Bitmap GetImage()
    {
        return _buttonStateBitmap;
    }

    /// <summary>
    /// Stores the bitmap and centers one third of it in the control
    /// </summary>
    /// <param name="bitmap"></param>
    public void SetImage(System.Drawing.Bitmap bitmap)
    {
        _buttonStateBitmap = bitmap;
        // A null bitmap throws here. OnSizeChanged depends on this method to recompute the
        // centring.
        _partImageSize = new System.Drawing.Size(_buttonStateBitmap.Width / 3, _buttonStateBitmap.Height);

        _partLocation.X = (Width - _partImageSize.Width) / 2;
        _partLocation.Y = (Height - _partImageSize.Height) / 2;
    }

    /// <summary>
    /// Handles the actually drawing of the UserControl.
    /// </summary>
    /// <param name="g">The graphics object from the Paint event args</param>
    protected void DrawState(System.Drawing.Graphics g)
    {
        // If the image has not been given, just leave.
        if (GetImage() == null) return;

        // Destination rectangle is based on the part size and location computed in SetImage
        System.Drawing.Rectangle dstRect = new System.Drawing.Rectangle(_partLocation, _partImageSize);

        // The Source rectangle is based on the part that we are trying to display
        // based on the button state.

        System.Drawing.Rectangle srcRect;

        // Pressed is drawn only while the pointer is also over the control. A button held after
        // leaving the control shows the normal part.
        if (_isMouseHovering)
        {
            if (_isMouseDown)
            {
                srcRect = new System.Drawing.Rectangle(new System.Drawing.Point(_partImageSize.Width * 2, 0), _partImageSize);
            }
            else
            {
                srcRect = new System.Drawing.Rectangle(new System.Drawing.Point(_partImageSize.Width, 0), _partImageSize);
            }
        }
        else
        {
            srcRect = new System.Drawing.Rectangle(new System.Drawing.Point(0, 0), _partImageSize);
        }
        
        // Actually draw the image to the control
        g.DrawImage(_buttonStateBitmap, dstRect, srcRect, System.Drawing.GraphicsUnit.Pixel);
    }

    #region Overloaded Control members

    /// <summary>
    /// Recenters the image parts when the control resizes.
    /// </summary>
    /// <param name="e"></param>
    protected override void OnSizeChanged(EventArgs e)
    {
        base.OnSizeChanged(e);

        if (_buttonStateBitmap != null)
        {
           SetImage(_buttonStateBitmap);
        }
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        base.OnPaint(e);

        DrawState(e.Graphics);
    }

    protected override void OnMouseEnter(EventArgs e)
    {
        base.OnMouseEnter(e);

        if (!_isMouseHovering)
        {
            _isMouseHovering = true;
            // We need to redraw the image based on our mouse setting being true or false
            Refresh();
        }
    }

    protected override void OnMouseLeave(EventArgs e)
    {
        base.OnMouseLeave(e);
        if (_isMouseHovering)
        {
            _isMouseHovering = false;
            // We need to redraw the image based on our mouse setting being true or false
            Refresh();
        }
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
        base.OnMouseDown(e);

        if (!_isMouseDown)
        {
            // Only the left button counts as pressed, but any button press redraws the control.
            _isMouseDown =  (e.Button == MouseButtons.Left);
            // We need to redraw the image based on our mouse setting being true or false
            Refresh();
        }
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
        base.OnMouseUp(e);
        
        // Clearing the flag on any button release returns the control to the hover or normal part.
        if (_isMouseDown)
        {
            _isMouseDown = false;
            // We need to redraw the image based on our mouse setting being true or false
            Refresh();
        }
    }

    /// <summary>
    /// Disposal of object.
    ///
    /// Let the base class know to dispose.
    /// </summary>
    /// <param name="disposing">true if called by user, false if called by Garbage Collector</param>
    protected override void Dispose(bool disposing)
    {
        // Only the designer components are disposed. The bitmap given to SetImage is not disposed
        // here.
        if (disposing)
        {
            if (components != null)
            {
                components.Dispose();
            }
        }
        base.Dispose(disposing);
    }

    #endregion

    #region Windows Forms Designer Generated Code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        this.SuspendLayout();
        // 
        // TriStateIcon
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.BackColor = System.Drawing.Color.Transparent;
        this.Name = "LowVisionTheme";
        this.Size = new System.Drawing.Size(13, 13);
        this.ResumeLayout(false);
      
    }

    #endregion
}

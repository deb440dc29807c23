/// <summary>
/// Carves fixed-size hit areas out of a stored rectangle: 6-pixel strips along each edge and
/// 12-by-12 squares at each corner. Each method copies the bounds, then narrows one or both
/// dimensions and moves X or Y where the strip or square is not at the top or left. The struct
/// holds no other state.
/// </summary>
internal struct EdgeLayout {
    
    private System.Drawing.Rectangle bounds;
    
    public EdgeLayout(System.Drawing.Rectangle bounds) {
        this.bounds = bounds;
    }
    
    public System.Drawing.Rectangle GetBounds() {
        return this.bounds;
    }
    
    public System.Drawing.Rectangle BottomEdge() {
        System.Drawing.Rectangle area = this.GetBounds();
        // With bounds (0,0,100,50), Y = 50 - 5 = 45, so the strip starts five pixels above Bottom.
        // The checked block throws on overflow instead of wrapping.
        area.Y = checked(((area.Bottom 
                        - (6 - 1))));
        area.Height = 6;
        return area;
    }
    
    public System.Drawing.Rectangle BottomRightCorner() {
        System.Drawing.Rectangle area = this.GetBounds();
        area.Y = checked(((area.Bottom 
                        - (12 - 1))));
        area.Height = 12;
        // X is measured from Width rather than Right. A width of 100 gives X = 100 - 11 = 89,
        // whatever the original X was.
        area.X = checked(((area.Width 
                        - (12 - 1))));
        area.Width = 12;
        return area;
    }
    
    public System.Drawing.Rectangle TopEdge() {
        System.Drawing.Rectangle area = this.GetBounds();
        area.Height = 6;
        return area;
    }
    
    public System.Drawing.Rectangle TopRightCorner() {
        System.Drawing.Rectangle area = this.GetBounds();
        area.Height = 12;
        area.X = checked(((area.Width 
                        - (12 - 1))));
        area.Width = 12;
        return area;
    }
    
    public System.Drawing.Rectangle LeftEdge() {
        System.Drawing.Rectangle area = this.GetBounds();
        area.Width = 6;
        return area;
    }
    
    public System.Drawing.Rectangle BottomLeftCorner() {
        System.Drawing.Rectangle area = this.GetBounds();
        area.Width = 12;
        // Y is measured from Height rather than Bottom. A height of 50 gives Y = 50 - 11 = 39,
        // whatever the original Y was.
        area.Y = checked(((area.Height 
                        - (12 - 1))));
        area.Height = 12;
        return area;
    }
    
    public System.Drawing.Rectangle RightEdge() {
        System.Drawing.Rectangle area = this.GetBounds();
        area.X = checked(((area.Right 
                        - (6 - 1))));
        area.Width = 6;
        return area;
    }
    
    public System.Drawing.Rectangle TopLeftCorner() {
        System.Drawing.Rectangle area = this.GetBounds();
        area.Width = 12;
        area.Height = 12;
        return area;
    }
}

namespace LORVITRA.UI {
    /// <summary>
    /// Handles the enter and leave events of a ClickableRegion.
    /// </summary>
    public delegate void RegionEventHandler(object sender, RegionEventArgs e);

    /// <summary>
    /// Handles the mouse button and move events of a ClickableRegion.
    /// </summary>
    public delegate void RegionMouseEventHandler(object sender, RegionMouseEventArgs e);
}

using UnityEngine;

public partial class ScaleformMovie
{
    /// <summary>
    /// Hands the viewport to the plugin and keeps it as the current one, so OnPostRender pushes
    /// it again only after a change.
    /// </summary>
    private void SetViewportImpl(ScaleformMovieViewport newViewport)
    {
        ScaleformAPI.scaleformSetViewport(movieID, newViewport.screenWidth, newViewport.screenHeight,
            (int)newViewport.viewport.x, (int)newViewport.viewport.y,
            (int)newViewport.viewport.width, (int)newViewport.viewport.height,
            (int)newViewport.orientation);
        viewport = newViewport;
    }
}

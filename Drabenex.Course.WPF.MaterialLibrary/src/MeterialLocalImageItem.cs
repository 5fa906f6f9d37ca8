using Drabenex.Course.WPF.CourseFAnimationLibrary;

namespace Drabenex.Course.WPF.MaterialLibrary
{
    /// <summary>
    /// The local pane's tile: a MeterialImageItem whose insert and double click go to the local pane.
    /// </summary>
    public class MeterialLocalImageItem : MeterialImageItem
    {
        /// <summary>
        /// Sends this tile to the local pane, which writes the hand-off file and hides the window.
        /// </summary>
        protected override void InsertImage()
        {
            AppUtil.MaterialMainWindow.imageLocalControl.InsertImage(this);
        }
    }
}

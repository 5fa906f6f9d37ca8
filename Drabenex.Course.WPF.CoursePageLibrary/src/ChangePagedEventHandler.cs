/*
 * Delegate signature for page-change handlers receiving ChangePagedEventArgs.
 */
namespace Drabenex.Course.WPF.CoursePageLibrary
{
    public delegate void ChangePagedEventHandler(object sender, ChangePagedEventArgs e);
}

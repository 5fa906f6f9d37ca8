using Drabenex.Course.WPF.CoursePageLibrary;

namespace Drabenex.Course.WPF.MaterialLibrary
{
    /// <summary>
    /// Part 001's material record plus the GUID the local pane keeps for each image file.
    /// </summary>
    public class MeterialImageInfo : MeterialCourseInfo
    {
        /// <summary>
        /// This class never sets it, so it stays null until a caller assigns it.
        /// </summary>
        public string Guid { get; set; }
    }
}

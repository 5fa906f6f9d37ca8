using System.Collections.Generic;
using System.IO;

namespace Drabenex.Course.WPF.CourseFAnimationLibrary
{
    /// <summary>
    /// What the local images pane reads: the preview browser's cache, the three local image folders
    /// (each holds imageplayer.html for the preview) and the image files found in them.
    /// </summary>
    public static partial class AppUtil
    {
        public static string AppoobBrowserCachePath = AppoobImagePath + @"BrowserCache\";

        /// <summary>
        /// Filled by MaterialMainWindow on load from the three folders below.
        /// </summary>
        public static List<string> LocalFiles = new List<string>();

        /// <summary>
        /// 常用素材: common materials left beside the FAnimation folders.
        /// </summary>
        public static string CommonSucaiPath = Path.GetFullPath(AppoobImagePath + "CommonSucai");

        /// <summary>
        /// The program's own image folder.
        /// </summary>
        public static string ApplocalImagePath = AppPath + "LocalImage";

        /// <summary>
        /// The player page of the user's image folder under KeDocuments.
        /// </summary>
        public static string ApImageLocalPath = Path.GetFullPath(ConfigFileAddress + @"ImageLocal\imageplayer.html");

        public static string AppImageLocalDesc = "该素材来自于我的图片库";
    }
}

using System;
namespace Drabenex.Course.WPF.CoursePageLibrary
{
    /// <summary>
    /// 动画库主页面分页控件绑定类
    /// </summary>
    public class ChangePagedEventArgs : EventArgs
    {
        /// <summary>
        /// 当前页数
        /// </summary>
        public int PageIndex { get; set; }
        /// <summary>
        /// 最大页数
        /// </summary>
        public int PageMaxCount { get; set; }
    }
}

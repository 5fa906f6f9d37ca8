/*
 * Plain data holder for one material course type: id, module, name and code strings, all settable
 * with no validation.
 */
namespace Drabenex.Course.WPF.CoursePageLibrary
{
    public class MeterialCourseTypeInfo
    {
        public string Id
        {
            get;set;
        }
        public string Module
        {
            get;set;
        }
        /// <summary>
        /// 名称
        /// </summary>
        public string Name
        {
            get;set;
        }
        /// <summary>
        /// 编码
        /// </summary>
        public string Code { get; set; }
    }
}

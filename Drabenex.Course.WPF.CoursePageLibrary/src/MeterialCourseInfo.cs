using System;
using System.Windows;
using System.Windows.Controls;
using Drabenex.Course.WPF.CommonLibrary;

namespace Drabenex.Course.WPF.CoursePageLibrary
{
    /// <summary>
    /// Describes one course material. Most counts, sizes and prices are strings, while Width and
    /// Height are ints.
    /// </summary>
    public class MeterialCourseInfo
    {
        /// <summary>
        /// ID
        /// </summary>
        string id;
        /// <summary>
        /// ID
        /// </summary>
        public string Id
        {
            set { id = value; }
            get { return this.id; }
        }
        /// <summary>
        /// NAME
        /// </summary>
        string name;
        /// <summary>
        /// NAME
        /// </summary>
        public string Name
        {
            set { name = value; }
            get { return this.name; }
        }
        /// <summary>
        /// 供应商
        /// </summary>
        string gongyingshang;
        /// <summary>
        /// 供应商
        /// </summary>
        public string Gongyingshang
        {
            set { gongyingshang = value; }
            get { return this.gongyingshang; }
        }
        /// <summary>
        /// 是否收费
        /// </summary>
        bool shifoushoufei;
        /// <summary>
        /// 是否收费
        /// </summary>
        public bool Shifoushoufei
        {
            set { shifoushoufei = value; }
            get { return this.shifoushoufei; }
        }
        /// <summary>
        /// 价格
        /// </summary>
        string jiage;
        /// <summary>
        /// 价格
        /// </summary>
        public string Jiage
        {
            set { jiage = value; }
            get { return this.jiage; }
        }
        /// <summary>
        /// 类别ID
        /// </summary>
        string leibieId;
        /// <summary>
        /// 类别ID
        /// </summary>
        public string LeibieId
        {
            // The category ID and the category name Leibie are separate fields, and neither is
            // filled from the other.
            set { leibieId = value; }
            get { return this.leibieId; }
        }
        /// <summary>
        /// 类别
        /// </summary>
        string leibie;
        /// <summary>
        /// 类别
        /// </summary>
        public string Leibie
        {
            set { leibie = value; }
            get { return this.leibie; }
        }
        /// <summary>
        /// 标签
        /// </summary>
        string biaoqian;
        /// <summary>
        /// 标签
        /// </summary>
        public string Biaoqian
        {
            set { biaoqian = value; }
            get { return this.biaoqian; }
        }
        /// <summary>
        /// 发布时间
        /// </summary>
        DateTime fabushijian;
        /// <summary>
        /// 发布时间
        /// </summary>
        public DateTime Fabushijian
        {
            // Unset means DateTime.MinValue, not null.
            set { fabushijian = value; }
            get { return this.fabushijian; }
        }
        /// <summary>
        /// 使用量
        /// </summary>
        string shiyongliang;
        /// <summary>
        /// 使用量
        /// </summary>
        public string Shiyongliang
        {
            // Shiyongliang and usedNum are independent properties with the same meaning; setting
            // one never updates the other.
            set { shiyongliang = value; }
            get { return this.shiyongliang; }
        }
        /// <summary>
        /// 行数
        /// </summary>
        string hangshu;
        /// <summary>
        /// 行数
        /// </summary>
        public string Hangshu
        {
            // Rows and columns (Lieshu) are text; parse them before using them as grid dimensions.
            set { hangshu = value; }
            get { return this.hangshu; }
        }
        /// <summary>
        /// 列数
        /// </summary>
        string lieshu;
        /// <summary>
        /// 列数
        /// </summary>
        public string Lieshu
        {
            set { lieshu = value; }
            get { return this.lieshu; }
        }        
        /// <summary>
        /// 缩略图
        /// </summary>
        string suoluetuUrl;
        /// <summary>
        /// 缩略图
        /// </summary>
        public string SuoluetuUrl
        {
            set { suoluetuUrl = value; }
            get { return this.suoluetuUrl; }
        }
        /// <summary>
        /// 预览图
        /// </summary>
        string prewUrl;
        /// <summary>
        /// 预览图
        /// </summary>
        public string PrewUrl
        {
            set { prewUrl = value; }
            get { return this.prewUrl; }
        }
        /// <summary>
        /// 实体图
        /// </summary>
        string entityUrl;
        /// <summary>
        /// 实体图
        /// </summary>
        public string EntityUrl
        {
            set { entityUrl = value; }
            get { return this.entityUrl; }
        }
        /// <summary>
        /// 存放课程实体文件JSON的URL
        /// </summary>
        string tmplShutUrl;
        /// <summary>
        /// 存放课程实体文件JSON的URL
        /// </summary>
        public string TmplShutUrl
        {
            // TmplShutUrl stores only the JSON location. JsonEntity holds the parsed content and
            // is never loaded from this URL by this class.
            set { tmplShutUrl = value; }
            get { return this.tmplShutUrl; }
        }
        /// <summary>
        /// 课程类型
        /// </summary>
        string leixing;
        /// <summary>
        /// 课程类型
        /// </summary>
        public string Leixing
        {
            set { leixing = value; }
            get { return this.leixing; }
        }

        /// <summary>
        /// 教学素材NAME
        /// </summary>
        string sucaibaoName;
        /// <summary>
        /// 教学素材NAME
        /// </summary>
        public string SucaibaoName
        {
            set { sucaibaoName = value; }
            get { return this.sucaibaoName; }
        }
        /// <summary>
        /// 教学素材ID
        /// </summary>
        string sucaibaoId;
        /// <summary>
        /// 教学素材包ID
        /// </summary>
        public string SucaibaoId
        {
            // The package ID and SucaibaoName are assigned independently.
            set { sucaibaoId = value; }
            get { return this.sucaibaoId; }
        }
        /// <summary>
        /// 课件实体json内容
        /// </summary>
        public Newtonsoft.Json.Linq.JObject JsonEntity { get; set; }
        /// <summary>
        /// 预览图后缀名
        /// </summary>
        public string PrewFileType { get; set; }
        /// <summary>
        /// 实体文件后缀名
        /// </summary>
        public string EntityFileType { get; set; }
        /// <summary>
        /// 实体文件小图后缀名
        /// </summary>
        public string SmallTFileype { get; set; }
        /// <summary>
        /// 搜索关键字
        /// </summary>
        public string SearchWords { get; set; }
        /// <summary>
        /// Width and Height are ints that default to 0 when the source gives no size.
        /// </summary>
        public int Width { get; set; }
        public int Height { get; set; }

        /// <summary>
        /// 页数
        /// </summary>
        public string pages { get; set; }
        /// <summary>
        /// 使用量
        /// </summary>
        public string usedNum { get; set; }
        /// <summary>
        /// 阅读量
        /// </summary>
        public string readNum { get; set; }
        /// <summary>
        /// 描述
        /// </summary>
        public string desc { get; set; }
    }
}

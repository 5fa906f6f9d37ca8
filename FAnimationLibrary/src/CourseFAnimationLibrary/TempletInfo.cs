/*
 * Holds one material item for the animation library's main page as sixteen get/set properties over
 * private fields. There is no validation, conversion or change notification, so a WPF binding
 * already showing an item does not refresh when a setter runs later. Values arrive from whoever
 * builds the object; nothing here parses or checks them, so empty or null text passes through
 * unchanged.
 */
using System;
using System.Windows.Controls;
namespace Drabenex.Course.WPF.CourseFAnimationLibrary
{
    /// <summary>
    /// 动画库主页面素材每个影片信息类
    /// </summary>
    public class TempletInfo
    {
        /// <summary>
        /// Until a setter runs, the string fields are null, shifoushoufei is false and fabushijian
        /// is DateTime.MinValue, so code that reads a partly filled item sees these defaults rather
        /// than empty text or a real date.
        /// </summary>
        private string id;
        private string name;
        private string gongyingshang;
        private bool shifoushoufei;
        /// <summary>
        /// jiage and shiyongliang are kept as text, so any arithmetic needs parsing by the caller,
        /// and sorting on them compares characters: "9" orders after "10". A value that is not a
        /// number is stored as given.
        /// </summary>
        private string jiage;
        private string leibie;
        private string biaoqian;
        private DateTime fabushijian;
        private string shiyongliang;
        private string suoluetuUrl;
        private string prewUrl;
        private string entityUrl;
        private string leixing;
        private string mobanbaoName;
        private string mobanbaoId;
        private string mobanyeshu;

        /// <summary>
        /// 素材条目ID
        /// </summary>
        public string Id
        {
            get { return id; }
            set { id = value; }
        }

        /// <summary>
        /// 素材条目名称
        /// </summary>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// 素材条目供应商
        /// </summary>
        public string Gongyingshang
        {
            get { return gongyingshang; }
            set { gongyingshang = value; }
        }

        /// <summary>
        /// 素材条目是否收费
        /// </summary>
        public bool Shifoushoufei
        {
            get { return shifoushoufei; }
            set { shifoushoufei = value; }
        }

        /// <summary>
        /// 素材条目价格
        /// </summary>
        public string Jiage
        {
            get { return jiage; }
            set { jiage = value; }
        }

        /// <summary>
        /// 素材条目类别
        /// </summary>
        public string Leibie
        {
            get { return leibie; }
            set { leibie = value; }
        }

        /// <summary>
        /// 素材条目标签
        /// </summary>
        public string Biaoqian
        {
            get { return biaoqian; }
            set { biaoqian = value; }
        }

        /// <summary>
        /// 素材条目发布时间
        /// </summary>
        public DateTime Fabushijian
        {
            get { return fabushijian; }
            set { fabushijian = value; }
        }

        /// <summary>
        /// 素材条目当前下载量
        /// </summary>
        public string Shiyongliang
        {
            get { return shiyongliang; }
            set { shiyongliang = value; }
        }

        /// <summary>
        /// 素材条目缩略图URL
        /// </summary>
        public string SuoluetuUrl
        {
            get { return suoluetuUrl; }
            set { suoluetuUrl = value; }
        }

        /// <summary>
        /// 素材条目预览图URL
        /// </summary>
        public string PrewUrl
        {
            get { return prewUrl; }
            set { prewUrl = value; }
        }

        /// <summary>
        /// 素材条目实体URL
        /// </summary>
        public string EntityUrl
        {
            get { return entityUrl; }
            set { entityUrl = value; }
        }

        /// <summary>
        /// 素材条目类型
        /// </summary>
        public string Leixing
        {
            get { return leixing; }
            set { leixing = value; }
        }

        /// <summary>
        /// 素材条目所属模板包名称
        /// </summary>
        public string MobanbaoName
        {
            get { return mobanbaoName; }
            set { mobanbaoName = value; }
        }

        /// <summary>
        /// 素材条目所属模板包ID
        /// </summary>
        public string MobanbaoId
        {
            get { return mobanbaoId; }
            set { mobanbaoId = value; }
        }

        /// <summary>
        /// A plain pass-through like the other string properties; whatever text is assigned comes
        /// back unchanged, with no parsing, range check or default other than null.
        /// </summary>
        public string Mobanyeshu
        {
            get { return mobanyeshu; }
            set { mobanyeshu = value; }
        }
    }
}

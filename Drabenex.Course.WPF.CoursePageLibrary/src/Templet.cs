using System;
using System.Windows;
using System.Windows.Controls;
using Drabenex.Course.WPF.CommonLibrary;
using System.Windows.Controls.Primitives;
namespace Drabenex.Course.WPF.CoursePageLibrary
{
    /// <summary>
    /// 模板主信息
    /// </summary>
    public class TempletInfo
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
            // Plain backing-field properties with no validation; null and empty values are stored
            // as given.
            set { id = value; }
            // A new instance returns null here, since string fields default to null rather than to
            // an empty string.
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
            // Nothing in this class checks Name for uniqueness, length or emptiness.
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
            // If never assigned, this reads back as null, like every string property in this file.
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
            // Defaults to false when never set.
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
            // The price is kept as text, so callers parse it. Nothing ties it to Shifoushoufei.
            set { jiage = value; }
            get { return this.jiage; }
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
            // The category is kept as one string, and this class does no parsing or splitting of
            // it.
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
            // The tags are likewise one unsplit string, kept separate from Leibie.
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
            // A DateTime value type; if never set it is DateTime.MinValue, not null.
            set { fabushijian = value; }
            // The setter keeps the Kind it is given; no conversion to local or UTC time happens
            // here.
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
            // The usage count is text, not a number, so it cannot be summed or sorted numerically
            // without parsing.
            set { shiyongliang = value; }
            get { return this.shiyongliang; }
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
            // SuoluetuUrl, PrewUrl and EntityUrl are independent strings; none is derived from
            // another or checked as a URI.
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
            // This stays null until assigned; no default preview address is supplied.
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
        /// 类型
        /// </summary>
        string leixing;
        /// <summary>
        /// 类型
        /// </summary>
        public string Leixing
        {
            // Leixing and Leibie are separate fields, assigned independently.
            set { leixing = value; }
            get { return this.leixing; }
        }
        /// <summary>
        /// 模板包NAME
        /// </summary>
        string mobanbaoName;
        /// <summary>
        /// 模板包NAME
        /// </summary>
        public string MobanbaoName
        {
            // The package name and MobanbaoId are set independently, and nothing keeps them
            // consistent.
            set { mobanbaoName = value; }
            get { return this.mobanbaoName; }
        }
        /// <summary>
        /// 模板包ID
        /// </summary>
        string mobanbaoId;
        /// <summary>
        /// 模板包ID
        /// </summary>
        public string MobanbaoId
        {
            // MobanbaoId may be null while MobanbaoName is set, or the other way round.
            set { mobanbaoId = value; }
            get { return this.mobanbaoId; }
        }
        /// <summary>
        /// 模板总页数
        /// </summary>
        string mobanyeshu;
        /// <summary>
        /// 模板总页数
        /// </summary>
        public string Mobanyeshu
        {
            // The total page count is a string; callers must parse it before comparing it with
            // page numbers.
            set { mobanyeshu = value; }
            get { return this.mobanyeshu; }
        }
    }
    /// <summary>
    /// 模版库主信息
    /// </summary>
    public class TempletLibInfo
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
            // Library record with the same text-valued fields as TempletInfo, but no usage,
            // preview or entity URLs.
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
            // TempletLibInfo shares no base type or interface with TempletInfo, so neither can be
            // passed where the other is expected.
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
            // This defaults to false when never set, as in TempletInfo.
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
            // The price is text here too and must be parsed before any arithmetic.
            set { jiage = value; }
            get { return this.jiage; }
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
            // The category is one unparsed string, as in TempletInfo.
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
            // Unset means DateTime.MinValue.
            set { fabushijian = value; }
            get { return this.fabushijian; }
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
            // The thumbnail is the only image address this record carries.
            set { suoluetuUrl = value; }
            get { return this.suoluetuUrl; }
        }
        /// <summary>
        /// 模板数量
        /// </summary>
        string mobanshuliang;
        /// <summary>
        /// 模板数量
        /// </summary>
        public string Mobanshuliang
        {
            // The template count is stored text, not derived from any list of TempletInfo, so it
            // can differ from what is actually loaded.
            set { mobanshuliang = value; }
            get { return this.mobanshuliang; }
        }
    }
}

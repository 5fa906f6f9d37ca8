/*
 * Plain data holder for one entry in the template library: ten get/set properties over private
 * fields, with no validation or change notification. It lives in the namespace that AppUtil
 * imports, which lacks the WPF segment. With no Json.NET attributes applied, any Json.NET mapping
 * uses these public property names as they stand.
 */
using System;
using Newtonsoft.Json;


namespace Drabenex.Course.CourseFAnimationLibrary
{
    /// <summary>
    /// 模板库每个模板信息类
    /// </summary>
    public class TempletLibInfo
    {
        /// <summary>
        /// The string fields start as null, shifoushoufei as false and fabushijian as
        /// DateTime.MinValue until set.
        /// </summary>
        private string id;
        private string name;
        private string gongyingshang;
        private bool shifoushoufei;
        private string jiage;
        private string leibie;
        private string biaoqian;
        private DateTime fabushijian;
        private string suoluetuUrl;
        private string mobanshuliang;

        /// <summary>
        /// 模板ID
        /// </summary>
        public string Id
        {
            get { return id; }
            set { id = value; }
        }

        /// <summary>
        /// 模板名称
        /// </summary>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// 模板供应商
        /// </summary>
        public string Gongyingshang
        {
            get { return gongyingshang; }
            set { gongyingshang = value; }
        }

        /// <summary>
        /// 模板是否收费
        /// </summary>
        public bool Shifoushoufei
        {
            get { return shifoushoufei; }
            set { shifoushoufei = value; }
        }

        /// <summary>
        /// 模板价格
        /// </summary>
        public string Jiage
        {
            get { return jiage; }
            set { jiage = value; }
        }

        /// <summary>
        /// 模板类别
        /// </summary>
        public string Leibie
        {
            get { return leibie; }
            set { leibie = value; }
        }

        /// <summary>
        /// 模板标签
        /// </summary>
        public string Biaoqian
        {
            get { return biaoqian; }
            set { biaoqian = value; }
        }

        /// <summary>
        /// 模板发布时间
        /// </summary>
        public DateTime Fabushijian
        {
            get { return fabushijian; }
            set { fabushijian = value; }
        }

        /// <summary>
        /// 模板缩略图Url地址
        /// </summary>
        public string SuoluetuUrl
        {
            get { return suoluetuUrl; }
            set { suoluetuUrl = value; }
        }

        /// <summary>
        /// Held as text like Jiage, so numeric use needs parsing by the caller, and ordering
        /// compares characters.
        /// </summary>
        public string Mobanshuliang
        {
            get { return mobanshuliang; }
            set { mobanshuliang = value; }
        }

    }
}

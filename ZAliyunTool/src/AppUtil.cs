/*
 * Reads skin settings from INI files kept in the parent folder of the application's base
 * directory. InitSkin reads the Skin/Key entry of app.ini and, when it is non-empty, passes it to
 * ChangeSkin. ChangeSkin picks orange.ini for "orange" and default.ini for any other key, then
 * loads Main/DefaultColor1 into a static property. ConfigAppPath works out that parent folder once
 * and caches it, and ConfigFileAddress builds on it.
 */
using System;
using System.Windows.Forms;
using System.IO;
using Drabenex.Course.WPF.CommonLibrary;

namespace ZAliyunTool
{
    class AppUtil
    {
        public static string DefaultColor1 { get; set; }

        public static void ChangeSkin(string key)
        {
            string skinFile = "";
            switch (key)
            {
                case "orange": skinFile = ConfigAppPath + "\\Skin\\orange.ini"; break;
                default: skinFile = ConfigAppPath + "\\Skin\\default.ini"; break;
            }
            // When the chosen skin file is absent, DefaultColor1 keeps whatever value it already
            // had.
            if (!File.Exists(skinFile))
            {
                return;
            }
            IniReader reader = new IniReader(skinFile);
            DefaultColor1 = reader.IniReadValue("Main", "DefaultColor1");
        }

        public static void InitSkin()
        {
            string appFile = ConfigAppPath + "\\app.ini";
            IniReader reader = new IniReader(appFile);
            string key = reader.IniReadValue("Skin", "Key");
            if (!string.IsNullOrEmpty(key))
            {
                ChangeSkin(key);
            }
        }

        /// <summary>
        /// 应用程序运行路径
        /// </summary>
        public static string AppPath { get { return AppDomain.CurrentDomain.BaseDirectory; } }

        /// <summary>
        /// 程序数据文件存放地址
        /// </summary>
        public static string ConfigFileAddress
        {
            get
            {
                string LocalDir = ConfigAppPath + "\\" + "KeDocuments\\";
                return LocalDir;
            }
        }

        private static string _ConfigAppPath;

        public static string ConfigAppPath
        {
            get
            {
                // The folder is computed on first access only; for example, a base directory of
                // C:\App\bin\ gives C:\App.
                if (_ConfigAppPath == null)
                {
                    var appDir = new DirectoryInfo(AppPath);
                    var newAppPath = appDir.Parent.FullName;//获取父级目录              
                    _ConfigAppPath = newAppPath;
                }
                return _ConfigAppPath;
            }
        }
    }
}

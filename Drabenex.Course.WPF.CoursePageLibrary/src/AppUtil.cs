using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Windows;
using System.Windows.Media;
using Drabenex.Course.WPF.CommonLibrary;
using Newtonsoft.Json.Linq;

namespace Drabenex.Course.WPF.CoursePageLibrary
{
    /// <summary>
    /// Static settings shared by the whole application: paths, server addresses, skin brushes,
    /// proxy login and the local template list.
    /// </summary>
    public static class AppUtil
    {
        /// <summary>
        /// Set from the main window's Width and Height each time the maximize toggle runs.
        /// </summary>
        public static double AppWidth;
        public static double AppHeight;

        public static bool IsHorizontal = false;//默认为竖直
        public static bool IsShowOnLoad = false;

        public static string PageWidth = "";
        public static string PageHeight = "";

        public static string AppRemoteServe;
        public static string PicUrl;
        public static string WwwUrl;

        public static string ServerErrorMsg = "服务连接失败，请检查一下是否能访问网络！";

        private static string ProxyHost;
        private static string ProxyUserName;
        private static string ProxyPassword;
        private static string ProxyPort;
        private static string ProxyDomain;

        public static MaterialMainWindow MaterialMainWindow { get; set; }
        public static MeterialCourseWebControl MeterialCourseWebControl { get; set; }

        public static List<MeterialCourseTypeInfo> MeterialCourseTypeInfoList = new List<MeterialCourseTypeInfo>();

        /// <summary>
        /// Any key other than "orange" falls back to the default skin; a missing file leaves the
        /// brushes from App.xaml unchanged.
        /// </summary>
        private static void ChangeSkin(string key)
        {
            string skinPath = "";
            switch (key)
            {
                case "orange":
                    skinPath = ConfigAppPath + "Skin\\orange.ini";
                    break;
                default:
                    skinPath = ConfigAppPath + "Skin\\default.ini";
                    break;
            }
            if (!File.Exists(skinPath)) return;
            IniReader skin = new IniReader(skinPath);
            // Every key read below must exist. A missing key returns "", and ToColor then throws
            // FormatException.
            Application.Current.Resources["DefaultColor1"] = new SolidColorBrush(ToColor(skin.IniReadValue("Button", "DefaultColor1")));
            Application.Current.Resources["DefaultColor2"] = new SolidColorBrush(ToColor(skin.IniReadValue("Button", "DefaultColor2")));
            Application.Current.Resources["FrameColor"] = new SolidColorBrush(ToColor(skin.IniReadValue("MainForm", "FrameColor")));
            Application.Current.Resources["TopBGColor"] = new SolidColorBrush(ToColor(skin.IniReadValue("MainForm", "TopBGColor")));
            // Button/SupportColor1 feeds both TopXXColor1 and XXBackColor1.
            Application.Current.Resources["TopXXColor1"] = new SolidColorBrush(ToColor(skin.IniReadValue("Button", "SupportColor1")));
            Application.Current.Resources["TopXXColor2"] = new SolidColorBrush(ToColor(skin.IniReadValue("TopTab", "FontColor")));
            Application.Current.Resources["XXBackColor1"] = new SolidColorBrush(ToColor(skin.IniReadValue("Button", "SupportColor1")));
            Application.Current.Resources["BGColor"] = new SolidColorBrush(ToColor(skin.IniReadValue("ScrollBar", "BGColor")));
            Application.Current.Resources["FrontColor1"] = new SolidColorBrush(ToColor(skin.IniReadValue("ScrollBar", "FrontColor1")));
            Application.Current.Resources["FrontColor2"] = new SolidColorBrush(ToColor(skin.IniReadValue("ScrollBar", "FrontColor2")));
            Application.Current.Resources["PBBGColor"] = new SolidColorBrush(ToColor(skin.IniReadValue("ProgressBar", "BGColor")));
            Application.Current.Resources["PBFrontColor1"] = new SolidColorBrush(ToColor(skin.IniReadValue("ProgressBar", "FixColor")));
            Application.Current.Resources["PBFrontColor2"] = new SolidColorBrush(ToColor(skin.IniReadValue("ProgressBar", "ProgressColor")));
        }

        /// <summary>
        /// Reads the server addresses and the skin from app.ini and the proxy from temp.ini.
        /// </summary>
        public static void InitSkin()
        {
            // Each address is a host prefix joined directly to PublicSite, so PublicSite begins
            // with the separator, for example ".example.com".
            IniReader ini = new IniReader(AppIniPath);
            // With no PublicSite value the three addresses are just "www", "pic" and "api".
            WwwUrl = "www" + ini.IniReadValue("RemoteServe", "PublicSite");
            PicUrl = "pic" + ini.IniReadValue("RemoteServe", "PublicSite");
            AppRemoteServe = "api" + ini.IniReadValue("RemoteServe", "PublicSite");

            // An empty Skin key keeps the brushes from App.xaml.
            string skinStr = ini.IniReadValue("Skin", "Key");
            if (!string.IsNullOrEmpty(skinStr))
            {
                ChangeSkin(skinStr);
            }

            // The proxy password is stored encrypted; the others are plain text.
            IniReader temp = new IniReader(ConfigAppPath + "temp.ini");
            ProxyHost = temp.IniReadValue("Proxy", "ProxyHost");
            ProxyUserName = temp.IniReadValue("Proxy", "ProxyUserName");
            // A value that is not Base64 makes Decrypt throw out of InitSkin, and therefore out of
            // startup.
            ProxyPassword = Decrypt(temp.IniReadValue("Proxy", "ProxyPassword"));
            ProxyPort = temp.IniReadValue("Proxy", "ProxyPort");
            ProxyDomain = temp.IniReadValue("Proxy", "ProxyDomain");
        }

        /// <summary>
        /// Key and IV both come from one Rfc2898DeriveBytes stream with its default 1000
        /// iterations. The encrypting side must use the same password, salt, sizes and draw order.
        /// </summary>
        private static string Decrypt(string input)
        {
            if (string.IsNullOrEmpty(input)) return "";

            byte[] cipherBytes = Convert.FromBase64String(input);
            byte[] saltBytes = Encoding.UTF8.GetBytes("saltValue");
            AesManaged aes = new AesManaged();
            Rfc2898DeriveBytes rfcBytes = new Rfc2898DeriveBytes("pwdValue", saltBytes);
            // The first legal AES sizes give a 128-bit block and a 256-bit key, so 32 key bytes
            // are drawn, then 16 IV bytes.
            aes.BlockSize = aes.LegalBlockSizes[0].MaxSize;
            aes.KeySize = aes.LegalKeySizes[0].MaxSize;
            aes.Key = rfcBytes.GetBytes(aes.KeySize / 8);
            // Must follow the key draw, because GetBytes continues where the previous call
            // stopped.
            aes.IV = rfcBytes.GetBytes(aes.BlockSize / 8);

            MemoryStream target = new MemoryStream();
            CryptoStream cryptoStream = new CryptoStream(target, aes.CreateDecryptor(), CryptoStreamMode.Write);
            cryptoStream.Write(cipherBytes, 0, cipherBytes.Length);
            // Close flushes the final block and removes the padding, so ToArray must come after
            // it. A wrong key or damaged text throws CryptographicException here.
            cryptoStream.Close();
            byte[] plainBytes = target.ToArray();
            return Encoding.UTF8.GetString(plainBytes, 0, plainBytes.Length);
        }

        /// <summary>
        /// 创建WebClient实体，同时检查是否使用代理
        /// </summary>
        public static WebClient CreateWebClient()
        {
            WebClient httpClient = new WebClient();
            // With no proxy host configured, the client keeps the system's default proxy.
            WebProxy proxy = CreateProxy();
            if (proxy != null) httpClient.Proxy = proxy;
            return httpClient;
        }

        private static WebProxy CreateProxy()
        {
            // With no host, null is returned and the default proxy is not replaced.
            if (string.IsNullOrEmpty(ProxyHost)) return null;

            WebProxy proxyObject = new WebProxy(ProxyHost + ":" + ProxyPort);
            proxyObject.Credentials = new NetworkCredential(ProxyUserName, ProxyPassword, ProxyDomain);
            // Replacing WebRequest.DefaultWebProxy makes every later request in the process use
            // this proxy, not only the returned client.
            WebRequest.DefaultWebProxy = proxyObject;
            return proxyObject;
        }

        /// <summary>
        /// Parses "#AARRGGBB" hex text, for example "#FF336699".
        /// </summary>
        public static Color ToColor(string value)
        {
            value = value.Replace("#", "");
            // Eight digits with the top bit set parse to a negative int, and the masks still pick
            // each byte. "#FF336699" gives A 255, R 51, G 102, B 153. Six digits leave A at 0,
            // which is fully transparent, and more than eight throw OverflowException.
            var ivalue = int.Parse(value, System.Globalization.NumberStyles.HexNumber);
            return new Color()
            {
                A = Convert.ToByte((ivalue >> 24) & 255),
                R = Convert.ToByte((ivalue >> 16) & 255),
                G = Convert.ToByte((ivalue >> 8) & 255),
                B = Convert.ToByte((ivalue) & 255)
            };
        }

        private static string _ConfigAppPath;

        /// <summary>
        /// Two folders above the application's base directory, ending with a separator; app.ini,
        /// temp.ini, Skin\ and KeDocuments\ are found there.
        /// </summary>
        private static string ConfigAppPath
        {
            get
            {
                // Computed on first use and kept for the life of the process.
                if (_ConfigAppPath == null)
                {
                    var di = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
                    // For example, a base of C:\A\B\C\ gives C:\A\. A base fewer than two levels
                    // below the drive root makes Parent null and throws.
                    _ConfigAppPath = di.Parent.Parent.FullName + "\\";
                }
                return _ConfigAppPath;
            }
        }

        public static string AppIniPath
        {
            get { return ConfigAppPath + "app.ini"; }
        }

        /// <summary>
        /// 模板存储上级文件夹目录
        /// </summary>
        private static string AppoobCoursePath
        {
            get { return ConfigAppPath + "KeDocuments\\Professional\\oob\\Course\\"; }
        }

        /// <summary>
        /// Request files handed to the main program, one per chosen template.
        /// </summary>
        public static string AppoobCourseTempPath { get { return AppoobCoursePath + "Temp\\"; } }
        public static string AppoobCoursePrewFolderPath { get { return AppoobCoursePath + "Prew\\"; } }
        public static string AppoobCourseEntityFolderPath { get { return AppoobCoursePath + "Entity\\"; } }
        public static string AppoobCourseSmallFolderPath { get { return AppoobCoursePath + "Small\\"; } }
        public static string AppoobCourseListInfoPath { get { return AppoobCoursePath + "CourseList.info"; } }
        public static string AppoobBrowserCachePath { get { return AppoobCoursePath + "BrowserCache\\"; } }

        private static List<JObject> _LocalJObjects;

        /// <summary>
        /// Templates downloaded so far, read once from AppoobCourseListInfoPath, where each record
        /// is followed by a "^^^^^" separator.
        /// </summary>
        public static List<JObject> LocalJObjects
        {
            get
            {
                // Read once, so later changes to the file are not seen. If parsing throws, nothing
                // is cached and the next access reads the file again.
                if (_LocalJObjects == null)
                {
                    _LocalJObjects = ReadLocalJObjects(AppoobCourseListInfoPath);
                }
                return _LocalJObjects;
            }
        }

        private static List<JObject> ReadLocalJObjects(string path)
        {
            List<JObject> records = new List<JObject>();
            if (!File.Exists(path)) return records;
            foreach (string record in File.ReadAllText(path).Split(new string[] { "^^^^^" }, StringSplitOptions.None))
            {
                // Empty pieces, such as the one after a trailing separator, are skipped. Any other
                // piece must be a JSON object, or JObject.Parse throws.
                if (record.Trim() != "")
                {
                    records.Add(JObject.Parse(record));
                }
            }
            return records;
        }
    }
}

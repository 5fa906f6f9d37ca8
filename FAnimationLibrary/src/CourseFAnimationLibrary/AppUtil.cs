/*
 * Holds process-wide static state for the animation library: folder paths derived from the
 * application's base directory, server URLs and proxy settings read from INI files, skin brushes
 * written into the application's resources, and a persisted key/value map. App.OnStartup calls
 * InitSkin, which fills the URLs, applies a skin through ChangeSkin and ToColor, and loads the
 * proxy fields, decrypting the password with Decrypt. CreateWebClient reads those proxy fields, so
 * it only picks up a proxy after InitSkin has run. The path fields near the end are computed once,
 * in declaration order, when the class is first used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Net;
using System.Security.Cryptography;
using Drabenex.Course.CourseFAnimationLibrary;
using Drabenex.Course.WPF.CommonLibrary;
using Newtonsoft.Json;


namespace Drabenex.Course.WPF.CourseFAnimationLibrary
{
    public static class AppUtil
    {
        public static double AppWidth;
        public static double AppHeight;

        public static string ProxyHost { get; set; }
        public static string ProxyUserName { get; set; }
        public static string ProxyPassword { get; set; }
        public static string ProxyPort { get; set; }
        public static string ProxyDomain { get; set; }
        /// <summary>
        /// Only the key "orange" selects orange.ini; any other key falls back to default.ini under
        /// ConfigAppPath\Skin. If the chosen file is absent, the method returns before touching any
        /// resource, so the current brushes stay.
        /// </summary>
        public static void ChangeSkin(string key)
        {
            string skinPath = "";
            switch (key)
            {
                case "orange":
                    skinPath = ConfigAppPath + "\\Skin\\orange.ini";
                    break;
                default:
                    skinPath = ConfigAppPath + "\\Skin\\default.ini";
                    break;
            }
            if (!File.Exists(skinPath)) return;
            IniReader skin = new IniReader(skinPath);
            String buttonDefaultColor1 = skin.IniReadValue("Button", "DefaultColor1");
            // Each entry replaces a brush under a fixed key in Application.Current.Resources.
            // ToColor throws on text that is not hex, which ends the method and leaves the later
            // keys unchanged.
            Application.Current.Resources["DefaultColor1"] = new SolidColorBrush(ToColor(buttonDefaultColor1));
            String buttonDefaultColor2 = skin.IniReadValue("Button", "DefaultColor2");
            Application.Current.Resources["DefaultColor2"] = new SolidColorBrush(ToColor(buttonDefaultColor2));


            String MainFormFrameColor = skin.IniReadValue("MainForm", "FrameColor");
            Application.Current.Resources["FrameColor"] = new SolidColorBrush(ToColor(MainFormFrameColor));


            String MainFormTopBGColor = skin.IniReadValue("MainForm", "TopBGColor");
            Application.Current.Resources["TopBGColor"] = new SolidColorBrush(ToColor(MainFormTopBGColor));



            // The Button section's SupportColor1 feeds two resource keys, TopXXColor1 here and
            // XXBackColor1 below, so both always get the same color.
            String MainFormTopXXColor1 = skin.IniReadValue("Button", "SupportColor1");
            Application.Current.Resources["TopXXColor1"] = new SolidColorBrush(ToColor(MainFormTopXXColor1));

            String MainFormTopXXColor2 = skin.IniReadValue("TopTab", "FontColor");
            Application.Current.Resources["TopXXColor2"] = new SolidColorBrush(ToColor(MainFormTopXXColor2));

            String MainFormTopXXBackColor1 = skin.IniReadValue("Button", "SupportColor1");
            Application.Current.Resources["XXBackColor1"] = new SolidColorBrush(ToColor(MainFormTopXXBackColor1));


            String scrollBarBGColor = skin.IniReadValue("ScrollBar", "BGColor");
            Application.Current.Resources["BGColor"] = new SolidColorBrush(ToColor(scrollBarBGColor));

            String scrollBarFrontColor1 = skin.IniReadValue("ScrollBar", "FrontColor1");
            Application.Current.Resources["FrontColor1"] = new SolidColorBrush(ToColor(scrollBarFrontColor1));

            String scrollBarFrontColor2 = skin.IniReadValue("ScrollBar", "FrontColor2");
            Application.Current.Resources["FrontColor2"] = new SolidColorBrush(ToColor(scrollBarFrontColor2));



            String progressBarBGColor = skin.IniReadValue("ProgressBar", "BGColor");
            Application.Current.Resources["PBBGColor"] = new SolidColorBrush(ToColor(progressBarBGColor));

            String progressBarFrontColor1 = skin.IniReadValue("ProgressBar", "FixColor");
            Application.Current.Resources["PBFrontColor1"] = new SolidColorBrush(ToColor(progressBarFrontColor1));

            String progressBarFrontColor2 = skin.IniReadValue("ProgressBar", "ProgressColor");
            Application.Current.Resources["PBFrontColor2"] = new SolidColorBrush(ToColor(progressBarFrontColor2));
        }

        /// <summary>
        /// Must run before anything reads WwwUrl, PicUrl, AppRemoteServe or the proxy fields.
        /// </summary>
        public static void InitSkin()
        {
            string www = "www";
            string pic = "pic";
            string api = "api";
            IniReader ini = new IniReader(AppIniPath);
            // Each URL is its prefix joined directly to the PublicSite value from the app.ini at
            // AppIniPath, with no separator added, so any separator has to be part of the INI
            // value.
            WwwUrl = www + ini.IniReadValue("RemoteServe", "PublicSite");
            PicUrl = pic + ini.IniReadValue("RemoteServe", "PublicSite");
            AppRemoteServe = api + ini.IniReadValue("RemoteServe", "PublicSite");

            // An empty Skin Key skips ChangeSkin, leaving whatever brushes the XAML already
            // defines.
            string skinStr = ini.IniReadValue("Skin", "Key");
            if (!string.IsNullOrEmpty(skinStr))
            {
                ChangeSkin(skinStr);
            }

            // Proxy settings come from temp.ini in ConfigAppPath, a different file from app.ini.
            // The stored password is Base64 ciphertext that Decrypt turns back into text.
            IniReader temp = new IniReader(ConfigAppPath + "\\temp.ini");
            ProxyHost = temp.IniReadValue("Proxy", "ProxyHost");
            ProxyUserName = temp.IniReadValue("Proxy", "ProxyUserName");
            ProxyPassword = temp.IniReadValue("Proxy", "ProxyPassword");
            ProxyPassword = Decrypt(ProxyPassword);
            ProxyPort = temp.IniReadValue("Proxy", "ProxyPort");
            ProxyDomain = temp.IniReadValue("Proxy", "ProxyDomain");
        }

        /// <summary>
        /// Null or empty input returns an empty string. Text that is not valid Base64 throws
        /// FormatException, and ciphertext made with other key material throws
        /// CryptographicException when the stream closes.
        /// </summary>
        public static string Decrypt(string input)
        {
            if (string.IsNullOrEmpty(input)) return "";

            string saltValue = "saltValue";
            string passwordValue = "pwdValue";


            byte[] cipherBytes = Convert.FromBase64String(input);
            byte[] saltBytes = Encoding.UTF8.GetBytes(saltValue);
            AesManaged aes = new AesManaged();
            // PBKDF2 with its default settings turns the fixed password and UTF-8 salt into a byte
            // stream, from which the key and IV are drawn.
            Rfc2898DeriveBytes rfcBytes = new Rfc2898DeriveBytes(passwordValue, saltBytes);


            // For AesManaged the first legal block range is 128 bits and the first key range tops
            // out at 256, so the block is 128 bits and the key 256 bits.
            aes.BlockSize = aes.LegalBlockSizes[0].MaxSize;
            aes.KeySize = aes.LegalKeySizes[0].MaxSize;

            // The key and IV come from consecutive reads of the same derived stream: 32 bytes for
            // the key, then the next 16 for the IV. Swapping these two lines changes both values
            // and breaks decryption of existing data.
            aes.Key = rfcBytes.GetBytes(aes.KeySize / 8);
            aes.IV = rfcBytes.GetBytes(aes.BlockSize / 8);
            ICryptoTransform decryptTransform = aes.CreateDecryptor();

            MemoryStream target = new MemoryStream();
            CryptoStream cryptoStream = new CryptoStream(target, decryptTransform, CryptoStreamMode.Write);
            cryptoStream.Write(cipherBytes, 0, cipherBytes.Length);
            // Closing the CryptoStream flushes the final block and removes the padding; reading
            // target before this would miss the last bytes.
            cryptoStream.Close();
            byte[] plainBytes = target.ToArray();
            string output = Encoding.UTF8.GetString(plainBytes, 0, plainBytes.Length);
            return output;
        }

        /// <summary>
        /// 创建WebClient实体，同时检查是否使用代理
        /// </summary>
        /// <returns></returns>
        public static WebClient CreateWebClient()
        {
            WebClient httpClient = new WebClient();
            // With no proxy host configured, the client keeps the system's default proxy.
            WebProxy proxy = CreateProxy();
            if (proxy != null) httpClient.Proxy = proxy;

            return httpClient;
        }

        /// <summary>
        /// 创建代理
        /// </summary>
        /// <returns></returns>
        private static WebProxy CreateProxy()
        {
            // With no host, null is returned and the default proxy is not replaced.
            if (string.IsNullOrEmpty(ProxyHost)) return null;

            string host = ProxyHost + ":" + ProxyPort;
            WebProxy proxyObject = new WebProxy(host);
            // Credentials are always attached, built from the user name, decrypted password and
            // domain, even when those are empty.
            NetworkCredential credential = new NetworkCredential(ProxyUserName, ProxyPassword, ProxyDomain);
            proxyObject.Credentials = credential;
            // This also replaces the process-wide default proxy, so later WebRequest calls that
            // use the default go through this proxy too, not only this WebClient. Each call builds
            // and installs a new proxy object.
            WebRequest.DefaultWebProxy = proxyObject;

            return proxyObject;
        }

        private static string _PicUrl;
        public static string PicUrl
        {
            get { return _PicUrl; }
            set { _PicUrl = value; }
        }

        private static string _WwwUrl;
        public static string WwwUrl
        {
            get { return _WwwUrl; }
            set { _WwwUrl = value; }
        }

        public static string AppPath
        {
            get { return AppDomain.CurrentDomain.BaseDirectory; }
        }

        public static string ConfigFileAddress
        {
            get { return ConfigAppPath + "\\KeDocuments\\"; }
        }


        private static string _ConfigAppPath;

        public static string ConfigAppPath
        {
            get
            {
                if (_ConfigAppPath == null)
                {
                    // Cached on first read as the folder two levels above the base directory, plus
                    // a backslash: C:\A\B\C\ gives C:\A\. A base directory fewer than two levels
                    // below a root makes Parent null, and the getter throws.
                    var di = new DirectoryInfo(AppPath);
                    var parentPath = di.Parent.Parent.FullName;
                    _ConfigAppPath = parentPath + "\\";
                }
                return _ConfigAppPath;
            }

        }

        public static string AppRemoteServe;

        private static string _AppParentPath;
        public static string AppParentPath
        {
            get
            {
                if (_AppParentPath == null)
                {
                    // Computes the same folder as ConfigAppPath but caches it separately;
                    // AppIniPath builds on it.
                    var di = new DirectoryInfo(AppPath);
                    var parentPath = di.Parent.Parent.FullName;
                    _AppParentPath = parentPath + "\\";
                }
                return _AppParentPath;
            }
        }

        public static string AppIniPath
        {
            get { return AppParentPath + "\\app.ini"; }
        }

        public static string ServerErrorMsg = "服务连接失败，请检查一下是否能访问网络！";

        public static bool IsHorizontal = false;//默认为竖直   

        public static string PageWidth = "";
        public static string PageHeight = "";

        public static string ToolName = "Professional";
        

        /// <summary>
        /// Persisted to GuidDic.info under AppoobImagePath by SaveGuidDic and refilled by
        /// LoadGuidDic.
        /// </summary>
        public static Dictionary<string, string> AppGuidDic = new Dictionary<string, string>();

        public static string _Owner = "";
        public static string _AppRemoteServe = "";
        public static string _AppoobImagePath = "";


        public static void SaveGuidDic()
        {
            // An empty map writes nothing and leaves any existing file in place. Otherwise the
            // file is rewritten with one key|value line per entry, in the dictionary's enumeration
            // order.
            if (AppGuidDic.Count > 0)
            {
                var GuidDicPath = AppoobImagePath + "GuidDic.info";

                if (File.Exists(GuidDicPath))
                {
                    File.Delete(GuidDicPath);
                }
                string[] lines = new string[AppGuidDic.Count];
                var keys = AppGuidDic.Keys.ToList();

                for (int i = 0; i < keys.Count; i++)
                {
                    lines[i] = keys[i] + "|" + AppGuidDic[keys[i]];
                }

                File.WriteAllLines(GuidDicPath, lines);
            }
        }

        public static void LoadGuidDic()
        {
            var GuidDicPath = AppoobImagePath + "GuidDic.info";
            if (!File.Exists(GuidDicPath)) return;

            var lines = File.ReadAllLines(GuidDicPath);
            foreach (var line in lines)
            {
                var parts = line.Split('|');
                // Add throws ArgumentException for a key already in the map, including on a second
                // load. A line without a bar throws IndexOutOfRangeException, and text after a
                // second bar is dropped.
                AppGuidDic.Add(parts[0], parts[1]);
            }
        }

        public static MaterialMainWindow MaterialMainWindow { get; set; }
        public static MeterialImageWebControl MeterialImageWebControl { get; set; }

       

        public static string Owner
        {
            get
            {
                // Re-reads KeDocuments\app.ini on every get, with no caching, and overwrites
                // _Owner each time; this is a different app.ini from the one at AppIniPath.
                IniReader appIni = new IniReader(AppUtil.ConfigFileAddress + @"app.ini");
                _Owner = appIni.IniReadValue("cms", "owner");
                return _Owner;
            }
        }


        /// <summary>
        /// FAnimation素材存储上级文件夹目录
        /// </summary>
        public static string AppoobImagePath
        {
            get
            {
                // Checks for empty rather than null because _AppoobImagePath starts as an empty
                // string. The result is ConfigAppPath followed by
                // KeDocuments\Professional\oob\FAnimation\.
                if (string.IsNullOrEmpty(_AppoobImagePath))
                {
                    var path = ConfigFileAddress + "Professional";
                    _AppoobImagePath = path + "\\oob\\FAnimation\\";
                }
                return _AppoobImagePath;
            }
        }


        /// <summary>
        /// These initializers run once, after the _AppoobImagePath initializer above, so each path
        /// is a string fixed from the base path as first computed.
        /// </summary>
        public static string AppoobImageTempPath = AppoobImagePath + @"\Temp\";
        public static string AppoobImagePrewFolderPath = AppoobImagePath + @"Prew\";
        public static string AppoobImageEntityFolderPath = AppoobImagePath + @"Entity\";
        public static string AppoobImageSmallFolderPath = AppoobImagePath + @"Small\";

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


        public static System.Windows.Media.Color ToColor(string value)
        {
            // Every '#' is removed, the rest is parsed as hex, and bytes are taken from the top
            // down as A, R, G, B. "#FF336699" gives A=255, R=51, G=102, B=153, while the six-digit
            // "336699" gives A=0, fully transparent. More than eight digits overflows and throws.
            value = value.Replace("#", "");
            var ivalue = int.Parse(value, System.Globalization.NumberStyles.HexNumber);
            System.Windows.Media.Color color = new System.Windows.Media.Color()
            {
                A = Convert.ToByte((ivalue >> 24) & 255),
                R = Convert.ToByte((ivalue >> 16) & 255),
                G = Convert.ToByte((ivalue >> 8) & 255),
                B = Convert.ToByte((ivalue) & 255)
            };
            return color;
        }
    }
}

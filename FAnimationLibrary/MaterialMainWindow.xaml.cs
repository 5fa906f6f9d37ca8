using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Drabenex.Course.WPF.CoursePageLibrary;
using Newtonsoft.Json.Linq;

namespace Drabenex.Course.WPF.CourseFAnimationLibrary
{
    /// <summary>
    /// The start window: the category list (web categories from the server, one
    /// local category per local image folder) and the web and local panes.
    /// </summary>
    public partial class MaterialMainWindow : Window
    {
        /// <summary>
        /// {0} is AppRemoteServe, which InitSkin must have set.
        /// </summary>
        const string TypeListUrl = "http://{0}/typeAndOrg/infoList?type=typeMate";
        /// <summary>
        /// Only server categories whose module is "1" are listed.
        /// </summary>
        const string ImageModule = "1";
        /// <summary>
        /// Each extension is wrapped in '|' so Contains matches whole extensions only: ".jp" would
        /// otherwise match inside ".jpg". A file with no extension gives "||", which never matches.
        /// </summary>
        const string ImageExtensions = "|.jpg|.jpeg|.png|.gif|.bmp|";

        public MeterialTypeItem CurrentMeterialTypeItem;
        public MeterialTypeItem CurrentLocalMeterialTypeItem;

        public MaterialMainWindow()
        {
            InitializeComponent();
            // Runs at the first layout, before any Loaded, so the panes' SetWpWidth has the size.
            this.SizeChanged += (s, e) =>
            {
                AppUtil.AppWidth = ActualWidth;
                AppUtil.AppHeight = ActualHeight;
                imageWebControl.SetWpWidth();
                imageLocalControl.SetWpWidth();
            };
            this.Loaded += MaterialMainWindow_Loaded;
        }

        void MaterialMainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            AppUtil.MaterialMainWindow = this;
            AppUtil.MeterialImageWebControl = imageWebControl;
            // LoadGuidDic adds to the shared map, so this handler may run only once per process. A
            // second window would throw on duplicate keys.
            AppUtil.LoadGuidDic();

            // names and folders are paired by index and must stay the same length.
            string[] names = { "常用素材", "本地素材", "我的图片" };
            string[] folders = { AppUtil.CommonSucaiPath, AppUtil.ApplocalImagePath, Path.GetDirectoryName(AppUtil.ApImageLocalPath) };
            for (int i = 0; i < folders.Length; i++)
            {
                if (Directory.Exists(folders[i]))
                {
                    // LocalFiles is only appended to, never cleared.
                    AppUtil.LocalFiles.AddRange(Directory.GetFiles(folders[i], "*", SearchOption.AllDirectories)
                        .Where(f => ImageExtensions.Contains("|" + Path.GetExtension(f).ToLower() + "|")));
                }
                // The category is added even when its folder does not exist.
                AddTypeItem(spLocal, new MeterialCourseTypeInfo { Name = names[i], Code = folders[i] }, LocalTypeItem_MouseLeftButtonDown);
            }

            InitImageTypeList();
            imageWebControl.InitWebListData(0, "", false);
        }

        /// <summary>
        /// 加载素材类型信息: the server's image categories.
        /// </summary>
        void InitImageTypeList()
        {
            WebClient client = AppUtil.CreateWebClient();
            client.Encoding = Encoding.UTF8;
            // The handler runs on the UI thread that started the download. e.Result throws when
            // the download failed, so network errors reach the same message box.
            client.DownloadStringCompleted += (s, e) =>
            {
                try
                {
                    JObject json = JObject.Parse(e.Result);
                    // status is compared as the string "200".
                    if ((string)json["status"] != "200") throw new WebException();
                    // A missing data or result node throws and also ends in the message box, after
                    // any items already added.
                    foreach (JToken item in json["data"]["result"].Where(t => (string)t["module"] == ImageModule))
                    {
                        AddTypeItem(spWeb, new MeterialCourseTypeInfo { Id = (string)item["id"], Name = (string)item["name"], Module = ImageModule, Code = (string)item["code"] }, WebTypeItem_MouseLeftButtonDown);
                    }
                }
                catch (Exception)
                {
                    MessageBox.Show(AppUtil.ServerErrorMsg, "系统提示");
                }
            };
            client.DownloadStringAsync(new Uri(string.Format(TypeListUrl, AppUtil.AppRemoteServe)));
        }

        void AddTypeItem(StackPanel panel, MeterialCourseTypeInfo info, MouseButtonEventHandler click)
        {
            MeterialTypeItem item = new MeterialTypeItem { Height = 36, MeterialImageTypeInfo = info };
            item.MouseEnter += (s, e) => item.SetMouseEnter();
            item.MouseLeave += (s, e) => item.SetMouseLeave();
            item.MouseLeftButtonDown += click;
            item.InitValue();
            item.SetUnselected();
            panel.Children.Add(item);
        }

        /// <summary>
        /// Deselects the previous item and selects the new one, and null just clears. The ref
        /// updates the caller's field.
        /// </summary>
        static void Select(ref MeterialTypeItem current, MeterialTypeItem item)
        {
            if (current != null)
            {
                current.IsSelected = false;
                current.SetUnselected();
            }
            current = item;
            if (item != null)
            {
                item.IsSelected = true;
                item.SetSelected();
            }
        }

        public void SetEmptyMeterialLocalTypeItem()
        {
            Select(ref CurrentLocalMeterialTypeItem, null);
        }

        /// <summary>
        /// Web and local selections are kept exclusive: choosing one clears the other.
        /// </summary>
        void WebTypeItem_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Select(ref CurrentMeterialTypeItem, sender as MeterialTypeItem);
            SetEmptyMeterialLocalTypeItem();
            imageLocalControl.Visibility = Visibility.Collapsed;
            imageWebControl.Visibility = Visibility.Visible;
            // sender must be a MeterialTypeItem, otherwise this dereferences null.
            imageWebControl.InitWebListData(0, CurrentMeterialTypeItem.MeterialImageTypeInfo.Code, false);
        }

        void LocalTypeItem_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Select(ref CurrentLocalMeterialTypeItem, sender as MeterialTypeItem);
            Select(ref CurrentMeterialTypeItem, null);
            imageWebControl.Visibility = Visibility.Collapsed;
            imageLocalControl.Visibility = Visibility.Visible;
            imageLocalControl.SetEmptySearchText();
            // Code holds the folder path that was set in MaterialMainWindow_Loaded.
            imageLocalControl.InitLocalListData("0", "30", CurrentLocalMeterialTypeItem.MeterialImageTypeInfo.Code, "");
        }
    }
}

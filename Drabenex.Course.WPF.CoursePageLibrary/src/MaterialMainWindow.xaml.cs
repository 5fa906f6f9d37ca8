using cwber;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using Drabenex.Course.WPF.CommonLibrary;
using System;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace Drabenex.Course.WPF.CoursePageLibrary
{
    public partial class MaterialMainWindow : Window
    {
        /// <summary>
        /// Holds the category item currently highlighted in the left list, or null when none is
        /// selected; category clicks compare against it so that re-clicking the same item does
        /// nothing.
        /// </summary>
        public MeterialTypeItem CurrentMeterialTypeItem;                    //选中素材类型
        private bool IsCloseApplication = false;

        /// <summary>
        /// Two clicks on the title bar count as a double click only when the second arrives within
        /// this many milliseconds of the first.
        /// </summary>
        private const int MaxClickInterval = 400;
        /// <summary>
        /// This field is static, so the last click time is shared by every instance of the window.
        /// </summary>
        private static DateTime? _lastClickTime = null;

        /// <summary>
        /// Only event wiring happens here; data loading waits for Loaded.
        /// </summary>
        public MaterialMainWindow()
        {
            InitializeComponent();

            this.MouseLeftButtonDown += new MouseButtonEventHandler(MainWindow_MouseLeftButtonDown);
            this.Loaded += new RoutedEventHandler(MaterialMainWindow_Loaded);
            tbChooseLocalImage.MouseLeftButtonDown += new MouseButtonEventHandler(tbChooseLocalImage_MouseLeftButtonDown);
            checkShowOnload.Checked += new RoutedEventHandler(checkShowOnload_Checked);
            checkShowOnload.Unchecked += new RoutedEventHandler(checkShowOnload_Unchecked);
        }

        /// <summary>
        /// Unticking the box writes "true", so the window opens again at the next start; ticking it
        /// writes "false". The key name follows the opposite sense of the box label.
        /// </summary>
        private void checkShowOnload_Unchecked(object sender, RoutedEventArgs e)
        {
            IniReader reader = new IniReader(AppUtil.AppIniPath);
            reader.IniWriteValue("CoursePageLibrary", "ShowOnLoad", "true");
        }

        private void checkShowOnload_Checked(object sender, RoutedEventArgs e)
        {
            IniReader reader = new IniReader(AppUtil.AppIniPath);
            reader.IniWriteValue("CoursePageLibrary", "ShowOnLoad", "false");
        }

        private void tbChooseLocalImage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Multiselect is off, so each request file names exactly one template.
            OpenFileDialog dialog = new OpenFileDialog() { Multiselect = false };
            dialog.Filter = "模板(*.ostp;*.xktp)|*.ostp;*.xktp";
            // Nothing is written or hidden when the dialog is cancelled.
            if (dialog.ShowDialog() == true)
            {
                    //创建临时文件通知常规库展示出来
                if (!Directory.Exists(AppUtil.AppoobCourseTempPath))
                {
                    // CreateDirectory also creates any missing parent folders.
                    Directory.CreateDirectory(AppUtil.AppoobCourseTempPath);
                }
                // The GUID name keeps each request in its own file. The path is joined by plain
                // concatenation, so AppoobCourseTempPath must already end with a separator.
                string temppath = AppUtil.AppoobCourseTempPath + Guid.NewGuid().ToString();
                using (StreamWriter sw = File.CreateText(temppath))
                {
                    // The content is the literal prefix "LocalCourse|" followed by the full path
                    // of the chosen file. Whatever reads the file has to split on the first '|'.
                    sw.Write("LocalCourse|" + dialog.FileName);
                }

                // The window hides instead of exiting, so that HideMe can keep polling until the
                // request file has been consumed.
                Application.Current.MainWindow.Hide();
                HideMe(temppath);
            }
        }

        //临时文件被删除后退出自己
        private void HideMe(string temppath)
        {
            // The DispatcherTimer runs on the UI thread, so the window must stay alive (hidden)
            // for the check to fire. It is never stopped, and the process ends only once the file
            // is gone.
            DispatcherTimer timer = new DispatcherTimer();
            // Only the file's disappearance ends the process; its content is never read back here.
            timer.Tick += new EventHandler((timerSender, timerArgs) =>
            {
                if (!File.Exists(temppath))
                {
                    // Kill ends the process at once, without closing windows or running shutdown
                    // handlers.
                    Process.GetCurrentProcess().Kill();
                }
            });
            // The file is checked every 300 ms.
            timer.Interval = TimeSpan.FromMilliseconds(300);
            timer.Start();
        }

        private void MaterialMainWindow_Loaded(object sender, RoutedEventArgs e)
        {

            // This startup location is set during Loaded, after the window has already been shown,
            // so it may not change where the window first appears.
            Application.Current.MainWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            Application.Current.MainWindow.Topmost = true;
            this.ShowInTaskbar = false;
            //全屏展示
            Max_MouseLeftButtonDown(null, null);

            // These assignments must come before InitImageTypeList and InitWebListData, because
            // both of those, and the item click handlers, reach the control through AppUtil.
            AppUtil.MaterialMainWindow = this;                                   //因为webControl事件不能初始化在构造方法内 所以初始化在此处
            AppUtil.MeterialCourseWebControl = imageWebControl;                  //因为webControl事件不能初始化在构造方法内 所以初始化在此处

            InitImageTypeList();
            // The first page loads with 60 items, no category filter and no search text.
            InitWebListData("0", "60", "", "");

            IniReader reader = new IniReader(AppUtil.AppIniPath);
            string showOnload = reader.IniReadValue("CoursePageLibrary", "ShowOnLoad");
            // The checkbox is shown only when the INI value is exactly "true". A missing key or
            // any other value hides it.
            if (showOnload == "true")
            {
                checkShowOnload.Visibility = Visibility.Visible;
            }
            else
            {
                checkShowOnload.Visibility = Visibility.Collapsed;
            }

            // AppUtil.IsShowOnLoad takes precedence: when it is false the box stays hidden
            // whatever the INI file says.
            if (!AppUtil.IsShowOnLoad)
            {
                checkShowOnload.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 设置选中类型为空
        /// </summary>
        public void SetEmptyMeterialTypeItem()
        {
            // Does nothing when no category is selected, and the list is not reloaded.
            if (CurrentMeterialTypeItem != null)
            {
                CurrentMeterialTypeItem.SetUnselected();
                CurrentMeterialTypeItem.IsSelected = false;
                CurrentMeterialTypeItem = null;
            }
        }
        /// <summary>
        /// 素材类型 左键点击时
        /// </summary>
        void meterialTypeItem_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Any category click clears search-by-picture mode, including a click on the category
            // that is already selected.
            AppUtil.MeterialCourseWebControl.IsSearchByPic = false;
            AppUtil.MeterialCourseWebControl.PicId = "";
            MeterialTypeItem typeItem = sender as MeterialTypeItem;
            // sender is expected to be a MeterialTypeItem. If it were not, typeItem would be
            // null, and the dereference further down would throw.
            if (CurrentMeterialTypeItem==typeItem) return;

            // The old item is unselected before the new one is marked, so at most one item shows
            // as selected.
            if (CurrentMeterialTypeItem != null)
            {
                CurrentMeterialTypeItem.SetUnselected();
                CurrentMeterialTypeItem.IsSelected = false;
            }
            if (!typeItem.IsSelected)
            {
                typeItem.SetSelected();
                typeItem.IsSelected = true;      //选中该类型
                CurrentMeterialTypeItem = typeItem;
                //置空搜索框文字
                AppUtil.MeterialCourseWebControl.SetEmptySearchText();
                // Switching category always reloads from page 0 with 60 items and an empty search,
                // filtered by the category Code.
                InitWebListData("0", "60", CurrentMeterialTypeItem.MeterialImageTypeInfo.Code, "");
            }
        }

        void meterialTypeItem_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Hover handlers pass the event to the item itself and never change
            // CurrentMeterialTypeItem.
            MeterialTypeItem typeItem = sender as MeterialTypeItem;
            typeItem.SetMouseLeave();
        }

        void meterialTypeItem_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            MeterialTypeItem typeItem = sender as MeterialTypeItem;
            typeItem.SetMouseEnter();
        }

        private void MainWindow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Any left click on the window first takes focus-related state away from the search
            // box, then starts a window drag.
            AppUtil.MeterialCourseWebControl.SettxtSearch_LostFocus();
            if (e.LeftButton == MouseButtonState.Pressed)
                DragMove();
        }

        /// <summary>
        /// 初始化模板URL
        /// </summary>
        private void InitWebListData(string pageNumber = "0",string pageSize= "60", string classType="", string searchText="")
        {
            // The old list is disposed before the new one is requested, and InitEvent runs after
            // loading, so handlers are attached to the fresh list.
            AppUtil.MeterialCourseWebControl.DisposeWebListData();
            AppUtil.MeterialCourseWebControl.InitWebListData(pageNumber, pageSize, classType, searchText,"");
            AppUtil.MeterialCourseWebControl.InitEvent();
        }

        /// <summary>
        /// Like the close button, this ends the process at once.
        /// </summary>
        private void Image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Process.GetCurrentProcess().Kill();
        }

        /// <summary>
        /// 加载素材类型信息
        /// </summary>
        public void InitImageTypeList()
        {
            // Only entries whose module is "3" become visible category items; entries for "1", "2"
            // and anything else are skipped.
            string url = "http://" + AppUtil.AppRemoteServe + "/typeAndOrg/infoList?type=typeMate";
            // The client uses the proxy from temp.ini when a proxy host is set.
            WebClient client = AppUtil.CreateWebClient();
            // The callback runs on the thread that started the request, here the UI thread, so
            // spMoban can be changed directly.
            client.OpenReadCompleted += new OpenReadCompletedEventHandler((sender, args) =>
            {
                if (args.Error == null)
                {
                    JObject jsonObj = null;
                    try
                    {
                        using (StreamReader reader = new StreamReader(args.Result))
                        {
                            string body = reader.ReadToEnd();
                            // A body that is not a JSON object makes this cast throw, which the
                            // catch below turns into the generic server error message.
                            jsonObj = (JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(body);
                        }
                        // ToString gives "200" for both the number 200 and the string "200", so
                        // either form is accepted.
                        if (jsonObj["status"].ToString() == "200")
                        {
                            // The shared list is cleared, but spMoban is not, so calling this
                            // method again would add duplicate buttons.
                            AppUtil.MeterialCourseTypeInfoList.Clear();
                            foreach (JToken item in jsonObj["data"]["result"].ToList())
                            {
                                MeterialTypeItem meterialTypeItem = null;
                                MeterialCourseTypeInfo meterialImageTypeInfo = null;
                                // A missing "module" throws inside the loop. The catch shows the
                                // error, but items already added stay in spMoban and in the shared
                                // list.
                                switch (item["module"].ToString())
                                {
                                    case "1":
                                        break;
                                    case "2":
                                        break;
                                    case "3":
                                        meterialTypeItem = new MeterialTypeItem();
                                        meterialTypeItem.MouseEnter += new System.Windows.Input.MouseEventHandler(meterialTypeItem_MouseEnter);
                                        meterialTypeItem.MouseLeave += new System.Windows.Input.MouseEventHandler(meterialTypeItem_MouseLeave);
                                        meterialTypeItem.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(meterialTypeItem_MouseLeftButtonDown);
                                        meterialImageTypeInfo = ConvertToMeterialCourseTypeInfo(item);
                                        meterialTypeItem.MeterialImageTypeInfo = meterialImageTypeInfo;
                                        meterialTypeItem.InitValue();
                                        this.spMoban.Children.Add(meterialTypeItem);
                                        // spMoban and MeterialCourseTypeInfoList receive the same
                                        // items in the same order.
                                        AppUtil.MeterialCourseTypeInfoList.Add(meterialImageTypeInfo);
                                        break;
                                    default:
                                        break;
                                }
                            }
                        }
                        else
                        {
                            MessageBox.Show(AppUtil.ServerErrorMsg, "系统提示");
                        }
                    }
                    catch (Exception)
                    {
                        MessageBox.Show(AppUtil.ServerErrorMsg, "系统提示");
                        return;
                    }
                }
                else
                {
                    MessageBox.Show(AppUtil.ServerErrorMsg, "系统提示");
                    return;
                }
            });
            // This only starts the request; the method returns before any category item exists.
            client.OpenReadAsync(new Uri(url));
        }

        /// <summary>
        /// 将服务器返回的数据转换为素材类型类
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        private MeterialCourseTypeInfo ConvertToMeterialCourseTypeInfo(JToken item)
        {
            MeterialCourseTypeInfo meterialImageTypeInfo = new MeterialCourseTypeInfo();
            // id, name, module and code must all be present. A missing one yields a null token,
            // and ToString on it throws into the caller's catch.
            meterialImageTypeInfo.Id = item["id"].ToString();          //ID
            meterialImageTypeInfo.Name = item["name"].ToString();      //名称
            meterialImageTypeInfo.Module = item["module"].ToString();  //模块
            meterialImageTypeInfo.Code = item["code"].ToString();      //编码
            return meterialImageTypeInfo;
        }

        /// <summary>
        /// 最小化动态库
        /// </summary>
        private void Mini_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Acts on Application.Current.MainWindow, like the maximize toggle.
            Application.Current.MainWindow.WindowState = System.Windows.WindowState.Minimized; //动态库窗口最小化
        }

        /// <summary>
        /// 最大化动态库
        /// </summary>
        private void Max_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (Application.Current.MainWindow.WindowState == System.Windows.WindowState.Maximized)
            {
                // Any exception while restoring is swallowed, and the buttons below are still
                // switched.
                try
                {
                    // The offsets are computed from the maximized size, which centres a 1000x727
                    // window. For example, a 1920x1080 maximized size gives Left 460 and Top
                    // 176.5.
                    double mainLeft = (Application.Current.MainWindow.ActualWidth - 1000) / 2;
                    double mainTop = (Application.Current.MainWindow.ActualHeight - 727) / 2;
                    // Leaving Maximized first means the size and position set below become the
                    // normal-state bounds.
                    Application.Current.MainWindow.WindowState = System.Windows.WindowState.Normal;
                    Application.Current.MainWindow.Width = 1000;
                    Application.Current.MainWindow.Height = 727;
                    Application.Current.MainWindow.Left = mainLeft;
                    Application.Current.MainWindow.Top = mainTop;
                }
                catch (Exception)
                {
                }
                // bdMax shows while the window is normal, bdMaxfanhui while it is maximized.
                bdMaxfanhui.Visibility = Visibility.Collapsed;
                bdMax.Visibility = Visibility.Visible;
            }
            else
            {
                Application.Current.MainWindow.WindowState = System.Windows.WindowState.Maximized;
                bdMaxfanhui.Visibility = Visibility.Visible;
                bdMax.Visibility = Visibility.Collapsed;
            }
            // The size is read back after the change. Width and Height hold the restore size
            // rather than the maximized size, so the control re-lays itself out from these values.
            AppUtil.AppWidth = Application.Current.MainWindow.Width;
            AppUtil.AppHeight = Application.Current.MainWindow.Height;
            imageWebControl.SetWpWidth();
        }

        /// <summary>
        /// 关闭动态库
        /// </summary>
        private void Close_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Kill skips window closing and shutdown handlers.
            Process.GetCurrentProcess().Kill();
        }

        /// <summary>
        /// A double click on the title area goes to the same toggle as the maximize button.
        /// </summary>
        private void OnMouseButtonDoubleClickTitleGird(object o, MouseButtonEventArgs e)
        {
            Max_MouseLeftButtonDown(null, null);
        }

        /// <summary>
        /// 双击最大化窗口
        /// </summary>
        private void StackPanel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The title bar uses its own double-click test. Clearing the time after a match means
            // a third quick click starts a new pair instead of toggling again.
            if (_lastClickTime != null && (DateTime.Now - (DateTime)_lastClickTime).TotalMilliseconds <= MaxClickInterval)
            {
                Max_MouseLeftButtonDown(null, null);
                _lastClickTime = null;
                return;
            }

            // Reached on a first click or one that came too late, so it starts a new pair.
            _lastClickTime = DateTime.Now;
        }
    }
}

/*
 * Lists image files from AppUtil.LocalFiles in pages of 30 tiles, filtered by file-name search
 * text and by the current local type's folder prefix, and shows the selected file's details and a
 * browser preview beside the list. The search buttons, the Enter key, the page control, the mouse
 * wheel and the scroll viewer all lead into InitLocalListData, which either rebuilds the list for
 * one page or appends the next page. Each file becomes a MeterialImageInfo whose GUID is kept in
 * AppUtil.AppGuidDic. Inserting writes a request file to a temp folder, hides the main window and
 * ends the process once that file is gone.
 */
using Drabenex.Course.WPF.CourseFAnimationLibrary;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Drabenex.Course.WPF.MaterialLibrary
{
    /// <summary>
    /// MeterialImageLocalContorl.xaml 的交互逻辑
    /// </summary>
    public partial class MeterialImageLocalControl : UserControl
    {
        /// <summary>
        /// Wheel events that arrive within this many milliseconds of the last handled one are
        /// ignored.
        /// </summary>
        const int MaxClickInterval = 200;
        
        public string SearchText { get; set; }

        public string PicId { get; set; }

        public bool IsSearchAll = false;
        public bool IsSearchByPic = false;

        /// <summary>
        /// This field is static, so every instance of this control shares one wheel throttle.
        /// </summary>
        private static DateTime? _lastClickTime = null;

        MeterialLocalImageItem CurrentMeterialLocalImageItem;

        public MeterialImageLocalControl()
        {
            InitializeComponent();
            this.Loaded += MeterialImageLocalControl_Loaded;
            this.MouseLeftButtonDown += MeterialImageLocalControl_MouseLeftButtonDown;

            this.bdInsert.MouseLeftButtonDown += bdInsert_MouseLeftButtonDown;

            txtSearch.TextChanged += txtSearch_TextChanged;

            pageControl.OnGoToPage += pageControl_OnGoToPage;

            tbSearch.MouseLeftButtonDown += imgSearchButton_MouseLeftButtonDown;

            imgXiaLa.MouseLeftButtonDown += imgXiaLa_MouseLeftButtonDown;

            svWP.ScrollChanged += svWP_ScrollChanged;
        }

        /// <summary>
        /// isScroll tells InitLocalListData to append the next page instead of clearing the list
        /// and showing the page it is given.
        /// </summary>
        bool isLoading = false;
        bool isScroll = false;
        /// <summary>
        /// Loads more when the bottom of the viewport is within 50 units of the content end, e.g.
        /// extent 2000, viewport 600 and offset 1360 leave 40, which triggers a load. isScroll is
        /// true for the whole handler, so the page arguments passed below are ignored and only the
        /// folder and search filters take effect.
        /// </summary>
        void svWP_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (AppUtil.MaterialMainWindow == null)
            {
                return;
            }
            isScroll = true;
            if (e.ExtentHeight - e.ViewportHeight - e.VerticalOffset < 50)
            {
                // In picture search, or when PicId is set, pages are appended with no folder or
                // name filter. Otherwise the current type's folder and the search text apply.
                if (IsSearchByPic == true)
                {
                    InitLocalListData("0", "30", "", ""); //没有搜索文件名
                }
                else
                {
                    if (!string.IsNullOrEmpty(PicId))
                    {
                        InitLocalListData("", "30", "", "");
                    }
                    else
                    {
                        string currentPath = "";
                        if (AppUtil.MaterialMainWindow.CurrentLocalMeterialTypeItem != null)
                        {
                            currentPath = AppUtil.MaterialMainWindow.CurrentLocalMeterialTypeItem.MeterialImageTypeInfo.Code;
                        }

                        InitLocalListData("", "30", currentPath, this.SearchText); //当前类型的文件夹、搜索文件名
                    }
                }
            }
            isScroll = false;
        }

        /// <summary>
        /// Turns one wheel notch into one page step. The code treats PageIndex as 1-based, while
        /// GotoPage takes a 0-based index, and one notch is 120 units. With PageIndex 3, Delta +120
        /// gives v = 3 - 1 - 1 = 1 (the previous page), and Delta -120 gives v = 3 (the next page).
        /// </summary>
        private void MeterialImageLocalControl_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (_lastClickTime.HasValue && DateTime.Now.Subtract(_lastClickTime.Value).TotalMilliseconds <= MaxClickInterval)
                return;
            _lastClickTime = DateTime.Now;

            int v = pageControl.PageIndex - 1 - e.Delta / Mouse.MouseWheelDeltaForOneLine;

            // Past the end, the view clamps to the last page unless there are no pages or the last
            // page is already shown; before the start it clamps to page 0 in the same way.
            if (v >= pageControl.PageCount)
            {
                if (pageControl.PageCount == 0 || pageControl.PageCount == pageControl.PageIndex)
                    return;

                GotoPage(pageControl.PageCount - 1);
            }
            else if (v < 0)
            {
                if (1 == pageControl.PageIndex)
                    return;

                GotoPage(0);
            }
            else if (v != pageControl.PageIndex - 1)
            {
                GotoPage(v);
            }

        }

        /// <summary>
        /// Reloads the given 0-based page with the current type's folder and the search text.
        /// </summary>
        private void GotoPage(int index = 0)
        {
            string currentPath = "";
            if (AppUtil.MaterialMainWindow.CurrentLocalMeterialTypeItem != null)
            {
                currentPath = AppUtil.MaterialMainWindow.CurrentLocalMeterialTypeItem.MeterialImageTypeInfo.Code;
            }

            InitLocalListData(index.ToString(), "30", currentPath, this.SearchText);
        }

        /// <summary>
        /// Switches to whole-library search, closes both mode popups and reruns the search.
        /// e.Handled stops the click from bubbling to the control's own MouseLeftButtonDown
        /// handler.
        /// </summary>
        private void dbQuanku_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.tbSearch.Text = "搜全库";
            this.IsSearchAll = true;
            this.popSearch2.IsOpen = false;
            this.popSearch.IsOpen = false;

            this.popSearch.Visibility = System.Windows.Visibility.Collapsed;
            this.popSearch2.Visibility = System.Windows.Visibility.Collapsed;

            e.Handled = true;

            this.imgSearchButton_MouseLeftButtonDown(null, null);
        }

        private void dbDangqian_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.tbSearch.Text = "搜当前";
            this.IsSearchAll = false;
            this.popSearch2.IsOpen = false;
            this.popSearch.IsOpen = false;

            this.popSearch.Visibility = System.Windows.Visibility.Collapsed;
            this.popSearch2.Visibility = System.Windows.Visibility.Collapsed;

            e.Handled = true;

            this.imgSearchButton_MouseLeftButtonDown(null, null);
        }

        /// <summary>
        /// Opens the popup that matches the current mode: popSearch for current-type search and
        /// popSearch2 for whole-library search.
        /// </summary>
        private void imgXiaLa_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (IsSearchAll == false)
            {
                this.popSearch.IsOpen = true;
            }
            else
            {
                this.popSearch2.IsOpen = true;
            }

            e.Handled = true;
        }

        /// <summary>
        /// Any text search ends picture search. Whole-library mode clears the selected type in the
        /// main window and drops the folder filter; otherwise the current type's Code is used as
        /// the folder prefix. Both modes start at page 0.
        /// </summary>
        private void imgSearchButton_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.SettxtSearch_LostFocus();

            this.IsSearchByPic = false;
            this.PicId = "";


            if (this.IsSearchAll == true)
            {
                AppUtil.MaterialMainWindow.SetEmptyMeterialLocalTypeItem();
                InitLocalListData("0", "30", "", this.SearchText);
            }
            else
            {
                string currentPath = "";
                if (AppUtil.MaterialMainWindow.CurrentLocalMeterialTypeItem != null)
                {
                    currentPath = AppUtil.MaterialMainWindow.CurrentLocalMeterialTypeItem.MeterialImageTypeInfo.Code;
                }

                InitLocalListData("0", "30", currentPath, this.SearchText);
            }
        }

        public void SetSearchText(string text)
        {
            this.txtSearch.Text = text;
            this.SearchText = text;

            this.SettxtSearch_LostFocus();
        }

        /// <summary>
        /// Setting the placeholder text fires txtSearch_TextChanged, which also maps it to an empty
        /// SearchText.
        /// </summary>
        public void SetEmptySearchText()
        {
            this.txtSearch.Text = "搜索";
            this.SearchText = "";

            this.SettxtSearch_LostFocus();
        }


        /// <summary>
        /// The page control passes the target page as sender, and it is converted to an int here.
        /// </summary>
        void pageControl_OnGoToPage(object sender, RoutedEventArgs e)
        {
            int page = Convert.ToInt32(sender);

            string currentPath = "";
            if (AppUtil.MaterialMainWindow.CurrentLocalMeterialTypeItem != null)
            {
                currentPath = AppUtil.MaterialMainWindow.CurrentLocalMeterialTypeItem.MeterialImageTypeInfo.Code;
            }

            InitLocalListData(page.ToString(), "30", currentPath, this.SearchText);
        }

        /// <summary>
        /// The placeholder text counts as no search, so it never filters by name.
        /// </summary>
        void txtSearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            this.SearchText = this.txtSearch.Text;

            if (this.SearchText == "搜索")
            {
                this.SearchText = "";
            }
        }

        void MeterialImageLocalControl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.SettxtSearch_LostFocus();
        }

        /// <summary>
        /// Closes both popups and moves keyboard focus to txtLostFouse, away from the search box.
        /// </summary>
        public void SettxtSearch_LostFocus()
        {
            this.popSearch.IsOpen = false;
            this.popSearch2.IsOpen = false;

            this.popSearch.Visibility = System.Windows.Visibility.Collapsed;
            this.popSearch2.Visibility = System.Windows.Visibility.Collapsed;

            this.txtLostFouse.Focus();
        }

        /// <summary>
        /// Initializes the preview browser with AppUtil's cache path, then sizes the tile area to
        /// the window.
        /// </summary>
        void MeterialImageLocalControl_Loaded(object sender, RoutedEventArgs e)
        {
            Sashulin.CSharpBrowserSettings browserSettings = new Sashulin.CSharpBrowserSettings();
            browserSettings.CachePath = AppUtil.AppoobBrowserCachePath;
            this.browser.Initialize(browserSettings);
            this.browser.Validate();

            this.SetWpWidth();
        }

        /// <summary>
        /// Fits whole 172-wide tile columns into the window width minus 439 fixed units (20 + 165 +
        /// 254). For example, AppWidth 1280 leaves 841, and 841 / 172 = 4 columns, so the list is
        /// 688 wide.
        /// </summary>
        public void SetWpWidth()
        {
            int cols = Convert.ToInt32(AppUtil.AppWidth - 20 - 165 - 254) / 172;

            this.wpList.Width = cols * 172;
        }

        private void SetPrewBrowser(string prewUrl)
        {
            this.browser.OpenUrl(prewUrl);
        }

        private void txtSearch_GotFocus(object sender, RoutedEventArgs e)
        {
            if (this.txtSearch.Text == "搜索")
            {
                this.txtSearch.Text = "";
            }
        }

        private void txtSearch_LostFocus(object sender, RoutedEventArgs e)
        {
            if (this.txtSearch.Text == "")
            {
                this.txtSearch.Text = "搜索";
            }
        }


        ///<summary>
        ///清空原始数据
        ///</summary>
        public void DisposeLocalListData()
        {
            // Handlers are detached before Dispose, so the removed tiles keep no references to
            // this control's methods.
            this.svWP.ScrollToTop();
            this.gdRightContent.Visibility = System.Windows.Visibility.Collapsed;
            this.wpList.Children.Clear();

            foreach (MeterialLocalImageItem item in this.MeterialLocalImageItemList)
            {
                item.MouseEnter -= MeterialLocalImageItem_MouseEnter;
                item.MouseLeave -= MeterialLocalImageItem_MouseLeave;
                item.MouseLeftButtonDown -= MeterialLocalImageItem_MouseLeftButtonDown;
                item.Dispose();
            }

            this.MeterialLocalImageItemList.Clear();

            // Forces a collection so that the released bitmaps are reclaimed right away.
            GC.Collect();
        }


        /// <summary>
        /// pageNumberx holds the 0-based page the next load reads. A normal load resets it from
        /// pageNumber, and every load that reaches the end adds one to it, so a scroll load reads
        /// the page after the last one shown.
        /// </summary>
        int pageNumberx = 0;
        List<MeterialLocalImageItem> MeterialLocalImageItemList = new List<MeterialLocalImageItem>();
        ///<summary>
        ///加载本地素材数据
        ///</summary>
        public void InitLocalListData(string pageNumber = "0", string pageSize = "30", string forderPath = "", string searchText = "")
        {
            this.isLoading = true;
            // A normal load clears the list and shows only the requested page, while a scroll load
            // keeps the existing tiles.
            if (!isScroll)
            {
                pageNumberx = Convert.ToInt32(pageNumber);
                DisposeLocalListData();
            }

            List<string> finalList = null;
            int pageNumberInt = pageNumberx;
            int pageSizeInt = Convert.ToInt32(pageSize);

            // The name match is a case-sensitive substring test on the file name only, not on its
            // folders.
            if (string.IsNullOrEmpty(searchText))
            {
                finalList = AppUtil.LocalFiles.FindAll(f => true);
            }
            else
            {
                finalList = AppUtil.LocalFiles.FindAll(f =>
                {
                    FileInfo finfo = new FileInfo(f);
                    if (finfo.Name.Contains(searchText))
                    {
                        return true;
                    }

                    return false;
                });
            }

            // The folder filter is a plain string-prefix test on the full path.
            if (!string.IsNullOrEmpty(forderPath))
            {
                finalList = finalList.FindAll(f =>
                {
                    return f.StartsWith(forderPath);
                });
            }

            this.tbSearchCount.Text = finalList.Count.ToString();

            // The page count is rounded up. 65 files give 65 / 30 = 2.17, Convert.ToInt32 makes
            // that 2, and since 2.17 > 2 it becomes 3. For 75 files, 2.5 rounds to even 2 and is
            // likewise raised to 3.
            double tpage = finalList.Count / Convert.ToDouble(pageSize);
            int iTPage = Convert.ToInt32(tpage);
            if ((tpage) > iTPage)
            {
                iTPage++;
            }

            this.pageControl.SetPageButtonState(pageNumberInt, iTPage);

            // With no files, the page control is told there are 0 pages, but the count becomes 1
            // here. Page 0 then loads zero tiles and shows tipImage.
            if (iTPage == 0)
            {
                iTPage++;
            }

            // Only the last page can be short; with 65 files, page 2 takes 65 - 2 * 30 = 5 items.
            int leftCount = 30;
            if (pageNumberInt + 1 == iTPage)
            {
                leftCount = finalList.Count - pageNumberInt * pageSizeInt;
            }

            // A page past the end, such as a scroll beyond the last page, loads nothing and
            // returns before pageNumberx is advanced.
            if (pageNumberInt + 1 > iTPage)
            {
                return;
            }
            var finalItems = new string[leftCount];
            finalList.CopyTo(pageNumberInt * pageSizeInt, finalItems, 0, leftCount);
            foreach (string imageItem in finalItems)
            {
                FileInfo imgFileInfo = new FileInfo(imageItem);
                MeterialImageInfo materialInfo = this.ConvertToMaterialInfo(imgFileInfo);

                var mui = new MeterialLocalImageItem();
                mui.MouseEnter += MeterialLocalImageItem_MouseEnter;
                mui.MouseLeave += MeterialLocalImageItem_MouseLeave;
                mui.MouseLeftButtonDown += MeterialLocalImageItem_MouseLeftButtonDown;

                mui.MaterialInfo = materialInfo;
                mui.SetUrl(materialInfo.SuoluetuUrl);
                this.wpList.Children.Add(mui);
                this.MeterialLocalImageItemList.Add(mui);
            }

            // Saves the GUIDs that ConvertToMaterialInfo added for this page.
            AppUtil.SaveGuidDic();

            // The first tile is selected by calling the click handler with a null event. After an
            // append, that tile is usually already current, so the handler returns without
            // changes.
            if (this.MeterialLocalImageItemList.Count > 0)
            {
                this.tipImage.Visibility = System.Windows.Visibility.Collapsed;
                MeterialLocalImageItem_MouseLeftButtonDown(this.MeterialLocalImageItemList[0], null);
            }
            else
            {
                this.tipImage.Visibility = System.Windows.Visibility.Visible;
            }

            pageNumberx++;
            this.isLoading = false;
        }

        void MeterialLocalImageItem_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            MeterialLocalImageItem item = sender as MeterialLocalImageItem;

            // Clicking the current tile does nothing, which also keeps the preview from reloading.
            if (this.CurrentMeterialLocalImageItem == item)
            {
                return;
            }

            if (this.CurrentMeterialLocalImageItem != null)
            {
                this.CurrentMeterialLocalImageItem.SetUnselected();
                this.CurrentMeterialLocalImageItem.IsSelected = false;
            }

            if (!item.IsSelected)
            {
                this.gdRightContent.Visibility = System.Windows.Visibility.Visible;
                item.SetSelected();

                item.IsSelected = true;
                this.CurrentMeterialLocalImageItem = item;

                // Jiage is parsed as a number. Above 0 shows the paid label in red, otherwise the
                // free label in green.
                if (Convert.ToDouble(item.MaterialInfo.Jiage) > 0)
                {
                    this.txtPrice.Text = "收费";
                   this.txtPrice.Foreground = new System.Windows.Media.SolidColorBrush(AppUtil.ToColor("#FFFF0000"));
                }
                else
                {
                    this.txtPrice.Text = "免费";
                    this.txtPrice.Foreground = new System.Windows.Media.SolidColorBrush(AppUtil.ToColor("#FF339933")); 
                }

                // Names longer than 20 characters are cut to 20, and the full name goes in the
                // tooltip.
                if (item.MaterialInfo.Name.Length > 20)
                {
                    this.tbName.Text = item.MaterialInfo.Name.Substring(0, 20);
                    this.tbName.ToolTip = item.MaterialInfo.Name;
                }
                else
                {
                    this.tbName.Text = item.MaterialInfo.Name;
                }

            

                this.tbDesc.Text = "该素材来自于本地素材库";

              

                // The description depends on the selected type, not on the file. The
                // common-materials folder gets its own text, a type whose Code is not under
                // ApplocalImagePath gets AppImageLocalDesc, and the rest keep the default
                // local-library text.
                if (AppUtil.MaterialMainWindow.CurrentLocalMeterialTypeItem != null)
                {
                    if (AppUtil.CommonSucaiPath == AppUtil.MaterialMainWindow.CurrentLocalMeterialTypeItem.MeterialImageTypeInfo.Code)
                    {
                        this.tbDesc.Text = "该素材来自于临时的常用素材";
                    }
                    else
                    {
                        if (!AppUtil.MaterialMainWindow.CurrentLocalMeterialTypeItem.MeterialImageTypeInfo.Code.StartsWith(AppUtil.ApplocalImagePath))
                        {
                            this.tbDesc.Text = AppUtil.AppImageLocalDesc;
                        }
                    }
                }

                this.SetPrewBrowser(item.MaterialInfo.PrewUrl);

            }
        }

        void MeterialLocalImageItem_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            MeterialLocalImageItem item = sender as MeterialLocalImageItem;

            item.SetMouseLeave();

        }

        void MeterialLocalImageItem_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            MeterialLocalImageItem item = sender as MeterialLocalImageItem;

            item.SetMouseEnter();
        }

        /// <summary>
        /// Builds tile data from a file. The file name serves as Id and Name, the full path as both
        /// entity and thumbnail URL, and the preview URL points at imageplayer.html in whichever
        /// known root holds the file.
        /// </summary>
        MeterialImageInfo ConvertToMaterialInfo(FileInfo file)
        {
            var materialInfo = new MeterialImageInfo();
            materialInfo.Id = file.Name;
            materialInfo.Name = file.Name;

            string prewUrl = file.FullName;

            // The three root checks run in order, and a later match overwrites an earlier one. For
            // example, if the root's directory is D:\img and the file is D:\img\a\p.png, the
            // relative part a\p.png gives D:\img\imageplayer.html?imgurl=a\p.png. If no root
            // matches, PrewUrl is left unset.
            if (!string.IsNullOrEmpty(AppUtil.ApImageLocalPath))
            {
                FileInfo imageLocalPathInfo = new FileInfo(AppUtil.ApImageLocalPath);
                string directImageLocalPath = imageLocalPathInfo.DirectoryName;
                if (file.FullName.StartsWith(directImageLocalPath))
                {
                    string imageArrName = file.FullName.Replace(directImageLocalPath + "\\", "");

                    prewUrl = directImageLocalPath + "\\imageplayer.html?imgurl=" + imageArrName;
                    materialInfo.PrewUrl = prewUrl;
                }
            }

            if (!string.IsNullOrEmpty(AppUtil.ApplocalImagePath))
            {
                if (file.FullName.StartsWith(AppUtil.ApplocalImagePath))
                {
                    string imageArrName = file.FullName.Replace(AppUtil.ApplocalImagePath + "\\", "");
                    prewUrl = AppUtil.ApplocalImagePath + "\\imageplayer.html?imgurl=" + imageArrName;
                    materialInfo.PrewUrl = prewUrl;
                }
            }

            if (!string.IsNullOrEmpty(AppUtil.CommonSucaiPath))
            {
                if (file.FullName.StartsWith(AppUtil.CommonSucaiPath))
                {
                    string imageArrName = file.FullName.Replace(AppUtil.CommonSucaiPath + "\\", "");

                    prewUrl = AppUtil.CommonSucaiPath + "\\imageplayer.html?imgurl=" + imageArrName;
                    materialInfo.PrewUrl = prewUrl;
                }
            }

            // The key is the full path plus only the time of day of the file's creation, so a file
            // keeps the same GUID across loads while that time is unchanged.
            string key = file.FullName + "?" + file.CreationTime.ToLongTimeString();

            materialInfo.EntityUrl = file.FullName;

            materialInfo.SuoluetuUrl = file.FullName;

            if (!AppUtil.AppGuidDic.ContainsKey(key))
            {
                string guid = System.Guid.NewGuid().ToString();
                AppUtil.AppGuidDic.Add(key, guid);
                materialInfo.Guid = guid;
            }
            else
            {
                materialInfo.Guid = AppUtil.AppGuidDic[key];
            }

            return materialInfo;
        
        }

        /// <summary>
        /// Passes the selected file on by writing a GUID-named request file holding
        /// "LocalImage|path|guid". It then hides the main window and lets HideMe end the process
        /// once the file has been removed.
        /// </summary>
        public void InsertImage(MeterialLocalImageItem item)
        {

            if (!System.IO.Directory.Exists(AppUtil.AppoobImageTempPath))
            {
                System.IO.Directory.CreateDirectory(AppUtil.AppoobImageTempPath);
            }


            // The folder and the GUID are joined by plain concatenation, so AppoobImageTempPath
            // must end with a separator for the file to land inside that folder.
            string tempPath = AppUtil.AppoobImageTempPath + System.Guid.NewGuid().ToString();

            using (System.IO.StreamWriter writer = System.IO.File.CreateText(tempPath))
            {
                writer.Write("LocalImage|" + item.MaterialInfo.EntityUrl + "|" + item.MaterialInfo.Guid);
            }

            Application.Current.MainWindow.Hide();

            HideMe(tempPath);

        }

        /// <summary>
        /// Polls for the request file on the UI thread and kills the process outright as soon as
        /// the file no longer exists.
        /// </summary>
        void HideMe(string tempPath)
        {
            System.Windows.Threading.DispatcherTimer timer = new System.Windows.Threading.DispatcherTimer();
            timer.Tick += (sender, e) =>
            {
                if (System.IO.File.Exists(tempPath) == false)
                {
                    System.Diagnostics.Process.GetCurrentProcess().Kill();
                }
            };

            // TimeSpan(300) is 300 ticks, i.e. 30 microseconds, so the check runs about as often
            // as the dispatcher reaches it.
            timer.Interval = new TimeSpan(300);
            timer.Start();
        }


        /// <summary>
        /// Inserts the tile that was selected last, which the automatic first-tile selection sets
        /// whenever a page has items.
        /// </summary>
        private void bdInsert_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            InsertImage(this.CurrentMeterialLocalImageItem);
        }

        /// <summary>
        /// Enter runs the same search as the search button.
        /// </summary>
        private void txtSearch_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                this.imgSearchButton_MouseLeftButtonDown(null, null);
            }

        }

        /// <summary>
        /// The hover highlight uses the app-level DefaultColor2 brush for both the border and the
        /// label, and leaving restores XXBackColor1.
        /// </summary>
        private void bdSearch_MouseEnter(object sender, MouseEventArgs e)
        {
           
                (sender as Border).BorderBrush = Application.Current.Resources["DefaultColor2"] as Brush;
                this.tbSearch.Foreground = Application.Current.Resources["DefaultColor2"] as Brush;

          
        }

        private void bdSearch_MouseLeave(object sender, MouseEventArgs e)
        {

            (sender as Border).BorderBrush = Application.Current.Resources["XXBackColor1"] as Brush;
            this.tbSearch.Foreground = Application.Current.Resources["XXBackColor1"] as Brush;
        }

    }
}

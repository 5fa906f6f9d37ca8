/*
 * Shows a paged list of course templates from a remote server, with search, sorting, paging and
 * download to local folders. InitWebListData builds the queryPage request and sends it
 * asynchronously. Its completion parses the JSON into MeterialCourseInfo objects and
 * MeteriaCourseItem tiles, updates the count and page control, and selects the first tile if the
 * current selection is not in the list. Search, sort, page and material-pack handlers clear the
 * list through DisposeWebListData and then load again, while scrolling near the bottom appends the
 * next page using pageNumberx. DownloadImageAsync saves the thumbnail and entity file of one item
 * and records its JSON in AppUtil.LocalJObjects and a list file. InsertImage passes that JSON on
 * through a temp file, hides the window and ends the process once the file is gone.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace Drabenex.Course.WPF.CoursePageLibrary
{
    /// <summary>
    /// materialcourseWebControl.xaml 的交互逻辑
    /// </summary>
    public partial class MeterialCourseWebControl : UserControl
    {
        /// <summary>
        /// Time window in milliseconds: a wheel event within 200 ms of the last handled one is
        /// ignored, so a fast wheel spin turns one page rather than several.
        /// </summary>
        private const int MaxClickInterval = 200;

        /// <summary>
        /// 搜索字符
        /// </summary>
        public String SearchText
        {
            get;
            set;
        }
        public String PicId
        {
            get;
            set;
        }
        /// <summary>
        /// True makes the search button clear the type selection and search the whole library;
        /// false searches inside the current type. The dropdown items set it.
        /// </summary>
        public Boolean IsSearchAll = false;
        /// <summary>
        /// Set by the material-pack search and cleared by the search button; while true, GotoPage
        /// keeps filtering by PicId.
        /// </summary>
        public Boolean IsSearchByPic = false;

        /// <summary>
        /// Subscribes to Application.Current.MainWindow.SizeChanged, so a main window must already
        /// exist when this control is constructed or the constructor throws.
        /// </summary>
        public MeterialCourseWebControl()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(MeterialCourseWebControl_Loaded);
            this.MouseLeftButtonDown += new MouseButtonEventHandler(MeterialCourseWebControl_MouseLeftButtonDown);

            //搜索控件
            this.txtSearch.TextChanged += new TextChangedEventHandler(txtSearch_TextChanged);
            this.tbSearch.MouseLeftButtonDown += new MouseButtonEventHandler(imgSearchButton_MouseLeftButtonDown);
            this.imgXiaLa.MouseLeftButtonDown += new MouseButtonEventHandler(imgXiaLa_MouseLeftButtonDown);

            //页码控件
            this.pageControl.OnGoToPage += new RoutedEventHandler(pageControl_OnGoToPage);

            //排序方式
            this.tbLiulanliang.MouseLeftButtonDown += new MouseButtonEventHandler(tbLiulanliang_MouseLeftButtonDown);
            this.tbShiyongliang.MouseLeftButtonDown += new MouseButtonEventHandler(tbShiyongliang_MouseLeftButtonDown);
            this.tbRiqi.MouseLeftButtonDown += new MouseButtonEventHandler(tbRiqi_MouseLeftButtonDown);

            // The right-hand search panel follows the main window's maximized state through this
            // handler.
            Application.Current.MainWindow.SizeChanged += new SizeChangedEventHandler(MainWindow_SizeChanged);
        }

        /// <summary>
        /// 初始化业务逻辑相关事件
        /// </summary>
        public void InitEvent()
        {
            // Scroll-append loading is wired only here, so until InitEvent is called, reaching the
            // bottom loads nothing more.
            this.svWP.ScrollChanged += new ScrollChangedEventHandler(svWP_ScrollChanged);
        }

        void MainWindow_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The right search panel shows only while maximized; any other window state collapses
            // it.
            if (Application.Current.MainWindow.WindowState == WindowState.Maximized)
            {
                this.spRightSearch.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                this.spRightSearch.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Tracks every tile added to wpList, so DisposeWebListData can detach the tile handlers
        /// and dispose each tile on reset.
        /// </summary>
        private List<MeteriaCourseItem> MeteriaCourseItemList = new List<MeteriaCourseItem>();

        private void svWP_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // isLoading stays true from the start of a request until its completion callback, so
            // further scroll events cannot start overlapping loads.
            if (this.isLoading)
            {
                return;
            }
            if (AppUtil.MaterialMainWindow == null)
            {
                return;
            }
            if (e.VerticalChange > 0)
            {
                // Fires when less than 50 px remain below the viewport while scrolling down, e.g.
                // extent 2000, viewport 600, offset 1360 leaves 40 px, so the next page is
                // requested.
                if (e.ExtentHeight - e.ViewportHeight - e.VerticalOffset < 50)//快到底了
                {
                    // isScroll is read synchronously inside InitWebListData before the request
                    // goes out. While it is true, the call keeps the running pageNumberx instead
                    // of using the "0" passed here, so the request asks for the next page.
                    this.isScroll = true;
                    String classCode = "";
                    if (AppUtil.MaterialMainWindow.CurrentMeterialTypeItem != null)
                    {
                        classCode = AppUtil.MaterialMainWindow.CurrentMeterialTypeItem.MeterialImageTypeInfo.Code;

                    }
                    // The current type code, search text and pack id are all passed, so the
                    // appended page uses the same filter as the list already shown.
                    InitWebListData("0", "30", classCode, this.SearchText, this.PicId);
                    this.isScroll = false;
                }

            }
        }

        Boolean isLoading = false;
        Boolean isScroll = false;

        /// <summary>
        /// 当前页码
        /// </summary>
        private int pageNumberx = 0;


        /// <summary>
        /// 统一鼠标滚轮翻页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MeterialImageWebControl_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Throttles wheel paging with MaxClickInterval; the first event always passes because
            // _lastClickTime starts null.
            if (_lastClickTime != null && (DateTime.Now.Subtract((DateTime)_lastClickTime)).TotalMilliseconds <= MaxClickInterval)
            {
                return;
            }

            _lastClickTime = DateTime.Now;

            // PageIndex is treated as 1-based and GotoPage as 0-based. With PageIndex 3 and Delta
            // -120 (one line = 120), 3 - 1 - (-1) = 3, which is the next page; with Delta +120 the
            // result is 1, the previous page.
            int newPageIndex = pageControl.PageIndex - 1 - e.Delta / Mouse.MouseWheelDeltaForOneLine;
            if (newPageIndex >= pageControl.PageCount)
            {
                // Past the end the target is clamped to the last page, unless that page is already
                // shown.
                if (pageControl.PageCount == pageControl.PageIndex)
                    return;

                GotoPage(pageControl.PageCount - 1);
            }
            else if (newPageIndex < 0)
            {
                // Before the start the target is clamped to page 0, unless page 1 is already
                // shown.
                if (1 == pageControl.PageIndex)
                    return;

                GotoPage(0);
            }
            else
            {
                // A result equal to the current page, e.g. a small delta that divides to 0, causes
                // no reload.
                if (newPageIndex == pageControl.PageIndex - 1)
                    return;

                GotoPage(newPageIndex);
            }
        }

        /// <summary>
        /// Static, so the wheel throttle time is shared by every instance of this control.
        /// </summary>
        private static DateTime? _lastClickTime = null;


        /// <summary>
        /// Sent as the &amp;sort= value of every list request; the three sort headers set
        /// "postDate", "usedNum" or "readNum". The default matches the date header highlighted in
        /// Loaded.
        /// </summary>
        public String SortString = "postDate";
        /// <summary>
        /// 点击日期
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void tbRiqi_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Each sort header sets SortString, colours itself DefaultColor1 and the other two
            // TopXXColor1, then reloads from page 0 so the new order starts at the beginning.
            SortString = "postDate";
            tbLiulanliang.Foreground = Application.Current.Resources["TopXXColor1"] as Brush;
            tbShiyongliang.Foreground = Application.Current.Resources["TopXXColor1"] as Brush;
            tbRiqi.Foreground = Application.Current.Resources["DefaultColor1"] as Brush;
            GotoPage(0);
        }
        /// <summary>
        /// 点击使用量
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void tbShiyongliang_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Sort by usage count, with the same highlight-and-reload steps as the date header.
            SortString = "usedNum";
            tbLiulanliang.Foreground = Application.Current.Resources["TopXXColor1"] as Brush;
            tbShiyongliang.Foreground = Application.Current.Resources["DefaultColor1"] as Brush;
            tbRiqi.Foreground = Application.Current.Resources["TopXXColor1"] as Brush;
            GotoPage(0);
        }
        /// <summary>
        /// 点击浏览量
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void tbLiulanliang_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Sort by view count, with the same highlight-and-reload steps as the date header.
            SortString = "readNum";
            tbLiulanliang.Foreground = Application.Current.Resources["DefaultColor1"] as Brush;
            tbShiyongliang.Foreground = Application.Current.Resources["TopXXColor1"] as Brush;
            tbRiqi.Foreground = Application.Current.Resources["TopXXColor1"] as Brush;
            GotoPage(0);
        }



        /// <summary>
        /// Every branch scrolls to the top, resets pageNumberx and disposes the current tiles
        /// before loading page index. The "30" page size is replaced inside InitWebListData by a
        /// size computed from the window.
        /// </summary>
        private void GotoPage(int index = 0)
        {
            // During a material-pack search, the requested page is loaded filtered by pacId.
            if (IsSearchByPic)
            {
                this.svWP.ScrollToTop();
                this.pageNumberx = 0;
                this.DisposeWebListData();
                // Pack search ignores type and text and filters only by pacId.
                this.InitWebListData(index.ToString(), "30", "", "", this.PicId);
            }
            else
            {
                if (!String.IsNullOrEmpty(this.PicId))
                {
                    this.svWP.ScrollToTop();
                    this.pageNumberx = 0;
                    this.DisposeWebListData();
                    this.InitWebListData(index.ToString(), "30", "", "", this.PicId);
                }
                else
                {
                    String classCode = "";
                    // Needs AppUtil.MaterialMainWindow to be set; an empty code is sent when no
                    // type is selected.
                    if (AppUtil.MaterialMainWindow.CurrentMeterialTypeItem != null)
                    {
                        classCode = AppUtil.MaterialMainWindow.CurrentMeterialTypeItem.MeterialImageTypeInfo.Code;

                    }

                    this.svWP.ScrollToTop();
                    this.pageNumberx = 0;
                    this.DisposeWebListData();
                    // No pacId is passed here, so this branch lists by type and search text only.
                    this.InitWebListData(index.ToString(), "30", classCode, this.SearchText);
                }
            }
        }


        /// <summary>
        /// 页码控件页码改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void pageControl_OnGoToPage(object sender, RoutedEventArgs e)
        {
            // The page control passes the page number as the sender object, and Convert.ToInt32
            // turns it into the index GotoPage expects.
            int page = Convert.ToInt32(sender);
            GotoPage(page);
        }

        /// <summary>
        /// 通过图片搜索作品
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void tbSearchByPic_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Needs a selected tile, because its pack id becomes the filter. The type selection
            // and search text are cleared so that only pacId narrows the results.
            this.IsSearchByPic = true;
            this.PicId = this.CurrentMeteriaCourseItem.MaterialInfo.SucaibaoId;

            AppUtil.MaterialMainWindow.SetEmptyMeterialTypeItem();//清空类型选择
            this.SetEmptySearchText();//情费搜索内容
            this.svWP.ScrollToTop();
            this.pageNumberx = 0;
            this.DisposeWebListData();
            // The same reset-then-load sequence as GotoPage, for page 0.
            this.InitWebListData("0", "60", "", "", this.PicId);
        }

        /// <summary>
        /// 点击搜全库
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dbQuanku_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The label shows the chosen scope. e.Handled stops the click from bubbling to the
            // control's own MouseLeftButtonDown.
            this.tbSearch.Text = "搜全库";
            this.IsSearchAll = true;
            this.popSearch2.IsOpen = false;
            this.popSearch.IsOpen = false;
            popSearch.Visibility = System.Windows.Visibility.Collapsed;
            popSearch2.Visibility = System.Windows.Visibility.Collapsed;
            e.Handled = true;

            // The search handler never reads its arguments, so null is passed to run a search at
            // once in the new scope.
            imgSearchButton_MouseLeftButtonDown(null, null);

        }
        /// <summary>
        /// 点击搜当前
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dbDangqian_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.tbSearch.Text = "搜当前";
            this.IsSearchAll = false;
            this.popSearch2.IsOpen = false;
            this.popSearch.IsOpen = false;
            popSearch.Visibility = System.Windows.Visibility.Collapsed;
            popSearch2.Visibility = System.Windows.Visibility.Collapsed;
            e.Handled = true;


            imgSearchButton_MouseLeftButtonDown(null, null);
        }

        /// <summary>
        /// Opens the dropdown variant that matches the current scope; Handled keeps the
        /// control-level click handler from closing it again at once.
        /// </summary>
        private void imgXiaLa_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!this.IsSearchAll)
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
        /// 点击搜索按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void imgSearchButton_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Closes the popups and ends any pack search by clearing IsSearchByPic and PicId, so
            // the text search is not filtered by a pack.
            this.SettxtSearch_LostFocus();
            this.IsSearchByPic = false;
            this.PicId = "";
            // A whole-library search also clears the main window's type selection, so no type code
            // is sent.
            if (IsSearchAll)
            {
                AppUtil.MaterialMainWindow.SetEmptyMeterialTypeItem();

                this.svWP.ScrollToTop();
                this.pageNumberx = 0;
                this.DisposeWebListData();
                // The "60" page size is replaced by the computed grid size inside InitWebListData.
                this.InitWebListData("0", "60", "", this.SearchText);
            }
            else
            {
                String classCode = "";
                if (AppUtil.MaterialMainWindow.CurrentMeterialTypeItem != null)
                {
                    classCode = AppUtil.MaterialMainWindow.CurrentMeterialTypeItem.MeterialImageTypeInfo.Code;

                }

                this.svWP.ScrollToTop();
                this.pageNumberx = 0;
                this.DisposeWebListData();
                this.InitWebListData("0", "60", classCode, this.SearchText);
            }
        }


        /// <summary>
        /// 情况搜索内容
        /// </summary>
        public void SetEmptySearchText()
        {
            // Setting the placeholder fires txtSearch_TextChanged, which already maps "搜索" to an
            // empty SearchText; the next line makes that explicit.
            this.txtSearch.Text = "搜索";
            this.SearchText = "";
            this.SettxtSearch_LostFocus();
        }

        private void txtSearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The placeholder text is treated as no query, so it is never sent as the q parameter.
            this.SearchText = this.txtSearch.Text;
            if (this.SearchText == "搜索")
            {
                this.SearchText = "";
            }
        }



        /// <summary>
        /// A click anywhere on the control closes the search popups and takes focus away from the
        /// search box.
        /// </summary>
        private void MeterialCourseWebControl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            SettxtSearch_LostFocus();
        }

        /// <summary>
        /// 使搜索输入框失去焦点
        /// </summary>
        public void SettxtSearch_LostFocus()
        {
            this.popSearch.IsOpen = false;
            this.popSearch2.IsOpen = false;
            popSearch.Visibility = System.Windows.Visibility.Collapsed;
            popSearch2.Visibility = System.Windows.Visibility.Collapsed;
            // Moving focus to txtLostFouse makes txtSearch lose focus, which puts the placeholder
            // back when the box is empty.
            txtLostFouse.Focus();
        }

        /// <summary>
        /// The selected tile. It survives DisposeWebListData, and a load whose list does not
        /// contain it selects the first new tile.
        /// </summary>
        private MeteriaCourseItem CurrentMeteriaCourseItem;

        /// <summary>
        /// The initial highlight matches the default SortString, which is postDate.
        /// </summary>
        private void MeterialCourseWebControl_Loaded(object sender, RoutedEventArgs e)
        {
            //初始化时间排序
            tbLiulanliang.Foreground = Application.Current.Resources["TopXXColor1"] as Brush;
            tbShiyongliang.Foreground = Application.Current.Resources["TopXXColor1"] as Brush;
            tbRiqi.Foreground = Application.Current.Resources["DefaultColor1"] as Brush;

            SetWpWidth();
        }

        /// <summary>
        /// Trims the wrap panel to a whole number of tile columns: 320 px in horizontal layout, 215
        /// px otherwise. For example, AppWidth 1000 gives 3 columns and width 960 horizontally, or
        /// 4 columns and width 860 otherwise.
        /// </summary>
        public void SetWpWidth()
        {
            int allCols = 0;
            if (AppUtil.IsHorizontal)
            {
                // Integer division drops the leftover width that cannot hold a full tile.
                allCols = Convert.ToInt32(AppUtil.AppWidth) / 320;
                this.wpList.Width = allCols * 320;
            }
            else
            {
                allCols = Convert.ToInt32(AppUtil.AppWidth) / 215;
                this.wpList.Width = allCols * 215;
            }
        }

        /// <summary>
        /// Entering the box removes the placeholder so typing starts from empty.
        /// </summary>
        private void txtSearch_GotFocus(object sender, RoutedEventArgs e)
        {
            if (txtSearch.Text == "搜索")
            {
                txtSearch.Text = "";
            }
        }

        /// <summary>
        /// Leaving an empty box restores the placeholder, which TextChanged maps back to an empty
        /// SearchText.
        /// </summary>
        private void txtSearch_LostFocus(object sender, RoutedEventArgs e)
        {
            if (txtSearch.Text == "")
            {
                txtSearch.Text = "搜索";
            }
        }

        /// <summary>
        /// Resets the list before a fresh load: scroll, page counter, panel children and the tile
        /// list are all cleared. AppendMeteriaCourseItems is not touched here.
        /// </summary>
        public void DisposeWebListData()
        {
            this.svWP.ScrollToTop();
            this.pageNumberx = 0;
            this.wpList.Children.Clear();
            foreach (MeteriaCourseItem s in this.MeteriaCourseItemList)
            {
                s.MouseEnter -= new MouseEventHandler(MeteriaCourseItem_MouseEnter);
                s.MouseLeave -= new MouseEventHandler(MeteriaCourseItem_MouseLeave);
                s.MouseLeftButtonDown -= new MouseButtonEventHandler(MeteriaCourseItem_MouseLeftButtonDown);
                // Handlers are detached before Dispose so the control no longer references the
                // tiles it drops.
                s.Dispose();
            }
            this.MeteriaCourseItemList.Clear();

            // Forces a collection right after the tiles are released.
            GC.Collect();

        }



        /// <summary>
        /// The pageSize argument is always overwritten with a size derived from the window, so
        /// callers' "30" or "60" has no effect. pageNumber is used only when the call is not a
        /// scroll-append.
        /// </summary>
        public void InitWebListData(String pageNumber = "0", String pageSize = "30", String classType = "", String searchText = "", String picId = "")
        {
            int allCols = 0;
            int allRows = 0;
            if (AppUtil.IsHorizontal)
            {
                // Horizontal example: AppWidth 1000 and AppHeight 700 give cols = 1020 / 320 = 3
                // and rows = 760 / 215 + 2 = 5, so the page size is 15. The other layout gives
                // cols = 1020 / 215 = 4 and rows = 760 / 320 + 1 = 3, so 12.
                allCols = Convert.ToInt32(AppUtil.AppWidth + 20) / 320;
                allRows = Convert.ToInt32(AppUtil.AppHeight + 60) / 215 + 2;
            }
            else
            {
                allCols = Convert.ToInt32(AppUtil.AppWidth + 20) / 215;
                allRows = Convert.ToInt32(AppUtil.AppHeight + 60) / 320 + 1;
            }
            // The page size is enough tiles to fill the visible grid plus extra rows, so the view
            // can scroll and reach the append trigger.
            pageSize = (allCols * allRows).ToString();

            // Cleared at the end of the completion callback on both success and error.
            this.isLoading = true;
            //获取作品列表、范例和搜索
            String urlStr = "http://" + AppUtil.AppRemoteServe + "/template/queryPage?queryType=2&pageNumber={0}&pageSize={1}&typeCode={2}&q={3}&isClient=true&isFlow=true";
            // A scroll-append asks for the page after the last one loaded; any other call asks
            // for the page it is given.
            if (!this.isScroll)
            {
                // For a normal load pageNumberx restarts at the requested page. For a
                // scroll-append it keeps the value advanced by the previous request.
                this.pageNumberx = Convert.ToInt32(pageNumber);
            }
            // Only the search text is URL-escaped; the page number, size and type code are
            // inserted as they are.
            urlStr = String.Format(urlStr, pageNumberx, pageSize, classType, Uri.EscapeDataString(searchText ?? ""));
            if (!String.IsNullOrEmpty(picId))
            {
                // pacId narrows the result to one material pack; empty means no pack filter.
                urlStr += "&pacId=" + picId;
            }
            // Width and height are added only when AppUtil.PageWidth is set, and both are then
            // sent together.
            if (!String.IsNullOrEmpty(AppUtil.PageWidth))
            {
                urlStr += "&width=" + AppUtil.PageWidth;
                urlStr += "&height=" + AppUtil.PageHeight;
            }

            // The sort parameter comes from SortString, so a reload after a header click uses the
            // new order.
            urlStr += "&minicoursepagecount=1";//不读取页数
            urlStr += "&sort=" + SortString;//时间排序
            //创建请求
            WebClient wc = AppUtil.CreateWebClient();
            /*
             * 两个参数,第一个参数是返回结果,第二个参数是操作结果.
             * 操作结果有是否取消、操作异常的消息、Context一些的操作状态
             * */
            wc.OpenReadCompleted += (sender, args) =>
            {
                //操作完成后无异常
                if (args.Error == null)
                {
                    // The WebClient raises this completion on the thread that started it, so the
                    // UI elements below are updated from the UI thread when the load starts there.
                    JObject json = null;
                    try
                    {
                        // The whole response stream is read into one string and parsed as a single
                        // JSON object.
                        using (StreamReader streamReader = new StreamReader(args.Result))
                        {
                            String result = streamReader.ReadToEnd();
                            json = (JObject)JsonConvert.DeserializeObject(result);
                        }

                        // Status is compared as text. A response with any other status leaves the
                        // list as it was, though isLoading is still cleared below.
                        if (json["status"].ToString() == "200")
                        {

                            this.psbar.Visibility = System.Windows.Visibility.Collapsed;
                            // The total count shown also decides below whether the empty-result
                            // image appears.
                            this.tbSearchCount.Text = json["data"]["result"]["totalElements"].ToString();

                            //设置页码控件
                            this.pageControl.SetPageButtonState(System.Convert.ToInt32(json["data"]["result"]["number"].ToString()),
                                System.Convert.ToInt32( json["data"]["result"]["totalPages"].ToString()));

                            // A total of "0" shows tipImage instead of adding tiles; otherwise
                            // every content entry becomes a tile.
                            if (this.tbSearchCount.Text != "0")
                            {
                                this.tipImage.Visibility = System.Windows.Visibility.Collapsed;
                                //绑定数据
                                foreach (JToken token in json["data"]["result"]["content"].ToList<JToken>())
                                {
                                    //创建materialInfo
                                    MeterialCourseInfo mi = this.ConvertToMaterialInfo(token);
                                    //创建物理图形界面
                                    MeteriaCourseItem courseItem = new MeteriaCourseItem();
                                    // These three handlers are the ones DisposeWebListData
                                    // removes. Each tile is added to both wpList and
                                    // MeteriaCourseItemList, so the two stay in step.
                                    courseItem.MouseEnter += new MouseEventHandler(MeteriaCourseItem_MouseEnter);
                                    courseItem.MouseLeave += new MouseEventHandler(MeteriaCourseItem_MouseLeave);
                                    courseItem.MouseLeftButtonDown += new MouseButtonEventHandler(MeteriaCourseItem_MouseLeftButtonDown);
                                    courseItem.MaterialInfo = mi;
                                    courseItem.SetUrl(mi.SuoluetuUrl);
                                    //添加到效果图界面
                                    this.wpList.Children.Add(courseItem);
                                    this.MeteriaCourseItemList.Add(courseItem);

                                    // Every new tile is also queued for DoSetUrl, which calls
                                    // SetUrl again one tile at a time.
                                    AppendMeteriaCourseItems.Enqueue(courseItem);
                                }

                                // The first item of the whole list is selected after a new list
                                // loads; an append keeps the item already selected in the list.
                                if (!this.MeteriaCourseItemList.Contains(this.CurrentMeteriaCourseItem))
                                {
                                    // Calls the click handler directly with null event args to
                                    // select the first tile of the whole list. After
                                    // DisposeWebListData this is a new tile; on an append the
                                    // earlier selection is still in the list, so nothing changes.
                                    this.MeteriaCourseItem_MouseLeftButtonDown(this.MeteriaCourseItemList[0], null);
                                }

                            }
                            else
                            {
                                this.tipImage.Visibility = System.Windows.Visibility.Visible;
                            }

                        }
                    }
                    catch (Exception)
                    {

                    }



                }
                else
                {

                }
                // Runs after success, error, non-200 status or a swallowed parse exception alike,
                // so scrolling can trigger the next load.
                this.isLoading = false;
            };
            /*
             * 参数String是网络地址.
             * 参数Uri是生成的URL,Uri可以包含GET参数,解析过程由框架完成
             * 参数String包含有GET数据,框架则无法正确响应.
             * */
            wc.OpenReadAsync(new Uri(urlStr));
            // pageNumberx is incremented as soon as the request starts, so the next scroll-load
            // asks for the following page.
            this.pageNumberx++;
        }

        /// <summary>
        /// Tiles waiting for DoSetUrl; filled by each page load and drained one tile per timer
        /// tick.
        /// </summary>
        Queue<MeteriaCourseItem> AppendMeteriaCourseItems = new Queue<MeteriaCourseItem>();
        /// <summary>
        /// Created on the first DoSetUrl call and reused afterwards.
        /// </summary>
        System.Timers.Timer InvokeTimer = null;
        /// <summary>
        /// Must run on the UI thread: the SynchronizationContext captured here is used to post each
        /// SetUrl call back to that thread.
        /// </summary>
        private void DoSetUrl()
        {
            // The Elapsed lambda captures this value, so later ticks post to the context of the
            // first DoSetUrl call.
            System.Threading.SynchronizationContext syncContext = System.Threading.SynchronizationContext.Current;
            if (InvokeTimer == null)
            {
                InvokeTimer = new System.Timers.Timer();
                InvokeTimer.AutoReset = false;
                InvokeTimer.Interval = 40;
                // AutoReset is false, so each start gives exactly one tick 40 ms later. The tick
                // restarts the timer itself while tiles remain, which spaces the SetUrl calls at
                // least 40 ms apart.
                InvokeTimer.Elapsed += (s, e) =>
                {
                    // Elapsed runs on a thread-pool thread, so the tile work is posted to the UI
                    // context.
                    syncContext.Post(new SendOrPostCallback((state) =>
                    {

                        //停止再新增消息
                        InvokeTimer.Stop();

                        // One tile per tick. The timer is started only when the queue is
                        // non-empty.
                        MeteriaCourseItem courseItem = AppendMeteriaCourseItems.Dequeue();
                        if (courseItem.MaterialInfo != null)
                        {
                            courseItem.SetUrl(courseItem.MaterialInfo.SuoluetuUrl);
                        }


                        // Restarts the timer only while tiles remain, so an empty queue stops the
                        // chain until the next DoSetUrl call.
                        if (AppendMeteriaCourseItems.Count > 0)
                        {
                            InvokeTimer.Start();
                        }
                    }), null);
                };

            }
            if (AppendMeteriaCourseItems.Count > 0)
            {
                InvokeTimer.Start();
            }


        }


        /// <summary>
        /// Keeps at most one tile selected. e may be null because the load completion calls this
        /// directly.
        /// </summary>
        void MeteriaCourseItem_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            MeteriaCourseItem elSender = sender as MeteriaCourseItem;
            // Clicking the tile that is already selected does nothing.
            if (this.CurrentMeteriaCourseItem == elSender)
            {
                return;
            }
            // The previous tile is unselected before the new one is marked, so two tiles are never
            // shown as selected at once.
            if (this.CurrentMeteriaCourseItem != null)
            {
                this.CurrentMeteriaCourseItem.SetUnselected();
                this.CurrentMeteriaCourseItem.IsSelected = false;
            }

            // IsSelected guards against marking a tile twice; only a newly marked tile becomes
            // CurrentMeteriaCourseItem.
            if (!elSender.IsSelected)
            {
                elSender.SetSelected();
                elSender.IsSelected = true;
                this.CurrentMeteriaCourseItem = elSender;
            }
        }

        /// <summary>
        /// Hover state is handled by the tile itself; this handler and the MouseEnter one only
        /// forward the event.
        /// </summary>
        void MeteriaCourseItem_MouseLeave(object sender, MouseEventArgs e)
        {
            MeteriaCourseItem elSender = sender as MeteriaCourseItem;
            elSender.SetMouseLeave();
        }

        void MeteriaCourseItem_MouseEnter(object sender, MouseEventArgs e)
        {
            MeteriaCourseItem elSender = sender as MeteriaCourseItem;
            elSender.SetMouseEnter();
        }

        /// <summary>
        /// Maps one content entry to a MeterialCourseInfo. A missing key yields null from the
        /// indexer, so ToString throws and the caller's catch drops the rest of that page.
        /// </summary>
        private MeterialCourseInfo ConvertToMaterialInfo(JToken obj)
        {
            // Serializing and reparsing gives a separate JObject, so the fallback URLs written
            // below change this copy and not the response token.
            JObject json = (JObject)JsonConvert.DeserializeObject(obj.ToString());
            //创建实例
            MeterialCourseInfo mi = new MeterialCourseInfo();
            mi.Id = json["id"].ToString();
            mi.Name = json["name"].ToString();
            mi.Jiage = json["price"].ToString();
            mi.LeibieId = json["typeCode"].ToString();
            mi.Leibie = json["typeName"].ToString();
            mi.SearchWords = json["searchWords"].ToString();
            mi.Biaoqian = json["tip"].ToString();

            // Empty smallUrl, linkUrl and url are replaced with fixed fallback addresses on the
            // PicUrl and WwwUrl hosts, so every item has three usable URLs.
            if (json["smallUrl"].ToString() == "")
            {
                json["smallUrl"] = "http://" + AppUtil.PicUrl + "/works/14199/90798/demo/Course20150423093338/03645644-4b45-4711-8630-48d5670dbe5c.jpg";
            }
            if (json["linkUrl"].ToString() == "")
            {
                json["linkUrl"] = "http://" + AppUtil.WwwUrl + "/course/detail/5538ab680cf24331ca4e8743.html";
            }
            if (json["url"].ToString() == "")
            {
                json["url"] = "http://" + AppUtil.PicUrl + "/works/14255/33757/10000000000/Course20150421090948/1d64a61e-4afe-4776-b0c2-6b2426f027ad.png";
            }

            // The thumbnail URL is read after any fallback is applied, so a tile always gets a
            // non-empty image address.
            mi.SuoluetuUrl = json["smallUrl"].ToString();
            mi.PrewUrl = json["linkUrl"].ToString();
            mi.EntityUrl = json["url"].ToString();
            mi.TmplShutUrl = json["linkShortUrl"].ToString();
            // Keeps the patched JSON. DownloadImageAsync later writes local paths into its
            // smallUrl and url and saves it.
            mi.JsonEntity = json;

            //后缀名
            mi.PrewFileType = mi.PrewUrl.Substring(mi.PrewUrl.LastIndexOf("."));
            // Each extension is the text from the last dot to the end, dot included: ".../a.png"
            // gives ".png". A URL with no dot makes LastIndexOf return -1 and Substring throw.
            mi.SmallTFileype = mi.SuoluetuUrl.Substring(mi.SuoluetuUrl.LastIndexOf("."));
            mi.EntityFileType = mi.EntityUrl.Substring(mi.EntityUrl.LastIndexOf("."));

            //素材包id
            mi.SucaibaoId = json["pacId"].ToString();
            mi.SucaibaoName = json["pacName"].ToString();

            //供应商
            mi.Gongyingshang = json["orgName"].ToString();
            // Width and height must be integer strings; anything else throws from Convert.ToInt32.
            mi.Width = Convert.ToInt32(json["width"].ToString());
            mi.Height = Convert.ToInt32(json["height"].ToString());


            mi.pages = json["pages"].ToString();
            mi.usedNum = json["usedNum"].ToString();
            mi.readNum = json["readNum"].ToString();
            mi.desc = json["desc"].ToString();
            //发布时间
            if (!String.IsNullOrEmpty(json["postDate"].ToString()))
            {
                // DateTime.Parse uses the current culture. An empty postDate leaves Fabushijian at
                // its default value.
                mi.Fabushijian = DateTime.Parse(json["postDate"].ToString());
            }

            return mi;
        }

        /// <summary>
        /// Allows one download at a time; a call made while it is true returns at once.
        /// </summary>
        private Boolean isdownloading = false;

        /// <summary>
        ///     To download and save image design into local path asynchronously.
        /// </summary>
        /// <param name="meterialImageItem">
        ///     The item to download; the current item is used when null.
        /// </param>
        public void DownloadImageAsync(MeteriaCourseItem meterialImageItem, RoutedEventHandler reh)
        {
            //判断是否在下载中
            if (this.isdownloading)
            {
                return;
            }
            else
            {
                // Set before any work, and cleared on the error paths and on completion below.
                this.isdownloading = true;
            }
            JObject json = null;
            //设置下载课件
            MeteriaCourseItem DownloadMeteriaCourseItem = null;
            //如果传入参数的话，就设置为传入的参数
            if (meterialImageItem != null)
            {
                DownloadMeteriaCourseItem = meterialImageItem;
            }
            else
            {
                // With null passed in, the download uses the selected tile.
                DownloadMeteriaCourseItem = CurrentMeteriaCourseItem;
            }

            if (DownloadMeteriaCourseItem != null)
            {
                //准备好工作目录
                if (!Directory.Exists(AppUtil.AppoobCoursePrewFolderPath))
                {
                    Directory.CreateDirectory(AppUtil.AppoobCoursePrewFolderPath);
                }
                if (!Directory.Exists(AppUtil.AppoobCourseEntityFolderPath))
                {
                    Directory.CreateDirectory(AppUtil.AppoobCourseEntityFolderPath);
                }
                if (!Directory.Exists(AppUtil.AppoobCourseSmallFolderPath))
                {
                    Directory.CreateDirectory(AppUtil.AppoobCourseSmallFolderPath);
                }

                // Local file names are the item id plus the URL extension. Because the paths below
                // are joined by plain concatenation, the folder paths need a trailing separator.
                String entityFileName = DownloadMeteriaCourseItem.MaterialInfo.Id + DownloadMeteriaCourseItem.MaterialInfo.EntityFileType;
                String smallFileName = DownloadMeteriaCourseItem.MaterialInfo.Id + DownloadMeteriaCourseItem.MaterialInfo.SmallTFileype;
                // Rejects names that could not be a single file, e.g. an extension taken as
                // ".com/x" from a URL whose path has no dot contains '/', so the download stops
                // with the server error message.
                if (!IsPlainFileName(entityFileName) || !IsPlainFileName(smallFileName))
                {
                    MessageBox.Show(AppUtil.ServerErrorMsg, "系统提示");
                    isdownloading = false;
                    return;
                }

                //本地课件实体路径
                String localEntityPath = AppUtil.AppoobCourseEntityFolderPath + entityFileName;
                //本地课件缩略图实体路径
                String localSmallPath = AppUtil.AppoobCourseSmallFolderPath + smallFileName;
                // A thumbnail failure is ignored. A failure or non-200 status from the usage-count
                // call aborts before the entity download starts.
                try
                {
                    //下载小图（小图本地）
                    try
                    {
                        WebClient webCil = AppUtil.CreateWebClient();//创建请求
                        // The synchronous DownloadFile returns only once the thumbnail is written,
                        // so it is already on disk when the JSON below points to it.
                        webCil.DownloadFile(DownloadMeteriaCourseItem.MaterialInfo.SuoluetuUrl, localSmallPath);
                    }
                    catch (Exception)
                    {
                    }

                    //增加课件使用量
                    WebClient wct = AppUtil.CreateWebClient();//创建请求
                    // Raises the server-side usage count for this id; the entity is downloaded
                    // only after this call succeeds.
                    String usedNumResponse = wct.DownloadString("http://" + AppUtil.AppRemoteServe + "/template/addUsedNum?ids=" + DownloadMeteriaCourseItem.MaterialInfo.Id);
                    JObject usedNumJson = (JObject)JsonConvert.DeserializeObject(usedNumResponse);
                    // A non-200 status shows the error, clears the busy flag and stops.
                    if (usedNumJson["status"].ToString() != "200")
                    {
                        MessageBox.Show(AppUtil.ServerErrorMsg, "系统提示");
                        isdownloading = false;
                        return;
                    }
                }
                catch (Exception)
                {
                    MessageBox.Show(AppUtil.ServerErrorMsg, "系统提示");
                    isdownloading = false;
                    return;
                }

                // The progress popup is placed at the main window's top-left corner and closed by
                // the completion handler in both outcomes.
                Popup popup = new Popup();
                popup.HorizontalOffset = Application.Current.MainWindow.Left;
                popup.VerticalOffset = Application.Current.MainWindow.Top;
                popup.AllowsTransparency = true;

                // busyIndicator receives percentage updates from DownloadProgressChanged while the
                // entity file downloads.
                BusyIndicator busyIndicator = new BusyIndicator();

                popup.Child = busyIndicator;
                //大图要做到异步
                WebClient webClientASync = AppUtil.CreateWebClient();
                // The progress value goes straight to the indicator.
                webClientASync.DownloadProgressChanged += (sender, args) =>
                {
                    busyIndicator.SetProgressPercentage(args.ProgressPercentage);
                };
                // Runs once the entity download ends; an error closes the popup, shows the message
                // and clears the busy flag.
                webClientASync.DownloadFileCompleted += (sender, args) =>
                {
                    /*处理完成后渲染页面
                      result为返回结果,可能是图片,HTML,视频等.
                      更新UI操作必须在UI线程中操作,否则会报跨线程操作异常.
                     * */
                    if (args.Error != null)
                    {
                        // On error no JSON is saved and reh is not called.
                        popup.IsOpen = false;
                        MessageBox.Show(AppUtil.ServerErrorMsg, "系统提示");
                        this.isdownloading = false;
                    }
                    else
                    {
                        //保存课件
                        json = DownloadMeteriaCourseItem.MaterialInfo.JsonEntity;
                        // The saved record points to the local copies instead of the remote
                        // thumbnail and entity URLs.
                        json["smallUrl"] = localSmallPath;
                        json["url"] = localEntityPath;
                        // Records are matched by id. A new id is appended as one line to the list
                        // file. A known id replaces the old record in memory and the whole file is
                        // rewritten from LocalJObjects, so each id appears only once.
                        JObject item = AppUtil.LocalJObjects.FirstOrDefault(k => k["id"].ToString() == json["id"].ToString());
                        if (item == null)
                        {
                            //真正的课件列表开头
                            AppUtil.LocalJObjects.Add(json);
                            // Each record is its JSON text followed by "^^^^^" on one line, and
                            // append mode keeps earlier records.
                            using (StreamWriter sw = new StreamWriter(AppUtil.AppoobCourseListInfoPath, true))
                            {
                                sw.WriteLine(json.ToString() + "^^^^^");
                            }
                        }
                        else
                        {
                            AppUtil.LocalJObjects.Remove(item);
                            AppUtil.LocalJObjects.Add(json);
                            // Overwrite mode, so the file ends up holding exactly the records in
                            // LocalJObjects.
                            using (StreamWriter sw = new StreamWriter(AppUtil.AppoobCourseListInfoPath, false))
                            {
                                foreach (JObject record in AppUtil.LocalJObjects)
                                {
                                    sw.WriteLine(record.ToString() + "^^^^^");
                                }
                            }
                        }

                        popup.IsOpen = false;
                        this.isdownloading = false;

                        // The callback gets the saved JSON as its sender and null event args, as
                        // InsertImage expects.
                        if (reh != null)
                        {
                            reh(json, null);
                        }
                    }

                };
                // The entity file is downloaded asynchronously to localEntityPath; progress and
                // completion come through the handlers above.
                webClientASync.DownloadFileAsync(new Uri(DownloadMeteriaCourseItem.MaterialInfo.EntityUrl), localEntityPath);

                busyIndicator.SetProgressTitle("正在下载：" + DownloadMeteriaCourseItem.MaterialInfo.Name);
                busyIndicator.SetProgressPercentage(0);
                // The popup opens after the download has started, showing the item name and 0 %.
                popup.IsOpen = true;

            }

        }

        /// <summary>
        /// Accepts a name only if it is non-empty, not "." or "..", and free of characters invalid
        /// in a file name. "123.png" passes, "123.com/x" fails.
        /// </summary>
        private static bool IsPlainFileName(String name)
        {
            return !String.IsNullOrEmpty(name)
                && name != "."
                && name != ".."
                && name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0;
        }

        /// <summary>
        /// After a successful download, writes the item JSON to a new GUID-named file in the temp
        /// folder, hides the main window and waits for that file to disappear.
        /// </summary>
        public void InsertImage(MeteriaCourseItem meterialImageItem)
        {
            DownloadImageAsync(meterialImageItem, (object e, RoutedEventArgs st) =>
            {
                JObject json = e as JObject;
                if (json != null)
                {
                    if (!Directory.Exists(AppUtil.AppoobCourseTempPath))
                    {
                        Directory.CreateDirectory(AppUtil.AppoobCourseTempPath);
                    }
                    // The temp folder path needs a trailing separator, since the GUID is appended
                    // to it directly.
                    String tempFile = AppUtil.AppoobCourseTempPath + Guid.NewGuid().ToString();
                    //防止中文乱码
                    using (StreamWriter sw = System.IO.File.CreateText(tempFile))
                    {
                        sw.Write(json.ToString());
                    }


                    // The window is hidden rather than closed, so the process stays alive until
                    // HideMe ends it.
                    Application.Current.MainWindow.Hide();
                    this.HideMe(tempFile);
                }
            });


        }

        /// <summary>
        /// Polls for the temp file on the UI dispatcher and kills the current process as soon as
        /// the file no longer exists.
        /// </summary>
        private void HideMe(String temppath)
        {
            DispatcherTimer timer = new DispatcherTimer();
            timer.Tick += new EventHandler((object timerSender, EventArgs timerArgs) =>
            {
                // Checked on every tick; the timer is never stopped, so the process ends on the
                // first tick after the file is removed.
                if (!File.Exists(temppath))
                {
                    Process.GetCurrentProcess().Kill();
                }
            });
            // TimeSpan(300) is 300 ticks, i.e. 30 microseconds, so the check runs about as often
            // as the dispatcher can schedule it.
            timer.Interval = new TimeSpan(300);
            timer.Start();
        }


        /// <summary>
        /// Enter in the search box runs the same search as the search button, in the current scope.
        /// </summary>
        private void txtSearch_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                this.imgSearchButton_MouseLeftButtonDown(null, null);
            }
        }

        /// <summary>
        /// Hover colours the search border and label with DefaultColor2; MouseLeave puts
        /// XXBackColor1 back on both.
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

using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;
using Drabenex.Course.WPF.CoursePageLibrary;
using Drabenex.Course.WPF.MaterialLibrary;
using Newtonsoft.Json.Linq;

namespace Drabenex.Course.WPF.CourseFAnimationLibrary
{
    /// <summary>
    /// The web pane: the server's images of a category as MeterialImageItem tiles, 30 a page, with
    /// search, page buttons and scroll-append; insert downloads the image and hands it to the main
    /// program like the local pane does.
    /// </summary>
    public partial class MeterialImageWebControl : UserControl
    {
        /// <summary>
        /// {3} gets the search box text after Uri.EscapeDataString, so spaces, '&amp;' or '#' in a
        /// query stay inside the q parameter. The page size of 30 is fixed here, and the paging
        /// state below counts in server pages of that size.
        /// </summary>
        const string ImageListUrl = "http://{0}/material/queryPage?pageNumber={1}&pageSize=30&typeCode={2}&q={3}&isClient=true";
        /// <summary>
        /// ids receives a single material Id per request.
        /// </summary>
        const string AddUsedNumUrl = "http://{0}/material/addUsedNum?ids={1}";

        /// <summary>
        /// This is the next page to request. It is advanced as soon as a request is sent, so after
        /// loading page n it already holds n + 1, and the scroll handler compares that with
        /// PageCount.
        /// </summary>
        int pageNumberx = 0;
        /// <summary>
        /// Only the scroll handler checks this flag. Search, Enter and the page buttons start a new
        /// request even while one is running.
        /// </summary>
        bool isLoading = false;
        /// <summary>
        /// This flag is set only after the thumbnail and use-count steps succeed. A second click
        /// during those synchronous steps is not held back by it.
        /// </summary>
        bool isdownloading = false;
        string classType = "";

        public MeterialImageWebControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Tiles take 172 px each beside the 165 px category list.
        /// </summary>
        public void SetWpWidth()
        {
            // Integer division drops the partial tile. With AppWidth 1200: 1200 − 185 = 1015, 1015
            // / 172 = 5, so the panel is 860 px wide. Math.Max keeps a very narrow window from
            // giving a negative width, which WPF rejects.
            this.wpList.Width = Math.Max(0, Convert.ToInt32(AppUtil.AppWidth - 20 - 165) / 172 * 172);
        }

        /// <summary>
        /// A call that is not an append clears the list and loads the page it is given; an append
        /// loads the page after the last one loaded.
        /// </summary>
        public void InitWebListData(int pageNumber, string classType, bool append)
        {
            if (!append)
            {
                // Tiles are disposed before the children are cleared, because Clear alone only
                // detaches them from the panel.
                foreach (MeterialImageItem item in this.wpList.Children)
                {
                    item.Dispose();
                }
                this.wpList.Children.Clear();
                this.svWP.ScrollToTop();
                // pageNumber and classType are taken only on a fresh load. An append ignores both
                // arguments and continues from the stored values.
                this.pageNumberx = pageNumber;
                this.classType = classType;
            }
            this.isLoading = true;

            // The search box is read each time a request is built. An append made after the box is
            // edited adds results for the new text to the old list.
            string urlStr = string.Format(ImageListUrl, AppUtil.AppRemoteServe, pageNumberx, this.classType, Uri.EscapeDataString(txtSearch.Text));
            // PageWidth is set only when the app was started with a "width|height" argument.
            // Without it the size parameters are left out.
            if (!string.IsNullOrEmpty(AppUtil.PageWidth))
            {
                urlStr += "&width=" + AppUtil.PageWidth + "&height=" + AppUtil.PageHeight;
            }
            WebClient wc = AppUtil.CreateWebClient();
            wc.Encoding = Encoding.UTF8;
            // WebClient raises this on the synchronization context of the thread that started the
            // request. Setting UI elements here therefore relies on the call having come from the
            // UI thread.
            wc.DownloadStringCompleted += (sender, args) =>
            {
                try
                {
                    // args.Result rethrows a failed or cancelled download, so network errors reach
                    // the same catch as a bad status.
                    JObject json = JObject.Parse(args.Result);
                    if ((string)json["status"] != "200") throw new WebException();
                    JToken result = json["data"]["result"];
                    this.tbSearchCount.Text = (string)result["totalElements"];
                    this.pageControl.SetPageButtonState((int)result["number"], (int)result["totalPages"]);
                    // Tiles added before a later entry throws stay in the list, so the error box
                    // can appear over a partly filled page.
                    foreach (JToken entry in result["content"])
                    {
                        MeterialImageItem item = new MeterialImageItem { MaterialInfo = ConvertToMaterialInfo(entry) };
                        item.MouseEnter += (s, e) => item.SetMouseEnter();
                        item.MouseLeave += (s, e) => item.SetMouseLeave();
                        item.SetUrl(item.MaterialInfo.SuoluetuUrl);
                        this.wpList.Children.Add(item);
                    }
                }
                catch (Exception)
                {
                    MessageBox.Show(AppUtil.ServerErrorMsg, "系统提示");
                }
                // The flag is cleared on success and on failure, so scrolling can start the next
                // request after an error.
                this.isLoading = false;
            };
            wc.DownloadStringAsync(new Uri(urlStr));
            // The counter moves on whether or not this request later succeeds.
            this.pageNumberx++;
        }

        /// <summary>
        /// A missing width or height becomes 0, because Convert.ToInt32 of null returns 0. Missing
        /// text fields become null.
        /// </summary>
        static MeterialImageInfo ConvertToMaterialInfo(JToken json)
        {
            MeterialImageInfo mi = new MeterialImageInfo();
            mi.Id = (string)json["id"];
            mi.Name = (string)json["name"];
            mi.Jiage = (string)json["price"];
            mi.SuoluetuUrl = (string)json["smallUrl"];
            mi.EntityUrl = (string)json["url"];
            // GetExtension keeps the leading dot, for example ".png", and DownloadImageAsync
            // appends it directly to the Id.
            mi.SmallTFileype = Path.GetExtension(mi.SuoluetuUrl);
            mi.EntityFileType = Path.GetExtension(mi.EntityUrl);
            mi.Width = Convert.ToInt32(json["width"]);
            mi.Height = Convert.ToInt32(json["height"]);
            mi.usedNum = (string)json["usedNum"];
            return mi;
        }

        void svWP_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Appends the next page once the view is within 50 px of the bottom.
            if (!isLoading && e.VerticalChange > 0 && e.ExtentHeight - e.ViewportHeight - e.VerticalOffset < 50 && pageNumberx < pageControl.PageCount)
            {
                // When append is true the page number argument is not read.
                InitWebListData(0, classType, true);
            }
        }

        void pageControl_OnGoToPage(object sender, RoutedEventArgs e)
        {
            // The page control passes the target page number as the sender.
            InitWebListData(Convert.ToInt32(sender), classType, false);
        }

        void tbSearch_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A new search always restarts from page 0 in the current category.
            InitWebListData(0, classType, false);
        }

        void txtSearch_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                InitWebListData(0, classType, false);
            }
        }

        /// <summary>
        /// Downloads the thumbnail into AppoobImageSmallFolderPath, counts the use on the server,
        /// then downloads the image into AppoobImageEntityFolderPath behind the BusyIndicator and
        /// passes its local path to reh as the sender.
        /// </summary>
        public void DownloadImageAsync(MeterialImageItem meterialImageItem, RoutedEventHandler reh)
        {
            // A second insert while an entity download runs returns silently, with no message.
            if (isdownloading) return;

            MeterialImageInfo mi = meterialImageItem.MaterialInfo;
            string entityFileName = mi.Id + mi.EntityFileType;
            string smallFileName = mi.Id + mi.SmallTFileype;
            Directory.CreateDirectory(AppUtil.AppoobImageEntityFolderPath);
            Directory.CreateDirectory(AppUtil.AppoobImageSmallFolderPath);
            // Paths are joined by plain concatenation, so the AppUtil folder paths must end in a
            // separator.
            string localEntityPath = AppUtil.AppoobImageEntityFolderPath + entityFileName;
            try
            {
                // A failed thumbnail download is ignored. Only the use-count request decides
                // whether the insert goes on.
                try
                {
                    // Both calls in this block are synchronous and block the UI thread until the
                    // server answers.
                    AppUtil.CreateWebClient().DownloadFile(mi.SuoluetuUrl, AppUtil.AppoobImageSmallFolderPath + smallFileName);
                }
                catch (Exception)
                {
                }
                // The use is counted before the entity download starts, so it is counted even if
                // that download then fails.
                JObject json = JObject.Parse(AppUtil.CreateWebClient().DownloadString(string.Format(AddUsedNumUrl, AppUtil.AppRemoteServe, mi.Id)));
                if ((string)json["status"] != "200") throw new WebException();
            }
            catch (Exception)
            {
                MessageBox.Show(AppUtil.ServerErrorMsg, "系统提示");
                return;
            }

            // From here isdownloading stays true until DownloadFileCompleted runs, whatever the
            // outcome.
            isdownloading = true;
            Popup popup = new Popup();
            // The popup is placed at the main window's top-left corner, in screen coordinates.
            popup.HorizontalOffset = Application.Current.MainWindow.Left;
            popup.VerticalOffset = Application.Current.MainWindow.Top;
            popup.AllowsTransparency = true;
            BusyIndicator busyIndicator = new BusyIndicator();
            popup.Child = busyIndicator;

            WebClient webClientASync = AppUtil.CreateWebClient();
            webClientASync.DownloadProgressChanged += (sender, args) => busyIndicator.SetProgressPercentage(args.ProgressPercentage);
            webClientASync.DownloadFileCompleted += (sender, args) =>
            {
                popup.IsOpen = false;
                // The popup is closed and the flag cleared before reh runs, so reh may itself
                // start another download.
                isdownloading = false;
                if (args.Error != null)
                {
                    MessageBox.Show(AppUtil.ServerErrorMsg, "系统提示");
                }
                else if (reh != null)
                {
                    // The local file path is passed as the sender and the event args are null.
                    // InsertImage relies on this.
                    reh(localEntityPath, null);
                }
            };
            // Progress and completion events are queued to this thread, so none of them can run
            // before the title, the 0 % and IsOpen below are set.
            webClientASync.DownloadFileAsync(new Uri(mi.EntityUrl), localEntityPath);

            busyIndicator.SetProgressTitle("正在下载：" + mi.Name);
            busyIndicator.SetProgressPercentage(0);
            popup.IsOpen = true;
        }

        /// <summary>
        /// Hand-off to the host as the local pane does: a temp file named by a new GUID holding
        /// "LocalImage|path|id"; the window hides and the process ends once the host deletes it.
        /// </summary>
        public void InsertImage(MeterialImageItem meterialImageItem)
        {
            string id = meterialImageItem.MaterialInfo.Id;
            DownloadImageAsync(meterialImageItem, (localPath, args) =>
            {
                Directory.CreateDirectory(AppUtil.AppoobImageTempPath);
                // A new GUID for each hand-off keeps two inserts from writing the same file. The
                // file has no extension.
                string tempPath = AppUtil.AppoobImageTempPath + Guid.NewGuid().ToString();
                File.WriteAllText(tempPath, "LocalImage|" + localPath + "|" + id);

                // The window is hidden, not closed, so the process and the timer below keep
                // running until the host takes the file.
                Application.Current.MainWindow.Hide();

                DispatcherTimer timer = new DispatcherTimer();
                timer.Tick += (sender, e) =>
                {
                    if (!File.Exists(tempPath))
                    {
                        // Kill ends the process immediately, without window closing events or
                        // application shutdown.
                        Process.GetCurrentProcess().Kill();
                    }
                };
                // DispatcherTimer ticks on the UI thread, so the check runs there every 300 ms.
                timer.Interval = TimeSpan.FromMilliseconds(300);
                timer.Start();
            });
        }
    }
}

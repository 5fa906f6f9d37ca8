using Newtonsoft.Json.Linq;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Net;
using System.Threading.Tasks;
using System.IO;

namespace Drabenex.Course.WPF.CoursePageLibrary
{
    public partial class MeteriaCourseItem : UserControl, IDisposable
    {
        public MeteriaCourseItem()
        {
            InitializeComponent();
            gdPrew.MouseLeftButtonDown += new MouseButtonEventHandler(tbPrew_MouseLeftButtonDown);
            gdUse.MouseLeftButtonDown += new MouseButtonEventHandler(tbInsert_MouseLeftButtonDown);

            gdPrew.MouseEnter += new MouseEventHandler(gdPrew_MouseEnter);
            gdPrew.MouseLeave += new MouseEventHandler(gdPrew_MouseLeave);
            gdUse.MouseEnter += new MouseEventHandler(gdUse_MouseEnter);
            gdUse.MouseLeave += new MouseEventHandler(gdUse_MouseLeave);
            this.Loaded += new RoutedEventHandler(MeteriaCourseItem_Loaded);
        }

        private void InitUI()
        {
            // readNum and usedNum are shown as they are, wrapped in parentheses, for example
            // "(12)".
            tbPrewCount.Text = "(" + MaterialInfo.readNum + ")";
            tbInsertCount.Text = "(" + MaterialInfo.usedNum + ")";
        }
        void MeteriaCourseItem_Loaded(object sender, RoutedEventArgs e)
        {
            // AppUtil.IsHorizontal picks a landscape 290x135 or portrait 185x290 card. It is read
            // on every Loaded, so re-adding the card re-applies the current orientation.
            if (AppUtil.IsHorizontal)
            {
                gd.Width = 290;
                gd.Height = 135;
            }
            else
            {
                gd.Width = 185;
                gd.Height = 290;
            }
            // InitUI reads MaterialInfo, so it has to be assigned before the card is added to the
            // tree.
            InitUI();
        }

        void gdUse_MouseLeave(object sender, MouseEventArgs e)
        {
            rtUse.Fill = Application.Current.Resources["XXBackColor1"] as Brush;
        }

        void gdUse_MouseEnter(object sender, MouseEventArgs e)
        {
            rtUse.Fill = Application.Current.Resources["DefaultColor1"] as Brush;
        }

        void gdPrew_MouseLeave(object sender, MouseEventArgs e)
        {
            rtPrew.Fill = Application.Current.Resources["XXBackColor1"] as Brush;
        }

        void gdPrew_MouseEnter(object sender, MouseEventArgs e)
        {
            rtPrew.Fill = Application.Current.Resources["DefaultColor1"] as Brush;
        }

        /// <summary>
        /// 插入图片
        /// </summary>
        void tbInsert_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Marking the event handled keeps the click from also reaching the card and the window
            // below it.
            e.Handled = true;
            // While another download is running, the download behind this call is ignored, so a
            // second click does nothing.
            AppUtil.MeterialCourseWebControl.InsertImage(this);
        }

        void tbPrew_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                WebClient client = AppUtil.CreateWebClient();
                string url = "http://" + AppUtil.AppRemoteServe + "/template/addReadNum?ids=" + MaterialInfo.Id;
                // DownloadString is synchronous on the UI thread, so the window stays unresponsive
                // until the server answers.
                string responseData = client.DownloadString(url);
                JObject jsonObj = (JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(responseData);
                // A response without a status field throws here and ends in the catch with the
                // same message.
                if (jsonObj["status"].ToString() != "200")
                {
                    MessageBox.Show(AppUtil.ServerErrorMsg, "系统提示");
                    return;
                }
                // The count is raised locally only after the server confirms with status 200. A
                // readNum that is not numeric throws, and the catch reports a server error before
                // the preview opens.
                MaterialInfo.readNum = (Convert.ToInt32(MaterialInfo.readNum) + 1).ToString();
                InitUI();
                // The library window stays hidden while the modal preview is open. Any re-showing
                // has to happen after ShowDialog returns.
                AppUtil.MaterialMainWindow.Hide();                //当前页面隐藏

                MeterialCoursePrew meterialCoursePrew = new MeterialCoursePrew(this);     //预览图片
                // ShowDialog blocks this handler until the preview closes. The preview's back
                // button shows the library window again before closing, while its insert button
                // leaves it hidden.
                meterialCoursePrew.ShowDialog();
            }
            catch
            {
                // Any exception lands here and is reported as the same server error, including one
                // raised inside the preview while it is open.
                MessageBox.Show(AppUtil.ServerErrorMsg, "系统提示");
            }
        }

        /// <summary>
        /// 素材缩略图URL
        /// </summary>
        public string SuoluetuUrl { get; set; }

        /// <summary>
        /// This must be set before the card is loaded or hovered, since Loaded, SetUrl and
        /// SetMouseEnter all read it without a null check.
        /// </summary>
        public MeterialCourseInfo MaterialInfo { get; set; }

        /// <summary>
        /// 设置本报告项目是否已选中
        /// </summary>
        public bool IsSelected = false;

        /// <summary>
        /// Callers pass MaterialInfo.SuoluetuUrl, not SuoluetuUrl. Passing the property back in
        /// would add the resize parameter a second time. A null URL throws at IndexOf, the empty
        /// catch swallows it, and the card keeps no image.
        /// </summary>
        public void SetUrl(string suoluetuUrl)
        {
            try
            {
                // The resize parameter is joined with '&' or '?' depending on whether the URL
                // already has a query part. A '?' at index 0 counts as no query here.
                if (suoluetuUrl.IndexOf("?") > 0)
                {
                    suoluetuUrl += "&x-oss-process=style/xk400_400"; //缩小图片像素，加载快
                }
                else
                {
                    suoluetuUrl += "?x-oss-process=style/xk400_400"; //缩小图片像素，加载快
                }
                // The worker task reads this property when it runs, not now. A later SetUrl call
                // made before the task starts changes which URL the earlier task downloads.
                this.SuoluetuUrl = suoluetuUrl;
                // The download runs on a worker task, and only the ImageSource assignment is
                // marshalled back to the dispatcher. An exception inside the task is not caught by
                // the surrounding try.
                Task task = new Task(() =>
                {
                    WebClient client = AppUtil.CreateWebClient();

                    Byte[] imageData = client.DownloadData(SuoluetuUrl);      //缩略图URL
                    // ImageSource belongs to the UI thread, so the assignment is marshalled.
                    // Setting it from the worker would throw.
                    ibUrl.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        ibUrl.ImageSource = ByteArrayToBitmapImage(imageData);
                    }));
                });
                task.Start();
                // Images larger than 158 on either side are scaled with the aspect ratio kept;
                // smaller ones keep their own size. An unknown size of 0 always falls back to
                // Uniform.
                if (MaterialInfo.Height > 158 || MaterialInfo.Width > 158)
                {
                    ibUrl.Stretch = System.Windows.Media.Stretch.Uniform;      //保持宽高比
                }
                else
                {
                    ibUrl.Stretch = System.Windows.Media.Stretch.None;   //保持原始 大小

                }
                if (MaterialInfo.Height == 0 || MaterialInfo.Width == 0)
                {
                    ibUrl.Stretch = System.Windows.Media.Stretch.Uniform;
                }
            }
            catch (Exception)
            {
            }
            
        }
        private BitmapImage BitmapImage;

        /// <summary>
        /// This also returns null for a null array, because the MemoryStream constructor throws
        /// inside the try.
        /// </summary>
        public BitmapImage ByteArrayToBitmapImage(byte[] byteArray)
        {
            BitmapImage bmp = null;
            try
            {

                bmp = new BitmapImage();
                bmp.BeginInit();
                // The stream is read when EndInit runs, with the default cache option. If the
                // bytes cannot be decoded, the method returns null and the card shows no image.
                bmp.StreamSource = new MemoryStream(byteArray);
                bmp.EndInit();
            }
            catch
            {
                bmp = null;
            }

            return bmp;
        }

        public void SetSelected()
        {
        }

        public void SetUnselected()
        {
        }

        public void SetMouseEnter()
        {
            borderSelected.Visibility = Visibility.Visible;

            border1.Visibility = Visibility.Visible;
            // The multi-page badge appears only when pages is greater than 1. A value of pages
            // that is not numeric makes this throw on mouse enter.
            if (Convert.ToInt32(MaterialInfo.pages) > 1)
            {
                imgDuoye.Visibility = Visibility.Visible;
            }
        }

        public void SetMouseLeave()
        {
            // All three overlays are collapsed whatever the value of pages, so leaving always
            // undoes what SetMouseEnter showed.
            imgDuoye.Visibility = Visibility.Collapsed;
            borderSelected.Visibility = Visibility.Collapsed;
            border1.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Dispose only clears references. After it runs MaterialInfo is null, so InitUI or
        /// SetMouseEnter would throw if called again.
        /// </summary>
        public void Dispose()
        {
            ibUrl.ImageSource = null;
            MaterialInfo = null;
            BitmapImage = null;
        }
    }
}

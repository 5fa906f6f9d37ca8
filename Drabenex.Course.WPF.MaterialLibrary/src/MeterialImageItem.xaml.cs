/*
 * Shows one material thumbnail as a selectable tile. SetUrl fetches the image bytes on a
 * background task, decodes them with ByteArrayToBitmapImage and hands the result to the UI thread,
 * and it picks the sizing mode from MaterialInfo. Selection and hover are drawn only by toggling
 * two borders; IsSelected is set by the owning list and read by SetMouseLeave. Download and insert
 * clicks go to AppUtil.MeterialImageWebControl. MaterialInfo must be assigned before the tile
 * loads or SetUrl runs.
 */
using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Drabenex.Course.WPF.CourseFAnimationLibrary;

namespace Drabenex.Course.WPF.MaterialLibrary
{
    /// <summary>
    /// MeterialImageItem.xaml 的交互逻辑
    /// </summary>
    public partial class MeterialImageItem : UserControl, IDisposable
    {
        public string SuoluetuUrl { get; set; }

        private BitmapImage BitmapImage;

        public MeterialImageItem()
        {
            InitializeComponent();
            this.Loaded += MeterialImageItem_Loaded;
        }

        public MeterialImageInfo MaterialInfo
        {
            get;
            set;
        }

        public bool IsSelected = false;

        /// <summary>
        /// Shows the usage count in parentheses, e.g. usedNum 7 gives "(7)", so MaterialInfo must
        /// already be set when the tile is loaded.
        /// </summary>
        void MeterialImageItem_Loaded(object sender, RoutedEventArgs e)
        {
            tbInsertCount.Text = "(" + MaterialInfo.usedNum + ")"; 
        }

        public void SetUrl(string suoluetuUrl)
        {
            try
            {
                this.SuoluetuUrl = suoluetuUrl;

                // The download runs off the UI thread, and any failure is swallowed, so the tile
                // just stays without a picture.
                Task task = new Task(() =>
                {
                    try
                    {
                        byte[] imageData;
                        using (WebClient webClient = AppUtil.CreateWebClient())
                        {
                            imageData = webClient.DownloadData(this.SuoluetuUrl);
                        }

                        // ibUrl may only be touched on its own dispatcher thread, so decoding and
                        // assignment are marshalled back with BeginInvoke, and the BitmapImage is
                        // created on that thread.
                        this.ibUrl.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            ibUrl.ImageSource = this.ByteArrayToBitmapImage(imageData);
                        }));
                    }
                    catch (Exception)
                    {
                    }
                });


                task.Start();

                // Images larger than 158 on either side are scaled down uniformly and smaller ones
                // are shown at native size, e.g. 200x100 gives Uniform and 120x90 gives None; the
                // task has already started, so this runs while the download is in flight.
                if (MaterialInfo.Height > 158 || MaterialInfo.Width > 158)
                {
                    ibUrl.Stretch = Stretch.Uniform;
                }
                else
                {
                    ibUrl.Stretch = Stretch.None;
                }

                // A zero dimension overrides the rule above, so 0x0 first gets None and then
                // Uniform here.
                if (MaterialInfo.Height == 0 || MaterialInfo.Width == 0)
                {
                    ibUrl.Stretch = Stretch.Uniform;
                }
            }
            catch (Exception)
            {
            }

        }

        /// <summary>
        /// The stream is decoded in EndInit, and any exception there yields null rather than a
        /// half-built bitmap.
        /// </summary>
        public BitmapImage ByteArrayToBitmapImage(Byte[] byteArray)
        {
            BitmapImage bmp = null;

            try
            {
                bmp = new BitmapImage();
                bmp.BeginInit();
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
            borderSelected.Visibility = System.Windows.Visibility.Visible;
        }

        public void SetUnselected()
        {
            borderSelected.Visibility = System.Windows.Visibility.Collapsed;
            border1.Visibility = System.Windows.Visibility.Collapsed;
        }

        public void SetMouseEnter()
        {
            borderSelected.Visibility = System.Windows.Visibility.Visible;
            border1.Visibility = System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// A selected tile keeps its borders when the pointer leaves; only SetUnselected hides
        /// them.
        /// </summary>
        public void SetMouseLeave()
        {
            if (this.IsSelected)
            {
                return;
            }

            borderSelected.Visibility = System.Windows.Visibility.Collapsed;
            border1.Visibility = System.Windows.Visibility.Collapsed;
        }


        /// <summary>
        /// Drops the references to the bitmap and the info; MaterialInfo is null afterwards, so the
        /// tile must not be loaded or given a URL again.
        /// </summary>
        public void Dispose()
        {
            ibUrl.ImageSource = null;
            this.MaterialInfo = null;
            this.BitmapImage = null;
        }

        private void tbDownload_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            AppUtil.MeterialImageWebControl.DownloadImageAsync(this, null);
        }

        private void tbInsert_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            InsertImage();
        }

        /// <summary>
        /// A web tile is inserted by the web pane; the local tile overrides this.
        /// </summary>
        protected virtual void InsertImage()
        {
            AppUtil.MeterialImageWebControl.InsertImage(this);
        }

        /// <summary>
        /// A double-click goes through the same virtual InsertImage as the insert button, so an
        /// override covers both.
        /// </summary>
        private void gd_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount == 2)
            {
                InsertImage();
            }
        }

        private void gdUse_MouseEnter(object sender, MouseEventArgs e)
        {
            this.spUse1.Visibility = System.Windows.Visibility.Collapsed;
            this.spUse2.Visibility = System.Windows.Visibility.Visible;
        }

        private void gdUse_MouseLeave(object sender, MouseEventArgs e)
        {
            this.spUse1.Visibility = System.Windows.Visibility.Visible;
            this.spUse2.Visibility = System.Windows.Visibility.Collapsed;
        }

    }
}

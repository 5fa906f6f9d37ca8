/*
 * Shows a topmost, taskbar-less preview window for one material item. On load it starts an
 * embedded browser at the item's preview address, fills the page, view and use counts, supplier,
 * description, tag, publish date and price labels, and renders a QR code of the item's short link.
 * Two bordered buttons swap between two application brushes on hover: one reopens the preview, the
 * other hides the window and hands the item to the shared web control for insertion. Going back
 * disposes the browser, shows the main material window again and closes this one.
 */
using Sashulin;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using ThoughtWorks.QRCode.Codec;

namespace Drabenex.Course.WPF.CoursePageLibrary
{
    /// <summary>
    /// MeterialCoursePrew.xaml 的交互逻辑
    /// </summary>
    public partial class MeterialCoursePrew : Window
    {
        /// <summary>
        /// Set once in the constructor; every handler reads its MaterialInfo, so a null item or
        /// info fails at first use.
        /// </summary>
        MeteriaCourseItem MeteriaCourseItem;
        public MeterialCoursePrew(MeteriaCourseItem meteriaCourseItem)
        {
            InitializeComponent();
            ShowInTaskbar = false;
            this.Topmost = true;
            this.MeteriaCourseItem = meteriaCourseItem;
            // Content is filled in on Loaded, after the window's named controls have been built.
            this.Loaded += new RoutedEventHandler(MeterialCoursePrew_Loaded);
            this.MouseLeftButtonDown += new MouseButtonEventHandler(MeterialCoursePrew_MouseLeftButtonDown);
            goBack.MouseLeftButtonDown += new MouseButtonEventHandler(goBack_MouseLeftButtonDown);
            bdInsert.MouseLeftButtonDown += new MouseButtonEventHandler(bdInsert_MouseLeftButtonDown);
            bdReStart.MouseLeftButtonDown += new MouseButtonEventHandler(bdReStart_MouseLeftButtonDown);
            bdInsert.MouseEnter += new MouseEventHandler(bdInsert_MouseEnter);
            bdInsert.MouseLeave += new MouseEventHandler(bdInsert_MouseLeave);
            // The text blocks inside each button share the border's handlers, so moving the
            // pointer onto the label keeps the same highlight.
            txtInsert.MouseEnter += new MouseEventHandler(bdInsert_MouseEnter);
            txtInsert.MouseLeave += new MouseEventHandler(bdInsert_MouseLeave);
            bdReStart.MouseEnter += new MouseEventHandler(bdReStart_MouseEnter);
            bdReStart.MouseLeave += new MouseEventHandler(bdReStart_MouseLeave);
            txtReStart.MouseEnter += new MouseEventHandler(bdReStart_MouseEnter);
            txtReStart.MouseLeave += new MouseEventHandler(bdReStart_MouseLeave);
        }

        private void bdReStart_MouseLeave(object sender, MouseEventArgs e)
        {
            // DefaultColor1 is the resting brush and DefaultColor2 the hover brush; the as-cast
            // gives null, and so no background, if the resource is missing or is not a Brush.
            bdReStart.Background = Application.Current.Resources["DefaultColor1"] as Brush;
        }

        private void bdReStart_MouseEnter(object sender, MouseEventArgs e)
        {
            bdReStart.Background = Application.Current.Resources["DefaultColor2"] as Brush;
        }

        private void bdInsert_MouseLeave(object sender, MouseEventArgs e)
        {
            bdInsert.Background = Application.Current.Resources["DefaultColor1"] as Brush;
        }

        private void bdInsert_MouseEnter(object sender, MouseEventArgs e)
        {
            bdInsert.Background = Application.Current.Resources["DefaultColor2"] as Brush;
        }

        private void bdReStart_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {//预览
            // Reopens the same preview address used on load, returning the browser to the start of
            // the material.
            browser.OpenUrl(MeteriaCourseItem.MaterialInfo.PrewUrl);
        }

        private void bdInsert_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Hidden rather than closed, so this window and its browser stay alive after the item
            // is handed over for insertion.
            Hide();
            AppUtil.MeterialCourseWebControl.InsertImage(MeteriaCourseItem);
        }

        private void goBack_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Order: dispose the embedded browser, bring back the main material window, then close
            // this one.
            browser.Dispose();
            AppUtil.MaterialMainWindow.Show();
            this.Close();
        }

        private void MeterialCoursePrew_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Any click on the window first clears focus from the search box of the shared web
            // control.
            AppUtil.MeterialCourseWebControl.SettxtSearch_LostFocus();
            // DragMove requires the left button to still be down, so the state is checked before
            // dragging.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        private void MeterialCoursePrew_Loaded(object sender, RoutedEventArgs e)
        {
            // The cache path comes from AppUtil, so the preview browser writes to the
            // application's shared browser cache.
            CSharpBrowserSettings settings = new CSharpBrowserSettings();
            settings.CachePath = AppUtil.AppoobBrowserCachePath;
            browser.Refresh();
            // Initialization and navigation are queued on the dispatcher, so they run after this
            // handler has finished filling the labels below.
            this.Dispatcher.BeginInvoke(new Action(() => {
                browser.Initialize(settings);
                browser.Validate();
                browser.OpenUrl(MeteriaCourseItem.MaterialInfo.PrewUrl);
            }));
            BuildQRCode();
            // Page count gets a P suffix, e.g. 12 becomes "12P".
            txtPageCount.Text = MeteriaCourseItem.MaterialInfo.pages+"P";
            txtPrewCount.Text = MeteriaCourseItem.MaterialInfo.readNum;
            txtUsedCount.Text = MeteriaCourseItem.MaterialInfo.usedNum;
            runOrgName.Text= MeteriaCourseItem.MaterialInfo.Gongyingshang;
            // With no description, both the description panel and its text are collapsed;
            // otherwise only the text is set and visibility stays as in markup.
            if (string.IsNullOrEmpty(MeteriaCourseItem.MaterialInfo.desc))
            {
                spdesc.Visibility = Visibility.Collapsed;
                tbDesc.Visibility= Visibility.Collapsed;
            }
            else
            {
                tbDesc.Text = MeteriaCourseItem.MaterialInfo.desc;
            }
            if (string.IsNullOrEmpty(MeteriaCourseItem.MaterialInfo.Biaoqian))
            {
                tbTip.Visibility = Visibility.Collapsed;
            }
            else
            {
                tbTip.Text = MeteriaCourseItem.MaterialInfo.Biaoqian;
            }
            
            // Publish date shows as year-month-day with two-digit month and day.
            tbData.Text = MeteriaCourseItem.MaterialInfo.Fabushijian.ToString("yyyy-MM-dd");
            // Only a price above zero switches the label to the paid-template text in red; zero or
            // less keeps the markup's text.
            if (Convert.ToDouble(MeteriaCourseItem.MaterialInfo.Jiage) > 0)
            {
                txtPrice.Text = "收费模板";
                txtPrice.Foreground = new SolidColorBrush(AppUtil.ToColor("#FFFF0000"));
            }
            
        }
        /// <summary>
        /// 生成二维码
        /// </summary>
        public void BuildQRCode()
        {
            QRCodeEncoder qRCodeEncoder = new QRCodeEncoder();
            /*枚举类型，QRCodeEncodeMode.Alphanumeric 只能存储 字母和阿拉伯数字  0到9  90个字符  
             * QRCodeEncodeMode.Byte  ISO-8859字符集,2953字节二维码
             * QRCodeEncodeMode.Numeric 数字 只能存储 数字 0到9 7089个数字字符  
             * */
            qRCodeEncoder.QRCodeEncodeMode = QRCodeEncoder.ENCODE_MODE.BYTE;
            // Each QR module is drawn 30 pixels wide, so the encoded bitmap grows with the version
            // the encoder picks.
            qRCodeEncoder.QRCodeScale = 30;//比例因子，指定编码信息中的一个点由几个二维码的点组成；
            // Version 0 lets the encoder pick the smallest version that holds the link at error
            // correction level H.
            qRCodeEncoder.QRCodeVersion = 0;//版本号，指定编码规则的编号，不同的编码规则对应不同的版本；
            //枚举值，指出二维码的编码错误也别，即：向二维码中的某个点写入了错误的信息时的纠错处理方式；
            //提供了M、L、Q、H四种纠错处理方式
            qRCodeEncoder.QRCodeErrorCorrect = QRCodeEncoder.ERROR_CORRECTION.H;
            qRCodeEncoder.QRCodeBackgroundColor = System.Drawing.Color.Transparent;//背景色
            // Encodes the item's short link, not the preview address opened in the browser.
            System.Drawing.Bitmap img = qRCodeEncoder.Encode(MeteriaCourseItem.MaterialInfo.TmplShutUrl);
            System.Drawing.Image bg = new System.Drawing.Bitmap(120, 120, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(bg);
            g.DrawImage(img, 0, 0, 120,120);
            // GetHbitmap creates an unmanaged GDI bitmap that must be freed with DeleteObject; the
            // WPF image source is built from that handle.
            var hBitmap = img.GetHbitmap();
            imgQrCode.Source = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
            // The image source holds its own copy, so the GDI bitmap and the drawing objects are
            // released here.
            DeleteObject(hBitmap);
            g.Dispose();
            bg.Dispose();
            img.Dispose();
        }

        /// <summary>
        /// Native GDI call used only to free the handle returned by GetHbitmap.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);
    }
}

/*
 * Provides a window that can be dragged by the left mouse button, with first, previous, next, last
 * and jump-to page controls. Each control reads the current page and page count from the pageIndex
 * and pageCount text blocks, computes a 1-based target page and passes it to
 * GoToMyMobileCoursespage. Every bounds check parses those texts, so they must hold integers
 * before any navigation handler runs.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Newtonsoft.Json.Linq;
using Drabenex.Course.WPF.CommonLibrary;
using System.Windows.Controls.Primitives;


namespace Drabenex.Course.WPF.CoursePageLibrary
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        private int PageItemsCount = 12;
        private bool isread = false;
        
        public MainWindow()
        {
            this.InitializeComponent();

            this.MouseLeftButtonDown += new MouseButtonEventHandler(MainWindow_MouseLeftButtonDown);
        }

        /// <summary>
        /// 鼠标按下时：拖动窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MainWindow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws unless the left button is down, so the state is checked first.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        private void imgFirstPage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.GoToMyMobileCoursespage(1);
        }

        private void ImageLeft_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Page 1 is the lower bound; on it, previous does nothing.
            if (int.Parse(pageIndex.Text) > 1)
            {
                this.GoToMyMobileCoursespage(int.Parse(pageIndex.Text) - 1);
            }
        }

        private void ImageRight_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The page count is the upper bound; on the last page, next does nothing.
            if (int.Parse(pageIndex.Text) < int.Parse(pageCount.Text))
            {
                this.GoToMyMobileCoursespage(int.Parse(pageIndex.Text) + 1);
            }
        }

        private void imgLastPage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.GoToMyMobileCoursespage(int.Parse(pageCount.Text));
        }

        private void tbJumpToPage_KeyDown(object sender, KeyEventArgs e)
        {
            // Every key other than the digits 0 to 9, on the main row or the number pad, is marked
            // handled.
            if ((e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9) || (e.Key >= Key.D0 && e.Key <= Key.D9))
            {
                e.Handled = false;
            }
            else
            {
                e.Handled = true;
            }
        }

        private void tbJumpToPage_KeyUp(object sender, KeyEventArgs e)
        {
            // Enter jumps only for a non-empty page that differs from the current one and is
            // within the count; the click handler repeats these checks, so passing null arguments
            // is harmless.
            if (e.Key == Key.Return && !string.IsNullOrEmpty(tbJumpToPage.Text) && tbJumpToPage.Text != pageIndex.Text && int.Parse(tbJumpToPage.Text) <= int.Parse(pageCount.Text))
            {
                imgJumpTo_MouseLeftButtonDown(null, null);
            }
        }

        private void imgJumpTo_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // With 12 pages and page 5 current, entering 8 goes to page 8, while 5, 0 or 13 do
            // nothing.
            if (!string.IsNullOrEmpty(tbJumpToPage.Text) && tbJumpToPage.Text!="0" && tbJumpToPage.Text != pageIndex.Text && int.Parse(tbJumpToPage.Text) <= int.Parse(pageCount.Text))
            {
                this.GoToMyMobileCoursespage(int.Parse(tbJumpToPage.Text));
            }
        }

        private void GoToMyMobileCoursespage(int pageindex)
        {
           
        }
    }
}

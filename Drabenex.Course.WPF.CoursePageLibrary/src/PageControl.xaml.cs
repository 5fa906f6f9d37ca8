/*
 * Renders a pager of previous and next buttons and a strip sp of numbered ToggleButtons that shows
 * at most ten slots. The owner calls SetPageButtonState with a 0-based current index and the page
 * count; the control stores the current page as 1-based in PageIndex and lays out the strip. A
 * click on a page or arrow converts back to 0-based and raises OnGoToPage. The strip changes only
 * when the owner calls SetPageButtonState again.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Drabenex.Course.WPF.CoursePageLibrary
{
    /// <summary>
    /// PageControl.xaml 的交互逻辑
    /// </summary>
    public partial class PageControl : UserControl
    {
        //当前页
        public int PageIndex;
        //总页数
        public int PageCount;

        /// <summary>
        /// The target index travels as a boxed int in the sender argument, with null event args, so
        /// handlers must unbox sender.
        /// </summary>
        public event System.Windows.RoutedEventHandler OnGoToPage;
        public PageControl()
        {
            this.InitializeComponent();
        }

        private void GoToPage(int pageindex)
        {
            // Converts back to the 0-based form SetPageButtonState receives, e.g. page 3 is raised
            // as 2.
            pageindex--;
            if (this.OnGoToPage != null)
            {
                OnGoToPage(pageindex, null);
            }
        }

        private void upbtn_click(object sender, RoutedEventArgs e)
        {
            // No bound is checked here; SetPageButtonState disables upbtn on page 1 and downbtn on
            // the last page.
            GoToPage(PageIndex - 1);
        }

        private void downbtn_click(object sender, RoutedEventArgs e)
        {
            GoToPage(PageIndex + 1);
        }

        private void tg_click(object sender, RoutedEventArgs e)
        {
            // Content holds the page number as text; the "..." buttons are disabled, so they never
            // reach this conversion.
            int newPageIndex = Convert.ToInt32((sender as ToggleButton).Content);

            // Clicking a checked ToggleButton unchecks it, so the current page is re-checked
            // instead of navigating.
            if (newPageIndex == PageIndex)
            {
                (sender as ToggleButton).IsChecked = true;
            }
            else
                GoToPage(newPageIndex);
        }

        /// <summary>
        /// 设置页码控件的状态
        /// </summary>
        /// <param name="currentPageIndex">当前页索引</param>
        /// <param name="maxIndex">最大页索引</param>
        public void SetPageButtonState(int currentPageIndex, int maxIndex)
        {
            // For example, index 0 becomes page 1.
            currentPageIndex++;
            PageCount = maxIndex;
            PageIndex = currentPageIndex;
            // maxIndex is the page count; zero or less hides the strip and disables both arrows.
            if (maxIndex > 0)
            {
                // The arrows are re-enabled first because an earlier call may have disabled them.
                upbtn.IsEnabled = true;
                downbtn.IsEnabled = true;

                sp.Visibility = Visibility.Visible;
                // The cast in foreach requires every child of sp to be a ToggleButton; it clears
                // the old selection before the current page is checked below.
                foreach (ToggleButton tg in sp.Children )
                {
                    tg.IsChecked = false;
                }

                if (currentPageIndex == 1)
                {
                    upbtn.IsEnabled = false;
                }
                if (currentPageIndex == maxIndex)
                {
                    downbtn.IsEnabled = false;
                }

                // Up to ten pages fit, e.g. 7 pages show buttons 1 to 7 and collapse the rest.
                if (maxIndex <= 10)
                {
                    foreach (ToggleButton tg in sp.Children)
                    {
                        tg.Visibility = Visibility.Collapsed;
                    }
                    for (int i = 1; i <= maxIndex; i++)
                    {
                        sp.Children.Cast<ToggleButton>().ToArray()[i - 1].Content = i.ToString();
                        sp.Children.Cast<ToggleButton>().ToArray()[i - 1].IsEnabled = true;
                        sp.Children.Cast<ToggleButton>().ToArray()[i - 1].Visibility = Visibility.Visible;
                        if (i == currentPageIndex)
                        {
                            sp.Children.Cast<ToggleButton>().ToArray()[i - 1].IsChecked = true;
                        }
                    }
                }
                else
                {
                    // With 30 pages and page 4 current, slots show 1 to 9, and tg10 shows "..." as
                    // a disabled button.
                    if (currentPageIndex < 10)
                    {
                        for (int i = 1; i <= 9; i++)
                        {
                            sp.Children.Cast<ToggleButton>().ToArray()[i - 1].Content = i.ToString();
                            sp.Children.Cast<ToggleButton>().ToArray()[i - 1].IsEnabled = true;
                            sp.Children.Cast<ToggleButton>().ToArray()[i - 1].Visibility = Visibility.Visible;
                            if (i == currentPageIndex)
                            {
                                sp.Children.Cast<ToggleButton>().ToArray()[i - 1].IsChecked = true;
                            }
                        }
                        tg10.IsEnabled = false;
                        tg10.Content = "...";
                        tg10.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        // In the tail window the last eight slots show pages maxIndex-7 to
                        // maxIndex, e.g. 20 pages with page 15 current show 13 to 20.
                        if (currentPageIndex + 8 > maxIndex)
                        {
                            tg2.IsEnabled = false;
                            tg2.Content = "...";
                            tg2.Visibility = Visibility.Visible;
                            for (int i = 2; i <= 9; i++)
                            {
                                sp.Children.Cast<ToggleButton>().ToArray()[i].Content = (maxIndex + i - 9).ToString();
                                sp.Children.Cast<ToggleButton>().ToArray()[i].IsEnabled = true;
                                sp.Children.Cast<ToggleButton>().ToArray()[i].Visibility = Visibility.Visible;
                                if (maxIndex + i - 9 == currentPageIndex)
                                {
                                    sp.Children.Cast<ToggleButton>().ToArray()[i].IsChecked = true;
                                }
                            }
                        }
                        else
                        {
                            tg2.IsEnabled = false;
                            tg2.Content = "...";
                            tg2.Visibility = Visibility.Visible;

                            tg10.IsEnabled = false;
                            tg10.Content = "...";
                            tg10.Visibility = Visibility.Visible;

                            // In the middle window slots 2 to 8 show current-2 to current+4, e.g.
                            // page 12 of 30 shows 10 to 16, between the two "..." buttons.
                            for (int i = 2; i <= 8; i++)
                            {
                                sp.Children.Cast<ToggleButton>().ToArray()[i].Content = (currentPageIndex - 4 + i).ToString();
                                sp.Children.Cast<ToggleButton>().ToArray()[i].IsEnabled = true;
                                sp.Children.Cast<ToggleButton>().ToArray()[i].Visibility = Visibility.Visible;
                                if ((currentPageIndex - 4 + i) == currentPageIndex)
                                {
                                    sp.Children.Cast<ToggleButton>().ToArray()[i].IsChecked = true;
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                upbtn.IsEnabled = false;
                downbtn.IsEnabled = false;
                sp.Visibility = Visibility.Collapsed;
            }
        }
    }
}

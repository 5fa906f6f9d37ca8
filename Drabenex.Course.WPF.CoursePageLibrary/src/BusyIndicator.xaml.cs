/*
 * Busy overlay that sizes itself once, in its constructor, to the main window's rendered size, and
 * exposes a settable title and progress bar.
 */
using System.Windows;
using System.Windows.Controls;

namespace Drabenex.Course.WPF.CoursePageLibrary
{
    public partial class BusyIndicator : UserControl
    {
        private int maxWidth = 400;
        public BusyIndicator()
        {
            InitializeComponent();

            LayoutRoot.Width = Application.Current.MainWindow.RenderSize.Width;
            LayoutRoot.Height = Application.Current.MainWindow.RenderSize.Height;
        }

        public void SetProgressPercentage(int value)
        {
            // Integer math against a 400-pixel full width: 50 gives 50 * 400 / 100 = 200, and
            // values above 100 draw wider than 400.
            imgProValue.Width = value * maxWidth / 100;
        }

        public void SetProgressTitle(string value)
        {
            tbTitle.Text = value;
        }
    }

}

/*
 * Shows one category as a text label over a rectangle and swaps their brushes, looked up by key in
 * the application resources, between selected, unselected and hover looks. InitValue must run
 * after MeterialImageTypeInfo is assigned, because it reads its Name. SetSelected and
 * SetUnselected do not change IsSelected, so the owner must keep that flag in step.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Controls.Primitives;

namespace Drabenex.Course.WPF.CoursePageLibrary
{
    /// <summary>
    /// MeterialTypeItem.xaml 的交互逻辑
    /// </summary>
    public partial class MeterialTypeItem : UserControl
    {
        public bool IsSelected = false;
        public MeterialTypeItem()
        {
            this.InitializeComponent();
        }
        public void InitValue()
        {
            txtValue.Text = MeterialImageTypeInfo.Name;
        }

        public MeterialCourseTypeInfo MeterialImageTypeInfo { get; set; }

        public void SetSelected()
        {
            txtValue.Foreground = App.Current.Resources["TopXXColor2"] as System.Windows.Media.Brush;
            rectBg.Fill = App.Current.Resources["DefaultColor1"] as System.Windows.Media.Brush;
        }

        public void SetUnselected()
        {
            txtValue.Foreground = App.Current.Resources["XXBackColor1"] as System.Windows.Media.Brush;
            rectBg.Fill = App.Current.Resources["TopBGColor"] as System.Windows.Media.Brush;
        }

        public void SetMouseEnter()
        {
            // While selected, hover is ignored so the selected colours stay.
            if (!IsSelected)
            {
                txtValue.Foreground = App.Current.Resources["TopXXColor2"] as System.Windows.Media.Brush;
                rectBg.Fill = App.Current.Resources["DefaultColor2"] as System.Windows.Media.Brush;
            }
        }

        public void SetMouseLeave()
        {
            if (!IsSelected)
            {
                txtValue.Foreground = App.Current.Resources["XXBackColor1"] as System.Windows.Media.Brush;
                rectBg.Fill = App.Current.Resources["TopBGColor"] as System.Windows.Media.Brush;
            }
        }
    }
}

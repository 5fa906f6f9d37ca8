/*
 * A window with only the generated InitializeComponent call; App's startup points StartupUri at
 * MaterialMainWindow.xaml instead.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace Drabenex.Course.WPF.FAnimationLibrary
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }
    }
}

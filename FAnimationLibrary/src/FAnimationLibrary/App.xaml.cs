/*
 * Starts the animation library. On startup it raises the HTTP connection limit, reads an optional
 * width|height argument to choose horizontal or vertical layout, points StartupUri at
 * MaterialMainWindow.xaml, and calls AppUtil.InitSkin before the base startup runs. Any unhandled
 * exception on the UI dispatcher ends the process at once.
 */
using System;
using System.Windows;
using System.Diagnostics;
using Drabenex.Course.WPF.CourseFAnimationLibrary;

namespace Drabenex.Course.WPF.FAnimationLibrary
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : Application
    {
        private App()
        {
            this.DispatcherUnhandledException += new System.Windows.Threading.DispatcherUnhandledExceptionEventHandler(App_DispatcherUnhandledException);
        }

        void App_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            // Kills the process without setting e.Handled or showing the exception, so no further
            // code, including exit handlers, runs.
            Process.GetCurrentProcess().Kill();
        }

        //启动项目参数传递的是滑板的长宽值，与滑板比率相符合的竖屏或横屏布局
        protected override void OnStartup(StartupEventArgs e)
        {
            // Raises the limit on concurrent HTTP connections per host to at least 512; a higher
            // existing value is kept.
            if (System.Net.ServicePointManager.DefaultConnectionLimit < 512)
            {
                System.Net.ServicePointManager.DefaultConnectionLimit = 512;
            }

            AppUtil.IsHorizontal = false;
            if (e.Args.Length > 0)
            {
                //1773|1080
                string args = "";

                // The arguments are joined with spaces and then split on '|', so "1773|1080" gives
                // width 1773 and height 1080, which is wider than tall and sets IsHorizontal.
                // Without a '|', size[1] throws, and non-numeric parts throw in Convert.ToInt32.
                foreach (string item in e.Args)
                {
                    args += item + " ";
                }
                args = args.TrimEnd();
                string[] size = args.Split('|');
                AppUtil.PageWidth = size[0];
                AppUtil.PageHeight = size[1];


                if (Convert.ToInt32(AppUtil.PageWidth) > Convert.ToInt32(AppUtil.PageHeight))//宽大于高，切换到横屏显示
                {
                    AppUtil.IsHorizontal = true;
                }
                else
                {
                    AppUtil.IsHorizontal = false;
                }
                Application.Current.StartupUri = new Uri("MaterialMainWindow.xaml", UriKind.RelativeOrAbsolute);
            }
            else
            {                
                Application.Current.StartupUri = new Uri("MaterialMainWindow.xaml", UriKind.RelativeOrAbsolute);
            }

            // Runs before base.OnStartup, so the URLs, skin brushes and proxy settings are set
            // before the startup window is created from StartupUri.
            AppUtil.InitSkin();

            base.OnStartup(e);
        }
    }
}

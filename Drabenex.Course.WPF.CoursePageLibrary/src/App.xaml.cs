/*
 * Sets process-wide state before the WPF application starts: it raises the HTTP connection limit,
 * reads the show-on-load flag, page size and orientation from command-line arguments into AppUtil,
 * then applies the skin. Any exception that reaches the dispatcher ends the process at once.
 */
using System;
using System.Windows;
using System.Diagnostics;
using Drabenex.Course.WPF.CommonLibrary;

namespace Drabenex.Course.WPF.CoursePageLibrary
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : Application
    {
         private App()
            : base()
        {
            DispatcherUnhandledException += new System.Windows.Threading.DispatcherUnhandledExceptionEventHandler(App_DispatcherUnhandledException);
        }   

        private void App_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            // Killing the process ends it immediately, so no UI code runs after a dispatcher
            // exception.
            Process.GetCurrentProcess().Kill();
        }
        protected override void OnStartup(StartupEventArgs e)
        {
            // The limit is only ever raised; a configured value above 512 is kept.
            if (System.Net.ServicePointManager.DefaultConnectionLimit < 512)
            {
                System.Net.ServicePointManager.DefaultConnectionLimit = 512;
            }
            
            AppUtil.IsHorizontal = false;
            if (e.Args.Length > 0)
            {
                // Removing the prefix leaves text for Convert.ToBoolean, e.g. "isShowOnLoadtrue"
                // gives true; any other remainder throws.
                AppUtil.IsShowOnLoad = Convert.ToBoolean(e.Args[0].Replace("isShowOnLoad", ""));
                if (e.Args.Length > 2)
                {
                    // Width and height are taken only when both are given, and must parse as
                    // integers.
                    AppUtil.PageWidth = e.Args[1];
                    AppUtil.PageHeight = e.Args[2];
                    // Width greater than height selects horizontal layout, e.g. 1920 and 1080 give
                    // true; equal values stay vertical.
                    if (Convert.ToInt32(AppUtil.PageWidth)
                          > Convert.ToInt32(AppUtil.PageHeight))
                    {
                        AppUtil.IsHorizontal = true;
                    }
                    else
                    {
                        AppUtil.IsHorizontal = false;
                    }
                }
            }
            AppUtil.InitSkin();
            base.OnStartup(e);
        }
    }
}

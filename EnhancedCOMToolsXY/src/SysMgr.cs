/*
 * Holds small Windows helpers: a kernel32 import for the working-set size, a check for a running
 * process by name, and the current input language's layout name.
 */
using System.Runtime.InteropServices;

namespace EnhancedCOMToolsXY
{
    public class MemHelper
    {
        [DllImport("kernel32.dll")]
        /// <summary>
        /// 释放内存
        /// </summary>
        /// <param name="proc"></param>
        /// <param name="min"></param>
        /// <param name="max"></param>
        /// <returns></returns>
        public static extern int SetProcessWorkingSetSize(System.IntPtr proc, int min, int max);

        /// <summary>
        /// 检查某个进程是否正在运行
        /// </summary>
        /// <param name="processName"></param>
        /// <returns></returns>
        public bool CheckProcess(string processName)
        {
            System.Diagnostics.Process[] processes = System.Diagnostics.Process.GetProcesses();
            foreach (System.Diagnostics.Process aProcess in processes)
            {
                // ProcessName has no file extension and the comparison is case-sensitive, so pass
                // e.g. "notepad", not "Notepad.exe"; the scan stops at the first match.
                if (aProcess.ProcessName == processName)
                {
                    return true;
                }
            }
            return false;
        }
    }

    public class IMEHelper
    {
        /// <summary>
        /// 获取输入法
        /// </summary>
        public string GetIMEName()
        {
            System.Windows.Forms.InputLanguage lang = System.Windows.Forms.InputLanguage.CurrentInputLanguage;
            // Callers get an empty string, never null, when no current language is reported.
            if (lang == null)
                return string.Empty;
            return lang.LayoutName;
        }
    }
}

/*
 * Starts, watches and stops external processes for a COM or desktop host: some calls wait for
 * exit, some return at once, and some kill processes by name. One field, StartedEx, carries state
 * between calls to StartExplorerProcess. A call with empty arguments records the process it
 * starts, and a later call with arguments kills that process if it is still running before
 * starting the new one. StartProcessWaitValue exchanges a result with a child process through a
 * file that the child is expected to write.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;

namespace EnhancedCOMToolsXY
{
    public class StartProcessHelper
    {
        /// <summary>
        /// Set only by StartExplorerProcess, and cleared by any call that passes arguments.
        /// </summary>
        public Process StartedEx = null;

        public void OpenFileAndSelect(string fullName)
        {
            // Explorer's "/select," switch opens the folder containing fullName with that item
            // highlighted; WaitForExit then blocks until that Explorer process ends.
            Process p = Process.Start("Explorer.exe", "/select," + fullName);
            p.WaitForExit();
        }
        public void StartProcessForWait(string path)
        {
            Process p = Process.Start(path);
            // Waits at most 10 seconds, then returns whether or not the process has exited.
            p.WaitForExit(10000);
        }

        /// <summary>
        /// Deletes any stale result file, starts path, then waits until no process named "Flush" is
        /// running and filePath exists. It returns the file's first line, or an empty string if
        /// reading fails, and deletes the file afterwards.
        /// </summary>
        public string StartProcessWaitValue(string path, string filePath)
        {
            try
            {
                // Removing the old file first keeps a result from an earlier run from ending the
                // wait straight away.
                if (File.Exists(filePath)) File.Delete(filePath);
            }
            catch
            {
            }
            Process p = Process.Start(path);

            bool done = false;
            // The loop checks both conditions repeatedly with no delay or timeout, so the calling
            // thread stays busy until they hold together.
            do
            {
                Process[] processes = Process.GetProcessesByName("Flush");
                if (processes.Length == 0 && File.Exists(filePath)) done = true;
            } while (done == false);
            try
            {
                string fileText = "";
                using (FileStream fs = File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    StreamReader reader = new StreamReader(fs);
                    // Only the first line is returned; an empty file gives null from ReadLine.
                    fileText = reader.ReadLine();
                    reader.Close();
                }
                try
                {
                    if (File.Exists(filePath)) File.Delete(filePath);
                }
                catch
                {
                }
                return fileText;
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Starts path with arguments in a hidden window without waiting. Returns false only if
        /// Process.Start throws.
        /// </summary>
        public bool StartProcess(string path, string arguments)
        {
            try
            {
                ProcessStartInfo processStartInfo = new ProcessStartInfo(path, arguments);
                processStartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                Process.Start(processStartInfo);
            }
            catch (Exception ex)
            {
                return false;
            }
            return true;
        }
        public bool StartProcess(string path)
        {
            try
            {
                // UseShellExecute set to false means path must be an executable file rather than a
                // document opened through a file association, and CreateNoWindow suppresses a
                // console window.
                ProcessStartInfo processStartInfo = new ProcessStartInfo(path);
                processStartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                processStartInfo.UseShellExecute = false;
                processStartInfo.CreateNoWindow = true;
                Process.Start(processStartInfo);
            }
            catch (Exception ex)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Empty arguments start path and remember the process in StartedEx. Non-empty arguments
        /// first kill the remembered process if it is still running, then start path with those
        /// arguments and forget any remembered process.
        /// </summary>
        public void StartExplorerProcess(string path, string arguments)
        {
            if (string.IsNullOrEmpty(arguments))
            {
                ProcessStartInfo processStartInfo = new ProcessStartInfo(path, arguments);
                processStartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                Process p = Process.Start(processStartInfo);
                StartedEx = p;
            }
            else
            {
                if (StartedEx != null)
                {
                    if (!StartedEx.HasExited) StartedEx.Kill();
                    ProcessStartInfo processStartInfo = new ProcessStartInfo(path, arguments);
                    processStartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                    Process.Start(processStartInfo);
                    StartedEx = null;
                }
                else
                {
                    ProcessStartInfo processStartInfo = new ProcessStartInfo(path, arguments);
                    processStartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                    Process.Start(processStartInfo);
                    StartedEx = null;
                }
            }
        }
        public void StartShowProcess(string path, string arguments)
        {
            if (!string.IsNullOrEmpty(arguments))
            {
                // Only these three names trigger the kill step. Their running processes are
                // matched by name without ".exe", and the launch that follows then gets empty
                // arguments instead of the name.
                if (arguments == "rallato.exe" || arguments == "xuanyeforMobile.exe" || arguments == "xuanke.exe")
                {
                    var processes = Process.GetProcesses();
                    var ps = processes.Where(p => p.ProcessName == arguments.Replace(".exe", "")).ToList();
                    if (ps != null)
                    {
                        foreach (var p in ps)
                        {
                            p.Kill();
                        }
                    }
                    arguments = "";
                }
            }
            ProcessStartInfo processStartInfo = new ProcessStartInfo(path, arguments);
            Process.Start(processStartInfo);
        }

        /// <summary>
        /// Returns true when at least one process with this name is running. GetProcessesByName
        /// expects the name without the ".exe" extension.
        /// </summary>
        public bool IsExitProcess(string name)
        {
            Process[] processes = Process.GetProcessesByName(name);
            if (processes.Length >= 1)
            {
                return true;
            }
            return false;
        }

        public void StopProcess(string processName)
        {
            try
            {
                // Kills every process with this name. The first failure, such as a process that
                // cannot be opened, is rethrown to the caller, and the remaining processes are
                // left running.
                Process[] processes = Process.GetProcessesByName(processName);
                foreach (Process process in processes)
                {
                    process.Kill();
                }
            }
            catch(Exception ex)
            {
                throw ex;
            }
        }
    }
}

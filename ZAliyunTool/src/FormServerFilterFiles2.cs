using Aliyun.OSS;
using Aliyun.OSS.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using Timer = System.Windows.Forms.Timer;

namespace ZAliyunTool
{
    /// <summary>
    /// Uploads every file under FilePath to the OSS prefix ServerFilePath, one file at a time from
    /// the head of ListNeedUploadFiles. Files over NeedPartSize go as multipart uploads split
    /// across up to maxbackThreadCount workers. Progress goes to the form, the log and
    /// ZAliyunToolInfo.txt, and closing the form always ends in killing the process.
    /// </summary>
    public class FormServerFilterFiles2 : Form
    {

        [DllImport("user32.dll")]
        public static extern bool ReleaseCapture();

        [DllImport("user32.dll")]
        public static extern bool SendMessage(IntPtr hwnd, int wMsg, int wParam, int lParam);

        #region 指定内容

        private string[] Args;

        /// <summary>
        /// Must end with a backslash. InitUpodateFiles strips FilePath from full paths to get the
        /// relative part of each key. Load and button1_Click_1 replace this default.
        /// </summary>
        private string FilePath = @"C:\Users\Administrator\AppData\Roaming\CacheCourse\Course20141125014845\";
        private string ServerFilePath = "SLCourseFiles/demo/sample_20141127/";

        private string BucketName = "your-bucket-name";
        private string Key = "YOUR_ACCESS_KEY_SECRET";
        private string securityToken = "";
        private string Endpoint = "oss.aliyuncs.com";
        private string AccessId = "YOUR_ACCESS_KEY_ID";
        private int PartSize = 1024 * 1024;
        private int NeedPartSize = 1024 * 1024;
        private string ProxyHost;
        private string ProxyPort;
        private string ProxyUserName;
        private string ProxyPassword;
        private string ProxyDomain;

        private string CourseNo = "Course20141125014845";
        private string CourseId = "ec654d7b-5371-460f-9d0a-629629f4ecdf";

        Dictionary<string, string> ServerFileNameKeyValues = new Dictionary<string, string>();

        #endregion

        #region

        /// <summary>
        /// Number of part workers still running; closing and restarting both wait for it to reach
        /// 0. It is only changed on the UI thread, in UploadFileWithParts and
        /// Bw_RunWorkerCompleted.
        /// </summary>
        int backThreadCount = 0;
        int maxbackThreadCount = 20;
        DateTime UploadSingleFileStartTime;
        DateTime? RestartStartTime;

        /// <summary>
        /// Never reset, so InitServerFiles retries at most three times over the life of the
        /// process, not per listing.
        /// </summary>
        int InitServerFilescout = 0;
        /// <summary>
        /// 是否停止上传
        /// </summary>
        bool stopUpload = false;
        /// <summary>
        /// 课程代码
        /// </summary>
        string CourseCode = "";

        int maxWidth = 400;

        int needUplpadCount = 0;
        /// <summary>
        /// 关闭窗口时等待时长限制
        /// </summary>
        double waitingDuring = 30;
        /// <summary>
        /// 等待上传单个文件时长限制
        /// </summary>
        double waitingSingleFileDuring = 60;

        /// <summary>
        /// 服务端文件
        /// </summary>
        List<Aliyun.OSS.OssObjectSummary> OssObjectSummaryList = new List<Aliyun.OSS.OssObjectSummary>();

        Aliyun.OSS.OssClient CurrentClient;
        /// <summary>
        /// 当前上传的文件
        /// </summary>
        UploadFileInfo CurrentFileInfo;

        /// <summary>
        /// Paging marker for InitServerFiles. It is reset to empty only when a listing fails.
        /// </summary>
        string nextNextMarker = "";

        /// <summary>
        /// One shared timer. reStartUploadHandler is kept so ReStartUpload attaches the Tick
        /// handler only once.
        /// </summary>
        Timer reStartUploadTimer = new Timer();
        EventHandler reStartUploadHandler = null;

        DateTime ClosingStartTime;

        /// <summary>
        /// Queue of files still to upload. Index 0 is the file in progress and is removed only when
        /// it finishes or is skipped. The count decides the status written on close: 0 while files
        /// remain, 1 when empty.
        /// </summary>
        List<UploadFileInfo> ListNeedUploadFiles = new List<UploadFileInfo>();

        /// <summary>
        /// File names, not keys. These files are uploaded even when the server already has their
        /// key.
        /// </summary>
        List<string> NeedReUploadFiles = new List<string>();

        #endregion

        #region 构造

        public FormServerFilterFiles2(string[] args)
        {
            InitializeComponent();
            Args = args;
            this.Load += new EventHandler(FormServerFilterFiles2_Load);
            this.FormClosing += new FormClosingEventHandler(FormServerFilterFiles2_FormClosing);

            // Both handlers log, write status 2 to ZAliyunToolInfo.txt and kill the process.
            System.AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
            Application.ThreadException += new System.Threading.ThreadExceptionEventHandler(Application_ThreadException);
            this.MouseDown += FormServerFilterFiles2_MouseDown;
        }

        private void FormServerFilterFiles2_MouseDown(object sender, MouseEventArgs e)
        {
            ReleaseCapture();
            SendMessage(Handle, 0x112, 0xF012, 0);
        }
        #endregion

        #region
        private void Application_ThreadException(object sender, System.Threading.ThreadExceptionEventArgs e)
        {
            SaveLogToLocal("Application_ThreadException_Message:" + e.Exception.Message + "\r\nApplication_ThreadException_StackTrace:" + e.Exception.StackTrace);
            SaveInfoZAliyunToolInfo("2");
            Process.GetCurrentProcess().Kill();
        }

        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            SaveLogToLocal("CurrentDomain_UnhandledException");
            try
            {
                // ExceptionObject need not be an Exception. In that case ex is null, the catch
                // swallows the failure, and only the first log line is kept.
                var ex = e.ExceptionObject as Exception;
                SaveLogToLocal(ex.Message);
                SaveLogToLocal(ex.StackTrace);
            }
            catch
            {

            }
            SaveInfoZAliyunToolInfo("2");
            Process.GetCurrentProcess().Kill();
        }
        #endregion

        #region 初始化
        /// <summary>
        /// Reads UploadServerFileNameKeyValue.txt from the exe folder as
        /// "name;display|name;display", where name is the full file name with extension. An entry
        /// without a second part, or repeating a name already added, throws inside the try and is
        /// skipped, so the first entry for a name wins.
        /// </summary>
        private void InitServerFileNameKeyValues()
        {
            if (File.Exists(AppDomain.CurrentDomain.BaseDirectory + "\\UploadServerFileNameKeyValue.txt"))
            {
                var sr = new StreamReader(AppDomain.CurrentDomain.BaseDirectory + "\\UploadServerFileNameKeyValue.txt");
                string content = sr.ReadToEnd();
                var lines = content.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries).ToList();
                sr.Close();
                foreach (var item in lines)
                {
                    try
                    {
                        var keyValue = item.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries).ToArray();
                        ServerFileNameKeyValues.Add(keyValue[0], keyValue[1]);
                    }
                    catch (Exception ex)
                    {
                    }
                }
            }
        }
        #endregion

        #region 窗口事件

        /// <summary>
        /// While part workers run, the close is cancelled, the form is hidden and stopUpload is set
        /// so no next file starts. A 500 ms timer then kills the process once backThreadCount is 0,
        /// or once waitingDuring (30 s) has passed since the close began. With no workers, status
        /// is written only if stopUpload is false; when it is true, the status was already written
        /// at a cancelled close.
        /// </summary>
        private void FormServerFilterFiles2_FormClosing(object sender, FormClosingEventArgs e)
        {
            ClosingStartTime = DateTime.Now;
            if (backThreadCount > 0)
            {
                stopUpload = true;
                SaveInfoZAliyunToolInfo();
                e.Cancel = true;
                this.Hide();
                Timer timerclosing = new Timer();
                timerclosing.Tick += (_, __) =>
                {
                    timerclosing.Stop();
                    var during = DateTime.Now - ClosingStartTime;
                    var totalSeconds = during.TotalSeconds;
                    if (totalSeconds > waitingDuring)
                    {
                        SaveUploadedUploadPartFiles();
                        Process.GetCurrentProcess().Kill();
                    }
                    else
                    {
                        if (backThreadCount == 0)
                        {
                            SaveUploadedUploadPartFiles();
                            Process.GetCurrentProcess().Kill();
                        }
                        else
                        {
                            timerclosing.Start();
                        }
                    }
                };
                timerclosing.Interval = 500;
                timerclosing.Start();
                return;
            }
            else
            {
                if (!stopUpload)
                {
                    SaveUploadedUploadPartFiles();
                    SaveInfoZAliyunToolInfo();
                }
            }
            Process.GetCurrentProcess().Kill();
        }

        #endregion

        /// <summary>
        /// Parses eight hex digits as ARGB, with or without '#'. For example, "FF3597D4" gives
        /// A=255, R=53, G=151, B=212. Values above 7FFFFFFF parse to negative ints, but the masks
        /// still pick out each byte. Six digits leave the top byte at 0, so alpha is 0. Non-hex
        /// text throws FormatException.
        /// </summary>
        public static Color ToColor(string value)
        {
            value = value.Replace("#", "");
            int intColor = int.Parse(value, System.Globalization.NumberStyles.HexNumber);
            return Color.FromArgb(Convert.ToByte((intColor >> 24) & 255),
                      Convert.ToByte((intColor >> 16) & 255),
                      Convert.ToByte((intColor >> 8) & 255),
                      Convert.ToByte(intColor & 255));
        }

        private void InitUI()
        {
            AppUtil.InitSkin();
            if (!string.IsNullOrEmpty(AppUtil.DefaultColor1))
            {
                this.picProress.BackColor = FormServerFilterFiles2.ToColor(AppUtil.DefaultColor1);
            }
        }

        private void FormServerFilterFiles2_Load(object sender, EventArgs e)
        {
            InitUI();
            Thread.CurrentThread.IsBackground = true;
            // Lifts the per-host connection limit, which is 2 by default in desktop .NET Framework
            // apps. Otherwise only two of the up to 20 part workers could send at a time.
            ServicePointManager.DefaultConnectionLimit = 1000;
            // The arguments form one '|'-separated string of 12 fields: local folder, server
            // prefix, bucket, access id, secret, endpoint host, proxy host, port, user, password,
            // domain, STS token. Fewer fields throw IndexOutOfRangeException below.
            if (Args.Length > 0)
            {

                // Rejoined with single spaces because the shell splits a field containing spaces
                // into separate args. A run of spaces comes back as one space.
                string joinedArgs = "";
                for (int i = 0; i < Args.Length; i++)
                {
                    joinedArgs += Args[i] + " ";
                }
                joinedArgs = joinedArgs.TrimEnd(' ');

                var myargs = joinedArgs.Split(new char[] { '|' });
                FilePath = myargs[0] + "\\";
                ServerFilePath = myargs[1];
                BucketName = myargs[2];
                AccessId = myargs[3];
                Key = myargs[4];
                Endpoint = "http://" + myargs[5];

                ProxyHost = myargs[6];
                ProxyPort = myargs[7];
                ProxyUserName = myargs[8];
                ProxyPassword = myargs[9];
                ProxyDomain = myargs[10];


                securityToken = myargs[11];


                // CourseCode is the last non-empty segment. For example,
                // "SLCourseFiles/demo/sample_20141127/" gives "sample_20141127". RemoveServerFiles
                // keeps every key that contains it.
                var pathParts = ServerFilePath.Split(new char[] { '/' }).Where(p => !string.IsNullOrEmpty(p)).ToList();
                CourseCode = pathParts[pathParts.Count - 1];
                StartUpload();

            }
            else
            {
                // Without arguments nothing starts here, and CourseCode stays empty.
                textBox1.Text = ServerFilePath;
            }
        }
        #region 过程
        void InitUploadedUploadPartFiles()
        {

        }

        /// <summary>
        /// Status codes written here are 0 (files remain) and 1 (queue empty). Callers override
        /// them with 2 (unhandled exception), 4 (reconnect gave up), 5 (InvalidSecurityToken), 6
        /// (AccessDenied) or 7 (RequestTimeTooSkewed).
        /// </summary>
        void SaveInfoZAliyunToolInfo(string value = "")
        {
            string content = "";
            if (ListNeedUploadFiles.Count > 0)
            {
                content = "0";
            }
            else
            {
                content = "1";
            }
            if (!string.IsNullOrEmpty(value))
            {
                content = value;
            }
            SaveContent(content);
        }

        /// <summary>
        /// 保存内容文件
        /// </summary>
        /// <param name="content"></param>
        void SaveContent(string content, int retry = 0)
        {
            // FileMode.Create replaces the file, so it holds only the latest status. A failed
            // write is retried up to three more times, with messages pumped between tries. After
            // the fourth failure the status is dropped without notice.
            try
            {
                FileStream fs = new FileStream(AppDomain.CurrentDomain.BaseDirectory + "\\ZAliyunToolInfo.txt", FileMode.Create);
                StreamWriter sw = new StreamWriter(fs);
                //开始写入
                sw.Write(content);
                //关闭流
                sw.Close();
                fs.Close();
            }
            catch (Exception)
            {
                if (retry < 3)
                {
                    Application.DoEvents();
                    SaveContent(content, retry + 1);
                }
            }
        }


        void SaveUploadedUploadPartFiles()
        {

        }

        /// <summary>
        /// Appends pages of up to 1000 keys under ServerFilePath to OssObjectSummaryList, recursing
        /// with NextMarker until none is returned; 2500 keys take three requests. Pages are only
        /// appended, so a fresh listing needs an empty list and nextNextMarker "".
        /// </summary>
        void InitServerFiles(Aliyun.OSS.OssClient client)
        {
            try
            {
                Aliyun.OSS.ListObjectsRequest listObjectsRequest = new ListObjectsRequest(BucketName);
                listObjectsRequest.MaxKeys = 1000;
                listObjectsRequest.Marker = nextNextMarker;
                listObjectsRequest.Prefix = ServerFilePath;
                //客户端给OSS发出取文件请求。返回值为服务器返回的列表和下次客户端使用的nextMarker，如果返回null则证明已经取至列表末尾
                ObjectListing result = client.ListObjects(listObjectsRequest);
                var datalist = result.ObjectSummaries.ToList();
                OssObjectSummaryList.AddRange(datalist);
                if (!string.IsNullOrEmpty(result.NextMarker))
                {
                    nextNextMarker = result.NextMarker;
                    InitServerFiles(client);
                }


            }
            catch (OssException ex)
            {
                // Any OSS error discards the partial list and the marker, so a retry lists from
                // the first page again. The three codes below go straight to the caller, which
                // maps them to status 5, 6 and 7.
                OssObjectSummaryList.Clear();
                nextNextMarker = "";
                if (ex.ErrorCode == "InvalidSecurityToken")
                {
                    throw ex;
                }
                if (ex.ErrorCode == "AccessDenied")
                {
                    throw ex;
                }
                if (ex.ErrorCode == "RequestTimeTooSkewed")
                {
                    throw ex;
                }
                SaveLogToLocal(string.Format("InitServerFiles失败:{0} {1} \r\n {2} \r\n Failed with error code: {3}; Error info: {4}. \nRequestID:{5}\tHostID:{6}",
    BucketName, ServerFilePath, ex.StackTrace, ex.ErrorCode, ex.Message, ex.RequestId, ex.HostId));
                if (InitServerFilescout < 3)
                {
                    InitServerFilescout++;
                    InitServerFiles(client);
                }
                else
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// 删除多余的服务端文件
        /// </summary>
        void RemoveServerFiles(Aliyun.OSS.OssClient client)
        {
            // Deletes listed keys that neither contain CourseCode nor match a queued file's
            // ServerFileName. This must run after InitUpodateFiles, or every key without
            // CourseCode would be deleted. An empty CourseCode is contained in every key, so then
            // nothing is deleted.
            foreach (var item in OssObjectSummaryList)
            {
                if (item.Key.Contains(CourseCode))
                {
                    continue;
                }
                var localFile = ListNeedUploadFiles.FirstOrDefault(k => k.ServerFileName == item.Key);
                if (localFile != null)
                {
                    continue;
                }
                else
                {
                    client.DeleteObject(BucketName, item.Key);
                }

            }

        }

        /// <summary>
        /// The work is deferred by a one-shot 500 ms timer so the form is shown first. The tick
        /// still runs on the UI thread, which stays blocked until the listing and queue setup
        /// finish. The server list and the local queue must both exist before RemoveServerFiles
        /// compares them. needUplpadCount is taken after that, as the base for progress.
        /// </summary>
        void StartUpload()
        {
            Timer delaystartUploadTimer = new Timer();
            delaystartUploadTimer.Tick += (_, __) =>
            {
                delaystartUploadTimer.Stop();
                try
                {
                    var configuration = new Aliyun.OSS.Common.ClientConfiguration();
                    if (!string.IsNullOrEmpty(ProxyHost))
                    {
                        configuration.ProxyHost = ProxyHost;
                        configuration.ProxyPort = int.Parse(ProxyPort);
                        configuration.ProxyUserName = ProxyUserName;
                        configuration.ProxyPassword = ProxyPassword;
                        configuration.ProxyDomain = ProxyDomain;
                    }
                    configuration.ConnectionTimeout = -1;
                    CurrentClient = new Aliyun.OSS.OssClient(new Uri(Endpoint), AccessId, Key, securityToken, configuration);

                    CallBack("初始化上传内容", 5);

                    InitServerFileNameKeyValues();
                    SaveLogToLocal("InitServerFiles");
                    InitServerFiles(CurrentClient);
                    SaveLogToLocal("初始化需要上传的文件");
                    InitUpodateFiles();
                    SaveLogToLocal("大文件断点续传记录");
                    InitUploadedUploadPartFiles();
                    SaveLogToLocal("需要重新上传的文件");
                    ReadNeedReuploadFiles();
                    CallBack("同步服务端文件", 10);
                    RemoveServerFiles(CurrentClient);
                    needUplpadCount = ListNeedUploadFiles.Count;
                    CallBack("开始上传", 20);
                    StartUploadFiles(CurrentClient);

                }
                catch (Exception ex)
                {
                    SaveLogToLocal("初始化出错，尝试重新连接");
                    SaveLogToLocal(ex.Message + ex.StackTrace);
                    // Token, access and clock errors end the process with their own status instead
                    // of retrying.
                    if (ex is OssException && (ex as OssException).ErrorCode == "InvalidSecurityToken")
                    {
                        SaveInfoZAliyunToolInfo("5");
                        Process.GetCurrentProcess().Kill();
                        return;
                    }
                    if (ex is OssException && (ex as OssException).ErrorCode == "AccessDenied")
                    {
                        SaveInfoZAliyunToolInfo("6");
                        Process.GetCurrentProcess().Kill();
                        return;
                    }
                    if (ex is OssException && (ex as OssException).ErrorCode == "RequestTimeTooSkewed")
                    {
                        SaveInfoZAliyunToolInfo("7");
                        Process.GetCurrentProcess().Kill();
                        return;
                    }
                    ReStartUpload();
                    // Set after the call, because ReStartUpload returns at once while this flag is
                    // true.
                    IsReStartUpload = true;
                }
            };
            delaystartUploadTimer.Interval = 500;
            delaystartUploadTimer.Start();
        }

        bool IsReStartUpload = false;

        /// <summary>
        /// Polls every 500 ms until no part workers run, then rebuilds the client and queue and
        /// resumes. RestartStartTime is set on the first tick and cleared only after a successful
        /// rebuild, so the waitingDuring (30 s) limit spans all attempts. Past it, status 4 is
        /// written and the process killed.
        /// </summary>
        void ReStartUpload()
        {
            if (IsReStartUpload)
            {
                return;
            }

            SaveLogToLocal("尝试重新连接1");
            int index = 1;

            // The handler is attached once and reused; attaching it on each call would run it
            // several times per tick. index is captured from the first call only.
            if (reStartUploadHandler == null)
            {
                reStartUploadTimer.Tick += reStartUploadHandler = new EventHandler((_, __) =>
                {
                    if (!RestartStartTime.HasValue)
                    {
                        RestartStartTime = DateTime.Now;
                    }
                    reStartUploadTimer.Stop();
                    var during = DateTime.Now - RestartStartTime;
                    var totalSeconds = during.Value.TotalSeconds;
                    if (totalSeconds > waitingDuring)
                    {
                        SaveInfoZAliyunToolInfo("4");
                        Process.GetCurrentProcess().Kill();
                    }
                    else
                    {
                        // Animates the bar while waiting: 6, 11, … 101, then 106 wraps to 0.
                        index = index + 5;
                        if (index > 105)
                        {
                            index = 0;
                        }
                        SaveLogToLocal("尝试重新连接2");
                        CallBack("正在尝试重新连接", index);
                        if (backThreadCount == 0)
                        {
                            try
                            {
                                // Cleared so that a failure below can call ReStartUpload again.
                                IsReStartUpload = false;
                                var configuration = new Aliyun.OSS.Common.ClientConfiguration();
                                if (!string.IsNullOrEmpty(ProxyHost))
                                {
                                    configuration.ProxyHost = ProxyHost;
                                    configuration.ProxyPort = int.Parse(ProxyPort);
                                    configuration.ProxyUserName = ProxyUserName;
                                    configuration.ProxyPassword = ProxyPassword;
                                    configuration.ProxyDomain = ProxyDomain;
                                }
                                configuration.ConnectionTimeout = -1;
                                CurrentClient = new Aliyun.OSS.OssClient(new Uri(Endpoint), AccessId, Key, securityToken, configuration);
                                InitServerFiles(CurrentClient);
                                // InitUpodateFiles and ReadNeedReuploadFiles return early when
                                // already loaded. The queue therefore keeps its remaining files
                                // instead of being rebuilt.
                                InitUpodateFiles();
                                ReadNeedReuploadFiles();
                                RemoveServerFiles(CurrentClient);
                                needUplpadCount = ListNeedUploadFiles.Count;
                                StartUploadFiles(CurrentClient);
                            }
                            catch (Exception ex)
                            {
                                // The flag is false here, so this restarts the same timer.
                                // RestartStartTime is kept, so the time limit keeps counting.
                                ReStartUpload();
                                IsReStartUpload = true;
                                return;
                            }
                            RestartStartTime = null;
                        }
                        else
                        {
                            // Workers are still running, so this tries again on the next tick.
                            reStartUploadTimer.Start();
                            IsReStartUpload = true;
                        }
                    }
                });
                reStartUploadTimer.Interval = 500;
            }
            reStartUploadTimer.Start();
        }

        /// <summary>
        /// 删除temp
        /// </summary>
        void DeleteTempFiles()
        {
            if (Directory.Exists(FilePath))
            {
                Directory.Delete(FilePath, true);
            }
        }

        /// <summary>
        /// 获取需重新上传的文件
        /// </summary>
        void ReadNeedReuploadFiles()
        {

            // NeedReUploadFiles.txt under FilePath holds file names separated by '|'. A non-empty
            // list means the file was already read; an empty file is read again on each call.
            if (NeedReUploadFiles.Count > 0)
            {
                return;//表示已经初始化
            }
            if (File.Exists(FilePath + "\\NeedReUploadFiles.txt"))
            {
                var sr = new StreamReader(FilePath + "\\NeedReUploadFiles.txt");
                string content = sr.ReadToEnd();
                NeedReUploadFiles = content.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries).ToList();
                sr.Close();


            }

        }

        /// <summary>
        /// 获取需上传的文件
        /// </summary>
        void InitUpodateFiles()
        {
            // Scans FilePath and its direct subfolders only; deeper files are not queued. A
            // non-empty queue is kept as it is, so a restart resumes where it stopped.
            if (ListNeedUploadFiles.Count > 0)
            {
                return;//表示已经初始化
            }

            ListNeedUploadFiles.Clear();


            var directoryFilePaths = Directory.EnumerateFiles(FilePath).ToList();
            var subDirectories = Directory.EnumerateDirectories(FilePath).ToList();

            //file
            foreach (var item in directoryFilePaths)
            {

                var fileInfo = new FileInfo(item);
                // These bookkeeping files are skipped only at the top level. Files with the same
                // names in subfolders are uploaded.
                if (fileInfo.Name == "PageGuids.txt" ||
                    fileInfo.Name == "ReferencePageGuids.txt" ||
                    fileInfo.Name == "NeedReUploadFiles.txt" ||
                    fileInfo.Name == "ListUploadedServerFileInfos.txt" ||
                    fileInfo.Name == "SavedPageContent.txt")
                {
                    continue;
                }

                // Files without an extension are skipped at both levels.
                if (string.IsNullOrEmpty(fileInfo.Extension))
                {
                    continue;
                }
                // The key is the prefix, then "/", then the path relative to FilePath with forward
                // slashes. For example, prefix "p/q", FilePath "D:\c\" and file "D:\c\a.png" give
                // "p/q/a.png".
                string serverFileName = ServerFilePath + "/" + item.Replace(FilePath, "").Replace("\\", "/");
                var purenessServerFileName = fileInfo.Name.Replace(fileInfo.Extension, "");
                // A file named after CourseId is stored under CourseNo, which replaces every
                // occurrence of CourseId in the key.
                if (fileInfo.Name.Replace(fileInfo.Extension, "") == CourseId)
                {
                    serverFileName = serverFileName.Replace(CourseId, CourseNo);
                    purenessServerFileName = purenessServerFileName.Replace(CourseId, CourseNo);
                }
                // The display name comes from UploadServerFileNameKeyValue.txt, matched on the
                // full name with extension. It changes only the progress text, not the key.
                if (ServerFileNameKeyValues.Keys.Contains(fileInfo.Name))
                {
                    purenessServerFileName = ServerFileNameKeyValues[fileInfo.Name];
                }
                ListNeedUploadFiles.Add(new UploadFileInfo()
                {
                    ServerFileName = serverFileName,
                    PurenessServerFileName = purenessServerFileName,
                    FileInfo = fileInfo
                });
            }

            //folder
            foreach (string item in subDirectories)
            {
                var subDirectoryFilePaths = Directory.EnumerateFiles(item).ToList();
                foreach (var item2 in subDirectoryFilePaths)
                {
                    var subDirectoryInfo = new DirectoryInfo(item);
                    var fileInfo = new FileInfo(item2);
                    if (string.IsNullOrEmpty(fileInfo.Extension))
                    {
                        continue;
                    }
                    string serverFileName = ServerFilePath + "/" + item2.Replace(FilePath, "").Replace("\\", "/");
                    var purenessServerFileName = fileInfo.Name.Replace(fileInfo.Extension, "");
                    // Here the folder name decides, so every file in a folder named CourseId goes
                    // under CourseNo instead.
                    if (subDirectoryInfo.Name.Replace(fileInfo.Extension, "") == CourseId)
                    {
                        serverFileName = serverFileName.Replace(CourseId, CourseNo);
                        purenessServerFileName = purenessServerFileName.Replace(CourseId, CourseNo);
                    }
                    if (ServerFileNameKeyValues.Keys.Contains(fileInfo.Name))
                    {
                        purenessServerFileName = ServerFileNameKeyValues[fileInfo.Name];
                    }
                    ListNeedUploadFiles.Add(new UploadFileInfo()
                    {
                        ServerFileName = serverFileName,
                        PurenessServerFileName = purenessServerFileName,
                        FileInfo = fileInfo
                    });
                }
            }
        }

        /// <summary>
        /// Drives the queue one file at a time; every finish or skip path removes index 0 and calls
        /// back here. stopUpload, set while closing, stops the chain. An empty queue shows 100 and
        /// closes the form, which writes status 1 and ends the process.
        /// </summary>
        void StartUploadFiles(Aliyun.OSS.OssClient client)
        {
            if (stopUpload)
            {
                return;
            }
            if (ListNeedUploadFiles.Count > 0)
            {

                CurrentFileInfo = ListNeedUploadFiles[0];
                UploadFile(client, CurrentFileInfo);
            }
            else
            {
                CallBack("修改配置文件", 100);
                this.Close();
            }
        }

        void UploadFile(Aliyun.OSS.OssClient client, UploadFileInfo fileInfo)
        {
            // Missing or empty files are dropped without contacting the server.
            if (fileInfo.FileInfo == null || fileInfo.FileInfo.Exists == false || fileInfo.FileInfo.Length == 0)
            {
                if (ListNeedUploadFiles.Count > 0)
                {
                    ListNeedUploadFiles.RemoveAt(0);
                }
                StartUploadFiles(client);
            }
            else
            {


                Thread uploadThread = new Thread(new ThreadStart(() =>
                {
                    // Only files strictly larger than NeedPartSize go multipart, so a file of
                    // exactly 1 MiB is sent whole.
                    if (fileInfo.FileInfo.Length > NeedPartSize)
                    {
                        CallBack("正在上传：" + fileInfo.PurenessServerFileName, 100);
                        // Invoked on the UI thread so the BackgroundWorkers are created there.
                        // They then raise RunWorkerCompleted on it, where backThreadCount is kept.
                        this.Invoke(new Action(() =>
                        {
                            UploadFileWithParts();
                        }));

                    }
                    else
                    {
                        AsyncPutObject(fileInfo);
                    }
                }));
                uploadThread.Start();

            }
        }


        public void AsyncPutObject(UploadFileInfo fileInfo)
        {
            Stream fileStream = null;
            try
            {
                bool havaUploaded = false;
                // A file already on the server is skipped unless its name is in NeedReUploadFiles.
                // The check uses the listing taken at start.
                if (!NeedReUploadFiles.Contains(fileInfo.FileInfo.Name))
                {
                    var serverObject = OssObjectSummaryList.FirstOrDefault(k => k.Key == fileInfo.ServerFileName);
                    if (serverObject != null)
                    {
                        havaUploaded = true;
                    }

                }
                if (havaUploaded)
                {
                    SaveLogToLocal(string.Format("跳过上传：{0}", fileInfo.ServerFileName));
                    if (ListNeedUploadFiles.Count > 0)
                    {
                        ListNeedUploadFiles.RemoveAt(0);
                    }
                    StartUploadFiles(CurrentClient);
                    return;
                }

                SaveLogToLocal("开始整个文件上传:" + CurrentFileInfo.FileInfo.Name);
                CallBack("正在上传：" + fileInfo.PurenessServerFileName, 100);
                fileStream = System.IO.File.Open(fileInfo.FileInfo.FullName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                Aliyun.OSS.ObjectMetadata metadata = new ObjectMetadata();
                metadata.ContentType = GetContentType(fileInfo.FileInfo.Extension);
                metadata.CacheControl = GetCacheControl(fileInfo.FileInfo.Extension);

                // The stream is passed as the async state so PutObjectCallback can close it. This
                // thread returns at once.
                CurrentClient.BeginPutObject(BucketName, fileInfo.ServerFileName, fileStream, metadata, PutObjectCallback, fileStream);
            }
            catch (Exception ex)
            {
                SaveLogToLocal("上传失败" + ex.Message + "\r\n" + ex.StackTrace);
                if (fileStream != null)
                {
                    fileStream.Close();
                }
                // Any failure before the request starts closes the form, which ends the process.
                this.Invoke(new Action(() =>
                {
                    this.Close();
                }));
            }
        }

        /// <summary>
        /// For upload messages, proValue becomes 20 + 80 × files done / needUplpadCount. For
        /// example, 10 files with 3 left (the current one included) give 20 + 7 × 8 = 76. Only the
        /// other messages are logged.
        /// </summary>
        void CallBack(string msg, int proValue)
        {
            if (!msg.StartsWith("正在上传"))
            {
                SaveLogToLocal(msg + "  进度:" + proValue.ToString());
            }
            else
            {

                int count = ListNeedUploadFiles.Count;

                double progressPerFile = 80.0 / needUplpadCount;
                int uploadedCount = needUplpadCount - count;
                proValue = System.Convert.ToInt32(uploadedCount * progressPerFile) + 20;



                msg = string.Format("正在上传第{0}个文件，还有{1}个文件，共{2}个文件，请稍等...", uploadedCount + 1, count - 1, needUplpadCount);
            }
            this.Invoke(new Action(() =>
            {
                label1.Text = msg;
                // Integer division gives 400 / 100 = 4 px per percent, so 76 becomes 304 px. The
                // cap keeps 101 from the reconnect animation at 400.
                int width = (maxWidth / 100 * proValue);
                if ((maxWidth / 100 * proValue)>maxWidth)
                {
                    width = maxWidth;
                }
                this.picProress.Width = width;
                Application.DoEvents();
            }));
        }

        #endregion

        private void pictureBox1_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        string logFileName;
        /// <summary>
        /// 日志文件名
        /// </summary>
        public string LogFileName
        {
            get
            {
                if (string.IsNullOrEmpty(logFileName))
                {
                    // Fixed at first use, so every entry of this run goes into one file.
                    logFileName = "ZAliyunTool_" + DateTime.Now.ToLocalTime().ToString("yyyyMMddhhmmss");
                }
                return logFileName;
            }
        }

        /// <summary>
        /// 保存日志
        /// </summary>
        /// <param name="message"></param>
        public void SaveLogToLocal(string message)
        {
            try
            {
                // Marshalled to the UI thread so lines from part workers and callbacks are written
                // one at a time. The calling thread waits until its line is written.
                this.Invoke(new Action(() =>
                {

                    try
                    {
                        string logFolder = "KeLogs";
                        string logFilePath = AppUtil.ConfigFileAddress + @"\" + logFolder + "\\";
                        if (!Directory.Exists(logFilePath))
                        {
                            Directory.CreateDirectory(logFilePath);
                        }
                        logFilePath = logFilePath + "\\" + LogFileName + ".log";
                        Stream myFileStream = null;
                        if (File.Exists(logFilePath))
                        {
                            myFileStream = new FileStream(logFilePath, FileMode.Append);
                        }
                        else
                        {
                            myFileStream = new FileStream(logFilePath, FileMode.OpenOrCreate);
                        }
                        if (myFileStream != null)
                        {
                            using (myFileStream)
                            {

                                if (!string.IsNullOrEmpty(message))
                                {

                                    using (StreamWriter sw = new StreamWriter(myFileStream))
                                    {
                                        sw.WriteLine(message);
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show("保存日志出现异常11\r\n" + ex.StackTrace + "\r\n" + ex.Message);
                    }

                }));


            }
            catch (Exception ex)
            {
                MessageBox.Show("保存日志出现异常22\r\n" + ex.StackTrace + "\r\n" + ex.Message);
            }
        }

        private string GetCacheControl(string extension)
        {
            // max-age is in seconds, so 2592000 is 30 days. The media and image types below get 12
            // times that: 31104000 s, or 360 days. Extensions match case-sensitively.
            string cacheControl = string.Format("max-age={0}", (2592000).ToString());
            switch (extension)
            {
                case ".gif":
                case ".png":
                case ".bmp":
                case ".jpeg":
                case ".jpg":
                case ".mp3":
                case ".wma":
                case ".mp4":
                case ".webm":
                case ".wmv":
                case ".m3u8":
                case ".swf":
                case ".flv":
                case ".ico":
                case ".webp":
                    cacheControl = string.Format("max-age={0}", (2592000 * 12).ToString());
                    break;
            }
            return cacheControl;
        }

        /// <summary>
        /// 响应 contentype 
        /// </summary>
        /// <param name="extension"></param>
        /// <returns></returns>
        private string GetContentType(string extension)
        {
            // Matching is case-sensitive on the extension as stored, so ".JPG" gets
            // application/octet-stream.
            string contentype = "application/octet-stream";
            switch (extension)
            {
                case ".osc":
                case ".osr":
                case ".oss":
                case ".txt":
                    contentype = "text/plain";
                    break;
                case ".jpg":
                case ".jpeg":
                case ".jpe":
                    contentype = "image/jpeg";
                    break;
                case ".html":
                case ".htm":
                    contentype = "text/html";
                    break;
                case ".gif":
                    contentype = "image/gif";
                    break;
                case ".svg":
                    contentype = "text/xml";
                    break;
                case ".js":
                    contentype = "application/x-javascript";
                    break;
                case ".png":
                    contentype = "image/png";
                    break;
                case ".css":
                    contentype = "text/css";
                    break;
                case ".mp3":
                    contentype = "audio/mp3";
                    break;
                case ".wmv":
                    contentype = "video/x-ms-wmv";
                    break;
                case ".mp4":
                    contentype = "video/mp4";
                    break;
                case ".wma":
                    contentype = "audio/x-ms-wma";
                    break;
                case ".xml":
                    contentype = "text/xml";
                    break;

            }
            return contentype;
        }

        /// <summary>
        /// Runs on an SDK callback thread. The queue head is removed only on success, so after a
        /// failure the same file is sent again. The next step always goes back to the UI thread.
        /// </summary>
        private void PutObjectCallback(IAsyncResult ar)
        {
            Stream fileStream = ar.AsyncState as Stream;
            try
            {
                PutObjectResult result = CurrentClient.EndPutObject(ar);
                SaveLogToLocal("完成整个文件上传:" + CurrentFileInfo.FileInfo.Name);
                if (ListNeedUploadFiles.Count > 0)
                {
                    ListNeedUploadFiles.RemoveAt(0);
                }
            }
            catch (Exception ex)
            {
                SaveLogToLocal("上传失败" + ex.Message + "\r\n" + ex.StackTrace);
            }
            finally
            {
                if (fileStream != null)
                {
                    fileStream.Close();
                }
                this.Invoke(new Action(() =>
                {
                    StartUploadFiles(CurrentClient);
                }));
            }
        }

        #region 新增代码测试分片上传
        /// <summary>
        /// Runs on the UI thread and is entered again each time all workers finish. The UploadId on
        /// CurrentFileInfo survives between passes, so each pass lists the parts the server already
        /// has and sends only the missing ones. Once all parts are present, it completes the
        /// upload.
        /// </summary>
        private void UploadFileWithParts()
        {
            bool havaUploaded = false;
            if (!NeedReUploadFiles.Contains(CurrentFileInfo.FileInfo.Name))
            {
                var serverObject = OssObjectSummaryList.FirstOrDefault(k => k.Key == CurrentFileInfo.ServerFileName);
                if (serverObject != null)
                {
                    havaUploaded = true;
                }

            }
            if (havaUploaded)
            {
                SaveLogToLocal(string.Format("跳过上传：{0}", CurrentFileInfo.ServerFileName));
                if (ListNeedUploadFiles.Count > 0)
                {
                    ListNeedUploadFiles.RemoveAt(0);
                }
                StartUploadFiles(CurrentClient);
                return;
            }

            SaveLogToLocal("开始分片上传:" + CurrentFileInfo.FileInfo.Name);
            var metadata = new ObjectMetadata();
            metadata.ContentType = GetContentType(CurrentFileInfo.FileInfo.Extension);
            metadata.CacheControl = GetCacheControl(CurrentFileInfo.FileInfo.Extension);
            string key = CurrentFileInfo.ServerFileName;
            var file = CurrentFileInfo.FileInfo;


            // Only a file without an UploadId starts a new multipart upload; later passes reuse
            // it.
            if (CurrentFileInfo.UploadId == null)
            {
                var request = new Aliyun.OSS.InitiateMultipartUploadRequest(BucketName, key, metadata);
                var result = CurrentClient.InitiateMultipartUpload(request);
                CurrentFileInfo.UploadId = result.UploadId;
            }

            var lstParts = new List<Aliyun.OSS.PartListing>();
            GetServerPart(lstParts, 0, CurrentClient, key, CurrentFileInfo.UploadId);

            var size = PartSize;
            // The part count rounds up. For example, 2.5 MiB with 1 MiB parts gives 3 parts, the
            // last one 0.5 MiB.
            Int32 partcount = (int)(file.Length / size);
            if (file.Length % size != 0)
            {
                partcount++;
            }
            int uploadedcount = 0;
            foreach (var item in lstParts)
            {
                uploadedcount = uploadedcount + item.Parts.Count();
            }
            // All parts are present, so complete using the ETags as listed by the server.
            if (partcount == uploadedcount)
            {
                try
                {
                    #region 验证已经上传可以合并的情况
                    var completeMultipartUploadRequest = new Aliyun.OSS.CompleteMultipartUploadRequest(BucketName, key, CurrentFileInfo.UploadId);
                    foreach (var item in lstParts)
                    {
                        foreach (var pitem in item.Parts)
                        {
                            var tag = new Aliyun.OSS.PartETag(pitem.PartNumber, pitem.ETag);
                            completeMultipartUploadRequest.PartETags.Add(tag);
                        }
                    }

                    bool havaError = false;
                    try
                    {
                        CompleteMultipartUploadResult result = CurrentClient.CompleteMultipartUpload(completeMultipartUploadRequest);
                    }
                    catch (Exception ex)
                    {
                        havaError = true;
                        throw ex;
                    }

                    if (!havaError)
                    {
                        SaveLogToLocal("合并完成：" + CurrentFileInfo.FileInfo.Name);
                        SaveLogToLocal("\r\n");

                        this.Invoke(new Action(() =>
                        {
                            if (ListNeedUploadFiles.Count > 0)
                            {
                                ListNeedUploadFiles.RemoveAt(0);
                            }
                            backThreadCount--;
                            if (backThreadCount < 0)
                            {
                                backThreadCount = 0;
                            }

                            StartUploadFiles(CurrentClient);
                        }));
                        return;
                    }
                    #endregion
                }
                catch (Exception ex)
                {
                    // If completing fails, a fresh UploadId is started and the listed parts
                    // dropped. Every part is then sent again under the new id.
                    var request = new Aliyun.OSS.InitiateMultipartUploadRequest(BucketName, key, metadata);
                    var result = CurrentClient.InitiateMultipartUpload(request);
                    CurrentFileInfo.UploadId = result.UploadId;
                    lstParts.Clear();
                }
            }



            // Missing part indexes (0-based) are dealt round-robin to up to maxbackThreadCount
            // lists. With 25 missing parts and 20 workers, lists 0–4 get two parts each (0 and 20,
            // …, 4 and 24) and the rest get one.
            var partIndexesPerWorker = new List<List<int>>();
            for (int i = 0; i < maxbackThreadCount; i++)
            {
                partIndexesPerWorker.Add(new List<int>());
            }
            Int32 workerIndex = 0;
            for (int i = 0; i < partcount; i++)
            {
                bool havauploaded = false;
                foreach (var litem in lstParts)
                {
                    var uploadedPart = litem.Parts.FirstOrDefault(k => k.PartNumber == i + 1);
                    if (uploadedPart != null)
                    {
                        havauploaded = true;
                        continue;
                    }
                }
                if (havauploaded)
                {
                    continue;
                }
                partIndexesPerWorker[workerIndex].Add(i);
                workerIndex++;
                if (workerIndex == maxbackThreadCount)
                {
                    workerIndex = 0;
                }
            }
            // Counts only the workers that get parts. Bw_RunWorkerCompleted counts it back down.
            backThreadCount = 0;
            foreach (var item in partIndexesPerWorker)
            {
                if (item.Count > 0)
                {
                    object[] args = new object[1] { item };
                    backThreadCount++;
                    BackgroundWorker bw = new BackgroundWorker();
                    bw.DoWork += new DoWorkEventHandler(Bw_DoWork);
                    bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(Bw_RunWorkerCompleted);
                    bw.RunWorkerAsync(args);
                }
            }

        }

        /// <summary>
        /// The last worker to finish starts another pass, even if some of its parts failed. Failed
        /// parts then show up as missing in the next listing.
        /// </summary>
        private void Bw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            SaveLogToLocal("Bw_RunWorkerCompleted:" + backThreadCount);
            backThreadCount--;
            if (backThreadCount < 0)
            {
                backThreadCount = 0;
            }
            if (backThreadCount == 0)
            {
                SaveLogToLocal("全部线程执行完、暂停，包括出错的情况，再次调用上传:" + CurrentFileInfo.FileInfo.Name);
                this.Invoke(new Action(() =>
                {
                    //继续调用UploadFileWithParts方法，已经上传的部分不用重新上传
                    UploadFileWithParts();
                }));
            }
        }

        /// <summary>
        /// 获取分片上传分片
        /// </summary>
        /// <param name="lst"></param>
        /// <param name="partNumberMarker"></param>
        private void GetServerPart(List<Aliyun.OSS.PartListing> lst, int partNumberMarker, Aliyun.OSS.OssClient client, string key, string uploadId)
        {
            // A page holding MaxParts parts means more may follow, so this recurses with
            // NextPartNumberMarker. Every page is kept in lst.
            var listPartRequest = new Aliyun.OSS.ListPartsRequest(BucketName, key, uploadId);
            listPartRequest.PartNumberMarker = partNumberMarker;
            var result = client.ListParts(listPartRequest);
            lst.Add(result);
            if (result.Parts.Count() == result.MaxParts)
            {
                GetServerPart(lst, result.NextPartNumberMarker, client, key, uploadId);
            }
        }

        private void Bw_DoWork(object sender, DoWorkEventArgs e)
        {
            object[] param = e.Argument as object[];
            var partIndexes = (List<int>)param[0];
            foreach (var item in partIndexes)
            {
                try
                {
                    var file = CurrentFileInfo.FileInfo;
                    SaveLogToLocal("切片上传开始:" + file.Name + "，块:" + item);

                    // Cast to long before multiplying so offsets past 2 GiB do not overflow int.
                    // For example, index 2 of a 2.5 MiB file starts at 2 MiB with size 0.5 MiB.
                    long start = (long)PartSize * item;
                    long size = Math.Min(PartSize, file.Length - start);
                    // Each part opens its own stream, so workers never share a file position.
                    using (var stream = file.Open(FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        stream.Seek(start, SeekOrigin.Begin);
                        string key = CurrentFileInfo.ServerFileName;
                        var request = new Aliyun.OSS.UploadPartRequest(BucketName, key, CurrentFileInfo.UploadId);
                        request.InputStream = stream;
                        request.PartSize = size;
                        // OSS part numbers start at 1.
                        request.PartNumber = item + 1;
                        var result = CurrentClient.UploadPart(request);
                    }

                    SaveLogToLocal("切片上传完成:" + file.Name + "，块:" + item);

                }
                catch (Exception ex)
                {
                    // A failed part is logged and the worker goes on with its other parts.
                    SaveLogToLocal("切片上传失败:" + CurrentFileInfo.FileInfo.Name + "，块:" + item + " " + ex.Message + "\r\n" + ex.StackTrace);
                }
            }

        }

        /// <summary>
        /// 上传文件
        /// </summary>
        /// <param name="client"></param>
        /// <param name="fileInfo"></param>
        void UploadFileWithOutParts(Aliyun.OSS.OssClient client, UploadFileInfo fileInfo)
        {
            // Sends the file with a blocking PutObject on a new thread and polls its flags every
            // 500 ms on the UI thread. More than waitingSingleFileDuring (60 s), or an error,
            // starts ReStartUpload. Success removes the queue head and moves on.
            bool havaUploaded = false;
            if (!NeedReUploadFiles.Contains(fileInfo.FileInfo.Name))
            {
                var serverObject = OssObjectSummaryList.FirstOrDefault(k => k.Key == fileInfo.ServerFileName);
                if (serverObject != null)
                {
                    havaUploaded = true;
                }

            }
            if (havaUploaded)
            {
                SaveLogToLocal(string.Format("跳过上传：{0}", fileInfo.ServerFileName));
                if (ListNeedUploadFiles.Count > 0)
                {
                    ListNeedUploadFiles.RemoveAt(0);
                }
                StartUploadFiles(client);
                return;
            }



            CallBack("正在上传：" + fileInfo.PurenessServerFileName, 100);
            SaveLogToLocal(string.Format("正在上传：{0}", fileInfo.ServerFileName) + "  进度:" + "0");

            if (fileInfo.FileInfo.Length == 0)
            {
                SaveLogToLocal(string.Format("正在上传：{0}", fileInfo.ServerFileName) + "  进度:" + "100");
                if (ListNeedUploadFiles.Count > 0)
                {
                    ListNeedUploadFiles.RemoveAt(0);
                }
                StartUploadFiles(client);
            }
            else
            {
                bool isUploaded = false;
                bool haError = false;
                UploadSingleFileStartTime = DateTime.Now;
                Timer waitUploadTimer = new Timer();
                waitUploadTimer.Tick += (_, __) =>
                {
                    waitUploadTimer.Stop();
                    var during = DateTime.Now - UploadSingleFileStartTime;
                    var totalSeconds = during.TotalSeconds;
                    if (totalSeconds > waitingSingleFileDuring || haError)
                    {
                        if (!IsReStartUpload)
                        {
                            ReStartUpload();
                            IsReStartUpload = true;
                        }
                    }
                    else
                    {
                        if (isUploaded)
                        {
                            if (ListNeedUploadFiles.Count > 0)
                            {
                                ListNeedUploadFiles.RemoveAt(0);
                            }
                            StartUploadFiles(client);
                        }
                        else
                        {
                            waitUploadTimer.Start();
                        }
                    }
                }; waitUploadTimer.Interval = 500;
                Thread uploadThread = new Thread(new ThreadStart(() =>
                {
                    try
                    {
                        ObjectMetadata metadata = new ObjectMetadata();
                        metadata.CacheControl = GetCacheControl(fileInfo.FileInfo.Extension);
                        metadata.ContentType = GetContentType(fileInfo.FileInfo.Extension);

                        using (var fs = fileInfo.FileInfo.OpenRead())
                        {
                            Aliyun.OSS.PutObjectResult putresult = client.PutObject(BucketName, fileInfo.ServerFileName, fs, metadata);
                        }
                    }
                    catch (Exception ex)
                    {
                        SaveLogToLocal(string.Format("出现错误：{0}", fileInfo.ServerFileName) + ex.Message);
                        SaveLogToLocal(ex.StackTrace);
                        haError = true;

                        return;
                    }
                    SaveLogToLocal(string.Format("正在上传：{0}", fileInfo.ServerFileName) + "  进度:" + "100");
                    isUploaded = true;
                }));

                waitUploadTimer.Start();
                uploadThread.Start();
            }
        }



        #endregion

        #region 添加

        private void button2_Click_1(object sender, EventArgs e)
        {

            FolderBrowserDialog dialog = new FolderBrowserDialog();
            dialog.ShowDialog();
            FilePath = dialog.SelectedPath;
            textBox2.Text = FilePath;

        }

        private void button1_Click_1(object sender, EventArgs e)
        {
            // The backslash is added because InitUpodateFiles strips FilePath from full paths to
            // build keys.
            FilePath = textBox2.Text + "\\";
            ServerFilePath = textBox1.Text;
            StartUpload();
        }

        #region 设计器
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private System.Windows.Forms.ListBox listBox1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.PictureBox pictureBox1;
        private void InitializeComponent()
        {
            this.listBox1 = new System.Windows.Forms.ListBox();
            this.label1 = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.textBox2 = new System.Windows.Forms.TextBox();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.picProress = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // listBox1
            // 
            this.listBox1.FormattingEnabled = true;
            this.listBox1.ItemHeight = 12;
            this.listBox1.Location = new System.Drawing.Point(12, 335);
            this.listBox1.Name = "listBox1";
            this.listBox1.Size = new System.Drawing.Size(584, 64);
            this.listBox1.TabIndex = 1;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label1.ForeColor = System.Drawing.Color.Gray;
            this.label1.Location = new System.Drawing.Point(22, 29);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(137, 17);
            this.label1.TabIndex = 4;
            this.label1.Text = "正在发布到云计算中心...";
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox1.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBox1.Image = global::ZAliyunTool.Properties.Resources.close;
            this.pictureBox1.Location = new System.Drawing.Point(388, 12);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(20, 16);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBox1.TabIndex = 13;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Click += new System.EventHandler(this.pictureBox1_Click);
            // 
            // textBox2
            // 
            this.textBox2.Location = new System.Drawing.Point(129, 303);
            this.textBox2.Name = "textBox2";
            this.textBox2.Size = new System.Drawing.Size(402, 21);
            this.textBox2.TabIndex = 8;
            // 
            // textBox1
            // 
            this.textBox1.Location = new System.Drawing.Point(129, 275);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(402, 21);
            this.textBox1.TabIndex = 7;
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(228)))), ((int)(((byte)(228)))), ((int)(((byte)(228)))));
            this.panel1.Controls.Add(this.picProress);
            this.panel1.Location = new System.Drawing.Point(20, 50);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(380, 25);
            this.panel1.TabIndex = 14;
            // 
            // picProress
            // 
            this.picProress.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(53)))), ((int)(((byte)(151)))), ((int)(((byte)(212)))));
            this.picProress.Location = new System.Drawing.Point(0, 0);
            this.picProress.Name = "picProress";
            this.picProress.Size = new System.Drawing.Size(0, 25);
            this.picProress.TabIndex = 15;
            // 
            // FormServerFilterFiles2
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(242)))), ((int)(((byte)(245)))), ((int)(((byte)(247)))));
            this.ClientSize = new System.Drawing.Size(420, 100);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.textBox2);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.listBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "FormServerFilterFiles2";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "osct文件夹上传";
            this.TopMost = true;
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.TextBox textBox2;
        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel picProress;
        #endregion


        #endregion
    }
}

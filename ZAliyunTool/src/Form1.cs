/*
 * Downloads every object under a typed storage key prefix into a local data folder, then runs a
 * Java jar on that folder. The button handler clears the listing state, builds an OssClient from
 * the endpoint and key fields, and calls InitServerFilesDownload. That method pages through the
 * bucket listing and collects object summaries into a shared list. The handler then fetches each
 * listed object and writes it under the data folder, keeping its relative path. The paging marker,
 * the retry counter and the summary list are form fields shared by these two methods.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Aliyun.OSS;
using System.Drawing;
using Aliyun.OSS.Common.Authentication;
using Aliyun.OSS.Common;
using System.Linq;

namespace ZAliyunTool
{
    public class Form1 : Form
    {
        public Form1()
        {
            InitializeComponent();
        }

        /**************************阿里云参数 配置***********************************/
        string FilePath = @"C:\Users\Administrator\AppData\Roaming\CacheCourse\Course20141125014845\";


        /// <summary>
        /// Each click replaces this value with the text box contents.
        /// </summary>
        string ServerFilePath = @"SLCourseFiles/user01/course_20141127/";

        //填写BUCKET名称，例如examplebucket。
        string BucketName = "example-bucket";

        //填写Access Key Secret，例如aBadowstSP0LQprbhFVt5c6hIMxd5s。
        string Key = "YOUR_ACCESS_KEY_SECRET";
        //StsToken
        //临时授权Token
        string securityToken = "";

        //填写Endpoint。
        string Endpoint = "http://oss.aliyuncs.com";

        //填写Access Key ID，例如yb8nmJNZiLYIoJVk。
        string AccessId = "YOUR_ACCESS_KEY_ID";

        //配置每次分开上传的大小。
        int PartSize = 1024 * 1024;

        //配置超过多大则分开上传默认1M。
        int NeedPartSize = 1024 * 1024;

        string CourseNo = "Course20141125014845";
        string CourseId = "ec654d7b-5371-460f-9d0a-629629f4ecdf";

        Dictionary<string, string> ServerFileNameKeyValues = new Dictionary<string, string>();

        int backThreadCount = 0;
        int maxbackThreadCount = 20;

        //每次初始化服务器文件失败尝试的次数
        int InitServerFilescout = 0;

        //是否自动停止发送了课件，
        bool stopUpload = false;

        /***************************为窗体取标题用**************************/
        string CourseCode = "";

        /********************为恢复时 取标题用,表格最大宽度为150，所以该值可以适当大一些******************************/
        int maxWidth = 400;

        /*****************设置需要上传的文件总数，以便于查看上传进度********************/
        int needUplpadCount = 0;

        /*******************设置重启应用时等待时间，单位S**********************/
        double waitingDuring = 30;

        /*******************设置重启应用时等待时间(S),网不好的时候，避免上一个未结束，程序重启新线程**********************/
        double waitingSingleFileDuring = 60;

        //调用阿里云下载文件的时候需要传递这个参数，以便下载大于一千的数据，否则范围查询会出错。即要初始化多次。否则只返回最前面的一千条
        string nextNextMarker = "";

        /*************************下载时记录所有服务器中需要下载的文件，用以计算下载进度***********************************************/
        System.Collections.Generic.List<OssObjectSummary> OssObjectSummaryListDownload = new System.Collections.Generic.List<OssObjectSummary>();

        string[] Args;
        string ProxyHost;
        string ProxyPort;
        string ProxyUserName;
        string ProxyPassword;
        string ProxyDomain;

        /*************上传时单个文件开始时间--用以计算预计完成时间************************/
        DateTime UploadSingleFileStartTime;

        /*************正常开始一个上传的任务时间--第一步检查本地文件的时间*************/
        DateTime? RestartStartTime = null;

        /*************当停止上传时的开始时间----暂用****************************/
        DateTime ClosingStartTime;

        /*****************阿里云客户端***********/
        OssClient CurrentClient;
        UploadFileInfo CurrentFileInfo;


        /*******************窗体控件****************/
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.Button button1;

        private void button1_Click(object sender, EventArgs e)
        {
            // The data folder is deleted and recreated on every click, so files from an earlier
            // run never remain beside new ones.
            string data= @"E:\代码\a课件恢复小工具\RecoveryOSCT\data\";
            if (System.IO.Directory.Exists(data))
            {
                System.IO.Directory.Delete(data, true);
            }
            System.IO.Directory.CreateDirectory(data);

            // The list, the paging marker and the retry count must be reset before listing again;
            // otherwise a second click would append to the old results, start listing from the
            // previous run's last marker or have no retries left.
            OssObjectSummaryListDownload.Clear();
            nextNextMarker = "";
            InitServerFilescout = 0;

            // The typed text becomes the listing Prefix, so only keys that begin with it are
            // returned.
            ServerFilePath = textBox1.Text;

            CurrentClient = new OssClient(new Uri(Endpoint), AccessId, Key);

            //初始化服务器上的文件
            InitServerFilesDownload(CurrentClient);

            // The full listing is finished before any download starts.
            foreach (OssObjectSummary o in OssObjectSummaryListDownload)
            {
                OssObject ossObject = CurrentClient.GetObject(BucketName, o.Key);
                // Removing the leading typed prefix turns "prefix/sub/a.txt" into "sub/a.txt", keeping
                // the server's folder layout under the data folder.
                string downLoadFile = ossObject.Key.Substring(ServerFilePath.Length);
                try
                {
                    // GetFullPath resolves ".." segments, so a remainder such as "../x.txt" points
                    // outside the data folder and is skipped by the check below.
                    string localPath = System.IO.Path.GetFullPath(data + downLoadFile);
                    if (!localPath.StartsWith(System.IO.Path.GetFullPath(data), StringComparison.OrdinalIgnoreCase))
                    {
                        continue;
                    }
                    // Nested key segments need their folders created before the file can be
                    // opened.
                    System.IO.FileInfo fileTemp = new System.IO.FileInfo(localPath);
                    if (!fileTemp.Directory.Exists)
                    {
                        fileTemp.Directory.Create();
                    }
                    // OpenOrCreate does not truncate an existing file. Because the folder is
                    // recreated on each click and keys are unique, every file starts empty here.
                    using (System.IO.FileStream fs = new System.IO.FileStream(localPath, System.IO.FileMode.OpenOrCreate))
                    {
                        ossObject.Content.CopyTo(fs);
                    }
                }
                catch (Exception ex)
                { 
                    // The first failure shows its message and ends the whole click, skipping the
                    // remaining objects and the Java step.
                    MessageBox.Show(ex.Message);
                    return;
                }
                finally
                {
                    // This runs on the normal path and also on the skip and return paths, so every
                    // opened content stream is closed.
                    ossObject.Content.Close();
                }

            }

                              

            System.Diagnostics.Process process = new System.Diagnostics.Process();//创建进程对象
            System.Diagnostics.ProcessStartInfo startInfo = new System.Diagnostics.ProcessStartInfo();
            // The executable path and the ..\data\ argument are relative, so they are resolved
            // from the current working directory.
            startInfo.FileName = "jre\\bin\\javaw.exe";
            startInfo.Arguments = "-jar test.jar ..\\data\\";
            process.StartInfo = startInfo;

            process.Start();
            // This blocks the window's thread until the Java process exits, and only then is "ok"
            // shown.
            process.WaitForExit();
            process.Dispose();

            MessageBox.Show("ok"); 
           
        }

        /// <summary>
        /// Collects all summaries under the prefix by calling itself once per page. Errors other
        /// than token, access and clock-skew errors are retried up to three times.
        /// </summary>
        private void InitServerFilesDownload(OssClient client)
        {
            try
            {
                ListObjectsRequest listObjectsRequest = new ListObjectsRequest(BucketName);

                // Pages hold up to 1000 keys. For example, 2500 objects take three calls returning
                // 1000, 1000 and 500, and the recursion stops when a response has no NextMarker.
                listObjectsRequest.MaxKeys = 1000;
                listObjectsRequest.Prefix = ServerFilePath;
                // An empty marker on the first call starts the listing from the beginning of the
                // prefix.
                listObjectsRequest.Marker = nextNextMarker;
                ObjectListing ol = client.ListObjects(listObjectsRequest);
                System.Collections.Generic.List<OssObjectSummary> ObjectSummaryList = (from o in ol.ObjectSummaries select o).ToList();

                // The page is appended before the next page is requested, so the list follows the
                // listing order.
                OssObjectSummaryListDownload.AddRange(ObjectSummaryList);

                if (!string.IsNullOrEmpty(ol.NextMarker))
                {
                    nextNextMarker = ol.NextMarker;
                    InitServerFilesDownload(client);
                }

            }
            catch (Aliyun.OSS.Common.OssException ex)
            {
                // Token, access and clock-skew errors are rethrown without a retry. button1_Click
                // does not catch around this call, so they leave the handler.
                if (ex.ErrorCode == "InvalidSecurityToken")
                {
                    //支持自动更换SecurityToken，故这里重新抛出异常，不重传尝试，由自动机制重新获得服务器****
                    throw ex;
                }
                else
                {
                    if (ex.ErrorCode == "AccessDenied")
                    {
                        //*****认证不通过********
                        throw ex;
                    }
                    else
                    {
                        if (ex.ErrorCode == "RequestTimeTooSkewed")
                        {
                            throw ex;
                        }
                        else
                        {
                            //*****重新初始化*******
                            if (InitServerFilescout < 3)
                            {
                                // Other errors repeat the current page with the same marker. The
                                // counter is reset on each click, so at most three retries are made
                                // per click, not per page.
                                InitServerFilescout++;
                                // Pages collected before the failure stay in the list, so the
                                // retry continues from where the listing stopped instead of
                                // starting over.
                                InitServerFilesDownload(client);
                            }
                            else
                            {
                                // After three retries in the same click, the error propagates to
                                // the caller.
                                throw ex;
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// 清理所有正在使用的资源。如果资源被释放，则为 true；否则为 false。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Designer-created components are released only on an explicit dispose, not during
            // finalization.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the text box and the button and wires the button's Click to button1_Click. The
        /// constructor calls it before the form is shown.
        /// </summary>
        private void InitializeComponent()
        {
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.button1 = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // textBox1
            // 
            this.textBox1.Location = new System.Drawing.Point(41, 63);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(656, 21);
            this.textBox1.TabIndex = 0;
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(622, 104);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(75, 23);
            this.button1.TabIndex = 1;
            this.button1.Text = "button1";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(709, 164);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.textBox1);
            this.Name = "Form1";
            this.Text = "Form1";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Aliyun.OSS;
using Aliyun.OSS.Common;

namespace ZAliyunTool
{
    /// <summary>
    /// Entry point and upload helpers. The proxy fields are shared static state, so an upload uses
    /// whatever proxy settings were last assigned.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// Assigned only in Update, from its parsed argument. An empty or null ProxyHost means no
        /// proxy is configured.
        /// </summary>
        static string ProxyHost;
        static string ProxyPort;
        static string ProxyUserName;
        static string ProxyPassword;
        static string ProxyDomain;

        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new FormServerFilterFiles2(args));
        }

        /// <summary>
        /// 更新单个文件（可以有空格）
        /// </summary>
        /// <param name="fileName">全路径文件名（可以有空格）</param>
        /// <param name="webFilePath">服务器中的文件路径</param>
        /// <param name="bucketName">bucket名</param>
        /// <param name="ak">阿里云AccessKeyId</param>
        /// <param name="sk">阿里云AccessKeySecret</param>
        /// <param name="endPoint">阿里云请求域名endpoint</param>
        private static void UpdateSingleFile(string fileName, string webFilePath, string bucketName, string ak, string sk, string endPoint)
        {
            // Stays "0" unless PutObject returns without throwing. That includes a bad proxy port,
            // a missing file or a rejected request.
            string callBackStr = "0";
            try
            {
               ClientConfiguration conf = new ClientConfiguration();
                if(!string.IsNullOrEmpty(ProxyHost))
                {
                    conf.ProxyHost = ProxyHost;
                    // int.Parse throws on a non-numeric port. The catch below turns that into a
                    // "0" result.
                    conf.ProxyPort = int.Parse(ProxyPort);
                    conf.ProxyUserName = ProxyUserName;
                    conf.ProxyPassword = ProxyPassword;
                    conf.ProxyDomain = ProxyDomain;
                }
                conf.ConnectionTimeout =-1;
                //设置请求的域名
                OssClient client = new OssClient(new Uri(endPoint), ak, sk, conf);

                //直接传
                FileInfo fi = new FileInfo(fileName);

                ObjectMetadata objectMeta = new ObjectMetadata();
                // 30 * 24 * 3600 = 2592000, so the header becomes "max-age=2592000".
                objectMeta.CacheControl = String.Format("max-age={0}", (30 * 24 * 3600).ToString()); // 客户端缓存30天
                objectMeta.ContentType = @"application/octet-stream"; // 表示是二进制流类型
                // The using block closes the file handle even when PutObject throws.
                using (FileStream sourceFileSteam = fi.OpenRead())
                {
                    PutObjectResult result = client.PutObject(bucketName, webFilePath, sourceFileSteam, objectMeta);
                }

                callBackStr = "1";
            }
            catch (Exception)
            {
            }
            // This runs outside the try, so a failed upload still writes "0". FileMode.Create
            // replaces the previous result, leaving only the latest call's outcome in the file.
            FileStream fs = new FileStream(AppDomain.CurrentDomain.BaseDirectory + "\\UpdateFileCallback.txt", FileMode.Create);
            StreamWriter sw = new StreamWriter(fs);
            sw.Write(callBackStr);
            sw.Close();
            fs.Close();
        }


        /// <summary>
        /// 恢复老师课程数据
        /// </summary>
        private static void BackCourse()
        {
            try
            {
                //保存到了哪一个课程中
                string filePath = AppUtil.ConfigFileAddress + "\\backCourse.ant";
                string dirPath = AppUtil.ConfigFileAddress;
                if (Directory.Exists(dirPath))
                {
                    // The file holds "archiver path|course name". Empty fields are dropped by
                    // RemoveEmptyEntries, and anything after the second field is ignored.
                    if (File.Exists(filePath))
                    {
                        //压缩程序路径|以前恢复课程的名字
                        string[] strings;
                        //读取到课程名
                        using (FileStream fs = File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
                        {
                            StreamReader reader = new StreamReader(fs);
                            string content = reader.ReadToEnd();
                            strings = content.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                            reader.Close();
                        }
                        if (strings != null && strings.Length > 1)
                        {
                            string book_name = "";
                            book_name = strings[1];
                            string path = "";
                            //对数据进行压缩和备份
                            path = AppUtil.ConfigFileAddress + "\\Professional\\RecoverFile\\" + book_name + "\\";
                            if (Directory.Exists(path))
                            {
                                string backPath = AppUtil.ConfigFileAddress + "\\Professional\\CacheCourse\\bak\\";
                                // The timestamp has one-second resolution, so two backups of the
                                // same course within one second get the same archive name.
                                string backFileName = book_name + "(" + DateTime.Now.ToString("yyyy年MM月dd日HH时mm分ss秒") + ").zip";
                                if (!Directory.Exists(backPath))
                                {
                                    Directory.CreateDirectory(backPath);
                                }
                                //删除超过7天的文件
                                List<string> delFiles = Directory.EnumerateFiles(backPath).Where(p => new FileInfo(p).CreationTime.AddDays(7) < DateTime.Now).ToList();
                                foreach (var v in delFiles)
                                {
                                    // Failures are ignored per file so that one locked file does
                                    // not stop the remaining deletions or the backup.
                                    try { File.Delete(v); } catch { }
                                }
                                Process process = new Process();
                                process.StartInfo.FileName = strings[0];
                                // "*.*" resolves against WorkingDirectory, the course folder. The
                                // archive path is quoted so spaces in the course name survive.
                                process.StartInfo.Arguments = "a \"" + backPath + backFileName + "\" *.*";
                                process.StartInfo.WorkingDirectory = path;
                                process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                                // The archiver is started and not awaited. Its exit code is never
                                // checked, so this method cannot report whether the archive was
                                // written.
                                process.Start();
                            }
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// 更新日志信息
        /// </summary>
        /// <param name="argx"></param>
        private static void Update(string[] argx)
        {
            string info = "";
            // Rejoins arguments split at spaces so values containing spaces survive. Runs of
            // several spaces come back as one.
            for (int i = 0; i < argx.Length; i++)
            {
                info += argx[i] + " ";
            }
            info = info.TrimEnd(' ');
            // At least ten '|'-separated fields are required. Fewer throws
            // IndexOutOfRangeException here, before the try.
            string[] parse = info.Split('|');
            string nodeType = parse[0];
            string bucketName = parse[1];
            string ak = parse[2];
            string sk = parse[3];
            // parse[4] is expected as a bare host with no scheme.
            string endPoint = "http://" + parse[4];
            ProxyHost = parse[5];
            ProxyPort = parse[6];
            ProxyUserName = parse[7];
            ProxyPassword = parse[8];
            ProxyDomain = parse[9];
            try
            {
                string path = AppUtil.ConfigFileAddress + "\\userLog.info";
                if (File.Exists(path))
                {
                    string url = "";
                    using (FileStream fs = File.Open(path, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        StreamReader reader = new StreamReader(fs);
                        url = reader.ReadToEnd();
                        reader.Close();
                    }
                    // The file is deleted before the request, so each URL is sent at most once.
                    // The request runs asynchronously; its response is closed unread.
                    File.Delete(path);
                    if (!string.IsNullOrEmpty(url))
                    {
                        System.Net.WebClient wc = new System.Net.WebClient();
                        wc.OpenReadCompleted += (s, e) =>
                        {
                            if (e.Error == null && !e.Cancelled)
                            {
                                e.Result.Close();
                            }
                            wc.Dispose();
                        };
                        wc.OpenReadAsync(new Uri(url));
                    }
                }
                //设置请求的域名
                ClientConfiguration conf = new ClientConfiguration();
                if (!string.IsNullOrEmpty(ProxyHost))
                {
                    conf.ProxyHost = ProxyHost;
                    conf.ProxyPort = int.Parse(ProxyPort);
                    conf.ProxyUserName = ProxyUserName;
                    conf.ProxyPassword = ProxyPassword;
                    conf.ProxyDomain = ProxyDomain;
                }
                conf.ConnectionTimeout = -1;
                OssClient client = new OssClient(new Uri(endPoint), ak, sk, conf);

                string objectPath = "log/";
                // A nodeType of "abc/" gives "log/abc/". The trim avoids a doubled slash.
                objectPath += nodeType.TrimEnd('/') + "/";
                string folderName = "KeLogs";
                string filePath = AppUtil.ConfigFileAddress + "\\" + folderName + "\\";
                if (!Directory.Exists(filePath))
                {
                    return;
                }
                // Only top-level files are uploaded. If any upload throws, control jumps to the
                // catch and the folder is kept, so its files are sent again next time.
                foreach (var v in Directory.GetFiles(filePath))
                {
                    //直接传
                    FileInfo fi = new FileInfo(v);
                    ObjectMetadata objectMeta = new ObjectMetadata();
                    objectMeta.CacheControl = String.Format("max-age={0}", (30 * 24 * 3600).ToString()); // 客户端缓存30天
                    objectMeta.ContentType = @"text/plain"; // 表示是纯文本类型
                    using (FileStream sourceFileSteam = fi.OpenRead())
                    {
                        // The object key is prefix plus file name. A file with the same name
                        // overwrites the earlier object.
                        PutObjectResult result = client.PutObject(bucketName, objectPath + fi.Name, sourceFileSteam, objectMeta);
                    }
                }
                //文件上传完成后移除文件夹
                Directory.Delete(filePath, true);
            }
            catch (Exception)
            {
            }
        }
    }
}

using System;
using System.Windows.Forms;
using Aliyun.OSS;
using Aliyun.OSS.Common;

namespace ZAliyunTool
{
    /// <summary>
    /// A server-side upload record. Marked serializable so instances can be persisted, for example
    /// to remember what was already uploaded.
    /// </summary>
    [Serializable]
    public class UploadedServerFileInfo
    {
        /// <summary>
        /// 纯净的服务器中的上传路径
        /// </summary>
        public String PurenessServerFileName { get; set; }

        /// <summary>
        /// 上传到服务器中的路径真实全路径 
        /// String Format => 节点名称|桶名称|服务器完整地址|旧文件名|新文件名
        /// </summary>
        public String ServerFileName { get; set; }

        /// <summary>
        /// 文件名(待用)
        /// </summary>
        public String FileName { get; set; }

        /// <summary>
        /// 文件完整地址
        /// </summary>
        public String FileFullName { get; set; }

        /// <summary>
        /// 当前记录的更新时间
        /// </summary>
        public DateTime UpdateTime { get; set; }
    }

    /// <summary>
    /// One uploaded part of a multipart upload. The part number must stay within 1–10000 and be
    /// paired with the ETag returned for that part.
    /// </summary>
    [Serializable]
    public class PartETagInfo
    {
        /// <summary>
        /// 随各块写入OSS时OSS返回的代表块数据正确性id
        /// </summary>
        public String ETag { get; set; }

        /// <summary>
        /// 标识分块的序号，1<＝分块序号<=10000
        /// </summary>
        public int PartNumber { get; set; }
    }
}

using System;
using System.IO;

namespace ZAliyunTool
{
    /// <summary>
    /// One file queued for upload. ServerFileName packs five '|'-separated fields in the documented
    /// order.
    /// </summary>
    public class UploadFileInfo
    {
        /// <summary>
        /// 上传到服务器中的路径真实全路径 
        /// String Format => 节点名称|桶名称|服务器完整地址|旧文件名|新文件名
        /// </summary>
        public String ServerFileName { get; set; }

        /// <summary>
        /// 纯净的服务器中的上传路径
        /// </summary>
        public String PurenessServerFileName { get; set; }

        /// <summary>
        /// 需要上传的文件信息
        /// </summary>
        public FileInfo FileInfo { get; set; }

        /// <summary>
        /// 上传该文件时的标识码，由阿里云传递，上传者自行维护该字段
        /// </summary>
        public String UploadId { get; set; }
    }
}

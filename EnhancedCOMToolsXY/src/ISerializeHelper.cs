using System;

namespace EnhancedCOMToolsXY
{
    /// <summary>
    /// COM clients bind to this fixed GUID, and the member order sets the slot layout. Keep both
    /// unchanged.
    /// </summary>
    [System.Runtime.InteropServices.Guid("4C1BB15B-03DB-4A7A-BEF1-F72783C8B86D")]
    public interface ISerializeHelper
    {
        /// <summary>
        /// 二进制序列化，一般用于存取本地文件，保存内存状态，适合在本机使用
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="obj"></param>
        void Binary_Serialize(string filename, object obj);
        /// <summary>
        /// 二进制反序列化，一般用于取保存在本地的文件，适合在本机使用
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        object Binary_UnSerialize(string filename);

    }
}

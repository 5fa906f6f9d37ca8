/*
 * COM interface with a fixed GUID that declares a file-open check returning bool and a GB2312 text
 * save.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace EnhancedCOMToolsXY
{
    [Guid("D9EDE2B3-E304-4837-91FD-3775FC721CEB")]
    public interface IFileHelper
    {
        bool OpenFile(string Path);
        void SaveFileGB2312(string text,string path);
    }
}

/*
 * COM interface with a fixed GUID that exposes SystemHelper's 32-bit system check and its AES
 * string encryption.
 */
using System;
using System.Runtime.InteropServices;

namespace EnhancedCOMToolsXY
{
    [Guid("058B74D7-CB3C-4C07-91E4-D59859B38214")]
    public interface ISystemHelper
    {
        bool Is32System();
        string EncryptByAES(string input, string key);
    }
}

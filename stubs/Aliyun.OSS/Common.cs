// Stands in for Aliyun.OSS.Common and Aliyun.OSS.Common.Authentication of the Aliyun OSS SDK
// (the server cannot be had): client settings, the service error and the credentials a client holds.
using System;

namespace Aliyun.OSS.Common
{
    public class ClientConfiguration
    {
        public string ProxyHost { get; set; }
        public int ProxyPort { get; set; }
        public string ProxyUserName { get; set; }
        public string ProxyPassword { get; set; }
        public string ProxyDomain { get; set; }
        public int ConnectionTimeout { get; set; }
    }

    public class OssException : Exception
    {
        internal OssException(string errorCode, string message, string hostId)
            : base(message)
        {
            ErrorCode = errorCode;
            RequestId = Guid.NewGuid().ToString("N").ToUpperInvariant();
            HostId = hostId;
        }

        public string ErrorCode { get; private set; }
        public string RequestId { get; private set; }
        public string HostId { get; private set; }
    }
}

namespace Aliyun.OSS.Common.Authentication
{
    internal class DefaultCredentials
    {
        internal string AccessKeyId;
        internal string AccessKeySecret;
    }
}

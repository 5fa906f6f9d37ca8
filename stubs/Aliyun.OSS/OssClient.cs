// Stands in for Aliyun.OSS.OssClient of the Aliyun OSS SDK (the server cannot be had). It is a working
// object store on local files: the folder named by the environment variable ALIYUN_OSS_STUB_ROOT holds
// one folder per bucket; an object is the file named by the SHA-1 of its key, beside "<that name>.meta"
// (lines Key=, Content-Type=, Cache-Control=); a multipart upload keeps its parts in
// uploads/<upload id>/<part number>.part until it is completed. The endpoint only names the host.
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Aliyun.OSS.Common;
using Aliyun.OSS.Common.Authentication;

namespace Aliyun.OSS
{
    public class OssClient
    {
        private readonly Uri endpoint;
        private readonly DefaultCredentials credentials;

        public OssClient(Uri endpoint, string accessKeyId, string accessKeySecret)
            : this(endpoint, accessKeyId, accessKeySecret, null, new ClientConfiguration())
        {
        }

        public OssClient(Uri endpoint, string accessKeyId, string accessKeySecret, ClientConfiguration configuration)
            : this(endpoint, accessKeyId, accessKeySecret, null, configuration)
        {
        }

        /// <summary>
        /// securityToken and configuration are ignored, unlike the SDK, which signs requests with
        /// the token and applies the configuration.
        /// </summary>
        public OssClient(Uri endpoint, string accessKeyId, string accessKeySecret, string securityToken, ClientConfiguration configuration)
        {
            this.endpoint = endpoint;
            credentials = new DefaultCredentials { AccessKeyId = accessKeyId, AccessKeySecret = accessKeySecret };
        }

        public PutObjectResult PutObject(string bucketName, string key, Stream content, ObjectMetadata metadata)
        {
            string file = ObjectFile(Bucket(bucketName), key);
            using (FileStream fs = File.Create(file))
            {
                content.CopyTo(fs);
            }
            WriteMeta(file, key, metadata);
            return new PutObjectResult();
        }

        public IAsyncResult BeginPutObject(string bucketName, string key, Stream content, ObjectMetadata metadata, AsyncCallback callback, object state)
        {
            Task<PutObjectResult> task = Task.Factory.StartNew(_ => PutObject(bucketName, key, content, metadata), state);
            if (callback != null)
            {
                task.ContinueWith(t => callback(t));
            }
            return task;
        }

        public PutObjectResult EndPutObject(IAsyncResult asyncResult)
        {
            return ((Task<PutObjectResult>)asyncResult).GetAwaiter().GetResult();
        }

        public OssObject GetObject(string bucketName, string key)
        {
            string file = ObjectFile(Bucket(bucketName), key);
            if (!File.Exists(file))
            {
                throw Error("NoSuchKey", "The specified key does not exist.");
            }
            // The object's metadata is not filled from the .meta file, unlike the SDK, which
            // returns it with the object.
            return new OssObject { Key = key, Content = File.OpenRead(file) };
        }

        public void DeleteObject(string bucketName, string key)
        {
            string file = ObjectFile(Bucket(bucketName), key);
            File.Delete(file);
            File.Delete(file + ".meta");
        }

        /// <summary>
        /// Delimiter and IsTruncated are not handled, and summaries carry only Key, unlike OSS.
        /// </summary>
        public ObjectListing ListObjects(ListObjectsRequest request)
        {
            string prefix = request.Prefix ?? "";
            string marker = request.Marker ?? "";
            var keys = Directory.GetFiles(Bucket(request.BucketName), "*.meta")
                .Select(f => ReadMeta(f)[0])
                .Where(k => k.StartsWith(prefix, StringComparison.Ordinal) && string.CompareOrdinal(k, marker) > 0)
                .OrderBy(k => k, StringComparer.Ordinal)
                .ToList();
            var page = keys.Take(request.MaxKeys).ToList();
            return new ObjectListing
            {
                ObjectSummaries = page.Select(k => new OssObjectSummary { Key = k }).ToList(),
                NextMarker = keys.Count > page.Count ? page[page.Count - 1] : null
            };
        }

        public InitiateMultipartUploadResult InitiateMultipartUpload(InitiateMultipartUploadRequest request)
        {
            string uploadId = Guid.NewGuid().ToString("N").ToUpperInvariant();
            string dir = Path.Combine(Bucket(request.BucketName), "uploads", uploadId);
            Directory.CreateDirectory(dir);
            WriteMeta(Path.Combine(dir, "upload"), request.Key, request.ObjectMetadata);
            return new InitiateMultipartUploadResult { UploadId = uploadId };
        }

        public UploadPartResult UploadPart(UploadPartRequest request)
        {
            string part = Path.Combine(UploadDir(request.BucketName, request.UploadId), request.PartNumber + ".part");
            using (FileStream fs = File.Create(part))
            {
                byte[] buffer = new byte[81920];
                long left = request.PartSize;
                int read;
                while (left > 0 && (read = request.InputStream.Read(buffer, 0, (int)Math.Min(buffer.Length, left))) > 0)
                {
                    fs.Write(buffer, 0, read);
                    left -= read;
                }
            }
            // No ETag is returned, unlike OSS; completion recomputes each part's MD5 instead.
            return new UploadPartResult();
        }

        public PartListing ListParts(ListPartsRequest request)
        {
            const int maxParts = 1000;
            string dir = UploadDir(request.BucketName, request.UploadId);
            var parts = Directory.GetFiles(dir, "*.part")
                .Select(f => new Part { PartNumber = int.Parse(Path.GetFileNameWithoutExtension(f)), ETag = ETagOf(f) })
                .Where(p => p.PartNumber > request.PartNumberMarker)
                .OrderBy(p => p.PartNumber)
                .Take(maxParts)
                .ToList();
            return new PartListing
            {
                Parts = parts,
                MaxParts = maxParts,
                NextPartNumberMarker = parts.Count > 0 ? parts[parts.Count - 1].PartNumber : request.PartNumberMarker
            };
        }

        public CompleteMultipartUploadResult CompleteMultipartUpload(CompleteMultipartUploadRequest request)
        {
            string dir = UploadDir(request.BucketName, request.UploadId);
            foreach (PartETag tag in request.PartETags)
            {
                string part = Path.Combine(dir, tag.PartNumber + ".part");
                if (!File.Exists(part) || ETagOf(part) != tag.ETag)
                {
                    throw Error("InvalidPart", "One or more of the specified parts could not be found or the specified entity tag might not have matched the part's entity tag.");
                }
            }
            string file = ObjectFile(Bucket(request.BucketName), request.Key);
            using (FileStream fs = File.Create(file))
            {
                foreach (PartETag tag in request.PartETags)
                {
                    using (FileStream part = File.OpenRead(Path.Combine(dir, tag.PartNumber + ".part")))
                    {
                        part.CopyTo(fs);
                    }
                }
            }
            string[] meta = ReadMeta(Path.Combine(dir, "upload.meta"));
            WriteMeta(file, request.Key, new ObjectMetadata { ContentType = meta[1], CacheControl = meta[2] });
            Directory.Delete(dir, true);
            return new CompleteMultipartUploadResult();
        }

        private string Bucket(string bucketName)
        {
            if (string.IsNullOrEmpty(credentials.AccessKeyId) || string.IsNullOrEmpty(credentials.AccessKeySecret))
            {
                throw Error("AccessDenied", "AccessKeyId and AccessKeySecret must not be empty.");
            }
            string root = Environment.GetEnvironmentVariable("ALIYUN_OSS_STUB_ROOT");
            if (string.IsNullOrEmpty(root))
            {
                throw new InvalidOperationException("ALIYUN_OSS_STUB_ROOT names no folder for the object store.");
            }
            string bucket = Path.Combine(root, bucketName);
            if (!Directory.Exists(bucket))
            {
                throw Error("NoSuchBucket", "The specified bucket does not exist.");
            }
            return bucket;
        }

        private string UploadDir(string bucketName, string uploadId)
        {
            string dir = Path.Combine(Bucket(bucketName), "uploads", uploadId);
            if (!Directory.Exists(dir))
            {
                throw Error("NoSuchUpload", "The specified upload does not exist.");
            }
            return dir;
        }

        private OssException Error(string errorCode, string message)
        {
            return new OssException(errorCode, message, endpoint.Host);
        }

        private static string ObjectFile(string bucket, string key)
        {
            using (SHA1 sha1 = SHA1.Create())
            {
                return Path.Combine(bucket, Hex(sha1.ComputeHash(Encoding.UTF8.GetBytes(key))));
            }
        }

        private static string ETagOf(string file)
        {
            using (MD5 md5 = MD5.Create())
            using (FileStream fs = File.OpenRead(file))
            {
                return Hex(md5.ComputeHash(fs));
            }
        }

        private static string Hex(byte[] bytes)
        {
            return BitConverter.ToString(bytes).Replace("-", "");
        }

        private static void WriteMeta(string file, string key, ObjectMetadata metadata)
        {
            File.WriteAllLines(file + ".meta", new[] { "Key=" + key, "Content-Type=" + metadata.ContentType, "Cache-Control=" + metadata.CacheControl });
        }

        private static string[] ReadMeta(string metaFile)
        {
            return File.ReadAllLines(metaFile).Select(l => l.Substring(l.IndexOf('=') + 1)).ToArray();
        }
    }
}

// Stands in for the request and result types of the Aliyun OSS SDK (the server cannot be had),
// with only the members the callers use.
using System.Collections.Generic;
using System.IO;

namespace Aliyun.OSS
{
    public class ObjectMetadata
    {
        public string CacheControl { get; set; }
        public string ContentType { get; set; }
    }

    public class PutObjectResult
    {
    }

    public class OssObject
    {
        public string Key { get; internal set; }
        public Stream Content { get; internal set; }
    }

    public class OssObjectSummary
    {
        public string Key { get; internal set; }
    }

    public class ListObjectsRequest
    {
        public ListObjectsRequest(string bucketName)
        {
            BucketName = bucketName;
            MaxKeys = 100;
        }

        public string BucketName { get; private set; }
        public int MaxKeys { get; set; }
        public string Prefix { get; set; }
        public string Marker { get; set; }
    }

    public class ObjectListing
    {
        public IEnumerable<OssObjectSummary> ObjectSummaries { get; internal set; }
        public string NextMarker { get; internal set; }
    }

    public class InitiateMultipartUploadRequest
    {
        public InitiateMultipartUploadRequest(string bucketName, string key, ObjectMetadata objectMetadata)
        {
            BucketName = bucketName;
            Key = key;
            ObjectMetadata = objectMetadata;
        }

        public string BucketName { get; private set; }
        public string Key { get; private set; }
        public ObjectMetadata ObjectMetadata { get; private set; }
    }

    public class InitiateMultipartUploadResult
    {
        public string UploadId { get; internal set; }
    }

    public class UploadPartRequest
    {
        public UploadPartRequest(string bucketName, string key, string uploadId)
        {
            BucketName = bucketName;
            Key = key;
            UploadId = uploadId;
        }

        public string BucketName { get; private set; }
        public string Key { get; private set; }
        public string UploadId { get; private set; }
        public Stream InputStream { get; set; }
        public long PartSize { get; set; }
        public int PartNumber { get; set; }
    }

    public class UploadPartResult
    {
    }

    public class ListPartsRequest
    {
        public ListPartsRequest(string bucketName, string key, string uploadId)
        {
            BucketName = bucketName;
            Key = key;
            UploadId = uploadId;
        }

        public string BucketName { get; private set; }
        public string Key { get; private set; }
        public string UploadId { get; private set; }
        public int PartNumberMarker { get; set; }
    }

    public class Part
    {
        public int PartNumber { get; internal set; }
        public string ETag { get; internal set; }
    }

    public class PartListing
    {
        public IEnumerable<Part> Parts { get; internal set; }
        public int MaxParts { get; internal set; }
        public int NextPartNumberMarker { get; internal set; }
    }

    public class PartETag
    {
        public PartETag(int partNumber, string eTag)
        {
            PartNumber = partNumber;
            ETag = eTag;
        }

        public int PartNumber { get; private set; }
        public string ETag { get; private set; }
    }

    public class CompleteMultipartUploadRequest
    {
        public CompleteMultipartUploadRequest(string bucketName, string key, string uploadId)
        {
            BucketName = bucketName;
            Key = key;
            UploadId = uploadId;
            PartETags = new List<PartETag>();
        }

        public string BucketName { get; private set; }
        public string Key { get; private set; }
        public string UploadId { get; private set; }
        public IList<PartETag> PartETags { get; private set; }
    }

    public class CompleteMultipartUploadResult
    {
    }
}

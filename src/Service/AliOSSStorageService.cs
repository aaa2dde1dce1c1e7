/*
 * Saves a FileView's bytes as an object in an Aliyun OSS bucket using the configured credentials,
 * and returns the object key, prefixed with the configured domain when one is set. A new client is
 * created on every save.
 */
using Aliyun.OSS;
using Jalrano.FileUpload.Models;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using System;
using System.IO;

namespace Jalrano.FileUpload.Service
{
    public class AliOSSStorageService : IStorageService
    {
        private readonly AliOssOption aliOssoptions;
        private readonly ILogger<AliOSSStorageService> logger;
        public AliOSSStorageService(ILogger<AliOSSStorageService> logger,IOptions<AliOssOption> options)
        {
            this.logger = logger;
            aliOssoptions = options.Value;
        }

        public string SaveHand(FileView file)
        {
            string bucketName = aliOssoptions.Bucket;
            string endpoint = aliOssoptions.Endpoint;
            string accessKey = aliOssoptions.AccessKey;
            string accessKeySecret = aliOssoptions.AccessSecret;
            string imgDomain = aliOssoptions.Domain;
            var client = new OssClient(endpoint, accessKey, accessKeySecret);
            var path = string.Empty;
            if (!string.IsNullOrEmpty(aliOssoptions.RootPath))
            {
                // Path.Combine uses the OS separator, which is replaced with '/' for the object
                // key, so RootPath "img" and Name "cat" give "img/cat" on every platform.
                path =Path.Combine(aliOssoptions.RootPath, file.Name).Replace(Path.DirectorySeparatorChar, '/');
            }
            else { path = file.Name; }
            // A random 32-hex-digit suffix keeps repeated names apart: "img/cat" with FileType
            // ".png" becomes "img/cat_<32 hex digits>.png".
            path = path + "_" + Guid.NewGuid().ToString("N") + file.FileType;
            client.PutObject(bucketName, path, byte2stream(file.FileByte));
            if (string.IsNullOrEmpty(imgDomain))
            {
                return path;
            }
            return imgDomain + "/" + path;
        }

        public Stream byte2stream(byte[] buffer)
        {
            var stream = new MemoryStream(buffer);
            stream.Seek(0, SeekOrigin.Begin);
            return stream;
        }
    }   
}

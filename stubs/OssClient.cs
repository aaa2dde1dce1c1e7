// Stand-in for Aliyun's OSS SDK client, which cannot be had here: it keeps only the members
// that AliOSSStorageService calls, and stores each object as a file at
// <endpoint>/<bucket>/<key> on this machine, the endpoint read as a local folder.
using System.IO;

namespace Aliyun.OSS
{
    public class OssClient
    {
        private readonly string endpoint;

        public OssClient(string endpoint, string accessKeyId, string accessKeySecret)
        {
            this.endpoint = endpoint;
        }

        public void PutObject(string bucketName, string key, Stream content)
        {
            string path = Path.Combine(endpoint, bucketName, key);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using FileStream file = File.Create(path);
            content.CopyTo(file);
        }
    }
}

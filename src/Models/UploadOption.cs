/*
 * Configuration shape bound from the UploadOption section: UploadOptionType picks disk or Aliyun
 * OSS storage at registration, with that backend's settings in the matching property.
 */
namespace Jalrano.FileUpload.Models
{
    public enum UploadOptionType
    {
        HardDisk,
        AliOSS
    }
    public class UploadOption
    {
        public UploadOptionType UploadOptionType { get; set; }
        public AliOssOption AliOss { get; set; }
        public HardDiskOption HardDisk { get; set; }
        public FileLimitOption fileLimit { get; set; }
    }
    public class FileLimitOption
    {
        /// <summary>
        /// Size limit in megabytes; VerifyFile multiplies it by 1024 * 1024.
        /// </summary>
        public int LimitSize { get; set; }
    }
    public class AliOssOption
    {
        public string AccessKey { get; set; }
        public string AccessSecret { get; set; }
        public string Bucket { get; set; }
        public string Endpoint { get; set; }
        public string RootPath { get; set; }
        public string Domain { get; set; }
    }
    public class HardDiskOption
    {
        public string RootPath { get; set; }
    }
}

/*
 * Turns an uploaded form file or a base64 data URI into a FileView holding the bytes, their
 * length, MD5, extension and name, wrapped in a FileResult, and hands a view to the injected
 * storage service to save it. The size limit comes from FileLimitOption in megabytes and is
 * checked only for form files. Save records the returned path on the view and reports 1 when a
 * path came back, 0 otherwise.
 */
using Jalrano.FileUpload.Common;
using Jalrano.FileUpload.Models;
using Jalrano.FileUpload.Service;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using System;
using System.IO;

namespace Jalrano.FileUpload
{
    public class FileUploadService : IFileUploadService
    {
        private readonly ILogger<FileUploadService> logger;
        private readonly IStorageService storage;
        private readonly FileLimitOption fileLimitOption;
        public FileUploadService(ILogger<FileUploadService> logger, IOptions<FileLimitOption> options, IStorageService storage)
        {
            this.storage = storage;
            this.logger = logger;
            fileLimitOption = options.Value;
        }

        public FileResult VerifyFile(string base64)
        {
            var res = FileResult.Current;

            string strbase64 = "";
            var name = "";
            if (base64.IndexOf(";") > 0)
            {
                // For "data:image/png;base64,AAAA" the text before the first ';' is
                // "data:image/png", its second ':' piece "image/png" becomes name, and the text
                // after ',' is the payload; FileType later becomes ".png".
                name = base64.Split(';')[0].Split(':')[1];
                strbase64 = base64.Split(',')[1];
            }
            else
            {
                throw new ArgumentOutOfRangeException("is not base64");
            }
            string newFileName = Guid.NewGuid().ToString("N");
            MemoryStream memoryStream = new MemoryStream(Convert.FromBase64String(strbase64));
            res.MsgCode = 1;
            var fileview = new FileView();
            fileview.FileByte = FileHand.StreamToBytes(memoryStream);
            fileview.Length = fileview.FileByte.Length;
            // StreamToBytes rewound the stream to the start, so the hash covers the whole decoded
            // content.
            fileview.MD5 = MD5Hash.MD5Stream(memoryStream);
            fileview.FileType = "." + name.Split('/')[1];
            fileview.Name = newFileName;
            res.Data = fileview;

            return res;
        }

        public FileResult VerifyFile(IFormFile file)
        {
            var res = FileResult.Current;

            var fileType = Path.GetExtension(file.FileName);
            var fileName = Path.GetFileNameWithoutExtension(file.FileName);
            // LimitSize is in megabytes: the default of 2 gives 2 * 1024 * 1024 = 2097152 bytes.
            int fileLengthLimit = fileLimitOption.LimitSize * 1024 * 1024;
            if (file.Length > fileLengthLimit)
            {
                res.Msg = "大小超过限制";
                res.MsgCode = 2;
                return res;
            }
            res.MsgCode = 1;
            var fileview = new FileView();
            using var byteStream = file.OpenReadStream();
            fileview.FileByte = FileHand.StreamToBytes(byteStream);
            fileview.Length = fileview.FileByte.Length;
            // A second stream is opened for hashing instead of rewinding the first one.
            using var md5Stream = file.OpenReadStream();
            fileview.MD5 = MD5Hash.MD5Stream(md5Stream);
            fileview.FileType = fileType;
            fileview.Name = fileName;
            res.Data = fileview;
            return res;
        }

        public int Save(FileView file)
        {
            var path = storage.SaveHand(file);
            if (!string.IsNullOrEmpty(path))
            {
                file.PathUrl = path;
                return 1;
            }
            return 0;
        }
    }
}

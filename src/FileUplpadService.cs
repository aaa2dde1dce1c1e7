/*
 * Checks an uploaded form file's size, packs its bytes, MD5 and name parts into a FileView, and
 * passes that view to the injected storage service, whose returned URL becomes PathUrl; Save runs
 * the same storage step for a ready FileView.
 */
using Jalrano.FileUpload.Common;
using Jalrano.FileUpload.Models;
using Jalrano.FileUpload.Service;
using Microsoft.AspNetCore.Http;
using NLog;
using System;
using System.IO;

namespace Jalrano.FileUpload
{
    public class FileUplpadService : IFileUploadService
    {
        private readonly IStorageService storage;
        public FileUplpadService(IStorageService storage)
        {
            this.storage = storage;
        }
        private readonly Logger log = LogManager.GetCurrentClassLogger();

        public FileResult VerifyFile(IFormFile file)
        {
            var r = FileResult.Current;
            string ext = Path.GetExtension(file.FileName);
            string name = Path.GetFileNameWithoutExtension(file.FileName);
            //验证文件大小
            if (file.Length > 1024 * 50 * 1000)
            {
                // Reached when Length exceeds 1024*50*1000 = 51,200,000 bytes; the result returns
                // with code 2 and no file data.
                r.Msg = "大小超过限制";
                r.MsgCode = 2;
                return r;
            }
            r.MsgCode = 1;
            FileView fileView = new FileView();
            fileView.FileByte = FileHand.StreamToBytes(file.OpenReadStream());
            // A second OpenReadStream call gives the hash its own stream over the same upload.
            fileView.MD5 = MD5Hash.MD5Stream(file.OpenReadStream());
            fileView.FileType = ext;
            fileView.Name = name;
            r.Data = fileView;
            try
            {
                string url = storage.SaveHand(fileView);
                fileView.PathUrl = url;
                r.Data = fileView;
                return r;
            }
            catch (Exception ex)
            {
                throw ex;
            }
           
        }


        public int Save(FileView file)
        {
         string url=   storage.SaveHand(file);
            // A null or empty URL counts as failure, so PathUrl stays unchanged and 0 is returned.
            if (!String.IsNullOrEmpty(url))
            {
                file.PathUrl = url;
                return 1;
            }
            return 0;
        }
    }
}

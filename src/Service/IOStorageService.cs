/*
 * Writes an upload to local disk under wwwroot/uploadimage/yyyyMM beneath a root folder and
 * returns the matching web path. Only image extensions are accepted; any other type yields an
 * empty string, which FileUploadService.Save reports as 0. The root is the configured RootPath if
 * set, otherwise the current directory in Development or the app base directory elsewhere.
 */
using Jalrano.FileUpload.Common;
using Jalrano.FileUpload.Models;
using Microsoft.Extensions.Options;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace Jalrano.FileUpload.Service
{
    public class IOStorageService : IStorageService
    {
        /// <summary>
        /// Matched case-insensitively against FileView.FileType, which includes the leading dot.
        /// </summary>
        private static readonly string[] imageTypes = { ".jpg", ".jpeg", ".png", ".gif", ".bmp", ".webp" };
        private readonly HardDiskOption hardDiskOption;
        public IOStorageService(IOptions<HardDiskOption> options)
        {
            hardDiskOption = options.Value;
        }

        public string SaveHand(FileView file)
        {
            try
            {
                DateTime nowTime = DateTime.Now;
                string toFilepath = "";
                string env = System.Environment.GetEnvironmentVariable("ASPNETCORE_ENVIRONMENT");
                if (env == null) { env = ""; }
                string rootPath = "";
                // A missing ASPNETCORE_ENVIRONMENT was turned into an empty string above, so this
                // comparison never sees null.
                if (env.Equals("Development", StringComparison.OrdinalIgnoreCase))
                {
                    rootPath = Directory.GetCurrentDirectory();
                }
                else
                {
                    rootPath = AppContext.BaseDirectory;
                }
                if (!string.IsNullOrEmpty(hardDiskOption.RootPath))
                {
                    rootPath = hardDiskOption.RootPath;
                }
                // Builds the month folder from rootPath, wwwroot/uploadimage and the year and
                // month of nowTime as six digits; the Windows branch uses backslashes.
                if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
                {
                    toFilepath = Path.Combine(rootPath, string.Format("wwwroot/uploadimage/{0:yyyyMM}", nowTime));

                }
                else if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
                {
                    toFilepath = Path.Combine(rootPath, string.Format("wwwroot/uploadimage/{0:yyyyMM}", nowTime));

                }
                else if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                {
                    toFilepath = Path.Combine(rootPath, string.Format("wwwroot\\uploadimage\\{0:yyyyMM}", nowTime));

                }

                var fileType = file.FileType;
                if (!imageTypes.Contains(fileType, StringComparer.OrdinalIgnoreCase)) { return ""; }
                // Creates the month folder on the first save into it.
                if (!Directory.Exists(toFilepath)) { Directory.CreateDirectory(toFilepath); }
                //文件名称
                string newFileName = nowTime.ToString("yyyyMMddHHmmssff") + Guid.NewGuid().ToString("N") + fileType;
                //保存文件到webapi
                string filePath = Path.Combine(toFilepath, newFileName);
                // The file name joins a 16-digit timestamp down to hundredths of a second, 32 hex
                // digits and the extension.
                using (FileStream fileStream = File.Create(filePath))
                {
                    var stream = FileHand.BytesToStream(file.FileByte);
                    stream.CopyTo(fileStream);
                    fileStream.Close();
                }
                // The returned path drops the wwwroot prefix and reuses the same nowTime, so it
                // matches the folder written to even when the month changes during the call.
                return $@"/uploadimage/{nowTime.ToString("yyyyMM")}/{newFileName}";
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}

/*
 * Tests the upload service as registered through AddFildUpload from in-memory settings: VerifyFile
 * turns a form file or a base64 data URI into a FileView with bytes, MD5, type and name, and Save
 * hands that view to the chosen IStorageService and sets PathUrl from the location it returns.
 * Each test builds its own container, so the settings and any overriding registration apply only
 * to that test. Disk tests delete the folders they write in finally blocks, so a failed assertion
 * still leaves no files behind.
 */
using Jalrano.FileUpload;
using Jalrano.FileUpload.Models;
using Jalrano.FileUpload.Service;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using Xunit;

namespace Jalrano.FileUpload.Tests
{
    public class FileUploadServiceTests
    {
        /// <summary>
        /// Shared upload payload; every test compares saved or decoded bytes against it.
        /// </summary>
        private static readonly byte[] Content = { 0x89, 0x50, 0x4E, 0x47, 1, 2, 3, 250 };
        /// <summary>
        /// Uppercase hex MD5 of Content, the form expected in FileView.MD5.
        /// </summary>
        private static readonly string Md5 = Convert.ToHexString(MD5.HashData(Content));
        /// <summary>
        /// Default disk storage writes under this folder, so tests read files from here and delete
        /// it afterwards.
        /// </summary>
        private static readonly string DiskRoot = Path.Combine(AppContext.BaseDirectory, "wwwroot");

        /// <summary>
        /// Returns the collection rather than a provider, so a test can add a replacement
        /// registration before building.
        /// </summary>
        private static IServiceCollection Services(Dictionary<string, string> settings)
        {
            var configuration = new ConfigurationBuilder().AddInMemoryCollection(settings).Build();
            return new ServiceCollection().AddLogging().AddFildUpload(configuration);
        }

        private static IFileUploadService Upload(Dictionary<string, string> settings)
        {
            return Services(settings).BuildServiceProvider().GetRequiredService<IFileUploadService>();
        }

        private static IFormFile Form(string fileName)
        {
            // A new MemoryStream for each call keeps every form file reading from position 0,
            // independent of earlier reads.
            return new FormFile(new MemoryStream(Content), 0, Content.Length, "file", fileName);
        }

        private class NoLocationStorage : IStorageService
        {
            /// <summary>
            /// The empty location models a storage that saved nothing.
            /// </summary>
            public string SaveHand(FileView file) => "";
        }

        [Fact]
        public void WithoutSettingsTheDiskStorageAndTwoMegabyteLimitAreChosen()
        {
            var provider = Services(new()).BuildServiceProvider();
            Assert.IsType<IOStorageService>(provider.GetRequiredService<IStorageService>());
            var upload = provider.GetRequiredService<IFileUploadService>();

            // The stream is empty but the form file reports 2,097,153 bytes, one over 2 × 1024 ×
            // 1024, so code 2 shows the limit is judged from that reported length.
            var tooBig = upload.VerifyFile(new FormFile(new MemoryStream(), 0, 2 * 1024 * 1024 + 1, "file", "big.png"));
            Assert.Equal(2, tooBig.MsgCode);
            Assert.Equal("大小超过限制", tooBig.Msg);

            var result = upload.VerifyFile(Form("photo.png"));
            Assert.Equal(1, result.MsgCode);
            Assert.Equal(Content, result.Data.FileByte);
            Assert.Equal(Content.Length, result.Data.Length);
            Assert.Equal(Md5, result.Data.MD5);
            Assert.Equal(".png", result.Data.FileType);
            Assert.Equal("photo", result.Data.Name);
        }

        [Fact]
        public void SaveSetsPathUrlOnlyWhenTheStorageGivesALocation()
        {
            var upload = Upload(new());
            var file = upload.VerifyFile(Form("photo.png")).Data;
            try
            {
                Assert.Equal(1, upload.Save(file));
                Assert.StartsWith($"/uploadimage/{DateTime.Now:yyyyMM}/", file.PathUrl);
                // Plain concatenation is used because PathUrl begins with "/", and Path.Combine
                // would drop DiskRoot for a rooted second argument.
                Assert.Equal(Content, File.ReadAllBytes(DiskRoot + file.PathUrl));

                // Ten saves of the same name and content must give ten distinct paths, so the
                // stored name cannot come from the content or name alone.
                var paths = new HashSet<string>();
                for (int i = 0; i < 10; i++)
                {
                    var again = upload.VerifyFile(Form("photo.png")).Data;
                    upload.Save(again);
                    paths.Add(again.PathUrl);
                }
                Assert.Equal(10, paths.Count);
                // The same bytes under an .html name are not saved, so Save answers 0.
                Assert.Equal(0, upload.Save(upload.VerifyFile(Form("page.html")).Data));
            }
            finally
            {
                Directory.Delete(DiskRoot, true);
            }

            // The later scoped registration wins when a single IStorageService is resolved,
            // replacing the configured storage.
            var services = Services(new()).AddScoped<IStorageService, NoLocationStorage>();
            upload = services.BuildServiceProvider().GetRequiredService<IFileUploadService>();
            var unsaved = new FileView { PathUrl = "/before" };
            // An empty location gives 0 and leaves the earlier PathUrl untouched.
            Assert.Equal(0, upload.Save(unsaved));
            Assert.Equal("/before", unsaved.PathUrl);
        }

        [Fact]
        public void Base64DataUriDecodesToItsBytes()
        {
            var upload = Upload(new());
            var result = upload.VerifyFile("data:image/png;base64," + Convert.ToBase64String(Content));
            Assert.Equal(1, result.MsgCode);
            Assert.Equal(Content, result.Data.FileByte);
            Assert.Equal(Md5, result.Data.MD5);
            Assert.Equal(".png", result.Data.FileType);
            try
            {
                upload.Save(result.Data);
                Assert.EndsWith(".png", result.Data.PathUrl);
                Assert.True(File.Exists(DiskRoot + result.Data.PathUrl));
            }
            finally
            {
                Directory.Delete(DiskRoot, true);
            }

            // Bare base64 without the data URI prefix is expected to throw rather than return a
            // failure code.
            Assert.Throws<ArgumentOutOfRangeException>(() => upload.VerifyFile(Convert.ToBase64String(Content)));
        }

        [Fact]
        public void DiskRootPathSettingChoosesWhereFilesAreStored()
        {
            // A fresh folder per run, named by a 32-digit GUID, keeps runs apart.
            var root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            var upload = Upload(new()
            {
                ["UploadOption:UploadOptionType"] = "HardDisk",
                ["UploadOption:HardDisk:RootPath"] = root,
            });
            try
            {
                var file = upload.VerifyFile(Form("photo.png")).Data;
                upload.Save(file);
                // Files land in a wwwroot folder beneath the configured root, with PathUrl
                // appended.
                Assert.Equal(Content, File.ReadAllBytes(Path.Combine(root, "wwwroot") + file.PathUrl));
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }

        [Fact]
        public void AliOssStoresUnderEndpointBucketAndRootPath()
        {
            // OssClient writes each object to endpoint/bucket/key as a local file, so a temporary
            // folder can be the endpoint.
            var endpoint = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            var settings = new Dictionary<string, string>
            {
                ["UploadOption:UploadOptionType"] = "AliOSS",
                ["UploadOption:AliOss:Endpoint"] = endpoint,
                ["UploadOption:AliOss:Bucket"] = "bucket",
                ["UploadOption:AliOss:RootPath"] = "images",
                ["UploadOption:AliOss:Domain"] = "https://cdn.test",
                ["UploadOption:FileLimit:LimitSize"] = "2",
            };
            try
            {
                var upload = Upload(settings);
                var file = upload.VerifyFile(Form("photo.png")).Data;
                Assert.Equal(1, upload.Save(file));
                // With a Domain set, PathUrl is the domain, the root path, then the original name,
                // an underscore and 32 lowercase hex digits.
                Assert.Matches("^https://cdn.test/images/photo_[0-9a-f]{32}\\.png$", file.PathUrl);
                var first = file.PathUrl.Substring("https://cdn.test/".Length);
                Assert.Equal(Content, File.ReadAllBytes(Path.Combine(endpoint, "bucket", first)));

                // Without a Domain, PathUrl is the bare key; saving again makes a new key and
                // leaves the first file in place.
                settings.Remove("UploadOption:AliOss:Domain");
                Upload(settings).Save(file);
                Assert.StartsWith("images/photo_", file.PathUrl);
                Assert.NotEqual(first, file.PathUrl);
                Assert.True(File.Exists(Path.Combine(endpoint, "bucket", first)));
            }
            finally
            {
                Directory.Delete(endpoint, true);
            }
        }
    }
}

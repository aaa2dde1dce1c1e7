/*
 * Registers the upload service and picks a storage backend from the UploadOption configuration
 * section, feeding the backend and the size limit their options. A missing section means disk
 * storage with no configured root and a 2 MB limit; the whole section is also bound to
 * UploadOption.
 */
using Jalrano.FileUpload.Models;
using Jalrano.FileUpload.Service;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace Jalrano.FileUpload
{
    public static class ServiceCollectionExtensions
    {
        public static IServiceCollection AddFildUpload(this IServiceCollection services,IConfiguration Configuration)
        {
            services.AddScoped<IFileUploadService, FileUploadService>();
            var uploadOption = Configuration.GetSection("UploadOption").Get<UploadOption>();
            // Get returns null when the section is absent, so this branch holds the defaults.
            if (uploadOption == null)
            {
                services.Configure<FileLimitOption>(m =>
                {
                    m.LimitSize = 2;
                });
                services.AddScoped<IStorageService, IOStorageService>();
            }
            else
            {
                // An absent UploadOptionType binds to the enum's first value, HardDisk, so only a
                // non-HardDisk value selects the OSS backend.
                if (uploadOption.UploadOptionType == UploadOptionType.HardDisk)
                {
                    services.AddScoped<IStorageService, IOStorageService>();
                    services.Configure<HardDiskOption>(m =>
                    {
                        m.RootPath = uploadOption.HardDisk?.RootPath;
                    });
                }
                else
                {
                    services.AddScoped<IStorageService, AliOSSStorageService>();
                    services.Configure<AliOssOption>(m =>
                    {
                        // Copies every AliOss field, so this branch needs the AliOss subsection to
                        // be present.
                        m.AccessKey = uploadOption.AliOss.AccessKey;
                        m.AccessSecret = uploadOption.AliOss.AccessSecret;
                        m.Bucket = uploadOption.AliOss.Bucket;
                        m.Endpoint = uploadOption.AliOss.Endpoint;
                        m.RootPath = uploadOption.AliOss.RootPath;
                        m.Domain = uploadOption.AliOss.Domain;
                    });
                }
                services.Configure<FileLimitOption>(m =>
                {
                    // Falls back to 2 MB when the fileLimit subsection is missing.
                    m.LimitSize = uploadOption.fileLimit?.LimitSize ?? 2;
                });
            }
            services.Configure<UploadOption>(m =>
            {
                Configuration.GetSection("UploadOption").Bind(m);
            });
            return services;
        }
    }
}

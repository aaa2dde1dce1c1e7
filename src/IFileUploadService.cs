/*
 * Contract for checking an upload from a form file or base64 text and saving the result.
 */
using Jalrano.FileUpload.Models;
using Microsoft.AspNetCore.Http;

namespace Jalrano.FileUpload
{
    public interface IFileUploadService
    {
        int Save(FileView file);
        FileResult VerifyFile(IFormFile file);
        FileResult VerifyFile(string fileBase64);
    }
}

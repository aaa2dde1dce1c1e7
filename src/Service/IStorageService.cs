/*
 * Contract for storage backends: save a view and return its path or URL.
 */
using Jalrano.FileUpload.Models;

namespace Jalrano.FileUpload.Service
{
    public interface IStorageService
    {
        string SaveHand(FileView file);
    }
}

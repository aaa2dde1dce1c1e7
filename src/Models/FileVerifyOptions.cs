/*
 * Options type carrying a single property typed as object.
 */
namespace Jalrano.FileUpload.Models
{
    public class FileVerifyOptions
    {
        public object MyProperty { get; set; }
    }
}

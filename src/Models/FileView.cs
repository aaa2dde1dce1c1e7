/*
 * Carries one upload between the service and storage: VerifyFile fills the content fields and Save
 * adds PathUrl.
 */
namespace Jalrano.FileUpload.Models
{
    public class FileView
    {
        public string Name { get; set; } 
        public string FileType { get; set; }
        public string PathUrl { get; set; }
        public string MD5 { get; set; }
        public byte[] FileByte {get;set;}
        public int Length { get; set; }
    }
}

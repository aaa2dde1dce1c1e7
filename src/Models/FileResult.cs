/*
 * Result wrapper for a checked upload; Current builds a fresh instance on every access, so results
 * never share state.
 */
namespace Jalrano.FileUpload.Models
{
    public class FileResult
    {
        public static FileResult Current
        {
            get { return new FileResult(); }
        }
        public FileView Data { get; set; }
        public string Id { get; set; }
        public string Msg { get; set; }
        public int MsgCode { get; set; }
    }
}

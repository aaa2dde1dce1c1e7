/*
 * Converts between streams, byte arrays and files; the readers rewind the stream to its start
 * afterwards so the same stream can be read again, as the upload service does when it hashes a
 * stream it has just copied.
 */
using System.IO;

namespace Jalrano.FileUpload.Common
{
    public class FileHand
    {
        /// <summary>
        /// 图片流转byte数组
        /// </summary>
        public static byte[] StreamToBytes(Stream stream)
        {
            // The buffer is sized from Length, so the stream must report a Length and support
            // Seek, as a MemoryStream does.
            byte[] bytes = new byte[stream.Length];
            stream.Read(bytes, 0, bytes.Length);
            // 设置当前流的位置为流的开始  
            stream.Seek(0, SeekOrigin.Begin);
            return bytes;
        }
        /// <summary>
        /// 图片Byte数组装stream
        /// </summary>
        public static Stream BytesToStream(byte[] bytes)
        {
            Stream stream = new MemoryStream(bytes);
            return stream;
        }
        public static void StreamToFile(Stream stream, string fileName)
        {
            // 把 Stream 转换成 byte[]  
            byte[] bytes = new byte[stream.Length];
            stream.Read(bytes, 0, bytes.Length);
            // 设置当前流的位置为流的开始  
            stream.Seek(0, SeekOrigin.Begin);
            // 把 byte[] 写入文件  
            FileStream fs = new FileStream(fileName, FileMode.Create);
            BinaryWriter bw = new BinaryWriter(fs);
            bw.Write(bytes);
            bw.Close();
            fs.Close();
        }
    }
}

/*
 * Computes the MD5 digest of a stream or of a file and renders it as uppercase hex; the path
 * overload opens the file and passes the stream to the stream overload.
 */
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Jalrano.FileUpload.Common
{
    public class MD5Hash
    {

        /// <summary>  
        /// MD5加密（返回16进制字符串）
        /// </summary>  
        public static string MD5Stream(Stream stream)
        {
            var md5 = new MD5CryptoServiceProvider();
            // Hashes from the stream's current position to its end, so callers must rewind first
            // to cover the whole content.
            md5.ComputeHash(stream);
            byte[] buff = md5.Hash;
            md5.Clear();
            //因为加密后的数据是一个byte[] 数组，打印的话里面存储的都是ascii 码值，这样打印不方便对比        
            StringBuilder sb = new StringBuilder(32);
            for (int i = 0; i < buff.Length; i++)
            {
                sb.Append(buff[i].ToString("X2")); //以16进制的大写形式输出
            }
            return sb.ToString();

        }

        /// <summary>  
        /// MD5加密（无盐值） 
        /// </summary>  
        /// <param name="filePath">文件地址</param>  
        public static string MD5Stream(string filePath)
        {
            using FileStream fs = File.Open(filePath, System.IO.FileMode.Open);
            return MD5Stream(fs);
        }
    }
}

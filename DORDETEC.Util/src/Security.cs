/*
 * Hashes the UTF-8 bytes of a string with MD5 and returns the 16-byte digest as lowercase hex.
 */
using System.Text;

namespace DORDETEC.Util
{
    /// <summary>
    /// 加密
    /// </summary>
    public class Security
    {
        /// <summary>
        /// 字符串的MD5码(小写)
        /// </summary>
        /// <param name="text">字符串</param>
        /// <returns></returns>
        public static string MD5(string text)
        {
            byte[] retVal = System.Security.Cryptography.MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(text));
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < retVal.Length; i++)
            {
                // The x2 format pads each byte to two digits, so 0x0A gives 0a and the result is
                // always 32 characters.
                sb.Append(retVal[i].ToString("x2"));
            }
            return sb.ToString();
        }
    }
}

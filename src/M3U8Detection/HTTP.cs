/*
 * Thin static wrappers over HttpWebRequest: one returns a page's status code within a timeout, the
 * other reads a page body as text. Errors propagate to the caller.
 */
using System.IO;
using System.Net;
using System.Text;

namespace M3U8Detection
{
    /// <summary>
    /// HTTP请求,异常交给调用者处理
    /// </summary>
    public static class HTTP
    {
        /// <summary>
        /// 测试网页,返回HTTP状态码
        /// </summary>
        /// <param name="url">地址</param>
        /// <param name="timeout">超时(毫秒)</param>
        public static int TestWebPage(string url, int timeout)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Timeout = timeout;
            // GetResponse throws WebException for error statuses, so those arrive as exceptions
            // rather than as a returned code.
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            {
                return (int)response.StatusCode;
            }
        }

        /// <summary>
        /// 取网页内容,按响应所给字符集解码
        /// </summary>
        /// <param name="url">地址</param>
        /// <param name="method">GET或POST</param>
        public static string GetHttp(string url, string method)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = method;
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            {
                // Without a charset in the response, UTF-8 is assumed; a charset name the platform
                // does not know makes GetEncoding throw.
                Encoding encoding = string.IsNullOrEmpty(response.CharacterSet) ? Encoding.UTF8 : Encoding.GetEncoding(response.CharacterSet);
                using (StreamReader reader = new StreamReader(response.GetResponseStream(), encoding))
                {
                    return reader.ReadToEnd();
                }
            }
        }
    }
}

using System.Net.Http;
using System.Text;

namespace Config
{
    /// <summary>
    /// HTTP access
    /// </summary>
    public static class HttpHelper
    {
        static readonly HttpClient client = new HttpClient();
        /// <summary>
        /// Post a body and read the answer
        /// </summary>
        /// <param name="url">Address</param>
        /// <param name="body">Body text</param>
        /// <param name="contentType">Content type of the body</param>
        /// <returns>The answer's text</returns>
        public static string HttpPost(string url, string body, string contentType)
        {
            StringContent content = new StringContent(body, Encoding.UTF8, contentType);
            return client.PostAsync(url, content).Result.Content.ReadAsStringAsync().Result;
        }
    }
}

/*
 * Shared HTTP types: a request-kind enum, an empty HttpRequest class, and a parser contract that
 * builds a CookieContainer from a request and an HttpWebResponse.
 */
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace Com.Aldevia.Framework.Plugin.Util
{
    public enum HttpRequestType
    {
        HTML,
        BIN
    }

    /// <summary>
    /// A request handed to IResponseCookieParser.
    /// </summary>
    public class HttpRequest
    {
    }

    public interface IResponseCookieParser
    {
        CookieContainer Parse(HttpRequest request, HttpWebResponse response);

    }


}

// Stand-in for SharePoint's utilities (a host program that can't be had here).
using System.Web;

namespace Microsoft.SharePoint.Utilities
{
    public static class SPHttpUtility
    {
        public static string HtmlEncode(string value)
        {
            return HttpUtility.HtmlEncode(value);
        }
    }

    public static class SPUtility
    {
        /// <summary>Ends the request with the message, as SharePoint's error page does.</summary>
        public static void TransferToErrorPage(string message)
        {
            throw new HttpException(message);
        }
    }
}

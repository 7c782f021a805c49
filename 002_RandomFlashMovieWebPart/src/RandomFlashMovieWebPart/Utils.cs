/*
 * Turns a slash-separated list path, as stored by the web part, into an SPList by walking subwebs
 * down from the site collection's root web.
 */
using System;
using Microsoft.SharePoint;
using Microsoft.SharePoint.WebPartPages;

namespace RandomFlashMovieWebPart
{
    class Utils
    {
        public static SPList GetListByPath(string path)
        {
            SPContext context = SPContext.Current;
            if (path.StartsWith("/")) path = path.Substring(1);
            SPWeb currentWeb = context.Site.RootWeb;
            string[] webPaths = path.Split('/');
            // For "/sub/Docs", "sub" selects a subweb and "Docs" goes to TryGetList, which returns
            // null when no list has that title.
            for (int i = 0; currentWeb != null && i < webPaths.Length - 1; i++)
            {
                    currentWeb = currentWeb.Webs[webPaths[i]];
            }
            if (currentWeb == null)
                return null;
            return currentWeb.Lists.TryGetList(webPaths[webPaths.Length - 1]);
        }
    }
}

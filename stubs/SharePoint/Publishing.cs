// Stand-in for SharePoint's publishing feature (a host program that can't be had here).
using System;

namespace Microsoft.SharePoint.Publishing
{
    public static class PublishingWeb
    {
        /// <summary>The ID of the web's "Pages" list, Guid.Empty when it has none.</summary>
        public static Guid GetPagesListId(SPWeb web)
        {
            SPList pages = web.Lists.TryGetList("Pages");
            return pages == null ? Guid.Empty : pages.ID;
        }
    }
}

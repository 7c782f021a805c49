// Stand-in for SharePoint (a host program that can't be had here): the site content comes from
// one XML file, <Web Url="..."> holding <Web Name="...">, lists and their <Item .../> elements.
// A list's folder is its Url attribute, else its title.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Web;
using System.Xml.Linq;

namespace Microsoft.SharePoint
{
    public class SPContext
    {
        public SPContext(SPSite site)
        {
            Site = site;
        }

        /// <summary>Kept per request; the host sets it before the page runs.</summary>
        public static SPContext Current
        {
            get { return HttpContext.Current == null ? null : HttpContext.Current.Items[typeof(SPContext)] as SPContext; }
            set { HttpContext.Current.Items[typeof(SPContext)] = value; }
        }

        public SPSite Site { get; private set; }

        public SPWeb Web
        {
            get { return Site.RootWeb; }
        }
    }

    public class SPSite
    {
        public SPSite(XElement root)
        {
            RootWeb = new SPWeb(root, null);
        }

        public SPWeb RootWeb { get; private set; }
    }

    public class SPWeb : IDisposable
    {
        internal SPWeb(XElement element, SPWeb parent)
        {
            Name = (string)element.Attribute("Name");
            Url = parent == null ? (string)element.Attribute("Url") : parent.Url + "/" + Name;
            ServerRelativeUrl = parent == null ? "/" : parent.ServerRelativeUrl.TrimEnd('/') + "/" + Name;
            Lists = new SPListCollection(element.Elements().Where(e => e.Name != "Web").Select(e => SPList.Create(e, this)));
            Webs = new SPWebCollection(element.Elements("Web").Select(e => new SPWeb(e, this)));
        }

        internal string Name { get; private set; }

        /// <summary>"/" for the root web, "/sub" below it.</summary>
        internal string ServerRelativeUrl { get; private set; }

        public string Url { get; private set; }

        public SPListCollection Lists { get; private set; }

        public SPWebCollection Webs { get; private set; }

        /// <summary>SharePoint releases the web here; this stand-in holds nothing open.</summary>
        public void Dispose() { }
    }

    /// <summary>The webs, lists or items that a web or list holds.</summary>
    public abstract class SPBaseCollection<T> : IEnumerable
    {
        protected readonly List<T> members;

        internal SPBaseCollection(IEnumerable<T> members)
        {
            this.members = members.ToList();
        }

        public IEnumerator GetEnumerator()
        {
            return members.GetEnumerator();
        }
    }

    public class SPListCollection : SPBaseCollection<SPList>
    {
        internal SPListCollection(IEnumerable<SPList> lists) : base(lists) { }

        /// <summary>The list with this title; throws when there is none.</summary>
        public SPList this[string title]
        {
            get
            {
                SPList list = TryGetList(title);
                if (list == null)
                    throw new ArgumentException("There is no list titled \"" + title + "\".");
                return list;
            }
        }

        /// <summary>The list with this title, or null when there is none.</summary>
        public SPList TryGetList(string title)
        {
            return members.Find(l => l.Title == title);
        }
    }

    public class SPWebCollection : SPBaseCollection<SPWeb>
    {
        internal SPWebCollection(IEnumerable<SPWeb> webs) : base(webs) { }

        /// <summary>The subweb with this name, or null when there is none.</summary>
        public SPWeb this[string name]
        {
            get { return members.Find(w => w.Name == name); }
        }
    }

    public class SPList
    {
        internal static SPList Create(XElement element, SPWeb web)
        {
            switch (element.Name.LocalName)
            {
                case "DocumentLibrary": return new SPDocumentLibrary(element, web);
                case "PictureLibrary": return new SPPictureLibrary(element, web);
                default: return new SPList(element, web);
            }
        }

        internal SPList(XElement element, SPWeb web)
        {
            Title = (string)element.Attribute("Title");
            ID = Guid.NewGuid();
            ParentWeb = web;
            RootFolder = new SPFolder((string)element.Attribute("Url") ?? Title);
            Items = new SPListItemCollection(element.Elements("Item").Select(e => new SPListItem(e)));
        }

        public string Title { get; private set; }

        public Guid ID { get; private set; }

        public SPWeb ParentWeb { get; private set; }

        public SPFolder RootFolder { get; private set; }

        public string ParentWebUrl
        {
            get { return ParentWeb.ServerRelativeUrl; }
        }

        public SPListItemCollection Items { get; private set; }
    }

    public class SPFolder
    {
        internal SPFolder(string url)
        {
            Url = url;
        }

        /// <summary>The folder's URL within its web, such as "Shared Documents".</summary>
        public string Url { get; private set; }
    }

    public class SPDocumentLibrary : SPList
    {
        internal SPDocumentLibrary(XElement element, SPWeb web) : base(element, web) { }
    }

    public class SPPictureLibrary : SPDocumentLibrary
    {
        internal SPPictureLibrary(XElement element, SPWeb web) : base(element, web) { }
    }

    public class SPListItemCollection : SPBaseCollection<SPListItem>
    {
        internal SPListItemCollection(IEnumerable<SPListItem> items) : base(items) { }

        public int Count
        {
            get { return members.Count; }
        }

        public SPListItem this[int index]
        {
            get { return members[index]; }
        }
    }

    public class SPListItem
    {
        private readonly XElement element;

        internal SPListItem(XElement element)
        {
            this.element = element;
        }

        /// <summary>The field's value, or null when the item has no such field.</summary>
        public object this[string field]
        {
            get { return (string)element.Attribute(field); }
        }

        public string Name
        {
            get { return (string)this["Name"]; }
        }

        /// <summary>The title, else the name without its extension.</summary>
        public string DisplayName
        {
            get { return (string)this["Title"] ?? System.IO.Path.GetFileNameWithoutExtension(Name); }
        }

        public SPFile File
        {
            get { return new SPFile(this); }
        }
    }

    public class SPFile
    {
        private readonly SPListItem item;

        internal SPFile(SPListItem item)
        {
            this.item = item;
        }

        public long Length
        {
            get { return Convert.ToInt64(item["Length"], CultureInfo.InvariantCulture); }
        }

        public DateTime TimeLastModified
        {
            get { return Convert.ToDateTime(item["Modified"], CultureInfo.InvariantCulture); }
        }
    }
}

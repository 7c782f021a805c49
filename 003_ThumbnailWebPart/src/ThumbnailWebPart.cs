/*
 * Renders a SharePoint picture library as an HTML table of thumbnails, with each cell holding a
 * square image and a link to the file. Render looks up PictureLibrary among the current web's
 * lists and gets the items from GetSortedThumbnails. It then starts a new table row every Columns
 * items. GetSortedThumbnails copies the items into an array, sorts it with CompareSPListItem using
 * SortBy, and reverses it for Descending. The numeric values of ThumbnailColumns and ThumbnailSize
 * are used directly as the column count and the pixel size.
 */
using System;
using System.Web.UI;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Utilities;
using Microsoft.SharePoint.WebPartPages;
using System.Collections;

namespace ThumbnailWebPart {
	public enum ThumbnailDirection 
	{
		Horizontal,
		Vertical
	}

	/// <summary>
	/// The member values are the column counts themselves; Render casts the value to int and uses
	/// it as the modulo divisor, so three gives rows of 3 cells.
	/// </summary>
	public enum ThumbnailColumns
	{
		one   = 1,
		two   = 2,
		three = 3,
		four  = 4,
		five  = 5,
		six   = 6,
		seven = 7,
		eight = 8
	}

	/// <summary>
	/// Each value is a pixel count that is written as both the height and the width of every
	/// thumbnail, so _64px gives 64 by 64 images.
	/// </summary>
	public enum ThumbnailSize
	{
		_16px  = 16,
		_32px  = 32,
		_64px  = 64,
		_80px  = 80,
		_96px  = 96,
		_112px = 112,
		_128px = 128,
		_144px = 144,
		_160px = 160
	}

	public enum ThumbnailSortOrder
	{
		Ascending,
		Descending
	}

	public enum ThumbnailSortBy
	{
		Display_Name,
		Name,
		Extension,
		Last_Modified_Date
	}

	[  
	  DefaultProperty("PictureLibrary"),
	  ToolboxData("<{0}:ThumbnailWebPart runat=server></{0}:ThumbnailWebPart>"),
	  XmlRoot(Namespace="ThumbnailWebPart.ThumbnailWebPart")
	]
	public class ThumbnailWebPart 
		: Microsoft.SharePoint.WebPartPages.WebPart
	{
		/// <summary>
		/// Hidden from the property browser; Render passes this value to TryGetList on the current
		/// web's lists.
		/// </summary>
		private string _pictureLibrary = null;

		[
		  Browsable(false),
		  FriendlyName("Picture Library"),
		  Description("Holds the url that points to the list that will be used for thumnails")
		]
		public string PictureLibrary
		{
			get
			{
				return _pictureLibrary;
			}
			set
			{
				_pictureLibrary = value;
			}
		}
		
		private ThumbnailSortBy _sortBy = ThumbnailSortBy.Display_Name;

		[
	      Browsable(true),
		  FriendlyName("Sort By"),
		  Description("Establishes which criteria will be used to sort the images")
		]
		public ThumbnailSortBy SortBy
		{
			get
			{
				return _sortBy;
			}
			set
			{
				_sortBy = value;
			}
		}

		private ThumbnailSortOrder _sortOrder = ThumbnailSortOrder.Ascending;

		[
	      Browsable(true),
		  FriendlyName("Sort Order"),
		  Description("Establishing if the order is ascending or descending")
		]
		public ThumbnailSortOrder SortOrder
		{
			get
			{
				return _sortOrder;
			}
			set
			{
				_sortOrder = value;
			}
		}

		private ThumbnailColumns _columns = ThumbnailColumns.three;

		[
		  Browsable(true),
		  FriendlyName("Columns"),
		  Description("Indicates how many columns will the table of images have")
		]
		public ThumbnailColumns Columns
		{
			get
			{
				return _columns;
			}
			set
			{
				_columns = value;
			}
		}
		
		private ThumbnailSize _size = ThumbnailSize._64px;

		[
		  Browsable(true),
		  FriendlyName("Thumbnail size"),
		  Description("Specifies the size in pixels that the thumbnail image will have")
		]
		public ThumbnailSize ThumbnailSize
		{
			get
			{
				return _size;
			}
			set
			{
				_size = value;
			}
		}

		private bool _showFileSize = false;

		[
		  Browsable(true),
		  FriendlyName("Show File Size"),
		  Description("If set shows the size of the file")
		]
		public bool ShowFileSize
		{
			get
			{
				return _showFileSize;
			}
			set
			{
				_showFileSize = value;
			}
		}

		protected override void Render(HtmlTextWriter output) 
		{
			EnsureChildControls();
			
			output.RenderBeginTag(HtmlTextWriterTag.Table);
			

			SPContext context = SPContext.Current;
			// The as cast yields null both when no list matches and when the list is not a picture
			// library, and in either case only the empty table tags are written.
			SPPictureLibrary library = context.Web.Lists.TryGetList(PictureLibrary) as SPPictureLibrary;

			if (library != null)
			{
				// Get the updated sorted list of thumbnails
				// 
				SPListItem[] thumbnails = this.GetSortedThumbnails(library);

				// The enum value is the column count and is used as the divisor below, so it must
				// never be zero.
				int columns = (int)this.Columns;
				// Tracks whether a row is open, so a row end tag is written only after a row has
				// begun; with zero items no row is opened or closed.
				bool firstRow = true;

				// Loop though each file...
				// 
				for (int i = 0; i < thumbnails.Length; i++)
				{
					// Create a new row if it is the first item in the row...
					// 
					if (i % columns == 0)
					{
						// With three columns, items 0, 3 and 6 each open a row, and at 3 and 6 the
						// row opened earlier is closed first.
						if (!firstRow) output.RenderEndTag();
						firstRow = false;

						output.RenderBeginTag(HtmlTextWriterTag.Tr);						
					}

					// Get the url for the thumbnail:
					// 
					string fileName = thumbnails[i].Name;
					// The thumbnail name swaps the last dot for an underscore and appends .jpg, so
					// photo.png maps to _t/photo_png.jpg; a name with no dot just gets .jpg
					// appended.
					int p = fileName.LastIndexOf(@".");
					if (p != -1) 
						fileName = fileName.Substring(0, p) + "_" + fileName.Substring(p + 1);
					
					// Write the thumbnail to the row
					// 
					output.RenderBeginTag(HtmlTextWriterTag.Td);
					output.WriteBeginTag("img");
					// The final true argument makes WriteAttribute HTML-encode the built URL.
					output.WriteAttribute("src", library.ParentWeb.Url + "/" + library.RootFolder.Url + "/" + "_t/" + fileName + ".jpg", true);
					int w = (int)_size;
					output.WriteAttribute("height", "" + w);
					output.WriteAttribute("width", "" + w);
					output.Write(HtmlTextWriter.TagRightChar);
					output.WriteEndTag("img");
					output.Write("<p align=\"center\">");
					output.Write("<a href=\"");
					// The link points at the original file in the library's root folder, not at
					// the thumbnail.
					output.Write(SPHttpUtility.HtmlEncode(library.ParentWeb.Url + "/" + library.RootFolder.Url + "/" + thumbnails[i].Name));
					output.Write("\">");
					output.Write(SPHttpUtility.HtmlEncode(thumbnails[i].Name));
					output.Write("</a>");
					if (ShowFileSize) 
					{
						output.Write("(");
						// File.Length is written right after the link inside parentheses, with no
						// separator or unit.
						output.Write(thumbnails[i].File.Length);
						output.Write(")");
					}
					output.Write("</p>");
					output.RenderEndTag();
				}

				// Close the last row
				// 
				if (!firstRow) output.RenderEndTag();
			}	

			// Closes the table opened at the start, whether or not a library was found.
			output.RenderEndTag();
	
		}

		private SPListItem[] GetSortedThumbnails(SPPictureLibrary library)
		{
			// Copy the file collection into an array
			// 
			SPListItem[] list = new SPListItem[library.Items.Count];
			for (int i = 0; i < library.Items.Count; i++)
			{
				list[i] = 
					library.Items[i];
			}

			// Sort the array:
			// 
			Array.Sort(list, new CompareSPListItem(this.SortBy));

			// reverse if descending order:
			// 
			if (this.SortOrder == ThumbnailSortOrder.Descending)
			{
				// Descending is produced by reversing the ascending result rather than by a
				// reversed comparer.
				Array.Reverse(list);
			}

			return list;				
		}
	}

	/// <summary>
	/// Orders SPListItem objects by one criterion fixed at construction; an argument that is not an
	/// SPListItem makes the cast throw.
	/// </summary>
	public class CompareSPListItem : IComparer 
	{
		private ThumbnailSortBy compareBy = ThumbnailSortBy.Display_Name;

		public CompareSPListItem(ThumbnailSortBy cBy)
		{
			compareBy = cBy;
		}

		public int Compare(object x, object y) 
		{
			SPListItem spX = (SPListItem)x;
			SPListItem spY = (SPListItem)y;

			switch(compareBy)
			{
				case ThumbnailSortBy.Display_Name:
					return string.Compare(spX.DisplayName, spY.DisplayName);

				case ThumbnailSortBy.Extension:
					// The extension is the text after the last dot, so with no dot LastIndexOf
					// gives -1 and Substring(0) compares the whole name, e.g. readme.
					int intExtensionIndexX = spX.Name.ToLower().LastIndexOf(".");
					int intExtensionIndexY = spY.Name.ToLower().LastIndexOf(".");
					string sExtensionX  = spX.Name.Substring(intExtensionIndexX + 1);
					string sExtensionY  = spY.Name.Substring(intExtensionIndexY + 1);
					return String.Compare(sExtensionX, sExtensionY);

				case ThumbnailSortBy.Last_Modified_Date:
					return spX.File.TimeLastModified.CompareTo(spY.File.TimeLastModified);

				case ThumbnailSortBy.Name:
					return string.Compare(spX.Name, spY.Name);

				default:
					// Any value not listed makes all items compare as equal.
					return 0;
			}        
		}
	}
}

/*
 * Renders ThumbnailWebPart over PageHost's Photos picture library. It checks the rows of
 * thumbnails and links, the optional file size, each sort criterion and order, and an empty table
 * when the list is missing or is not a picture library. Table cuts the page down to the span from
 * the first <table> to the last </table>.
 */
using System.Linq;
using System.Text.RegularExpressions;
using ThumbnailWebPart;
using Xunit;

namespace WebParts.Tests
{
    public class ThumbnailWebPartTests
    {
        private static string Table(ThumbnailWebPart.ThumbnailWebPart part)
        {
            return Regex.Match(PageHost.Run(part), "<table>.*</table>", RegexOptions.Singleline).Value;
        }

        [Fact]
        public void ShowsThePictureLibraryInRowsOfThumbnails()
        {
            ThumbnailWebPart.ThumbnailWebPart part = new ThumbnailWebPart.ThumbnailWebPart();
            part.PictureLibrary = "Photos";
            part.SortBy = ThumbnailSortBy.Name;
            part.Columns = ThumbnailColumns.two;
            part.ThumbnailSize = ThumbnailSize._32px;
            part.ShowFileSize = true;
            string table = Table(part);

            string[] rows = Regex.Matches(table, "<tr>.*?</tr>", RegexOptions.Singleline).Cast<Match>().Select(m => m.Value).ToArray();
            // Three pictures in two columns give one row of two cells and one row of a single
            // cell.
            Assert.Equal(new[] { 2, 1 }, rows.Select(row => Regex.Matches(row, "<td>").Count));
            // The thumbnail sits in the library folder's _t subfolder, under the file name with
            // its dot turned into an underscore and .jpg appended, so a.png gives _t/a_png.jpg.
            // Size 32 sets both height and width.
            Assert.Contains("<img src=\"http://localhost:8080/Pictures/_t/a_png.jpg\" height=\"32\" width=\"32\">", rows[0]);
            // The folder comes from the Url attribute Pictures, not the title Photos. The link
            // text (300) is the item's Length.
            Assert.Contains("<a href=\"http://localhost:8080/Pictures/a.png\">a.png</a>(300)", rows[0]);
        }

        [Fact]
        public void LeavesTheFileSizeOutUnlessAskedFor()
        {
            ThumbnailWebPart.ThumbnailWebPart part = new ThumbnailWebPart.ThumbnailWebPart();
            part.PictureLibrary = "Photos";

            Assert.DoesNotContain("(300)", Table(part));
        }

        /// <summary>
        /// With display names a=Mango, b=Apple and c=Zebra, ascending gives b,a,c and descending
        /// gives c,a,b. The extensions .gif, .jpg and .png give c,b,a, and the dates 01-01, 01-02
        /// and 01-03 give c,a,b.
        /// </summary>
        [Theory]
        [InlineData(ThumbnailSortBy.Display_Name, ThumbnailSortOrder.Ascending, "b.jpg,a.png,c.gif")]
        [InlineData(ThumbnailSortBy.Name, ThumbnailSortOrder.Ascending, "a.png,b.jpg,c.gif")]
        [InlineData(ThumbnailSortBy.Extension, ThumbnailSortOrder.Ascending, "c.gif,b.jpg,a.png")]
        [InlineData(ThumbnailSortBy.Last_Modified_Date, ThumbnailSortOrder.Ascending, "c.gif,a.png,b.jpg")]
        [InlineData(ThumbnailSortBy.Display_Name, ThumbnailSortOrder.Descending, "c.gif,a.png,b.jpg")]
        public void SortsByTheChosenCriterionAndOrder(ThumbnailSortBy sortBy, ThumbnailSortOrder order, string names)
        {
            ThumbnailWebPart.ThumbnailWebPart part = new ThumbnailWebPart.ThumbnailWebPart();
            part.PictureLibrary = "Photos";
            part.SortBy = sortBy;
            part.SortOrder = order;
            string table = Table(part);

            // Only the link texts are collected, so the names compared are always file names,
            // whatever the sort key.
            Assert.Equal(names, string.Join(",", Regex.Matches(table, "\">([^<]*)</a>").Cast<Match>().Select(m => m.Groups[1].Value)));
        }

        /// <summary>
        /// No list is titled Missing, and Movies is a document library but not a picture library.
        /// </summary>
        [Theory]
        [InlineData("Missing")]
        [InlineData("Movies")]
        public void ShowsAnEmptyTableWithoutAPictureLibrary(string library)
        {
            ThumbnailWebPart.ThumbnailWebPart part = new ThumbnailWebPart.ThumbnailWebPart();
            part.PictureLibrary = library;

            Assert.Matches("^<table>\\s*</table>$", Table(part));
        }
    }
}

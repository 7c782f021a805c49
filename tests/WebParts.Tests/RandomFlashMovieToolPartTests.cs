/*
 * Checks the tool part that RandomFlashMovieWebPart supplies to the edit pane. It lists libraries
 * by path from every web without the Pages library, lists .swf movies in either case and leaves
 * out other files, preselects saved values, and stores the choices when OK is posted. The postback
 * test replays the first render's hidden fields and control names as a query.
 */
using System;
using System.Text.RegularExpressions;
using System.Web.UI;
using Microsoft.SharePoint.WebPartPages;
using Xunit;

namespace WebParts.Tests
{
    public class RandomFlashMovieToolPartTests
    {
        /// <summary>
        /// The part is added before the pane, and the pane's OnInit asks SelectedWebPart for its
        /// tool parts, so SelectedWebPart must be set before the run.
        /// </summary>
        private static string Render(RandomFlashMovieWebPart.RandomFlashMovieWebPart part, string query)
        {
            ToolPane pane = new ToolPane();
            pane.ID = "pane";
            pane.SelectedWebPart = part;
            return PageHost.Run(new Page(), query, part, pane);
        }

        private static string NameOf(string html, string id)
        {
            // Posted names carry naming-container prefixes, so the regex matches any name ending
            // in the ID and returns the whole name.
            return Regex.Match(html, "name=\"([^\"]*" + id + ")\"").Groups[1].Value;
        }

        private static string Hidden(string html, string id)
        {
            // Builds a URL-escaped query pair from a rendered hidden field; when the field is
            // absent, the value is empty.
            return id + "=" + Uri.EscapeDataString(Regex.Match(html, "id=\"" + id + "\" value=\"([^\"]*)\"").Groups[1].Value);
        }

        [Fact]
        public void OfferTheLibrariesOfEveryWebAndTheirMovies()
        {
            string html = Render(new RandomFlashMovieWebPart.RandomFlashMovieWebPart(), "");

            Assert.Contains(">/Movies</option>", html);
            Assert.Contains(">/sub/Clips</option>", html);
            Assert.DoesNotContain("/Pages", html);
            Assert.Contains(">a.swf</option>", html);
            Assert.Contains(">B.SWF</option>", html);
            Assert.DoesNotContain("notes.txt", html);
        }

        [Fact]
        public void ShowsTheSavedLibraryAndMoviesChosen()
        {
            RandomFlashMovieWebPart.RandomFlashMovieWebPart part = new RandomFlashMovieWebPart.RandomFlashMovieWebPart();
            part.ImagesList = "/sub/Clips";
            part.ImagesNames = "c.swf";
            string html = Render(part, "");

            Assert.Matches("<option [^>]*selected[^>]*>/sub/Clips</option>", html);
            Assert.Matches("<option [^>]*selected[^>]*>c.swf</option>", html);
        }

        [Fact]
        public void OkStoresTheLibraryAndTheChosenMovies()
        {
            string html = Render(new RandomFlashMovieWebPart.RandomFlashMovieWebPart(), "");
            string movies = NameOf(html, "listMovies");
            // Posting the OK button's name fires the pane's Click handler, which calls
            // ApplyChanges on each tool part.
            string query = Hidden(html, "__VIEWSTATE") + "&" + Hidden(html, "__EVENTVALIDATION") + "&" + NameOf(html, "ddlLists") + "=/Movies&"
                + movies + "=a.swf&" + movies + "=B.SWF&" + NameOf(html, "OK") + "=OK";

            RandomFlashMovieWebPart.RandomFlashMovieWebPart part = new RandomFlashMovieWebPart.RandomFlashMovieWebPart();
            // A fresh part receives the applied values, because the postback is a new request
            // built only from the query.
            html = Render(part, query);

            // The library must appear once, so the list is not duplicated when the postback
            // rebuilds it.
            Assert.Single(Regex.Matches(html, ">/Movies</option>"));
            Assert.Equal("/Movies", part.ImagesList);
            Assert.Equal("a.swf,B.SWF", part.ImagesNames);
        }
    }
}

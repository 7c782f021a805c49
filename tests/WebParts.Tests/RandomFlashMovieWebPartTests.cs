/*
 * Renders RandomFlashMovieWebPart with a library path and a comma-separated list of movie names.
 * It checks that the part embeds one of the named movies at the part's width and height, prompts
 * for whatever is missing, and apologises when the path names no document library.
 */
using Xunit;

namespace WebParts.Tests
{
    public class RandomFlashMovieWebPartTests
    {
        private static string Render(string list, string names)
        {
            RandomFlashMovieWebPart.RandomFlashMovieWebPart part = new RandomFlashMovieWebPart.RandomFlashMovieWebPart();
            part.ImagesList = list;
            part.ImagesNames = names;
            part.Width = "400";
            part.Height = "300";
            return PageHost.Run(part);
        }

        [Fact]
        public void ShowsOneOfTheChosenMovies()
        {
            string html = Render("/Movies", "a.swf,B.SWF");

            Assert.Matches("<embed src=\"http://localhost:8080/Movies/(a\\.swf|B\\.SWF)\"", html);
            Assert.Contains(" width=\"400\"", html);
            Assert.Contains(" height = \"300\"", html);
            Assert.Contains("<embed src=\"http://localhost:8080/sub/Clips/c.swf\"", Render("/sub/Clips", "c.swf"));
        }

        [Theory]
        [InlineData(null, null, "please specify one")]
        [InlineData("/Movies", "", "Please select the videos you want to randomly display.")]
        public void AsksForTheLibraryThenTheMovies(string list, string names, string prompt)
        {
            string html = Render(list, names);

            Assert.Contains(prompt, html);
            Assert.DoesNotContain("<embed", html);
        }

        /// <summary>
        /// /FAQ is a plain list, /sub/Missing names no list, and the last two paths name no web.
        /// </summary>
        [Theory]
        [InlineData("/FAQ")]
        [InlineData("/sub/Missing")]
        [InlineData("/missing/Clips")]
        [InlineData("/missing/sub/Clips")]
        public void ApologisesForAPathThatIsNoDocumentLibrary(string list)
        {
            Assert.Contains("Sorry! you must first indicate a name", Render(list, "a.swf"));
        }
    }
}

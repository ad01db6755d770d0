using System.Drawing;
using System.Linq;
using System.Net;
using System.Web;

public partial class IMDb
{
    /// <summary>
    ///     Page which contain informations about movie
    /// </summary>
    public class MoviePage
    {
        /// <summary>
        /// Every getter reads from this document, so each value reflects whatever page was last
        /// loaded through Url.
        /// </summary>
        readonly HtmlAgilityPack.HtmlDocument _htmlMainPage = new HtmlAgilityPack.HtmlDocument();
        public string HtmlCode;
        string _url;

        /// <summary>
        /// Each read downloads the page again and blocks until it arrives; a failed request throws
        /// from here.
        /// </summary>
        string HtmlDownloader
        {
            get
            {
                using (WebClient client = new WebClient())
                {
                    return client.DownloadString(_url);
                }
            }
        }

        /// <summary>
        ///     Sets new movie URL
        /// </summary>
        public string Url
        {
            get { return _url; }
            set
            {
                // Trailing slashes are trimmed before downloading, so "…/title/tt1/" and
                // "…/title/tt1" fetch the same page.
                _url = value.TrimEnd('/');
                // Download comes before parsing; if it throws, _url already holds the new value
                // while the document still holds the old page.
                HtmlCode = HtmlDownloader;
                _htmlMainPage.LoadHtml(HtmlCode);
            }
        }

        /// <summary>
        ///     Gets cover image of movie
        /// </summary>
        public Image CoverImage
        {
            get
            {
                try
                {
                    // A missing image node makes the call throw, which the catch below turns into
                    // null.
                    string source = _htmlMainPage.DocumentNode.SelectSingleNode("//*[@id='img_primary']/div/a/img").GetAttributeValue("src", "");

                    WebRequest request = WebRequest.Create(source);

                    using (WebResponse response = request.GetResponse())
                    using (System.IO.Stream responseStream = response.GetResponseStream())
                    {
                        // An image reads its stream for as long as it lives, so it gets a copy in
                        // memory that stays open after the using blocks dispose the response.
                        System.IO.MemoryStream imageStream = new System.IO.MemoryStream();
                        responseStream.CopyTo(imageStream);
                        return Image.FromStream(imageStream);
                    }
                }
                catch
                {
                    return null;
                }
            }
        }

        /// <summary>
        ///     Gets the name of the movie
        /// </summary>
        public string Name
        {
            get
            {
                // The first span of the heading holds the title; the escaped arrow and space are
                // stripped before decoding.
                return HttpUtility.HtmlDecode(_htmlMainPage.DocumentNode.SelectSingleNode("//*[@id='overview-top']/h1/span[1]").InnerText
                .Replace("&#9668;&nbsp;", "").Trim());
            }
        }

        /// <summary>
        ///     Gets the year from which the movie comes from
        /// </summary>
        public string Year
        {
            get
            {
                // The second span of the heading holds the year in brackets; the first is the name.
                return HttpUtility.HtmlDecode(_htmlMainPage.DocumentNode.SelectSingleNode("//*[@id='overview-top']/h1/span[2]").InnerText
                .Replace("(", "").Replace(")", "").Trim());
            }
        }

        /// <summary>
        ///     Gets the genre of the movie
        /// </summary>
        public string Genre
        {
            get
            {
                string temp = HttpUtility.HtmlDecode(_htmlMainPage.DocumentNode.SelectSingleNode("//*[@id='overview-top']/div[2]").InnerText);
                //Removes first part
                temp = temp.Remove(0, temp.IndexOf("-") + 1);
                // Cuts from one character before the next dash to the end. For "PG - Drama - 2h",
                // the first step leaves " Drama - 2h" and this leaves "Drama". Throws if no second
                // dash remains.
                return temp.Remove(temp.IndexOf("-") - 1, temp.Count() - temp.IndexOf("-") + 1).Trim();
            }
        }

        /// <summary>
        ///     Gets the rating of the movie
        /// </summary>
        public string Rating
        {
            get
            {
                return HttpUtility.HtmlDecode(_htmlMainPage.DocumentNode.SelectSingleNode("//*[@id='overview-top']/div[3]/div[1]").InnerText.Replace("\n", ""));
            }
        }

        /// <summary>
        ///     Gets the plot of the movie
        /// </summary>
        public string Description
        {
            get
            {
                return HttpUtility.HtmlDecode(_htmlMainPage.DocumentNode.SelectSingleNode("//p[@itemprop='description']").InnerText
                    .Replace("\n", ""));
            }
        }

        /// <summary>
        ///     Gets the creators who made TV series or potcast
        /// </summary>
        public string Creator
        {
            get
            {
                string temp = HttpUtility.HtmlDecode(_htmlMainPage.DocumentNode.SelectSingleNode("//*[@id='overview-top']/div[4]").InnerText);
                //Checks whether movie contains creator information
                return (temp.Contains("Creator:")) ? temp.Replace("Creator:", "").Replace("\n", "").TrimStart() : null;
            }
        }

        /// <summary>
        ///     Gets the movie stars
        /// </summary>
        public string Stars
        {
            get
            {
                // The "See full cast" text is removed after decoding, because it only matches the
                // decoded text.
                return HttpUtility.HtmlDecode((_htmlMainPage.DocumentNode.SelectSingleNode("//*[@id='overview-top']/div[6]").InnerText)
                    .Replace("Stars:", "").Replace("\n", "")).Replace("|See full cast and crew", "");
            }
        }

        /// <summary>
        ///     Gets the director of the movie
        /// </summary>
        public string Director
        {
            get
            {
                string temp = HttpUtility.HtmlDecode(_htmlMainPage.DocumentNode.SelectSingleNode("//*[@id='overview-top']/div[4]").InnerText);
                //Checks whether movie contains director information
                if (temp.Contains("Directors:") || temp.Contains("Director:"))
                {
                    // "Directors:" is replaced before "Director:"; the other order would leave a
                    // stray "s:".
                    temp = temp.Replace("Directors:", "").Replace("Director:", "").Replace("\n", "").Trim();
                    //Removes "full cast" if potentially present (single director operation)
                    if (temp.EndsWith("»"))
                        temp = temp.Remove(temp.LastIndexOf(','), temp.Count() - temp.LastIndexOf(','));
                    return temp;
                }
                return null;
            }
        }

        /// <summary>
        ///     Gets the writers of the movie
        /// </summary>
        public string Writers
        {
            get
            {
                // The writers block is read from the fifth div, and Stars from the sixth.
                string temp = HttpUtility.HtmlDecode(_htmlMainPage.DocumentNode.SelectSingleNode("//*[@id='overview-top']/div[5]").InnerText);
                //Checks whether movie contains writers information
                if (temp.Contains("Writer:") || temp.Contains("Writers:"))
                {
                    temp = temp.Replace("Writer:", "").Replace("Writers:", "").Replace("\n", "").Trim();
                    //Removes "full cast" if potentially present (single writer operation)
                    if (temp.EndsWith("»"))
                        temp = temp.Remove(temp.LastIndexOf(','), temp.Count() - temp.LastIndexOf(','));
                    return temp;
                }
                return null;
            }
        }

        /// <summary>
        ///     Gets the URL to trailer of the movie
        /// </summary>
        public string TrailerLink
        {
            get
            {
                try
                {
                    string temp = HttpUtility.HtmlDecode(_htmlMainPage.DocumentNode.SelectSingleNode("//*[@id='overview-bottom']/a").OuterHtml);
                    //Removes first "<a href="
                    temp = temp.Remove(0, temp.IndexOf("href=") + 6);
                    //Removes site tail
                    return ("http://www.imdb.com" + temp.Remove(temp.IndexOf('"'), temp.Count() - temp.IndexOf('"')));
                }
                catch
                {
                    return null;
                }
            }
        }
    }
}

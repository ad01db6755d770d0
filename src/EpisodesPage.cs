using System.Collections;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Web;
using System.Windows.Forms;
using System;

public partial class IMDb
{
    /// <summary>
    ///     Page which contains informations about all episodes in selected season
    /// </summary>
    public class EpisodesPage
    {
        readonly HtmlAgilityPack.HtmlDocument _htmlEpisodesPage = new HtmlAgilityPack.HtmlDocument();
        public string HtmlCode;
        private string _url;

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
        ///     Sets new URL with episodes
        /// </summary>
        public string Url
        {
            get { return _url; }
            set
            {
                _url = value.TrimEnd('/');
                HtmlCode = HtmlDownloader;
                _htmlEpisodesPage.LoadHtml(HtmlCode);
            }
        }

        /// <summary>
        ///     Gets the selected season
        /// </summary>
        public int GetSelectedSeasonNumber
        {
            get
            {
                // The heading text "Season&nbsp;3" becomes "3"; any other text makes the
                // conversion throw.
                return Convert.ToInt32(_htmlEpisodesPage.DocumentNode.SelectSingleNode("//h3[@id='episode_top']").InnerText
                    .Replace("&nbsp;", " ").Replace("Season ", ""));
            }
        }

        /// <summary>
        ///     Select new season
        /// </summary>
        /// <param name="Season">Selected season</param>
        /// <returns>
        ///     Returns 0 if works or 1 if not
        /// </returns>
        public int SetSeason(int Season)
        {
            try
            {
                // Removes the old query so that repeated calls never stack "?season=" parameters.
                if (_url.Contains("?season="))
                {
                    _url = _url.Remove(_url.IndexOf("?season="), _url.Count() - _url.IndexOf("?season="));
                }
                // Assigning Url downloads and parses the new season at once; download or parse
                // errors land in the catch.
                Url = string.Format("{0}?season={1}", _url, Season);
                return 0;
            }
            catch
            { 
                // Every failure is reported as a missing season, whatever the cause.
                MessageBox.Show("Season doesn't exists!");
                return 1;
            }
        }

        /// <summary>
        ///     Gets amount of episodes
        /// </summary>
        public int GetAmountOfEpisodes
        {
            get
            {
                try
                {
                    // Episode rows alternate between odd and even classes, so the count is the sum
                    // of both. SelectNodes returns null when nothing matches.
                    HtmlAgilityPack.HtmlNodeCollection oddItems = _htmlEpisodesPage.DocumentNode.SelectNodes("//div[@class='list_item odd']");
                    HtmlAgilityPack.HtmlNodeCollection evenItems = _htmlEpisodesPage.DocumentNode.SelectNodes("//div[@class='list_item even']");
                    if (oddItems != null)
                    {
                        if (evenItems != null)
                        {
                            return oddItems.Count + evenItems.Count;
                        }
                        else
                        {
                            return oddItems.Count;
                        }
                    }
                    else
                    {
                        // When both collections are null this throws, and the catch returns 0
                        // after showing the message.
                        return evenItems.Count;
                    }
                }
                catch
                {
                    MessageBox.Show("Season doesn't exists!");
                    return 0;
                }
            }
        }

        /// <summary>
        ///     Gets the episodes names 
        /// </summary>
        /// <param name="AmountOfEpisodes">The amount of episodes in selected season</param>
        /// <returns>
        ///     ArrayList with episodes names
        /// </returns>
        public ArrayList EpisodesNames(int AmountOfEpisodes)
        {
            ArrayList EpisodesNames = new ArrayList();
            //Checks whether is only one episode in selected season
            if (AmountOfEpisodes == 1)
            {
                EpisodesNames.Add(_htmlEpisodesPage.DocumentNode.SelectSingleNode("//*[@id='episodes_content']/div[2]/div[1]/div/div[2]/strong/a").InnerText);
            }
            else
            {
                // XPath positions start at 1, hence i + 1. A count larger than the page's rows
                // makes SelectSingleNode return null and the call throw.
                for (int i = 0; i < AmountOfEpisodes; i++)
                {
                    EpisodesNames.Add(_htmlEpisodesPage.DocumentNode.SelectSingleNode(string.Format("//*[@id='episodes_content']/div[2]/div[2]/div[{0}]/div[2]/strong/a", i + 1)).InnerText);
                }
            }
            return EpisodesNames;
        }

        /// <summary>
        ///     Gets TV series name
        /// </summary>
        public string NameSeries
        {
            get
            {
                // Strips the escaped back-arrow and space in front of the series name.
                return HttpUtility.HtmlDecode(_htmlEpisodesPage.DocumentNode.SelectSingleNode("//*[@id='main']/div/div[1]/h3").InnerText
                .Replace("&#9668;&nbsp;", "").Trim());
            }
        }

        /// <summary>
        ///     Gets the episodes release dates 
        /// </summary>
        /// <param name="AmountOfEpisodes">The amount of episodes in selected season</param>
        /// <returns>
        ///     ArrayList with episodes release dates
        /// </returns>
        public ArrayList EpisodesReleaseDates(int AmountOfEpisodes)
        {
            ArrayList EpisodesReleaseDates = new ArrayList();

            //Checks whether is only one episode in selected season
            if (AmountOfEpisodes == 1)
            {
                EpisodesReleaseDates.Add(_htmlEpisodesPage.DocumentNode.SelectSingleNode("//*[@id='episodes_content']/div[2]/div[1]/div/div[2]/div[1]").InnerText.Trim());
            }
            else
            {
                for (int i = 0; i < AmountOfEpisodes; i++)
                {
                    // Dates are trimmed, but the descriptions below keep their surrounding
                    // whitespace.
                    EpisodesReleaseDates.Add(_htmlEpisodesPage.DocumentNode.SelectSingleNode(string.Format("//*[@id='episodes_content']/div[2]/div[2]/div[{0}]/div[2]/div[1]", i + 1)).InnerText.Trim());
                }
            }
            return EpisodesReleaseDates;
        }

        /// <summary>
        ///     Gets the episodes descriptions 
        /// </summary>
        /// <param name="AmountOfEpisodes">The amount of episodes in selected season</param>
        /// <returns>
        ///     ArrayList with episodes descriptions
        /// </returns>
        public ArrayList EpisodesDescriptions(int AmountOfEpisodes)
        {
            ArrayList EpisodesDescriptions = new ArrayList();

            //Checks whether is only one episode in selected season
            if (AmountOfEpisodes == 1)
            {
                EpisodesDescriptions.Add(_htmlEpisodesPage.DocumentNode.SelectSingleNode("//*[@id='episodes_content']/div[2]/div[1]/div/div[2]/div[2]").InnerText);
            }
            else
            {
                for (int i = 0; i < AmountOfEpisodes; i++)
                {
                    EpisodesDescriptions.Add(_htmlEpisodesPage.DocumentNode.SelectSingleNode(string.Format("//*[@id='episodes_content']/div[2]/div[2]/div[{0}]/div[2]/div[2]", i + 1)).InnerText);
                }
            }
            return EpisodesDescriptions;
        }

        /// <summary>
        ///     Gets covers of episodes
        /// </summary>
        /// <param name="AmountOfEpisodes">The amount of episodes in selected season</param>
        /// <returns>
        ///     ImageList with episodes covers
        /// </returns>
        public ImageList EpisodesCovers(int AmountOfEpisodes)
        {
            ImageList EpisodesCovers = new ImageList();
            // All covers are scaled to 120×180 by the ImageList, whatever their source size.
            EpisodesCovers.ImageSize = new Size(120, 180);
            //Checks whether is only one episode in selected season
            if (AmountOfEpisodes == 1)
            {
                // A single episode stands in div[2]/div[1]/div, as for the names, dates and
                // descriptions.
                string source = _htmlEpisodesPage.DocumentNode.SelectSingleNode("//*[@id='episodes_content']/div[2]/div[1]/div/div[1]/a/div/img").OuterHtml;

                // Skips "src=" plus the opening quote, 5 characters, so the text starts at the
                // URL.
                source = source.Remove(0, source.IndexOf("src=") + 5);
                // Removes from the closing quote (one character before ">") to the end. This
                // assumes src is the last attribute and the tag ends in a plain ">".
                source = source.Remove(source.IndexOf(">") - 1, source.Count() - source.IndexOf(">") + 1);

                WebRequest request = WebRequest.Create(source);

                using (WebResponse response = request.GetResponse())
                using (System.IO.Stream responseStream = response.GetResponseStream())
                {
                    // The list draws its images later, so each keeps a copy in memory that stays open.
                    System.IO.MemoryStream imageStream = new System.IO.MemoryStream();
                    responseStream.CopyTo(imageStream);
                    EpisodesCovers.Images.Add(Image.FromStream(imageStream));
                }
            }
            else
            {
                // Covers are downloaded one after another, a request per episode; any failure
                // throws out of the method and discards the list.
                for (int i = 0; i < AmountOfEpisodes; i++)
                {
                    string source = _htmlEpisodesPage.DocumentNode.SelectSingleNode(string.Format("//*[@id='episodes_content']/div[2]/div[2]/div[{0}]/div[1]/a/div/img", i + 1)).OuterHtml;
                    //Removes first part
                    source = source.Remove(0, source.IndexOf("src=") + 5);
                    //Removes tail with link
                    source = source.Remove(source.IndexOf(">") - 1, source.Count() - source.IndexOf(">") + 1);

                    WebRequest request = WebRequest.Create(source);

                    using (WebResponse response = request.GetResponse())
                    using (System.IO.Stream responseStream = response.GetResponseStream())
                    {
                        // The list draws its images later, so each keeps a copy in memory that stays open.
                        System.IO.MemoryStream imageStream = new System.IO.MemoryStream();
                        responseStream.CopyTo(imageStream);
                        EpisodesCovers.Images.Add(Image.FromStream(imageStream));
                    }
                }
            }
            return EpisodesCovers;
        }
    }
}

/*
 * Checks EpisodesPage against the episodes pages that Site serves for tt0000003 from its catalog:
 * a season of three episodes, a season of one, an empty season, switching seasons and the episode
 * covers. Each test builds a fresh page through Load from a query string. The tests for an empty
 * or unknown season expect a message box, which Site.ShowsMessageBox closes and reports.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Xunit;

public class EpisodesPageTests
{
    static IMDb.EpisodesPage Load(string query)
    {
        // An empty query leaves the choice of season to the page, and SwitchSeason expects that to
        // be season 1.
        return new IMDb.EpisodesPage { Url = Site.Base + "/title/tt0000003/episodes" + query };
    }

    [Fact]
    public void SeasonOfSeveralEpisodes()
    {
        IMDb.EpisodesPage page = Load("?season=1");
        Assert.Equal("Harbour Lights", page.NameSeries);
        Assert.Equal(1, page.GetSelectedSeasonNumber);
        Assert.Equal(3, page.GetAmountOfEpisodes);
        Assert.Equal(new[] { "Arrival", "Low Tide", "Fog" }, page.EpisodesNames(3).Cast<string>());
        Assert.Equal(new[] { "4 Jan. 2010", "11 Jan. 2010", "18 Jan. 2010" }, page.EpisodesReleaseDates(3).Cast<string>());
        Assert.Equal("The water gives something back.", page.EpisodesDescriptions(3)[1]);
    }

    [Fact]
    public void SeasonOfOneEpisode()
    {
        IMDb.EpisodesPage page = Load("?season=2");
        Assert.Equal(1, page.GetAmountOfEpisodes);
        Assert.Equal(new[] { "Return" }, page.EpisodesNames(1).Cast<string>());
        Assert.Equal(new[] { "3 Jan. 2011" }, page.EpisodesReleaseDates(1).Cast<string>());
        Assert.Equal(new[] { "One sailor comes home." }, page.EpisodesDescriptions(1).Cast<string>());
    }

    [Fact]
    public void EmptySeasonShowsMessage()
    {
        IMDb.EpisodesPage page = Load("?season=3");
        // Starting from -1 lets the later check of 0 prove that the getter returned a value.
        int amount = -1;
        Assert.True(Site.ShowsMessageBox(() => amount = page.GetAmountOfEpisodes));
        Assert.Equal(0, amount);
    }

    [Fact]
    public void SwitchSeason()
    {
        IMDb.EpisodesPage page = Load("");
        Assert.Equal(1, page.GetSelectedSeasonNumber);
        Assert.Equal(0, page.SetSeason(2));
        Assert.Equal(2, page.GetSelectedSeasonNumber);
        Assert.Equal(0, page.SetSeason(1));
        Assert.Equal(3, page.GetAmountOfEpisodes);
        // Switching seasons rewrites Url with the season's query.
        Assert.Equal(Site.Base + "/title/tt0000003/episodes?season=1", page.Url);

        int result = -1;
        // Asking for season 9, which the series lacks, shows a message box and returns 1.
        Assert.True(Site.ShowsMessageBox(() => result = page.SetSeason(9)));
        Assert.Equal(1, result);
    }

    [Theory]
    [InlineData("?season=1", 3)]
    [InlineData("?season=2", 1)]
    public void Covers(string season, int amount)
    {
        ImageList covers = Load(season).EpisodesCovers(amount);
        Assert.Equal(amount, covers.Images.Count);
        // Stills are drawn at 224x126 but come back as 120x180, since the ImageList scales each
        // image to its own ImageSize.
        Assert.All(covers.Images.Cast<Image>(), image => Assert.Equal(new Size(120, 180), image.Size));
    }
}

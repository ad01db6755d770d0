/*
 * Checks MoviePage against the title pages that Site serves: tt0000001 with every field present,
 * tt0000002 whose writers, cover and trailer read as null, and tt0000003, a series credited to a
 * creator rather than a director.
 */
using System.Drawing;
using Xunit;

public class MoviePageTests
{
    static IMDb.MoviePage Load(string id)
    {
        return new IMDb.MoviePage { Url = Site.Base + "/title/" + id + "/" };
    }

    [Fact]
    public void Overview()
    {
        IMDb.MoviePage movie = Load("tt0000001");
        // The site sends the ampersand HTML-encoded as &amp;, so this checks that the name comes
        // back decoded.
        Assert.Equal("Salt & Pepper", movie.Name);
        Assert.Equal("2001", movie.Year);
        Assert.Equal("Comedy", movie.Genre);
        Assert.Equal("7.1/10", movie.Rating);
        Assert.Equal("Two cooks open a diner on the same street.", movie.Description);
    }

    [Fact]
    public void Credits()
    {
        IMDb.MoviePage movie = Load("tt0000001");
        Assert.Equal("Ann Baker", movie.Director);
        Assert.Equal("Carl Dunn, Eve Ford", movie.Writers);
        Assert.Equal("Gil Hart, Ivy Jones, Ken Lowe", movie.Stars);
        Assert.Null(movie.Creator);
    }

    [Fact]
    public void CreditsCutMoreAndMissing()
    {
        IMDb.MoviePage movie = Load("tt0000002");
        // Past three names, the site appends a count of further credits, and only the first three
        // names are expected here.
        Assert.Equal("Mia North, Ned Olsen, Pia Quinn", movie.Director);
        Assert.Null(movie.Writers);

        IMDb.MoviePage series = Load("tt0000003");
        Assert.Equal("Val White", series.Creator);
        Assert.Null(series.Director);
    }

    [Fact]
    public void Cover()
    {
        Image cover = Load("tt0000001").CoverImage;
        Assert.Equal(new Size(182, 268), cover.Size);
        Assert.Null(Load("tt0000002").CoverImage);
    }

    [Fact]
    public void Trailer()
    {
        // The site links the trailer by a relative path, and the library turns it into an absolute
        // address on the public host rather than on Site.Base.
        Assert.Equal("http://www.imdb.com/video/vi0000001/", Load("tt0000001").TrailerLink);
        Assert.Null(Load("tt0000002").TrailerLink);
    }
}

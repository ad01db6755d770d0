// Prints what the IMDb library reads from a title page and, when given, from a season's episodes page.
// Usage: Example.exe URL [EPISODES_URL [SEASON]]
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

static class Example
{
    static void Main(string[] args)
    {
        if (args.Length == 0)
        {
            Console.WriteLine("Usage: Example.exe URL [EPISODES_URL [SEASON]]");
            return;
        }
        IMDb.MoviePage movie = new IMDb.MoviePage { Url = args[0] };
        // CoverImage is read once so that the same image gives both sizes on the cover line; when
        // it is null, "none" is printed instead.
        Image cover = movie.CoverImage;
        Console.WriteLine("Name: {0}\nYear: {1}\nGenre: {2}\nRating: {3}\nDescription: {4}", movie.Name, movie.Year, movie.Genre, movie.Rating, movie.Description);
        // Director, Writers and Creator can come back null, as for a title without them, and print
        // as "none"; Stars is printed as it comes.
        Console.WriteLine("Director: {0}\nWriters: {1}\nStars: {2}\nCreator: {3}", movie.Director ?? "none", movie.Writers ?? "none", movie.Stars, movie.Creator ?? "none");
        Console.WriteLine("Cover: {0}\nTrailer: {1}", cover == null ? "none" : cover.Width + "x" + cover.Height, movie.TrailerLink ?? "none");
        if (args.Length < 2)
            return;

        IMDb.EpisodesPage episodes = new IMDb.EpisodesPage { Url = args[1] };
        // SetSeason gives 0 on success and a nonzero result, such as 1 for a season the page
        // lacks, ends the program before any episode is read; int.Parse throws on a SEASON that
        // isn't a number.
        if (args.Length > 2 && episodes.SetSeason(int.Parse(args[2])) != 0)
            return;
        // The amount is read once and handed to every list call below, so the loop indexes all of
        // them over 0 to count-1.
        int count = episodes.GetAmountOfEpisodes;
        Console.WriteLine("\nSeries: {0}\nSeason: {1}\nEpisodes: {2}", episodes.NameSeries, episodes.GetSelectedSeasonNumber, count);
        ArrayList names = episodes.EpisodesNames(count), dates = episodes.EpisodesReleaseDates(count), descriptions = episodes.EpisodesDescriptions(count);
        for (int i = 0; i < count; i++)
        {
            Console.WriteLine("{0}. {1} ({2}): {3}", i + 1, names[i], dates[i], descriptions[i]);
        }
        // An ImageList hands out its images at its ImageSize, so the printed size is the list's,
        // not that of each drawn still.
        ImageList covers = episodes.EpisodesCovers(count);
        Console.WriteLine("Covers: {0} of {1}x{2}", covers.Images.Count, covers.ImageSize.Width, covers.ImageSize.Height);
    }
}

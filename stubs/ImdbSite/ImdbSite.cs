// A stand-in for the IMDb website, which can't be reached here. It serves title pages, episodes pages
// and images that it draws, rendered from a catalog of titles (catalog.xml) in the shape that src/ reads,
// on loopback only; anything it doesn't hold is a 404.
// Usage: ImdbSite.exe [catalog.xml] [prefix], by default its own catalog on http://127.0.0.1:8080/
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml.Linq;

public class ImdbSite
{
    readonly HttpListener _listener = new HttpListener();
    readonly XElement _catalog;
    readonly string _base;

    public ImdbSite(string catalogPath, string prefix)
    {
        _catalog = XElement.Load(catalogPath);
        _base = prefix.TrimEnd('/');
        _listener.Prefixes.Add(_base + "/");
    }

    static void Main(string[] args)
    {
        string catalog = args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "catalog.xml");
        ImdbSite site = new ImdbSite(catalog, args.Length > 1 ? args[1] : "http://127.0.0.1:8080/");
        site.Start();
        Console.WriteLine("Serving {0} on {1}/", catalog, site._base);
        Thread.Sleep(Timeout.Infinite);
    }

    /// <summary>
    ///     Serves the requests one after another on a background thread
    /// </summary>
    public void Start()
    {
        _listener.Start();
        new Thread(() => { while (true) Serve(_listener.GetContext()); }) { IsBackground = true }.Start();
    }

    void Serve(HttpListenerContext context)
    {
        HttpListenerResponse response = context.Response;
        string[] path = context.Request.Url.AbsolutePath.Trim('/').Split('/');
        XElement title = path[0] == "title" && path.Length > 1 ? Title(path[1]) : null;
        string html = null;
        byte[] body = null;
        if (title != null && path.Length == 2)
            html = TitlePage(title);
        else if (title != null && path.Length == 3 && path[2] == "episodes")
            html = EpisodesPage(title, context.Request.QueryString["season"]);
        else if (path[0] == "images" && path.Length == 2 && path[1].EndsWith(".png"))
        {
            body = Picture(path[1].Substring(0, path[1].Length - 4));
            response.ContentType = "image/png";
        }
        if (html != null)
        {
            body = Encoding.UTF8.GetBytes(html);
            response.ContentType = "text/html; charset=utf-8";
        }
        if (body == null)
            response.StatusCode = 404;
        else
            response.OutputStream.Write(body, 0, body.Length);
        response.Close();
    }

    XElement Title(string id)
    {
        return _catalog.Elements("title").FirstOrDefault(t => (string)t.Attribute("id") == id);
    }

    static string Text(XElement element, string name)
    {
        return WebUtility.HtmlEncode((string)element.Attribute(name));
    }

    /// <summary>
    ///     Links to the names, joined by ", "; past three, the rest is counted as more credits
    /// </summary>
    static string Names(IEnumerable<XElement> people)
    {
        List<string> names = people.Select(p => "<a>" + Text(p, "name") + "</a>").ToList();
        string more = names.Count > 3 ? string.Format(", {0} more credits &raquo;", names.Count - 3) : "";
        return string.Join(", ", names.Take(3)) + more;
    }

    static string Credits(XElement title, string role, string label)
    {
        List<XElement> people = title.Elements(role).ToList();
        if (people.Count == 0)
            return "<div></div>";
        return string.Format("<div>{0}{1}:\n{2}</div>", label, people.Count > 1 ? "s" : "", Names(people));
    }

    string TitlePage(XElement title)
    {
        string id = Text(title, "id"), name = Text(title, "name");
        bool series = title.Elements("season").Any();
        StringBuilder page = new StringBuilder("<html><body>");
        if (title.Attribute("cover") != null)
            page.AppendFormat("<div id=\"img_primary\"><div><a href=\"/title/{0}/\"><img alt=\"{1}\" src=\"{2}/images/{0}.png\"></a></div></div>", id, name, _base);
        page.AppendFormat("<div id=\"overview-top\"><h1><span>{0}</span>\n<span>({1})</span></h1><div>{2}</div>", name, Text(title, "year"), series ? "TV Series" : "");
        page.AppendFormat("<div>{0} - {1} - {2}</div><div><div>{3}/10</div></div>", Text(title, "certificate"), Text(title, "genres"), Text(title, "runtime"), Text(title, "rating"));
        page.AppendFormat("<p itemprop=\"description\">{0}</p>", Text(title, "description"));
        page.Append(title.Elements("creator").Any() ? Credits(title, "creator", "Creator") : Credits(title, "director", "Director"));
        page.Append(Credits(title, "writer", "Writer"));
        page.AppendFormat("<div>Stars:\n{0}\n|\n<a href=\"/title/{1}/fullcredits\">See full cast and crew</a></div></div>", Names(title.Elements("star")), id);
        string trailer = Text(title, "trailer");
        page.AppendFormat("<div id=\"overview-bottom\">{0}</div></body></html>", trailer == null ? "" : "<a href=\"/video/" + trailer + "/\">Watch Trailer</a>");
        return page.ToString();
    }

    /// <summary>
    ///     The season's page, the first season when none is asked for; the list stands in the second div
    ///     with several episodes and in the first with one or none
    /// </summary>
    string EpisodesPage(XElement title, string number)
    {
        XElement season = title.Elements("season").FirstOrDefault(s => number == null || (string)s.Attribute("number") == number);
        if (season == null)
            return null;
        string id = Text(title, "id");
        number = Text(season, "number");
        List<XElement> episodes = season.Elements("episode").ToList();
        StringBuilder page = new StringBuilder();
        page.AppendFormat("<html><body><div id=\"main\"><div><div><h3><a href=\"/title/{0}/\">&#9668;&nbsp;{1}</a></h3></div><div id=\"episodes_content\"><div>", id, Text(title, "name"));
        foreach (XElement other in title.Elements("season"))
            page.AppendFormat("<a href=\"/title/{0}/episodes?season={1}\">{1}</a> ", id, Text(other, "number"));
        string heading = "<h3 id=\"episode_top\">Season&nbsp;" + number + "</h3>";
        page.Append("</div><div>").Append(episodes.Count > 1 ? "<div>" + heading + "</div>" : heading).Append("<div>");
        for (int i = 0; i < episodes.Count; i++)
        {
            page.AppendFormat("<div class=\"list_item {0}\"><div><a href=\"/title/{1}/\"><div><img alt=\"{2}\" src=\"{3}/images/{1}-{4}-{5}.png\"></div></a></div>",
                i % 2 == 0 ? "odd" : "even", id, Text(episodes[i], "name"), _base, number, i + 1);
            page.AppendFormat("<div><div>{0}</div><strong><a href=\"/title/{1}/\">{2}</a></strong><div>{3}</div></div></div>",
                Text(episodes[i], "date"), id, Text(episodes[i], "name"), Text(episodes[i], "description"));
        }
        page.Append("</div></div></div></div></div></body></html>");
        return page.ToString();
    }

    /// <summary>
    ///     Draws a title's poster (ID) or an episode's still (ID-SEASON-EPISODE); null for one it lacks
    /// </summary>
    byte[] Picture(string name)
    {
        string[] part = name.Split('-');
        XElement title = Title(part[0]);
        int episode;
        Size size;
        if (part.Length == 1 && title != null && title.Attribute("cover") != null)
            size = new Size(182, 268);
        else if (part.Length == 3 && title != null && int.TryParse(part[2], out episode) && episode > 0
            && title.Elements("season").Any(s => (string)s.Attribute("number") == part[1] && s.Elements("episode").Count() >= episode))
            size = new Size(224, 126);
        else
            return null;
        using (Bitmap picture = new Bitmap(size.Width, size.Height))
        using (Graphics graphics = Graphics.FromImage(picture))
        using (MemoryStream stream = new MemoryStream())
        {
            // Every picture is the same drawing, a gold ellipse on steel blue, 182x268 for a
            // poster and 224x126 for an episode still, where IMDb serves the title's own
            // photograph.
            graphics.Clear(Color.SteelBlue);
            graphics.FillEllipse(Brushes.Gold, 0, 0, size.Width / 2, size.Height / 2);
            picture.Save(stream, ImageFormat.Png);
            return stream.ToArray();
        }
    }
}

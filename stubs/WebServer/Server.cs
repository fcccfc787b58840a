// Stand-in for the game's web server: answers the paths the client requests from its web host
// (ConfigManager.sWebHost) with the files kept in a data folder. "/d/<set id>" (and "/d/<set id>n", the
// set without its video) is the beatmap set download: the package <data>/d/<set id>.osz ("/bss/<set id>.osz" too, the
// download place the submission window shows).
// "/web/osu-charts.php?u=<name>" lists <data>/charts.txt (id|name|ranked users|set ids) as the user sees it:
// id|name|the user's place (0 when unranked)|set id:1 when <data>/passes.txt holds "user|set id", else 0.
// "/p/changelog?current=<yyyyMMdd>&from=<yyyyMMdd>" (or "test=1" for all) answers the lines of <data>/changelog.txt
// (date<TAB>type<TAB>author<TAB>text) dated from..current, under a line with their date.
// "/infos" is the server's description for server select: <data>/infos.json.
// POST "/web/osu-benchmark.php" (multipart u, p, s, f, r, c, h) appends the result to <data>/benchmarks.txt;
// "/benchmarks/?page=<n>" lists those results as JSON, 50 a page (an empty list past the last page).
// POST "/web/osu-report.php" (form u, p, t, r, c, m) appends a player's report to <data>/reports.txt.
// POST "/web/osu-error.php" (form u, v, t, f, s) appends the client's error report to <data>/errors.txt.
// "/api/..." is the web API of the beatmap ranking panel, as the user in the X-User-Id/X-User-Name headers:
// <data>/beatmaps.txt (checksum|beatmap id|set id|status), sets.txt (set id|offset|language|genre|tags|display
// title), nominations.txt (set id|user id|user name) and scores.txt (a beatmap's scores, to which a score POSTed to
// /api/beatmaps/<id>/scores is added); see api().
// "/oauth/..." and "/api/v2/..." are the sign-in and the web API v2 (see lazer()), over users.txt (id|name|global rank|pp|
// accuracy|play count|ranked score|total score|level), beatmaps.txt and scores.txt.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading;
using System.Runtime.Serialization.Json;
using System.Xml;
using System.Xml.Linq;

namespace WebServer
{
    public sealed class Server : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly string dataFolder;
        private readonly Dictionary<string, string> grants = new Dictionary<string, string>();

        public Server(int port, string dataFolder)
        {
            this.dataFolder = dataFolder;
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        }

        public void Start()
        {
            listener.Start();
            new Thread(run) { IsBackground = true, Name = "Web stand-in" }.Start();
        }

        private void run()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException)
                {
                    return;
                }

                using (HttpListenerResponse response = context.Response)
                {
                    string path = context.Request.Url.AbsolutePath;
                    if (path.StartsWith("/oauth/") || path.StartsWith("/api/v2/"))
                    {
                        response.StatusCode = lazer(context.Request, path, out string answer);
                        Console.WriteLine($"{context.Request.HttpMethod} {context.Request.Url.PathAndQuery} -> {response.StatusCode}");
                        if (response.StatusCode == 302)
                        {
                            response.RedirectLocation = answer;
                            continue;
                        }
                        byte[] body = Encoding.UTF8.GetBytes(answer);
                        response.ContentType = "application/json";
                        response.OutputStream.Write(body, 0, body.Length);
                        continue;
                    }
                    if (path.StartsWith("/api/"))
                    {
                        response.StatusCode = api(context.Request, path.Substring(4), out string json);
                        Console.WriteLine($"{context.Request.HttpMethod} {context.Request.Url.PathAndQuery} -> {response.StatusCode}");
                        byte[] body = Encoding.UTF8.GetBytes(json);
                        response.ContentType = "application/json";
                        response.OutputStream.Write(body, 0, body.Length);
                        continue;
                    }
                    // Beatmap submission from the editor's submission window: tickets, the uploads they stand for, the forum post.
                    if (path == "/web/osu-bmsubmit-getid2.php" || path == "/upload.php" || path == "/web/osu-bmsubmit-post2.php")
                    {
                        string answer = submission(context.Request, path);
                        Console.WriteLine($"{context.Request.HttpMethod} {context.Request.Url.PathAndQuery} -> {(answer == null ? 400 : 200)}");
                        if (answer == null)
                        {
                            response.StatusCode = 400;
                            continue;
                        }
                        byte[] text = Encoding.UTF8.GetBytes(answer);
                        response.OutputStream.Write(text, 0, text.Length);
                        continue;
                    }

                    if (path == "/web/osu-error.php")
                    {
                        response.StatusCode = errorReport(context.Request);
                        Console.WriteLine($"{context.Request.HttpMethod} {context.Request.Url.PathAndQuery} -> {response.StatusCode}");
                        continue;
                    }
                    if (path == "/web/osu-charts.php" || path == "/web/osu-benchmark.php" || path == "/p/changelog" || path == "/benchmarks/" || path == "/web/osu-report.php")
                    {
                        string answer = path == "/web/osu-charts.php" ? charts(context.Request.QueryString["u"])
                            : path == "/p/changelog" ? changelog(context.Request.QueryString)
                            : path == "/benchmarks/" ? benchmarks(int.Parse(context.Request.QueryString["page"] ?? "1"))
                            : path == "/web/osu-report.php" ? report(context.Request) : benchmark(context.Request);
                        Console.WriteLine($"{context.Request.HttpMethod} {context.Request.Url.PathAndQuery} -> {(answer == null ? 400 : 200)}");
                        if (answer == null)
                        {
                            response.StatusCode = 400;
                            continue;
                        }
                        byte[] text = Encoding.UTF8.GetBytes(answer);
                        response.OutputStream.Write(text, 0, text.Length);
                        continue;
                    }

                    string file = find(path);
                    Console.WriteLine($"{context.Request.HttpMethod} {context.Request.Url.PathAndQuery} -> {(file == null ? 404 : 200)}");
                    if (file == null)
                    {
                        response.StatusCode = 404;
                        continue;
                    }

                    byte[] data = File.ReadAllBytes(file);
                    response.ContentType = "application/octet-stream";
                    response.ContentLength64 = data.Length;
                    response.OutputStream.Write(data, 0, data.Length);
                }
            }
        }

        /// <summary>
        /// The data file a path asks for, or null when the folder holds none.
        /// </summary>
        private string find(string path)
        {
            if (path == "/infos")
                return File.Exists(Path.Combine(dataFolder, "infos.json")) ? Path.Combine(dataFolder, "infos.json") : null;
            Match download = Regex.Match(path, @"^/d/(\d+)n?$|^/bss/(\d+)\.osz$");
            if (!download.Success)
                return null;
            string file = Path.Combine(dataFolder, "d", download.Groups[1].Value + download.Groups[2].Value + ".osz");
            return File.Exists(file) ? file : null;
        }

        private string lines(string name) => File.Exists(Path.Combine(dataFolder, name)) ? File.ReadAllText(Path.Combine(dataFolder, name)) : string.Empty;

        /// <summary>
        /// The chart list as the user sees it: their place in each chart and which of its sets they passed.
        /// </summary>
        private string charts(string user)
        {
            HashSet<string> passed = new HashSet<string>(lines("passes.txt").Split('\n').Select(l => l.Trim())
                .Where(l => l.StartsWith(user + "|")).Select(l => l.Substring(user.Length + 1)));
            StringBuilder answer = new StringBuilder();
            foreach (string line in lines("charts.txt").Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0))
            {
                string[] f = line.Split('|');
                int place = Array.IndexOf(f[2].Split(','), user) + 1;
                string sets = string.Join(",", f[3].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(set => set + ":" + (passed.Contains(set) ? 1 : 0)));
                answer.Append($"{f[0]}|{f[1]}|{place}|{sets}\n");
            }
            return answer.ToString();
        }

        /// <summary>
        /// The changes dated between from and current (all of them for a test build), each day under its date.
        /// </summary>
        private string changelog(System.Collections.Specialized.NameValueCollection query)
        {
            bool all = query["test"] == "1";
            int from = all ? 0 : int.Parse(query["from"] ?? "0");
            int current = all ? int.MaxValue : int.Parse(query["current"] ?? int.MaxValue.ToString());
            List<string> answer = new List<string>();
            foreach (IGrouping<string, string[]> day in lines("changelog.txt").Split('\n').Select(l => l.TrimEnd('\r').Split('\t'))
                         .Where(f => f.Length == 4 && int.Parse(f[0]) >= from && int.Parse(f[0]) <= current).GroupBy(f => f[0]))
            {
                answer.Add(day.Key);
                answer.AddRange(day.Select(f => $"{f[1]}\t{f[2]}\t{f[3]}"));
            }
            return string.Join("\n", answer);
        }

        /// <summary>
        /// Records a benchmark result posted as a multipart form: one line of user, smoothness, frame rate,
        /// score, client and hardware. A form without a user is refused.
        /// </summary>
        private string benchmark(HttpListenerRequest request)
        {
            if (request.HttpMethod != "POST")
                return null;
            string body = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
            string boundary = "--" + request.ContentType.Split(new[] { "boundary=" }, StringSplitOptions.None)[1].Trim('"');
            Dictionary<string, string> form = new Dictionary<string, string>();
            foreach (string part in body.Split(new[] { boundary }, StringSplitOptions.RemoveEmptyEntries))
            {
                Match name = Regex.Match(part, "name=\"?([^\";\r\n]+)\"?");
                int start = part.IndexOf("\r\n\r\n", StringComparison.Ordinal);
                if (name.Success && start >= 0)
                    form[name.Groups[1].Value] = part.Substring(start + 4).TrimEnd('\r', '\n');
            }
            if (!form.TryGetValue("u", out string user) || user.Length == 0)
                return null;
            string hardware = form.TryGetValue("h", out string h) ? h.Replace("\r", "").Replace("\n", "") : string.Empty;
            lock (this)
                File.AppendAllText(Path.Combine(dataFolder, "benchmarks.txt"), $"{user}|{form["s"]}|{form["f"]}|{form["r"]}|{form["c"]}|{DateTimeOffset.Now:o}|{hardware}\n");
            return "ok";
        }

        private readonly Dictionary<string, string> tickets = new Dictionary<string, string>();
        private readonly Dictionary<string, int> submitting = new Dictionary<string, int>();

        /// <summary>
        /// Beatmap submission. POST /web/osu-bmsubmit-getid2.php?u=&p=&r= with a difficulty's .osu (r=1 for a set's first)
        /// answers "new", the set's id (for r=1 one after the highest d/<set id>.osz, else the user's set under way), a
        /// ticket for the set's package, one for the .osu and the package's name <set id>.osz. POST /upload.php?c=<ticket>
        /// stores its file where the ticket stands for: the package as the set's download d/<set id>.osz, a difficulty in
        /// bss/<set id>/ (an unknown ticket is refused). POST /web/osu-bmsubmit-post2.php (form u, p, b, subject, message,
        /// bumprequest, complete) keeps the set's forum post as bss/<set id>.txt and answers its thread id, the set's id.
        /// </summary>
        private string submission(HttpListenerRequest request, string path)
        {
            if (request.HttpMethod != "POST")
                return null;
            lock (tickets)
            {
                if (path == "/web/osu-bmsubmit-post2.php")
                {
                    Dictionary<string, string> form = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd().Split('&').Select(f => f.Split(new[] { '=' }, 2))
                        .ToDictionary(f => Uri.UnescapeDataString(f[0].Replace('+', ' ')), f => f.Length > 1 ? Uri.UnescapeDataString(f[1].Replace('+', ' ')) : string.Empty);
                    Directory.CreateDirectory(Path.Combine(dataFolder, "bss"));
                    File.WriteAllText(Path.Combine(dataFolder, "bss", int.Parse(form["b"]) + ".txt"), form["subject"] + "\n" + form["message"]);
                    return form["b"];
                }

                byte[] file = upload(request, out string name);
                if (path == "/upload.php")
                {
                    if (!tickets.TryGetValue(request.QueryString["c"] ?? string.Empty, out string target))
                        return null;
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    File.WriteAllBytes(target, file);
                    return "ok";
                }

                string user = request.QueryString["u"] ?? string.Empty;
                if (request.QueryString["r"] == "1" || !submitting.ContainsKey(user))
                {
                    string[] packages = Directory.Exists(Path.Combine(dataFolder, "d")) ? Directory.GetFiles(Path.Combine(dataFolder, "d"), "*.osz") : new string[0];
                    submitting[user] = packages.Select(p => int.TryParse(Path.GetFileNameWithoutExtension(p), out int id) ? id : 0).DefaultIfEmpty(0).Max() + 1;
                }
                int set = submitting[user];
                string oszTicket = Guid.NewGuid().ToString("N"), osuTicket = Guid.NewGuid().ToString("N");
                tickets[oszTicket] = Path.Combine(dataFolder, "d", set + ".osz");
                tickets[osuTicket] = Path.Combine(dataFolder, "bss", set.ToString(), Path.GetFileName(name));
                return $"new\n{set}\n{oszTicket}\n{osuTicket}\n{set}.osz";
            }
        }

        /// <summary>
        /// The file of a one-file multipart form, and its name.
        /// </summary>
        private static byte[] upload(HttpListenerRequest request, out string name)
        {
            MemoryStream body = new MemoryStream();
            request.InputStream.CopyTo(body);
            byte[] data = body.ToArray();
            string text = Encoding.GetEncoding(28591).GetString(data);
            string boundary = "\r\n--" + request.ContentType.Split(new[] { "boundary=" }, StringSplitOptions.None)[1].Trim('"');
            int start = text.IndexOf("\r\n\r\n", StringComparison.Ordinal) + 4;
            name = Regex.Match(text.Substring(0, start), "filename=\"([^\"]*)\"").Groups[1].Value;
            int end = text.LastIndexOf(boundary, StringComparison.Ordinal);
            return data.Skip(start).Take(end - start).ToArray();
        }

        private static string quote(string text) => "\"" + text.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";

        /// <summary>
        /// One page of the recorded benchmark results, in the order they came; a user's id is their place among the users who posted.
        /// </summary>
        private string benchmarks(int page)
        {
            List<string[]> results = lines("benchmarks.txt").Split('\n').Where(l => l.Length > 0).Select(l => l.Split(new[] { '|' }, 7)).ToList();
            List<string> users = results.Select(r => r[0]).Distinct().ToList();
            IEnumerable<string> entries = results.Select((r, i) => $"{{\"id\":{i + 1},\"user\":{{\"id\":{users.IndexOf(r[0]) + 1},\"name\":{quote(r[0])}}}," +
                $"\"smoothness\":{r[1]},\"framerate\":{r[2]},\"score\":{r[3]},\"client\":{quote(r[4])},\"created_at\":{quote(r[5])},\"hardware\":{(r[6].Length > 0 ? r[6] : "null")}}}");
            return "[" + string.Join(",", entries.Skip((page - 1) * 50).Take(50)) + "]";
        }

        /// <summary>
        /// Records a player's report posted as a form: reporter, reported player, reason, channel and words. A form
        /// without a reporter or a reported player is refused.
        /// </summary>
        private string report(HttpListenerRequest request)
        {
            Dictionary<string, string> form = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd().Split('&').Select(f => f.Split(new[] { '=' }, 2))
                .ToDictionary(f => Uri.UnescapeDataString(f[0].Replace('+', ' ')), f => f.Length > 1 ? clean(Uri.UnescapeDataString(f[1].Replace('+', ' '))) : string.Empty);
            if (request.HttpMethod != "POST" || !form.TryGetValue("u", out string user) || user.Length == 0 || !form.TryGetValue("t", out string target) || target.Length == 0)
                return null;
            File.AppendAllText(Path.Combine(dataFolder, "reports.txt"), $"{user}|{target}|{form["r"]}|{form["c"]}|{form["m"]}|{DateTimeOffset.Now:o}\n");
            return "ok";
        }

        /// <summary>
        /// The client's error report: user|build|exception type|the user's words|stack trace|time, one line each.
        /// </summary>
        private int errorReport(HttpListenerRequest request)
        {
            Dictionary<string, string> form = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd().Split('&').Select(f => f.Split(new[] { '=' }, 2))
                .ToDictionary(f => Uri.UnescapeDataString(f[0].Replace('+', ' ')), f => f.Length > 1 ? clean(Uri.UnescapeDataString(f[1].Replace('+', ' '))) : string.Empty);
            if (request.HttpMethod != "POST" || !form.TryGetValue("t", out string type) || type.Length == 0)
                return 400;
            File.AppendAllText(Path.Combine(dataFolder, "errors.txt"), $"{form["u"]}|{form["v"]}|{type}|{form["f"]}|{form["s"]}|{DateTimeOffset.Now:o}\n");
            return 200;
        }

        private static string clean(string text) => text.Replace("|", " ").Replace("\r", " ").Replace("\n", " ");

        private List<string[]> table(string name, int columns) => lines(name).Split('\n').Where(l => l.Trim().Length > 0).Select(l => l.TrimEnd('\r').Split(new[] { '|' }, columns)).ToList();

        private void save(string name, List<string[]> rows) => File.WriteAllText(Path.Combine(dataFolder, name), string.Concat(rows.Select(r => string.Join("|", r) + "\n")));

        private static string error(string details) => "{\"details\":" + quote(details) + "}";

        /// <summary>
        /// The web API: GET /beatmaps/lookup?checksum= (a beatmap's id, set and status); GET /beatmaps/<id>/scores (its
        /// scores from scores.txt: beatmap id|score id|user id|user name|mode|mods|total score|max combo|300|100|50|miss|
        /// geki|katu|passed|perfect|submitted at, true/false and ISO dates as JSON takes them); POST /beatmaps/<id>/scores
        /// (a submitted score, kept there; answers its id); GET /beatmapsets/<id> (its
        /// offset, language, genre, tags and display title); GET, POST and DELETE /beatmapsets/<id>/nominations (list,
        /// nominate once per user, reset); POST /beatmapsets/<id>/status {"status"} (every beatmap of the set) and
        /// /metadata {"offset","tags","language","genre","display_title"}. Errors answer {"details"}.
        /// </summary>
        private int api(HttpListenerRequest request, string path, out string json)
        {
            string user = request.Headers["X-User-Name"] ?? string.Empty, userId = request.Headers["X-User-Id"] ?? "0";
            List<string[]> maps = table("beatmaps.txt", 4);
            if (path == "/beatmaps/lookup")
            {
                string[] map = maps.Find(m => m[0] == request.QueryString["checksum"]);
                json = map == null ? error("This beatmap is not submitted.") : $"{{\"id\":{map[1]},\"set_id\":{map[2]},\"status\":{map[3]}}}";
                return map == null ? 404 : 200;
            }

            Match scores = Regex.Match(path, @"^/beatmaps/(\d+)/scores$");
            if (scores.Success && request.HttpMethod == "GET")
            {
                json = "{\"scores\":[" + string.Join(",", table("scores.txt", 17).Where(r => r[0] == scores.Groups[1].Value).Select(r =>
                    $"{{\"id\":{r[1]},\"user\":{{\"id\":{r[2]},\"name\":{quote(r[3])}}},\"mode\":{r[4]},\"mods\":{r[5]},\"total_score\":{r[6]},\"max_combo\":{r[7]}," +
                    $"\"n300\":{r[8]},\"n100\":{r[9]},\"n50\":{r[10]},\"nMiss\":{r[11]},\"nGeki\":{r[12]},\"nKatu\":{r[13]},\"passed\":{r[14]},\"perfect\":{r[15]},\"submitted_at\":{quote(r[16])}}}")) + "]}";
                return 200;
            }

            // A submitted score joins the map's scores as the user of the headers made it, numbered after the last one.
            if (scores.Success && request.HttpMethod == "POST")
            {
                XElement score = body(request);
                List<string[]> kept = table("scores.txt", 17);
                int id = kept.Count == 0 ? 1 : kept.Max(r => int.Parse(r[1])) + 1;
                kept.Add(new[] { scores.Groups[1].Value, id.ToString(), userId, clean(user) }.Concat(new[] { "mode", "mods", "total_score", "max_combo",
                    "n300", "n100", "n50", "nMiss", "nGeki", "nKatu", "passed", "perfect", "submitted_at" }.Select(field => clean(score.Element(field).Value))).ToArray());
                save("scores.txt", kept);
                json = $"{{\"id\":{id}}}";
                return 200;
            }

            Match route = Regex.Match(path, @"^/beatmapsets/(\d+)(/nominations|/status|/metadata)?$");
            string set = route.Groups[1].Value;
            List<string[]> sets = table("sets.txt", 6), nominations = table("nominations.txt", 3);
            string[] meta = sets.Find(r => r[0] == set) ?? new[] { set, "0", "0", "0", string.Empty, string.Empty };
            switch (route.Success ? request.HttpMethod + " " + route.Groups[2].Value : null)
            {
                case "GET ":
                    json = $"{{\"offset\":{meta[1]},\"language\":{meta[2]},\"genre\":{meta[3]},\"tags\":{quote(meta[4])},\"display_title\":{quote(meta[5])}}}";
                    return 200;
                case "GET /nominations":
                    json = "[" + string.Join(",", nominations.Where(n => n[0] == set).Select(n => $"{{\"user\":{{\"id\":{n[1]},\"name\":{quote(n[2])}}}}}")) + "]";
                    return 200;
                case "POST /nominations":
                    if (nominations.Any(n => n[0] == set && n[2] == user))
                    {
                        json = error("You have already nominated this beatmap set.");
                        return 400;
                    }
                    nominations.Add(new[] { set, userId, clean(user) });
                    break;
                case "DELETE /nominations":
                    nominations.RemoveAll(n => n[0] == set);
                    break;
                case "POST /status":
                    string status = body(request).Element("status").Value;
                    maps.FindAll(m => m[2] == set).ForEach(m => m[3] = status);
                    break;
                case "POST /metadata":
                    XElement update = body(request);
                    sets.Remove(meta);
                    sets.Add(new[] { set, update.Element("offset").Value, update.Element("language").Value, update.Element("genre").Value,
                        clean(update.Element("tags").Value), clean(update.Element("display_title").Value) });
                    break;
                default:
                    json = error("Not found.");
                    return 404;
            }
            save("beatmaps.txt", maps);
            save("sets.txt", sets);
            save("nominations.txt", nominations);
            json = "{}";
            return 200;
        }

        /// <summary>
        /// The sign-in (a stand-in: its page signs in the first user of users.txt at once and sends the browser back to
        /// redirect_uri with a code) and the web API v2 as that user: POST /oauth/token (an authorization_code or
        /// refresh_token grant) gives tokens; with "Authorization: Bearer <token>", GET /api/v2/me/<mode>,
        /// /api/v2/beatmaps/lookup?checksum= and /api/v2/beatmaps/<id>/scores?mode=osu|taiko|fruits|mania (best first).
        /// A bad grant or token is 401.
        /// </summary>
        private int lazer(HttpListenerRequest request, string path, out string json)
        {
            List<string[]> users = table("users.txt", 9);
            lock (grants)
            {
                if (path == "/oauth/authorize")
                {
                    string code = Guid.NewGuid().ToString("N");
                    grants["code:" + code] = users.Count > 0 ? users[0][0] : null;
                    json = request.QueryString["redirect_uri"] + "?code=" + code;
                    return 302;
                }
                if (path == "/oauth/token")
                {
                    Dictionary<string, string> form = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd().Split('&').Select(f => f.Split(new[] { '=' }, 2))
                        .ToDictionary(f => Uri.UnescapeDataString(f[0]), f => f.Length > 1 ? Uri.UnescapeDataString(f[1]) : string.Empty);
                    form.TryGetValue("grant_type", out string type);
                    string grant = type == "refresh_token" ? "refresh:" + (form.TryGetValue("refresh_token", out string refreshToken) ? refreshToken : null) : "code:" + (form.TryGetValue("code", out string code) ? code : null);
                    if (!grants.TryGetValue(grant, out string userId) || userId == null)
                    {
                        json = "{\"error\":\"invalid_grant\"}";
                        return 401;
                    }
                    grants.Remove(grant);
                    string access = Guid.NewGuid().ToString("N"), refresh = Guid.NewGuid().ToString("N");
                    grants["access:" + access] = userId;
                    grants["refresh:" + refresh] = userId;
                    json = $"{{\"access_token\":\"{access}\",\"refresh_token\":\"{refresh}\",\"expires_in\":86400,\"token_type\":\"Bearer\"}}";
                    return 200;
                }
                string authorization = request.Headers["Authorization"] ?? string.Empty;
                if (!authorization.StartsWith("Bearer ") || !grants.TryGetValue("access:" + authorization.Substring(7), out string me))
                {
                    json = "{\"error\":\"unauthorized\"}";
                    return 401;
                }
                string[] user = users.Find(u => u[0] == me);
                if (path.StartsWith("/api/v2/me/") && user != null)
                {
                    json = $"{{\"id\":{user[0]},\"username\":{quote(user[1])},\"avatar_url\":{quote("/a/" + user[0])},\"statistics\":{{\"global_rank\":{user[2]},\"pp\":{user[3]}," +
                        $"\"hit_accuracy\":{user[4]},\"play_count\":{user[5]},\"ranked_score\":{user[6]},\"total_score\":{user[7]},\"level\":{{\"current\":{user[8]}}}}}}}";
                    return 200;
                }
            }
            if (path == "/api/v2/beatmaps/lookup")
            {
                string[] map = table("beatmaps.txt", 4).Find(m => m[0] == request.QueryString["checksum"]);
                json = map == null ? error("Not found.") : $"{{\"id\":{map[1]},\"beatmapset_id\":{map[2]},\"checksum\":{quote(map[0])}}}";
                return map == null ? 404 : 200;
            }
            Match scores = Regex.Match(path, @"^/api/v2/beatmaps/(\d+)/scores$");
            if (scores.Success)
            {
                string mode = Array.IndexOf(new[] { "osu", "taiko", "fruits", "mania" }, request.QueryString["mode"] ?? "osu").ToString();
                json = "{\"scores\":[" + string.Join(",", table("scores.txt", 17).Where(r => r[0] == scores.Groups[1].Value && r[4] == mode).OrderByDescending(r => long.Parse(r[6]))
                    .Select(r => $"{{\"id\":{r[1]},\"user\":{{\"id\":{r[2]},\"username\":{quote(r[3])}}},\"total_score\":{r[6]},\"max_combo\":{r[7]}}}")) + "]}";
                return 200;
            }
            json = error("Not found.");
            return 404;
        }

        private static XElement body(HttpListenerRequest request)
        {
            using (MemoryStream data = new MemoryStream())
            {
                request.InputStream.CopyTo(data);
                return XElement.Load(JsonReaderWriterFactory.CreateJsonReader(data.ToArray(), XmlDictionaryReaderQuotas.Max));
            }
        }

        public void Dispose() => listener.Close();
    }
}

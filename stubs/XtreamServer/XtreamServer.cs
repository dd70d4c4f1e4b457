// Small working replacement of the Xtream-style IPTV server: on 127.0.0.1 at the port given on its
// command line, it answers player_api.php's get_simple_data_table for the accounts and programmes of
// data.json, and serves the blank placeholder images of images/. The tests start it in-process.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;

public static class XtreamServer
{
    public static void Main(string[] args)
    {
        Start(int.Parse(args[0]));
        Console.WriteLine("Xtream stub server on http://127.0.0.1:" + args[0] + "/");
        Thread.Sleep(Timeout.Infinite);
    }

    public static HttpListener Start(int port)
    {
        JsonNode data = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data.json")));
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        Task.Run(() =>
        {
            while (listener.IsListening)
            {
                try
                {
                    Answer(listener.GetContext(), data);
                }
                catch (Exception) when (!listener.IsListening)
                {
                }
            }
        });
        return listener;
    }

    private static void Answer(HttpListenerContext context, JsonNode data)
    {
        var query = context.Request.QueryString;
        byte[] body = new byte[0];
        if (context.Request.Url.AbsolutePath == "/player_api.php")
        {
            JsonObject answer = new JsonObject { ["user_info"] = new JsonObject { ["auth"] = 0 } };
            if ((string)data["accounts"][query["username"] ?? ""] == query["password"] && query["password"] != null)
            {
                JsonArray listings = new JsonArray();
                foreach (JsonNode programme in data["epg"][query["stream_id"] ?? ""]?.AsArray() ?? new JsonArray())
                {
                    listings.Add(new JsonObject
                    {
                        ["title"] = Convert.ToBase64String(Encoding.UTF8.GetBytes((string)programme["title"])),
                        ["start"] = (string)programme["start"],
                        ["end"] = (string)programme["end"],
                        ["has_archive"] = DateTime.Parse((string)programme["end"]) < DateTime.Now ? 1 : 0
                    });
                }
                answer = new JsonObject { ["epg_listings"] = listings };
            }
            body = Encoding.UTF8.GetBytes(answer.ToJsonString());
            context.Response.ContentType = "application/json";
        }
        else
        {
            string file = Path.Combine(AppContext.BaseDirectory, "images", Path.GetFileName(context.Request.Url.AbsolutePath));
            if (File.Exists(file))
            {
                body = File.ReadAllBytes(file);
            }
            else
            {
                context.Response.StatusCode = 404;
            }
        }
        context.Response.OutputStream.Write(body);
        context.Response.Close();
    }
}

// Stand-in for the configuration CDN the client downloads its configuration files from, and for the
// A/B test groups the real server puts users in. It serves, over HTTP on 127.0.0.1 (port from the
// GOLF_CONFIG_PORT environment variable, default 7780), the files of a folder (GOLF_CONFIG_FOLDER,
// default the "config" folder beside the program): latest.txt holds the newest configuration version,
// <version>/ holds that version's files. A/B groups come from GOLF_ABTESTS ("test=group,test=group").
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using golf;

public static class ConfigStandIn
{
    public const int DefaultPort = 7780;
    public const string DefaultAbTests = "tier_fees=low_fees,shop_deal_revamp=revamp";

    private static string folder;

    public static void Start()
    {
        string portSetting = Environment.GetEnvironmentVariable("GOLF_CONFIG_PORT");
        int port = string.IsNullOrEmpty(portSetting) ? DefaultPort : int.Parse(portSetting);
        folder = Environment.GetEnvironmentVariable("GOLF_CONFIG_FOLDER") ?? Path.Combine(AppContext.BaseDirectory, "config");

        HttpListener listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        try
        {
            listener.Start();
        }
        catch (HttpListenerException e)
        {
            Console.WriteLine("configuration files not served, port " + port + ": " + e.Message);
            return;
        }
        Console.WriteLine("configuration files served on http://127.0.0.1:" + port + "/ from " + folder);

        Thread thread = new Thread(() => Serve(listener));
        thread.IsBackground = true;
        thread.Start();
    }

    private static void Serve(HttpListener listener)
    {
        while (true)
        {
            HttpListenerContext context = listener.GetContext();
            string relative = Uri.UnescapeDataString(context.Request.Url.AbsolutePath).TrimStart('/');
            string path = Path.GetFullPath(Path.Combine(folder, relative));
            bool found = path.StartsWith(Path.GetFullPath(folder)) && File.Exists(path);
            Console.WriteLine("config GET /" + relative + " -> " + (found ? "200" : "404"));
            if (found)
            {
                byte[] bytes = File.ReadAllBytes(path);
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            }
            else
            {
                context.Response.StatusCode = 404;
            }
            context.Response.Close();
        }
    }

    /// <summary>The newest configuration version (latest.txt), announced in session_state.</summary>
    public static int LatestVersion()
    {
        string path = Path.Combine(folder ?? Path.Combine(AppContext.BaseDirectory, "config"), "latest.txt");
        int version;
        return File.Exists(path) && int.TryParse(File.ReadAllText(path).Trim(), out version) ? version : 0;
    }

    public static List<user_abtest> AbTests()
    {
        List<user_abtest> groups = new List<user_abtest>();
        string setting = Environment.GetEnvironmentVariable("GOLF_ABTESTS") ?? DefaultAbTests;
        foreach (string pair in setting.Split(',', StringSplitOptions.RemoveEmptyEntries))
        {
            string[] parts = pair.Split('=');
            groups.Add(new user_abtest { abtest_name = parts[0].Trim(), group_name = parts[1].Trim() });
        }
        return groups;
    }
}

/*
 * Downloads four trading-terminal files one at a time and copies each into every Experts folder
 * under the MetaQuotes Terminal directory in the user's application data. Main calls
 * UpdateRevision for each name, which removes any local copy, blocks until DownloadFile saves the
 * file in the working directory, then overwrites each destination copy.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
namespace DownLoadMT
{
    class Program
    {
        static void Main(string[] args)
        {
            UpdateRevision("TrackingMT4.ex4");
            UpdateRevision("TrackingMT4.mq4");
            UpdateRevision("TrackingMT5.ex5");
            UpdateRevision("TrackingMT5.mq5");
            // Keeps the console open until Enter is pressed.
            Console.ReadLine();
        }
        public static void UpdateRevision(string filename)
        {
            // DownloadFile opens with FileMode.CreateNew, which throws if the file already exists.
            if (File.Exists(filename))
                File.Delete(filename);
            // UPDATES_URL sets the base address; when it is unset, the built-in default is used.
            string url = $"{Environment.GetEnvironmentVariable("UPDATES_URL") ?? "https://updates.example"}/{filename}";
            DownloadFile(filename, url).Wait();
            string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "MetaQuotes", "Terminal");
            // The search is recursive, and it throws if the Terminal folder is missing.
            string[] dirs = Directory.GetDirectories(path, "Experts", SearchOption.AllDirectories);
            foreach (var dir in dirs)
            {
                string desfile = Path.Combine(dir, filename);
                if (File.Exists(desfile))
                    File.Delete(desfile);
                File.Copy(@filename, @desfile);
                Console.WriteLine(desfile);
            }
        }
        private static async Task DownloadFile(string file, string url)
        {
            HttpClientHandler ch = new HttpClientHandler();
            var httpClient = new HttpClient(ch);
            ServicePointManager.SecurityProtocol =
                SecurityProtocolType.Tls
                | SecurityProtocolType.Tls11
                | SecurityProtocolType.Tls12;
            var response = await httpClient.GetAsync(url);
            // A non-success status throws here, before any local file is created.
            response.EnsureSuccessStatusCode();
            using (var fs = new
                FileStream(@file, FileMode.CreateNew))
            {
                await response.Content.CopyToAsync(fs);
            }
        }
    }
}

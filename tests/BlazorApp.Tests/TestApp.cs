/*
 * Hosts the program in memory through WebApplicationFactory, with its SQLite connection string
 * pointing at a file in a fresh temporary folder. Its SMTP port points at a loopback listener
 * started in the constructor. A background task speaks a minimal SMTP dialogue, one client at a
 * time, and appends each message to Mails under a lock. PostForm serves tests of form pages that
 * require an antiforgery token.
 */
using System.Net.Sockets;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;

namespace BlazorApp.Tests
{
    /// <summary>
    /// The program on a database of its own in a temporary folder, with an SMTP listener that
    /// keeps every mail the program sends.
    /// </summary>
    public class TestApp : WebApplicationFactory<Program>
    {
        public string Folder { get; } = Directory.CreateTempSubdirectory("bwpm").FullName;
        public List<string> Mails { get; } = new();
        /// <summary>
        /// Port 0 lets the operating system choose a free port. ConfigureWebHost reads that port
        /// back from LocalEndpoint, which is why Start runs in the constructor.
        /// </summary>
        private readonly TcpListener smtp = new(System.Net.IPAddress.Loopback, 0);

        public TestApp()
        {
            smtp.Start();
            // Runs for the whole life of the instance; nothing awaits it.
            _ = Task.Run(ReceiveMails);
        }

        protected override void ConfigureWebHost(IWebHostBuilder builder)
        {
            builder.UseSetting("ConnectionStrings:BlazorAppContextConnection", $"Data Source={Path.Combine(Folder, "test.db")}");
            builder.UseSetting("Appsettings:SmtpPort", ((System.Net.IPEndPoint)smtp.LocalEndpoint).Port.ToString());
        }

        /// <summary>GETs a form page and POSTs the fields with its antiforgery token.</summary>
        public static async Task<HttpResponseMessage> PostForm(HttpClient client, string path, Dictionary<string, string> fields)
        {
            var html = await client.GetStringAsync(path);
            // The pattern needs the name, type and value attributes in this order. The captured
            // token is added to the fields before posting.
            fields["__RequestVerificationToken"] = Regex.Match(html, "name=\"__RequestVerificationToken\" type=\"hidden\" value=\"([^\"]+)\"").Groups[1].Value;
            return await client.PostAsync(path, new FormUrlEncodedContent(fields));
        }

        private async Task ReceiveMails()
        {
            while (true)
            {
                // Clients are served one after another, and each first gets the 220 greeting.
                using var client = await smtp.AcceptTcpClientAsync();
                using var stream = client.GetStream();
                using var reader = new StreamReader(stream);
                using var writer = new StreamWriter(stream) { AutoFlush = true, NewLine = "\r\n" };
                await writer.WriteLineAsync("220 test");
                var mail = new System.Text.StringBuilder();
                // Every other command gets 250 ok, which is enough for a sender to go on.
                for (string line; (line = await reader.ReadLineAsync()) != null;)
                {
                    if (line.StartsWith("DATA"))
                    {
                        await writer.WriteLineAsync("354 go on");
                        // The message ends at a line holding only a dot; everything before it is
                        // kept, headers included.
                        for (string data; (data = await reader.ReadLineAsync()) != ".";)
                        {
                            mail.AppendLine(data);
                        }
                        // Locked because tests read Mails from other threads.
                        lock (Mails) Mails.Add(mail.ToString());
                    }
                    else if (line.StartsWith("QUIT"))
                    {
                        await writer.WriteLineAsync("221 bye");
                        break;
                    }
                    // After DATA, this reply also acknowledges the received message.
                    await writer.WriteLineAsync("250 ok");
                }
            }
        }
    }
}

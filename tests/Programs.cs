/*
 * Helpers the end-to-end tests use to run the built programs and watch what they do. Started runs
 * one .exe under mono from the test assembly's folder, gathers its output and types lines into it.
 * Sink is an HTTP listener that records what is posted to it. Broker starts Server and EventSink,
 * waits until both print their prompt, and then subscribes three endpoints. Every wait polls every
 * 100 ms for about 30 seconds, then fails the test with what it saw.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// One of the built programs, started under mono with its own .exe.config.
    /// </summary>
    class Started : IDisposable
    {
        readonly Process process;
        readonly StringBuilder output = new StringBuilder();

        public Started(string exe, string arguments = "")
        {
            // Quotes keep a path with spaces as one argument. The arguments are appended as they
            // are, so callers quote their own.
            ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + Path.Combine(Path.GetDirectoryName(typeof(Started).Assembly.Location), exe) + "\" " + arguments);
            info.UseShellExecute = false;
            info.RedirectStandardInput = true;
            info.RedirectStandardOutput = true;
            process = Process.Start(info);
            // The handler runs on another thread while tests read Output, hence the lock. At end
            // of stream Data is null, and AppendLine then adds an empty line.
            process.OutputDataReceived += (sender, e) => { lock (output) output.AppendLine(e.Data); };
            // Reading starts only here, after the handler is attached, so no early line is lost.
            process.BeginOutputReadLine();
        }

        public string Output
        {
            get { lock (output) return output.ToString(); }
        }

        public void Type(string line)
        {
            process.StandardInput.WriteLine(line);
            // Flushing makes the line reach the program now rather than sit in the buffer.
            process.StandardInput.Flush();
        }

        public bool Exited()
        {
            // Gives false if the program is still running after 30 seconds.
            return process.WaitForExit(30000);
        }

        public void WaitFor(string text)
        {
            // The failure message includes all output gathered so far, to show what the program
            // did print.
            Assert.True(Until(() => Output.Contains(text)), "no \"" + text + "\" in:\n" + Output);
        }

        public static bool Until(Func<bool> condition)
        {
            // Checks up to 300 times, 100 ms apart. The final check after the loop lets a
            // condition that turns true at the last moment still pass.
            for (int i = 0; i < 300 && !condition(); i++)
            {
                Thread.Sleep(100);
            }
            return condition();
        }

        public void Dispose()
        {
            if (!process.HasExited)
            {
                // Only a program still running is killed, since Kill throws on one that has
                // already exited.
                process.Kill();
            }
        }
    }

    /// <summary>
    /// A subscriber of the test's own: keeps the SOAPAction and body of each message posted to it.
    /// </summary>
    class Sink : IDisposable
    {
        public const string Address = "http://localhost:8009/Sink/";
        readonly HttpListener listener = new HttpListener();
        readonly List<KeyValuePair<string, string>> received = new List<KeyValuePair<string, string>>();

        public Sink()
        {
            // HttpListener requires a prefix to end with '/', which Address does.
            listener.Prefixes.Add(Address);
            listener.Start();
            // A background thread does not keep the test process alive after the listener stops.
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    try
                    {
                        // Once the listener is closed, GetContext throws. The catch swallows that,
                        // and the loop ends because IsListening is false.
                        HttpListenerContext context = listener.GetContext();
                        string body = new StreamReader(context.Request.InputStream).ReadToEnd();
                        // The key is the full URL, a space, and the raw SOAPAction header with its
                        // quotes, so WaitFor matches substrings of both.
                        lock (received) received.Add(new KeyValuePair<string, string>(context.Request.Url + " " + context.Request.Headers["SOAPAction"], body));
                        // 202 Accepted answers one-way messages, which expect no reply body.
                        context.Response.StatusCode = 202;
                        context.Response.Close();
                    }
                    catch (Exception)
                    {
                    }
                }
            }) { IsBackground = true }.Start();
        }

        /// <summary>
        /// The body of the first message whose address and action hold both texts, and whose body holds the third.
        /// </summary>
        public string WaitFor(string path, string action, string text = "")
        {
            string found = null;
            Started.Until(() =>
            {
                // Takes the earliest match. The default empty text matches any body, so the path
                // and action alone select.
                lock (received) found = received.Where(m => m.Key.Contains(path) && m.Key.Contains(action) && m.Value.Contains(text)).Select(m => m.Value).FirstOrDefault();
                return found != null;
            });
            Assert.True(found != null, "nothing at " + path + " for " + action + " " + text);
            return found;
        }

        public void Dispose()
        {
            listener.Close();
        }
    }

    /// <summary>
    /// The Server and EventSink started, with three subscriptions in this order: one whose sink is down, EventSink's
    /// Weather and Admin, and the test's Sink.
    /// </summary>
    public class Broker : IDisposable
    {
        internal const string Wse = "http://schemas.xmlsoap.org/ws/2004/08/eventing";
        internal readonly Started Server = new Started("Server.exe");
        internal readonly Started EventSink = new Started("EventSink.exe");
        internal readonly Sink Sink = new Sink();
        internal readonly string Response;

        public Broker()
        {
            // Both programs must show their prompt, meaning their hosts are open, before any
            // Subscribe is sent.
            Server.WaitFor("Press any key");
            EventSink.WaitFor("Press any key");
            // Both addresses point where the tests expect delivery to fail. This is the first
            // subscription, so later ones show the broker goes on past it.
            Subscribe("http://localhost:8010/Down", "http://localhost:8010/Down");
            Subscribe("http://localhost:8001/EventSink/Weather", "http://localhost:8001/EventSink/Admin");
            // The paths Notify and End let Sink.WaitFor tell notifications from subscription ends.
            Response = Subscribe(Sink.Address + "Notify", Sink.Address + "End");
        }

        /// <summary>
        /// Sends the Subscribe message that the README gives.
        /// </summary>
        static string Subscribe(string notifyTo, string endTo)
        {
            return Post("http://localhost:8000/Server/SubscriptionManager", Wse + "/Subscribe",
                "<s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\" xmlns:wse=\"" + Wse + "\" xmlns:wsa=\"http://schemas.xmlsoap.org/ws/2004/08/addressing\"><s:Body><wse:Subscribe>" +
                "<wse:EndTo><wsa:Address>" + endTo + "</wsa:Address></wse:EndTo>" +
                "<wse:Delivery><wse:NotifyTo><wsa:Address>" + notifyTo + "</wsa:Address></wse:NotifyTo></wse:Delivery>" +
                "</wse:Subscribe></s:Body></s:Envelope>");
        }

        internal static string Post(string address, string action, string envelope)
        {
            using (WebClient client = new WebClient())
            {
                client.Headers["Content-Type"] = "text/xml; charset=utf-8";
                // The action is sent in quotes, as SOAP 1.1 over HTTP carries it.
                client.Headers["SOAPAction"] = "\"" + action + "\"";
                // UploadString posts the envelope and returns the reply body. An HTTP error status
                // throws WebException, which fails the test.
                return client.UploadString(address, envelope);
            }
        }

        public void Dispose()
        {
            Server.Dispose();
            EventSink.Dispose();
            Sink.Dispose();
        }
    }
}

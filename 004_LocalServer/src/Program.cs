/*
 * Hosts the Admin service and, while that host is open, sends one message for each payload size
 * typed at the console. Message ids count up from 0 in the order the lines are typed. An empty
 * line or the end of input stops the loop and closes the host. Any error, such as a line that is
 * not an integer, is printed, and the program then waits for a line before it exits.
 */
using System;
using System.ServiceModel;
using Messages.WS.Eventing;

namespace LocalServer
{
    class Program
    {
        static void Main(string[] args)
        {
            try
            {
                using (ServiceHost admin = new ServiceHost(typeof(Admin)))
                {
                    admin.Open();
                    SendingServer.SendingServer sender = new SendingServer.SendingServer();
                    Console.WriteLine("Type a payload size in bytes per message (an empty line stops)...");
                    string line;
                    // ReadLine gives null once input ends, and IsNullOrEmpty treats that like an
                    // empty line. This prevents the loop from passing null to int.Parse.
                    for (int id = 0; !string.IsNullOrEmpty(line = Console.ReadLine()); id++)
                    {
                        MessageContents contents = new MessageContents();
                        contents.DateTime = DateTime.UtcNow;
                        contents.MessageId = id.ToString();
                        // int.Parse throws on a line that is not a number. That leaves the loop
                        // and skips the Close below.
                        contents.Payload = MessageContents.CreatePayload(int.Parse(line));
                        sender.SendMessageOpenConnection(new MessageTransferRequest(contents));
                    }
                    admin.Close();
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                Console.ReadLine();
            }
        }
    }
}

/*
 * Runs the subscription and notification manager services in one console process: it opens both
 * hosts, keeps them serving until a line is entered, then closes them, and any exception is
 * printed before exit.
 */
using System;
using System.ServiceModel;
using RKiss.WSEventing;

namespace Server
{
    internal class Program
    {
        private static void Main(string[] args)
        {
            try
            {
                using (ServiceHost subscriptionHost = new ServiceHost(typeof(SubscriptionManagerService)))
                using (ServiceHost notificationHost = new ServiceHost(typeof(NotificationManagerService)))
                {
                    // If either Open throws, both hosts are still disposed, the notification host
                    // before the subscription host.
                    subscriptionHost.Open();
                    notificationHost.Open();
                    Console.WriteLine("Press any key to stop server(s)...");
                    // Blocks the main thread on console input while both hosts handle requests.
                    Console.ReadLine();
                    subscriptionHost.Close();
                    notificationHost.Close();
                }
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);
                // Holds the console open so the printed error can be read.
                Console.ReadLine();
            }
        }
    }
}

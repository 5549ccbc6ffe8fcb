using System;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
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
                // No base addresses are passed, so endpoint addresses must come from
                // configuration.
                ServiceHost subscriptionHost = new ServiceHost(typeof(SubscriptionManagerService), new Uri[0]);
                try
                {
                    ServiceHost notificationHost = new ServiceHost(typeof(NotificationManagerService), new Uri[0]);
                    // If either Open throws, the finally blocks still dispose both hosts, the
                    // notification host before the subscription host.
                    try
                    {
                        subscriptionHost.Open();
                        notificationHost.Open();
                        Console.WriteLine("Press any key to stop server(s)...");
                        Console.ReadLine();
                        subscriptionHost.Close();
                        notificationHost.Close();
                    }
                    finally
                    {
                        if (notificationHost != null)
                        {
                            ((IDisposable)notificationHost).Dispose();
                        }
                    }
                }
                finally
                {
                    if (subscriptionHost != null)
                    {
                        ((IDisposable)subscriptionHost).Dispose();
                    }
                }
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);
                // Waits for Enter so the printed error stays readable before the console closes.
                Console.ReadLine();
            }
        }
    }
}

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
                ServiceHost serviceHost = new ServiceHost(typeof(SubscriptionManagerService), new Uri[0]);
                try
                {
                    ServiceHost serviceHost2 = new ServiceHost(typeof(NotificationManagerService), new Uri[0]);
                    // If either Open throws, the finally blocks still dispose both hosts, the
                    // notification host before the subscription host.
                    try
                    {
                        serviceHost.Open();
                        serviceHost2.Open();
                        Console.WriteLine("Press any key to stop server(s)...");
                        Console.ReadLine();
                        serviceHost.Close();
                        serviceHost2.Close();
                    }
                    finally
                    {
                        if (serviceHost2 != null)
                        {
                            ((IDisposable)serviceHost2).Dispose();
                        }
                    }
                }
                finally
                {
                    if (serviceHost != null)
                    {
                        ((IDisposable)serviceHost).Dispose();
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

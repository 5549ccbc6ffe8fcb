/*
 * Hosts two one-way WCF services in one console process: one prints incoming wind reports, the
 * other prints WS-Eventing SubscriptionEnd notices in magenta. Main opens both hosts, waits for
 * Enter, then closes them, and prints any exception.
 */
using System;
using System.ServiceModel;

namespace EventSink
{
    [XmlSerializerFormat]
    [ServiceContract]
    public interface IWeather
    {
        /// <summary>
        /// IsOneWay gives the sender no reply, and the raw Message parameter lets any body arrive
        /// unparsed, matched only by Action.
        /// </summary>
        [OperationContract(
            Action="http://www.example.org/oceanwatch/WindReport",
            IsOneWay=true)]
        void WindReport(System.ServiceModel.Channels.Message request);

    }

    [XmlSerializerFormat]
    [ServiceContract]
    public interface IAdmin
    {
        [OperationContract(
            Action = "http://schemas.xmlsoap.org/ws/2004/08/eventing/SubscriptionEnd",
            IsOneWay = true)]
        void SubscriptionEnd(System.ServiceModel.Channels.Message request);
    }

    public class Weather : IWeather
    {
        public void WindReport(System.ServiceModel.Channels.Message request)
        {
            Console.WriteLine(request);
        }
    }

    public class Admin : IAdmin
    {
        public void SubscriptionEnd(System.ServiceModel.Channels.Message request)
        {
            // The colour is reset right after the write, so only this notice appears magenta.
            Console.ForegroundColor = ConsoleColor.Magenta;
            Console.WriteLine(request);
            Console.ResetColor();
        }
    }

    class Program
    {
        static void Main(string[] args)
        {
            try
            {
                // No endpoints are added in code, so each host depends on configured endpoints.
                using (ServiceHost sink = new ServiceHost(typeof(Weather)))
                using (ServiceHost admin = new ServiceHost(typeof(Admin)))
                {
                    sink.Open();
                    admin.Open();
                    Console.WriteLine("Press any key to stop server(s)...");
                    // ReadLine waits for Enter, not any key.
                    Console.ReadLine();
                    sink.Close();
                    admin.Close();
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                // Holds the error on screen until Enter.
                Console.ReadLine();
            }
        }
    }
}

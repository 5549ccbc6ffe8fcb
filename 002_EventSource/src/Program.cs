/*
 * Sends one wind report as a one-way SOAP 1.1 message to the endpoint configured under the name
 * "Notify". Main fills a WindReport from the three command-line arguments, wraps it in a Message
 * with a fixed action, and sends it through a single channel from a ChannelFactory<INotify>. A
 * failure of any step is printed, and the program then waits for a line of input before it exits.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace EventSource
{
    [ServiceContract]
    public interface INotify
    {
        /// <summary>
        /// Action "*" sends each message with the action it was created with.
        /// </summary>
        [OperationContract(Action = "*", IsOneWay = true)]
        void Notify(Message message);
    }

    class Program
    {
        static void Main(string[] args)
        {
            try
            {
                WindReport report = new WindReport();
                report.DateTime = DateTime.UtcNow;
                report.Location = args[0];
                // A speed that is not an integer throws FormatException here. Fewer than three
                // arguments throws IndexOutOfRangeException a line or two earlier. Both go to the
                // catch below.
                report.Speed = int.Parse(args[1]);
                report.Comments = args[2];
                // The endpoint comes from configuration: the Server's notification manager.
                using (ChannelFactory<INotify> factory = new ChannelFactory<INotify>("Notify"))
                {
                    factory.CreateChannel().Notify(Message.CreateMessage(MessageVersion.Soap11,
                        "http://www.example.org/oceanwatch/WindReport", report));
                    factory.Close();
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                // Keeps the console open after an error until a line is typed, so a caller must
                // send one before the process can exit.
                Console.ReadLine();
            }
        }
    }
}

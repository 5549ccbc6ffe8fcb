// Stand-in for RKiss.WSEventing, outside code that no registry serves: a small WS-Eventing
// (2004/08) broker with only what this project uses. A Subscribe keeps its NotifyTo and EndTo,
// each notification goes on to every NotifyTo, and when the subscription host closes every EndTo
// gets a SubscriptionEnd. No Unsubscribe, Renew, GetStatus, filters or expiry.
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Xml;
using System.Xml.Linq;

namespace RKiss.WSEventing
{
    [ServiceContract]
    public interface ISubscriptionManager
    {
        [OperationContract(Action = Subscription.Wse + "/Subscribe", ReplyAction = Subscription.Wse + "/SubscribeResponse")]
        Message Subscribe(Message request);
    }

    [ServiceContract]
    public interface INotificationManager
    {
        [OperationContract(Action = "*", IsOneWay = true)]
        void Notify(Message notification);
    }

    public class SubscriptionManagerService : ISubscriptionManager
    {
        public Message Subscribe(Message request)
        {
            XNamespace wse = Subscription.Wse, wsa = Subscription.Wsa;
            XElement body = (XElement)XNode.ReadFrom(request.GetReaderAtBodyContents());
            Subscription s = new Subscription();
            s.NotifyTo = (string)body.Element(wse + "Delivery").Element(wse + "NotifyTo").Element(wsa + "Address");
            s.EndTo = (string)body.Element(wse + "EndTo").Element(wsa + "Address");
            s.Manager = new XElement(wse + "SubscriptionManager",
                new XElement(wsa + "Address", request.Headers.To),
                new XElement(wsa + "ReferenceParameters", new XElement(wse + "Identifier", "uuid:" + Guid.NewGuid())));
            lock (Subscription.All)
            {
                // Every subscription ends when this host closes; the first one hooks that.
                if (Subscription.All.Count == 0)
                {
                    OperationContext.Current.Host.Closing += delegate { Subscription.EndAll(); };
                }
                Subscription.All.Add(s);
            }
            XElement response = new XElement(wse + "SubscribeResponse", s.Manager);
            return Message.CreateMessage(request.Version, Subscription.Wse + "/SubscribeResponse", response.CreateReader());
        }
    }

    public class NotificationManagerService : INotificationManager
    {
        public void Notify(Message notification)
        {
            MessageBuffer buffer = notification.CreateBufferedCopy(int.MaxValue);
            foreach (Subscription s in Subscription.Current())
            {
                Subscription.Send(s.NotifyTo, notification.Headers.Action, buffer.CreateMessage().GetReaderAtBodyContents());
            }
        }
    }

    class Subscription
    {
        public const string Wse = "http://schemas.xmlsoap.org/ws/2004/08/eventing";
        public const string Wsa = "http://schemas.xmlsoap.org/ws/2004/08/addressing";
        public static readonly List<Subscription> All = new List<Subscription>();

        public string NotifyTo;
        public string EndTo;
        public XElement Manager;

        public static Subscription[] Current()
        {
            lock (All)
            {
                return All.ToArray();
            }
        }

        public static void EndAll()
        {
            Subscription[] ended;
            lock (All)
            {
                ended = All.ToArray();
                All.Clear();
            }
            XNamespace wse = Wse;
            foreach (Subscription s in ended)
            {
                XElement end = new XElement(wse + "SubscriptionEnd", new XAttribute(XNamespace.Xmlns + "wse", Wse),
                    s.Manager, new XElement(wse + "Status", "wse:SourceShuttingDown"));
                Send(s.EndTo, Wse + "/SubscriptionEnd", end.CreateReader());
            }
        }

        /// <summary>
        /// Sends one one-way message; a subscriber that fails to take it is reported and skipped.
        /// </summary>
        public static void Send(string to, string action, XmlReader body)
        {
            ChannelFactory<INotificationManager> factory = new ChannelFactory<INotificationManager>(new BasicHttpBinding(), to);
            try
            {
                factory.CreateChannel().Notify(Message.CreateMessage(MessageVersion.Soap11, action, body));
                factory.Close();
            }
            catch (Exception e)
            {
                Console.WriteLine("Delivery to " + to + " failed: " + e.Message);
                factory.Abort();
            }
        }
    }
}

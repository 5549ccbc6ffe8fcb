using System.ServiceModel;
using Messages.WS.Eventing;

namespace SendingServer
{
    public class SendingServer
    {
        /// <summary>
        /// Static, so each new SendingServer replaces the factory shared by every instance.
        /// </summary>
        static ChannelFactory<IMessageSending> channelNotification;

        public void SendMessage(MessageTransferRequest message)
        {
            // A fresh factory per message reads the "Notify" endpoint configuration each time and
            // is disposed afterwards.
            using (ChannelFactory<IMessageSending> cf = new ChannelFactory<IMessageSending>("Notify"))
            {
                cf.Open();
                IMessageSending channel = cf.CreateChannel();
                	
                channel.SendMessage(message);
                cf.Close();
            }
        }
        public SendingServer()
        { 
               // Opened once here so SendMessageOpenConnection can reuse it without per-call
               // setup.
               channelNotification = new ChannelFactory<IMessageSending>("Notify");
   	           channelNotification.Open();
        }
       
        public void SendMessageOpenConnection(MessageTransferRequest message)
        {
            // Channels created here are never closed.
            IMessageSending channel = channelNotification.CreateChannel();
            channel.SendMessage(message);        
        }
    }
}

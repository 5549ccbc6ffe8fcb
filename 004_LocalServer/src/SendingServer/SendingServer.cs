/*
 * Sends a MessageTransferRequest over the IMessageSending contract to the client endpoint named
 * Notify in configuration. SendMessage opens and closes a new factory on every call. The
 * constructor opens one shared factory, which SendMessageOpenConnection reuses, so each of its
 * calls only creates and closes a channel.
 */
using System.ServiceModel;
using Messages.WS.Eventing;

namespace SendingServer
{
    public class SendingServer
    {
        /// <summary>
        /// Opened in the constructor and kept open for the object's lifetime.
        /// </summary>
        ChannelFactory<IMessageSending> channelNotification;

        public void SendMessage(MessageTransferRequest message)
        {
            // The using block disposes the factory even if the send throws.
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
               channelNotification = new ChannelFactory<IMessageSending>("Notify");
   	           channelNotification.Open();
        }
       
        public void SendMessageOpenConnection(MessageTransferRequest message)
        {
            IMessageSending channel = channelNotification.CreateChannel();
            channel.SendMessage(message);        
            ((IClientChannel)channel).Close();
        }
    }
}

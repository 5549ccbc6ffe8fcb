/*
 * Declares the one-way contract that SendingServer uses to push a MessageTransferRequest to the
 * endpoint configured as Notify.
 */
using System.ServiceModel;
using Messages.WS.Eventing;

namespace SendingServer
{
    [ServiceContract]
    [XmlSerializerFormat]
    public interface IMessageSending
    {
        [OperationContract(Action = "http://www.example.org/test/MessageSending", IsOneWay = true)]
        void SendMessage(MessageTransferRequest request);      
    }
}

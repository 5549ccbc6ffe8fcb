/*
 * Declares a service contract with a single one-way operation, SubscriptionEnd, matched by its
 * WS-Eventing action URI.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;


namespace LocalServer
{
    [ServiceContract]
    [XmlSerializerFormat]
    public interface IAdmin
    {
        /// <summary>
        /// With IsOneWay, callers get no reply, and the whole incoming Message is handed over as
        /// received.
        /// </summary>
        [OperationContract(Action = "http://schemas.xmlsoap.org/ws/2004/08/eventing/SubscriptionEnd", IsOneWay = true)]
        void SubscriptionEnd(Message request);      
    }
    
}

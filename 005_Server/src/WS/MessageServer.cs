using System.Collections.Generic;
using System.ServiceModel;
using Messages.WS;

namespace Server.WS
{
    [ServiceContract]
    interface IMessageService
    {
        [OperationContract]
        MessageTransferResponse GetMessage(MessageTransferRequest req);
    }

    public class MessageServer : IMessageService
    {
        public delegate void MessageHandler(object source);
        public event MessageHandler MessageUpdated;

        static MessageServer m_instance = null;
        HiPerfTimer timer = new HiPerfTimer();

        List<MessageContents> m_messages = new List<MessageContents>();

        public MessageServer()
        {
            // Default set is one message with a 36 KB payload (1024 * 36 = 36864).
            Initialize(1, 1024 * 36);
        }

        /// <summary>
        /// Appends to the existing list, so calling again adds ids that repeat from 0; GetMessage
        /// then answers the newer message.
        /// </summary>
        public void Initialize(int msgs, int size)
        {
            //Generate the messages to send.
            for (int i = 0; i < msgs; i++)
            {
                MessageContents msgContents = new MessageContents();
                msgContents.MessageId = i;
                msgContents.Payload = string.Concat(Messages.WS.Eventing.MessageContents.CreatePayload(size));
                m_messages.Add(msgContents);
            }
        }

        /// <summary>
        /// Lazy creation without a lock, so two first callers on different threads can each build
        /// their own instance.
        /// </summary>
        public static MessageServer GetInstance()
        {
            if (m_instance == null)
            {
                m_instance = new MessageServer();
            }
            return m_instance;
        }

        public bool SetMessage(MessageTransferRequest req)
        {
            MessageContents msg = req.Message;
            m_messages.Add(msg);
            return true;
        }

        public MessageTransferResponse GetMessage(MessageTransferRequest req)
        {
            MessageTransferResponse response = new MessageTransferResponse();
            // The latest message with the requested MessageId, or none if no message has it.
            MessageContents msg = m_messages.FindLast(m => m.MessageId == req.message.MessageId);
            response.Message = msg;
            return response;
        }
    }
}

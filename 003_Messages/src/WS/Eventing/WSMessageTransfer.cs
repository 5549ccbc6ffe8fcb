/*
 * MessageContents turns a timestamp, a message id and an array of payload strings into custom XML
 * in one fixed namespace. A ContentLength count comes first, followed by one element per string
 * named Payload0, Payload1 and so on. WriteXml sets that count from the array before writing it,
 * and ReadXml reads the count first to know how many payload elements follow. CreatePayload builds
 * payloads of a given character total, split into 8192-character chunks. The request and response
 * contracts each carry one MessageContents as their message body.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.ServiceModel;

namespace Messages.WS.Eventing
{
    [XmlSchemaProvider(null, IsAny = true)]
    public class MessageContents : IXmlSerializable
    {
        /// <summary>
        /// ReadXml expects every element in this namespace, so both sides must use the same value.
        /// </summary>
        string _namespace = "http://www.example.org/test";
        DateTime _datetime;
        string _message_id = "-1";
        string[] _payload;
        int _contentLength;

        public DateTime DateTime
        {
            get { return _datetime; }
            set { _datetime = value; }
        }

        public string MessageId
        {
            get { return _message_id; }
            set { _message_id = value; }
        }

        public int ContentLength
        {
            get { return _contentLength; }
            set { _contentLength = value; }
        }

        public string[] Payload
        {
            get { return _payload; }
            set { _payload = value; }
        }

        public MessageContents()
        {
        }

        public System.Xml.Schema.XmlSchema GetSchema()
        {
            return (null);
        }

        public void ReadXml(XmlReader reader)
        {
            reader.ReadStartElement("MessageContents", _namespace);
            DateTime = reader.ReadElementContentAsDateTime("DateTime", _namespace);
            MessageId = reader.ReadElementString("MessageId", _namespace);
            ContentLength = reader.ReadElementContentAsInt("ContentLength", _namespace);
            // The loop below would simply not run for a negative count, so that case is rejected
            // here instead of yielding an empty payload.
            if (ContentLength < 0)
            {
                throw new XmlException("ContentLength must not be negative.");
            }
            List<string> payload = new List<string>();
            for (int i = 0; i < ContentLength; i++)
            {
                payload.Add(reader.ReadElementContentAsString("Payload" + i, _namespace));
            }
            _payload = payload.ToArray();
            // This skips any whitespace or comments after the last payload so ReadEndElement lands
            // on the closing MessageContents tag.
            reader.MoveToContent();
            reader.ReadEndElement();
        }

        public void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("mc", "MessageContents", _namespace);
            writer.WriteElementString("DateTime", _namespace, XmlConvert.ToString(DateTime,
                XmlDateTimeSerializationMode.Utc));
            writer.WriteElementString("MessageId", _namespace, MessageId);
            // The count is overwritten from the array so the written ContentLength always matches
            // the number of Payload elements that follow.
            ContentLength = Payload.Length;
            writer.WriteElementString("ContentLength", _namespace, "" + ContentLength);
            for ( int i = 0; i < ContentLength; i++)
            {
                writer.WriteElementString("Payload"+i, _namespace, Payload[i]);
            }
            writer.WriteEndElement();

            
        }

        public static string[] CreatePayload(int bytes)
        {
            // For 20000, this gives 3 strings: two of 8192 and a last one of 3616. An exact
            // multiple such as 8192 ends with an empty string, and 0 gives one empty string.
            int numberOfStrings = bytes / 8192 + 1;
            string[] payload = new string[numberOfStrings];
            if (numberOfStrings > 1)
            {
                for (int i = 0; i < numberOfStrings - 1; i++)
                {
                    payload[i] = new string('a', 8192);
                }
            }
            payload[numberOfStrings-1] = new string('a', bytes-8192*(numberOfStrings-1));
            
            return payload;
        }
    }

    /// <summary>
    /// Because the contract is unwrapped, the MessageContents element sits directly in the message
    /// body.
    /// </summary>
    [MessageContract(IsWrapped = false)]
    public class MessageTransferResponse
    {
        [MessageBodyMember]
        public MessageContents message;
        public MessageTransferResponse() { }
        public MessageTransferResponse(MessageContents report)
        {
            message = report;
        }
    }
    [MessageContract(IsWrapped = false)]
    public class MessageTransferRequest
    {
        [MessageBodyMember]
        public MessageContents message;
        public MessageTransferRequest() { }
        public MessageTransferRequest(MessageContents report)
        {
            message = report;
        }
    }
}

/*
 * In-process tests of the message types. They cover a Notify message's body written out as SOAP
 * and read back, payload chunk sizes, where ReadXml leaves its reader, MessageServer's stored
 * messages, the text forms of WS and MIP contents, XmlSerializer round trips and WindReport's XML.
 * The aliases WS and MIP pick between several MessageContents classes. The unqualified name is the
 * eventing one.
 */
using System;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.Xml;
using System.Xml.Serialization;
using Messages.WS.Eventing;
using Server.WS;
using Xunit;
using WS = Messages.WS;
using MIP = Messages.MIP;

namespace Tests
{
    public class EventingMessageContentsTests
    {
        [Fact]
        public void NotifyMessageReadsBackWhatWasWritten()
        {
            // Two payload strings make sure more than one payload chunk survives the round trip.
            MessageContents sent = new MessageContents { DateTime = new DateTime(2026, 12, 13, 8, 30, 15, DateTimeKind.Utc), MessageId = "7",
                Payload = new string[] { "first", "second" } };
            // The Notify endpoint's contract gives the message's form: XmlSerializer, unwrapped body.
            TypedMessageConverter converter = TypedMessageConverter.Create(typeof(MessageTransferRequest),
                "http://www.example.org/test/MessageSending", new XmlSerializerFormatAttribute());
            // The message is written to text and parsed back, so the read goes through the XML a
            // receiver would see, not the object in memory.
            StringWriter wire = new StringWriter();
            using (XmlWriter writer = XmlWriter.Create(wire))
            {
                converter.ToMessage(new MessageTransferRequest(sent), MessageVersion.Soap11).WriteMessage(writer);
            }
            Message arrived = Message.CreateMessage(XmlReader.Create(new StringReader(wire.ToString())), int.MaxValue, MessageVersion.Soap11);

            MessageContents read = ((MessageTransferRequest)converter.FromMessage(arrived)).message;

            // DateTime equality compares ticks and ignores Kind, so converting first keeps the
            // check true if the value comes back as local time.
            Assert.Equal(sent.DateTime, read.DateTime.ToUniversalTime());
            Assert.Equal("7", read.MessageId);
            Assert.Equal(sent.Payload, read.Payload);
        }

        [Fact]
        public void CreatePayloadSplitsInto8192CharacterChunks()
        {
            // 20000 = 8192 + 8192 + 3616. An exact 8192 gives one full chunk and then an empty
            // one.
            Assert.Equal(new[] { 8192, 8192, 3616 }, Array.ConvertAll(MessageContents.CreatePayload(20000), chunk => chunk.Length));
            Assert.Equal(new[] { 8192, 0 }, Array.ConvertAll(MessageContents.CreatePayload(8192), chunk => chunk.Length));
            // A chunk is filled with 'a'.
            Assert.Equal(new string('a', 10), MessageContents.CreatePayload(10)[0]);
        }

        /// <summary>
        /// Builds XML with MessageContents inside a wrapper w, followed by the text in after.
        /// ReadStartElement moves past the w start tag, so the reader stands at the MessageContents
        /// start, as ReadXml expects.
        /// </summary>
        static XmlReader Reader(string contentLength, string after)
        {
            XmlReader reader = XmlReader.Create(new StringReader("<w><mc:MessageContents xmlns:mc=\"http://www.example.org/test\">" +
                "<mc:DateTime>2026-12-13T08:30:15Z</mc:DateTime><mc:MessageId>1</mc:MessageId><mc:ContentLength>" + contentLength + "</mc:ContentLength>" +
                "<mc:Payload0>x</mc:Payload0></mc:MessageContents>" + after + "</w>"));
            reader.ReadStartElement("w");
            return reader;
        }

        [Fact]
        public void ReadXmlStopsAtItsOwnEndTagAndRefusesANegativeContentLength()
        {
            XmlReader reader = Reader("1", "<next/>");
            new MessageContents().ReadXml(reader);
            // The reader stands on the following sibling. So ReadXml consumed its own end tag and
            // nothing after it.
            Assert.Equal("next", reader.LocalName);

            // A ContentLength of -1 must throw XmlException.
            Assert.Throws<XmlException>(() => new MessageContents().ReadXml(Reader("-1", "")));
        }
    }

    public class MessageServerTests
    {
        static WS.MessageTransferRequest Request(int id)
        {
            return new WS.MessageTransferRequest(new WS.MessageContents { MessageId = id });
        }

        [Fact]
        public void GetMessageAnswersTheLatestMessageWithTheId()
        {
            MessageServer server = new MessageServer();
            // A new MessageServer answers id 0 with 36864 'a' characters and gives no message for
            // id 1.
            Assert.Equal(new string('a', 36864), server.GetMessage(Request(0)).Message.Payload);
            Assert.Null(server.GetMessage(Request(1)).Message);

            WS.MessageContents set = new WS.MessageContents { MessageId = 99 };
            Assert.True(server.SetMessage(new WS.MessageTransferRequest(set)));
            // Same checks identity, so the message is stored and returned by reference, not
            // copied.
            Assert.Same(set, server.GetMessage(Request(99)).Message);

            // After Initialize(2, 10), the message with id 0 carries a 10-character payload.
            server.Initialize(2, 10);
            Assert.Equal(10, server.GetMessage(Request(0)).Message.Payload.Length);
        }
    }

    public class ToStringTests
    {
        [Fact]
        public void WSAndMIPGiveIdPayloadLengthAndTimeUsage()
        {
            // The times differ by 1.5 s minus 0.25 s, which is 1.25 s.
            DateTime time0 = new DateTime(2026, 12, 13, 12, 0, 0, 250);
            DateTime time1 = new DateTime(2026, 12, 13, 12, 0, 1, 500);
            WS.MessageContents ws = new WS.MessageContents { MessageId = 3, Payload = "abcd", Time0 = time0, Time1 = time1 };
            MIP.MessageContents mip = new MIP.MessageContents { MessageId = 3, Payload = "abcd", Time0 = time0, Time1 = time1 };
            // ToString is read without parentheses, so on these types it is a property, not
            // Object's method. WS gives the 1.25 s as 1250 milliseconds, MIP as a TimeSpan. "abcd"
            // shows as its length, 4.
            Assert.Equal("Id: 3 Payload: 4 Timeusage: 1250", ws.ToString);
            Assert.Equal("Id: 3 Timeusage: 00:00:01.2500000 Payload: 4", mip.ToString);
        }
    }

    public class XmlSerializerTests
    {
        /// <summary>
        /// XmlSerializer needs a public parameterless constructor on each type, so a round trip
        /// also checks that one exists.
        /// </summary>
        static T RoundTrip<T>(T value)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            StringWriter text = new StringWriter();
            serializer.Serialize(text, value);
            return (T)serializer.Deserialize(new StringReader(text.ToString()));
        }

        [Fact]
        public void RequestAndResponseTypesRoundTrip()
        {
            Messages.MessageContents plain = new Messages.MessageContents { MessageId = "m1", Payload = "plain" };
            // The plain request exposes a field named message, the MIP request a property named
            // Message.
            Assert.Equal("plain", RoundTrip(new Messages.MessageTransferRequest(plain)).message.Payload);

            MIP.MessageContents mip = new MIP.MessageContents { MessageId = 4, Payload = "mip" };
            Assert.Equal("mip", RoundTrip(new MIP.MessageTransferRequest(mip)).Message.Payload);
            MIP.MessageTransferResponse response = new MIP.MessageTransferResponse(mip) { Status = "ok" };
            MIP.MessageTransferResponse readResponse = RoundTrip(response);
            Assert.Equal(4, readResponse.Message.MessageId);
            Assert.Equal("ok", readResponse.Status);
        }
    }

    public class WindReportTests
    {
        [Fact]
        public void WriteXmlWritesTheReportElementWithItsDateTimeInUtc()
        {
            EventSource.WindReport report = new EventSource.WindReport { DateTime = new DateTime(2026, 12, 13, 12, 0, 0, DateTimeKind.Utc),
                Location = "Bergen", Speed = 65, Comments = "gale" };
            StringWriter text = new StringWriter();
            // Leaving out the declaration makes the output just the element, so it can be compared
            // as one string.
            using (XmlWriter writer = XmlWriter.Create(text, new XmlWriterSettings { OmitXmlDeclaration = true }))
            {
                report.WriteXml(writer);
            }
            // The Z suffix shows the DateTime is written in UTC form.
            Assert.Equal("<ow:WindReport xmlns:ow=\"http://www.example.org/oceanwatch\"><ow:DateTime>2026-12-13T12:00:00Z</ow:DateTime>" +
                "<ow:Location>Bergen</ow:Location><ow:Speed>65</ow:Speed><ow:Comments>gale</ow:Comments></ow:WindReport>", text.ToString());
        }
    }
}

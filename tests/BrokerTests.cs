/*
 * End-to-end tests that run the built programs against one shared Broker fixture. The fixture has
 * the Server and EventSink running with three subscriptions. Each test drives EventSource,
 * LocalServer or SendingServer, then polls the fixture's Sink, EventSink output or Server output
 * for what arrived. ServerStopTests builds a Broker of its own, because stopping the Server ends
 * every subscription.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Messages.WS.Eventing;
using Xunit;

namespace Tests
{
    /// <summary>
    /// IClassFixture creates one Broker for all tests in this class. Received messages pile up
    /// across tests, so each test matches on text that only it sends.
    /// </summary>
    public class BrokerTests : IClassFixture<Broker>
    {
        const string Test = "http://www.example.org/test";
        readonly Broker broker;

        public BrokerTests(Broker broker)
        {
            this.broker = broker;
        }

        [Fact]
        public void SubscribeIsAnsweredWithTheSubscriptionsIdentifier()
        {
            // Response is the reply to the Sink's Subscribe. Single fails unless the reply holds
            // exactly one Identifier element.
            XElement identifier = XElement.Parse(broker.Response).Descendants(XName.Get("Identifier", Broker.Wse)).Single();
            Assert.StartsWith("uuid:", identifier.Value);
        }

        [Fact]
        public void WindReportFromEventSourceReachesEverySubscriberPastOneThatIsDown()
        {
            // The quotes keep "gale from the west" as one argument. On success EventSource exits
            // without reading input.
            using (Started source = new Started("EventSource.exe", "Bergen 65 \"gale from the west\""))
            {
                Assert.True(source.Exited());
            }
            // This text is the end of the body, closing tag included, so the three fields must
            // come last and in this order.
            string fields = "<ow:Location>Bergen</ow:Location><ow:Speed>65</ow:Speed><ow:Comments>gale from the west</ow:Comments></ow:WindReport>";
            // "Notify" matches the path of the Sink's NotifyTo address. The action carries quotes
            // because the Sink keys on the raw SOAPAction header.
            broker.Sink.WaitFor("Notify", "\"http://www.example.org/oceanwatch/WindReport\"", fields);
            broker.EventSink.WaitFor("<ow:Comments>gale from the west</ow:Comments>");
            Assert.Contains("<ow:Location>Bergen</ow:Location>", broker.EventSink.Output);
            Assert.Contains("<ow:Speed>65</ow:Speed>", broker.EventSink.Output);
            // The failing subscription is the first one, so this checks that the failure is logged
            // and that later subscribers still receive the report.
            broker.Server.WaitFor("Delivery to http://localhost:8010/Down failed");
        }

        [Fact]
        public void EventSourceReportsASpeedThatIsNotANumber()
        {
            using (Started source = new Started("EventSource.exe", "Bergen fast x"))
            {
                // After the FormatException, EventSource waits for a line; typing one lets it
                // exit.
                source.Type("");
                Assert.True(source.Exited());
                Assert.Contains("System.FormatException", source.Output);
            }
        }

        [Fact]
        public void LocalServerSendsEachTypedSizeAndTakesSubscriptionEnd()
        {
            using (Started local = new Started("LocalServer.exe"))
            {
                // Waiting for the prompt means the Admin host is open before the first size is
                // typed.
                local.WaitFor("Type a payload size");
                local.Type("20000");
                // 20000 characters split into chunks of 8192, 8192 and 3616, so the expected body
                // carries a ContentLength of 3.
                XElement contents = XElement.Parse(broker.Sink.WaitFor("Notify", Test + "/MessageSending", "<mc:ContentLength>3<"))
                    .Descendants(XName.Get("MessageContents", Test)).Single();
                Assert.Equal("0", contents.Element(XName.Get("MessageId", Test)).Value);
                // Sums every element whose name starts with Payload: 8192 + 8192 + 3616 = 20000.
                Assert.Equal(20000, contents.Elements().Where(e => e.Name.LocalName.StartsWith("Payload")).Sum(e => e.Value.Length));

                // Sends the Admin endpoint a bare SubscriptionEnd. The test then expects no
                // exception in LocalServer's output.
                Broker.Post("http://localhost:8002/LocalServer/Admin", Broker.Wse + "/SubscriptionEnd",
                    "<s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\"><s:Body><SubscriptionEnd xmlns=\"" + Broker.Wse + "\"/></s:Body></s:Envelope>");
                local.Type("");
                Assert.True(local.Exited());
                Assert.DoesNotContain("Exception", local.Output);
            }
        }

        [Fact]
        public void SendingServerSendMessageReachesTheSubscribers()
        {
            // SendingServer reads LocalServer's own configuration, in a domain of its own.
            string folder = Path.GetDirectoryName(typeof(BrokerTests).Assembly.Location);
            AppDomainSetup setup = new AppDomainSetup();
            setup.ApplicationBase = folder;
            setup.ConfigurationFile = Path.Combine(folder, "LocalServer.exe.config");
            // DoCallBack runs the static SendMessage inside the new domain, where configuration is
            // read from LocalServer.exe.config. A static method means the delegate carries no
            // target object into that domain.
            AppDomain.CreateDomain("LocalServer", null, setup).DoCallBack(SendMessage);
            // The MessageId is unique to this test, so messages from other tests cannot match.
            broker.Sink.WaitFor("Notify", Test + "/MessageSending", "<mc:MessageId>sent-by-SendMessage<");
        }

        static void SendMessage()
        {
            MessageContents contents = new MessageContents { MessageId = "sent-by-SendMessage", Payload = MessageContents.CreatePayload(10) };
            new SendingServer.SendingServer().SendMessage(new MessageTransferRequest(contents));
        }
    }

    public class ServerStopTests
    {
        [Fact]
        public void EnterStopsTheServerAndEndsEverySubscription()
        {
            using (Broker broker = new Broker())
            {
                // An empty line stops the Server. The test expects SubscriptionEnd with status
                // SourceShuttingDown to arrive both at the Sink's End address and in EventSink's
                // output.
                broker.Server.Type("");
                Assert.True(broker.Server.Exited());
                broker.Sink.WaitFor("End", Broker.Wse + "/SubscriptionEnd", "<wse:Status>wse:SourceShuttingDown</wse:Status>");
                broker.EventSink.WaitFor("<wse:Status>wse:SourceShuttingDown</wse:Status>");
            }
        }
    }
}

/*
 * Wraps one MessageContents for XmlSerializer, exposed only through the public field, which is
 * written as the element message.
 */
using System;
using System.Xml.Serialization;

namespace Messages
{

	[Serializable]
	public class MessageTransferRequest
	{
		[XmlElement]
		public MessageContents message;

		#region MessageTransferRequest : constructors

		public MessageTransferRequest ()
		{
		}

		public MessageTransferRequest (MessageContents report) : base()
		{
			message = report;
		}

		#endregion
	}

}

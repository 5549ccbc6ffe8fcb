/*
 * Wraps one MIP MessageContents as the request body for XmlSerializer; the public field and the
 * Message property read and write the same reference.
 */
using System;
using System.Xml.Serialization;

namespace Messages.MIP
{

	[Serializable]
	public class MessageTransferRequest
	{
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

		#region Properties

		[XmlElement]
		public MessageContents Message
		{
			get{ return message; }
			set{ message = value; }
		}

		#endregion
	}

}

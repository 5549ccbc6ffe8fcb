/*
 * Carries a MessageContents back with a status string for XmlSerializer; each public field has a
 * property over the same storage, and the constructor that takes contents leaves status null.
 */
using System;
using System.Xml.Serialization;

namespace Messages.MIP
{

	[Serializable]
	public class MessageTransferResponse
	{
		public MessageContents message;
		public string status;

		#region MessageTransferResponse : constructors

		public MessageTransferResponse ()
		{
		}

		public MessageTransferResponse (MessageContents report) : base()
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

		[XmlElement]
		public string Status
		{
			get{ return status; }
			set{ status = value; }
		}

		#endregion
	}

}

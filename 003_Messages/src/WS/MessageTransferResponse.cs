/*
 * Returns one WS MessageContents as a data contract, serialized through the Message property;
 * unlike the MIP response it carries no status.
 */
using System.Runtime.Serialization;

namespace Messages.WS
{
	[DataContract]
	public class MessageTransferResponse
	{
		public MessageContents message;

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

		[DataMember]
		public MessageContents Message
		{
			get{ return message; }
			set{ message = value; }
		}

		#endregion
	}
}

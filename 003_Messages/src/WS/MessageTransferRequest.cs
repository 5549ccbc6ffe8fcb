/*
 * Wraps one WS MessageContents as a data contract; only the Message property carries DataMember,
 * so the public field over the same reference is not serialized on its own.
 */
using System.Runtime.Serialization;

namespace Messages.WS
{
	[DataContract]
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

		[DataMember]
		public MessageContents Message
		{
			get{ return message; }
			set{ message = value; }
		}

		#endregion
	}
}

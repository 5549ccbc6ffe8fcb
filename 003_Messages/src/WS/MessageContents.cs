/*
 * Holds one message for DataContractSerializer: an integer id, a payload string and two
 * timestamps; the ToString data member reports the id, the payload length and the Time1 minus
 * Time0 gap in whole milliseconds from GetTimeUsage.
 */
using System;
using System.Runtime.Serialization;

namespace Messages.WS
{
	[DataContract]
	public class MessageContents
	{

		#region Properties

		[DataMember]
		public DateTime Time0
		{
			get{ return _t0; }
			set{ _t0 = value; }
		}

		[DataMember]
		public DateTime Time1
		{
			get{ return _t1; }
			set{ _t1 = value; }
		}

		[DataMember]
		public int MessageId
		{
			get{ return _message_id; }
			set{ _message_id = value; }
		}

		[DataMember]
		public string Payload
		{
			get{ return _payload; }
			set{ _payload = value; }
		}

		[DataMember]
		public string ToString
		{
			get{
				// Throws on a null Payload.
				return "Id: "+MessageId.ToString()+" Payload: "+Payload.Length+" Timeusage: "+GetTimeUsage();
			}
			// DataContractSerializer needs a setter on a data member, and this one discards the
			// incoming text.
			set{}
		}

		#endregion

		private string _namespace = "http://www.example.org/test";

		private DateTime _t0;
		private DateTime _t1;
		private int		_message_id;
		private string	_payload;

		public MessageContents ()
		{}

		/// <summary>
		/// Gets the timeusage for the transfer in ms
		/// </summary>
		/// <returns>
		/// The timeusage in ms
		/// </returns>
		private int GetTimeUsage()
		{
			// The cast truncates, so a 1234.9 ms gap gives 1234, and a Time1 earlier than Time0
			// gives a negative value.
			return (int)Time1.Subtract(Time0).TotalMilliseconds;
		}

	}
}

/*
 * Holds one message for XmlSerializer: an integer id, a payload string and two timestamps whose
 * difference, Time1 minus Time0, gives the transfer time.
 */
using System;
using System.Xml.Serialization;

namespace Messages.MIP
{

	[Serializable]
	public class MessageContents
	{

		#region Properties

		[XmlElement]
		public DateTime Time0
		{
			get{ return _t0; }
			set{ _t0 = value; }
		}

		[XmlElement]
		public DateTime Time1
		{
			get{ return _t1; }
			set{ _t1 = value; }
		}

		[XmlElement]
		public int MessageId
		{
			get{ return _message_id; }
			set{ _message_id = value; }
		}

		[XmlElement]
		public string Payload
		{
			get{ return _payload; }
			set{ _payload = value; }
		}

		[XmlElement]
		public string ToString
		{
			get{
				// If Time0 is 09:59:58.5 and Time1 is 10:00:00, this prints Timeusage:
				// 00:00:01.5000000. A null Payload throws here.
				return "Id: "+MessageId.ToString()+" Timeusage: "+ Time1.Subtract(Time0)+" Payload: "+Payload.Length;
			}
			// The empty setter lets XmlSerializer treat the property as read-write, and any text
			// it reads back is dropped.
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

	}


}

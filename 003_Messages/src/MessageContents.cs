/*
 * Holds one message for XmlSerializer with a single timestamp, a string id and a payload string;
 * unlike the MIP and WS versions it has no second time and no summary text.
 */
using System;
using System.Xml.Serialization;

namespace Messages
{

	[Serializable]
	public class MessageContents
	{
		[XmlElement]
		public DateTime DateTime
		{
			get{ return _datetime; }
			set{ _datetime = value; }
		}

		[XmlElement]
		public string MessageId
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

		private string _namespace = "http://www.example.org/test";

		private	DateTime	_datetime;
		private	string		_message_id;
		private	string		_payload;

		public MessageContents ()
		{
		}

	}

}

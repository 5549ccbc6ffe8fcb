/*
 * Holds one wind observation (time, location, speed and comments) and writes it as XML through
 * IXmlSerializable. WriteXml emits a single ow:WindReport element with four child elements, all in
 * one fixed namespace.
 */
using System;
using System.Xml;
using System.Xml.Serialization;



namespace EventSource
{
    /// <summary>
    /// With a null method name and IsAny set, the type is described as any XML content in generated
    /// schemas, so no schema method is needed.
    /// </summary>
    [XmlSchemaProvider(null, IsAny=true)]
    public class WindReport : IXmlSerializable
    {
        private DateTime _datetime;
        public DateTime DateTime
        {
            get { return _datetime; }
            set { _datetime = value; }
        }

        private string _location;
        public string Location
        {
            get { return _location; }
            set { _location = value; }
        }

        private int _speed;
        public int Speed
        {
            get { return _speed; }
            set { _speed = value; }
        }

        private string _comments;
        public string Comments
        {
            get { return _comments; }
            set { _comments = value; }
        }

        /// <summary>
        /// Used for the wrapper element and every child element.
        /// </summary>
        private string _namespace = "http://www.example.org/oceanwatch";

        public WindReport()
        {

        }

        public System.Xml.Schema.XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(System.Xml.XmlReader reader)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void WriteXml(System.Xml.XmlWriter writer)
        {
            
            // Binds the prefix "ow" to the namespace on this wrapper element.
            writer.WriteStartElement("ow", "WindReport", _namespace);
            
            // Utc mode converts the time to UTC and writes it in xs:dateTime form.
            writer.WriteElementString("DateTime", _namespace, XmlConvert.ToString(this.DateTime, XmlDateTimeSerializationMode.Utc));
            writer.WriteElementString("Location", _namespace, this.Location);
            // XmlConvert writes the number culture-invariantly, so 25 becomes "25" under any
            // locale.
            writer.WriteElementString("Speed", _namespace, XmlConvert.ToString(this.Speed));
            writer.WriteElementString("Comments", _namespace, this.Comments);
           
            writer.WriteEndElement();
            
        }
    }
}

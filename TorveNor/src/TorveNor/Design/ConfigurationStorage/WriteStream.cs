/*
 * Lets an object add named values to its own XML element, encoding each with the serializer's
 * Writer so that ids and refs are shared across the whole graph.
 */
using System.Linq;
using System.Xml.Linq;

namespace TorveNor.Design.ConfigurationStorage
{
    /// <summary>The named values an object writes in <see cref="IWritable.Save"/>; a name added twice keeps the last value.</summary>
    public class WriteStream
    {
        private readonly XElement element;
        private readonly ObjectGraphSerializer.Writer writer;

        internal WriteStream(XElement element, ObjectGraphSerializer.Writer writer)
        {
            this.element = element;
            this.writer = writer;
        }

        public void Add(string name, object value)
        {
            // Removing earlier elements of the same name first lets Save replace a member the
            // Writer already stored under that name.
            element.Elements(ObjectGraphSerializer.VALUE).Where(e => (string)e.Attribute(ObjectGraphSerializer.NAME) == name).Remove();
            XElement valueElement = new XElement(ObjectGraphSerializer.VALUE, new XAttribute(ObjectGraphSerializer.NAME, name));
            writer.Encode(valueElement, value);
            element.Add(valueElement);
        }
    }
}

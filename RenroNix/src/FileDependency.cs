/*
 * Pairs a file name, serialized as an XML attribute, with the names it depends on.
 */
using System.Xml.Serialization;

namespace RenroNix
{
    [System.Serializable]
    public class FileDependency
    {
        [XmlAttribute]
        public string FileName { get; set; }
        public string[] DependsOn { get; set; }
    }
}

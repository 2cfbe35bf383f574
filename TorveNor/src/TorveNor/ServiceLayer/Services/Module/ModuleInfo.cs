/*
 * Reads a module description from XML with XmlSerializer: public properties map to child elements,
 * and DependsOn reads a list of Module elements.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace TorveNor.ServiceLayer.Services.Module
{
    /// <summary>A module's Module.xml: its version, build and the modules it depends on.</summary>
    [XmlRoot("Module")]
    public class ModuleInfo
    {
        public string Name { get; set; }
        public string Version { get; set; }
        public DateTime CompiledOnDate { get; set; }
        public string CompiledOnServer { get; set; }
        /// <summary>
        /// Starts as an empty array, so a file without the list still leaves DependsOn non-null.
        /// </summary>
        [XmlArrayItem("Module")]
        public string[] DependsOn { get; set; } = new string[0];

        public static ModuleInfo Read(string path)
        {
            // File.OpenRead throws if the path is missing; the stream is closed even when
            // deserialization fails.
            using (Stream stream = File.OpenRead(path))
                return (ModuleInfo)new XmlSerializer(typeof(ModuleInfo)).Deserialize(stream);
        }
    }
}

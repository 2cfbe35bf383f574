using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using TorveNor.Data.ORMapper;

namespace TorveNor.Design.DataStructure
{
    /// <summary>Builds the defined types of a JSON structure.</summary>
    public static class JsonDataStructureHelper
    {
        /// <summary>Stores a DefinedDataStructure for the sample's root object and each object nested in it (named by its path)
        /// in the structure's folder, and records their ids on the structure.</summary>
        public static void GenerateDefinedTypesFromJsonStructure(JsonDataStructure jsonDataStructure)
        {
            XElement root;
            using (XmlDictionaryReader reader = JsonReaderWriterFactory.CreateJsonReader(Encoding.UTF8.GetBytes(jsonDataStructure.JsonText ?? "{}"), XmlDictionaryReaderQuotas.Max))
                root = XElement.Load(reader);
            ORM<DefinedDataStructure> orm = new ORM<DefinedDataStructure>();
            List<string> ids = new List<string>();
            foreach (string name in ObjectNames(root, jsonDataStructure.EntityName).Distinct())
            {
                DefinedDataStructure structure = new DefinedDataStructure { Id = Guid.NewGuid().ToString(), EntityName = name, EntityFolderID = jsonDataStructure.EntityFolderID };
                orm.Store(structure);
                ids.Add(structure.Id);
            }
            jsonDataStructure.DefinedDataStructureIds = ids.ToArray();
            new ORM<JsonDataStructure>().Store(jsonDataStructure);
        }

        // An array's items are named after the array.
        private static IEnumerable<string> ObjectNames(XElement element, string name)
        {
            string type = (string)element.Attribute("type");
            if (type == "object")
            {
                yield return name;
                foreach (XElement member in element.Elements())
                    foreach (string sub in ObjectNames(member, name + "." + ((string)member.Attribute("item") ?? member.Name.LocalName)))
                        yield return sub;
            }
            else if (type == "array")
                foreach (XElement item in element.Elements())
                    foreach (string sub in ObjectNames(item, name))
                        yield return sub;
        }
    }
}

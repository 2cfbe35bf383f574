using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using TorveNor.Utilities;

namespace TorveNor.ServiceLayer
{
    /// <summary>
    /// The types an instance's services exchange beyond those their contracts name: the server writes their
    /// names into the XML files of the instance's KnownTypes folder (&lt;types&gt;&lt;type&gt;name&lt;/type&gt;...),
    /// which a client reads at its start.
    /// </summary>
    public class DynamicKnownTypes
    {
        private static readonly DynamicKnownTypes instance = new DynamicKnownTypes();
        private readonly Log log = new Log("DynamicKnownTypes");

        public static DynamicKnownTypes GetInstance()
        {
            return instance;
        }

        public Type[] Types { get; private set; } = new Type[0];

        public void Initialize(string knownTypesDirectory)
        {
            List<Type> types = new List<Type>();
            foreach (string file in Directory.GetFiles(knownTypesDirectory))
                foreach (string name in XElement.Load(file).Elements().Select(e => e.Value.Trim()).Where(l => l.Length > 0))
                {
                    Type type = TypeUtilities.FindTypeByFullName(name, false);
                    if (type != null) types.Add(type);
                    else log.LogWarn("known type {0} ({1}) not found", name, Path.GetFileName(file));
                }
            Types = types.Distinct().ToArray();
        }
    }
}

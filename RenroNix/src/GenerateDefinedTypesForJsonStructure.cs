/*
 * Boot step for the portal, service host and host application that generates defined types for
 * stored JSON data structures. It fetches every JsonDataStructure and passes each one whose
 * DefinedDataStructureIds is null or empty to
 * JsonDataStructureHelper.GenerateDefinedTypesFromJsonStructure, one at a time.
 */
using TorveNor.ServiceLayer;
using TorveNor.Design.DataStructure;
using TorveNor.Data.ORMapper;
using TorveNor;
using System.Linq;

namespace RenroNix
{
    //BootInitializer to generate DefinedType for each JsonStructure
    public class GenerateDefinedTypesForJsonStructure : IBootInitializable
    {
        public void Initialize()
        {
            ORM<JsonDataStructure> ORM = new ORM<JsonDataStructure>();

            //fetch all JsonStructures from the database
            JsonDataStructure[] jsonDataStructures = ORM.Fetch(false, false);

            // A null or empty fetch result skips all work.
            if (jsonDataStructures != null && jsonDataStructures.Length > 0)
            {
                // Structures that already list defined data structure IDs are filtered out and not
                // passed to the helper again.
                jsonDataStructures = jsonDataStructures.Where(j => j.DefinedDataStructureIds == null || j.DefinedDataStructureIds.Length == 0).ToArray();
                if (jsonDataStructures != null)
                {
                    foreach (JsonDataStructure jsonDataStructure in jsonDataStructures)
                    {
                        //call GenerateDefinedTypesFromJsonStructure static method
                        JsonDataStructureHelper.GenerateDefinedTypesFromJsonStructure(jsonDataStructure);
                    }
                }
            }
        }

        public int Ordinal
        {
            get { return 1450; }
        }

        public InitializableHost[] Environments
        {
            get { return new InitializableHost[] { InitializableHost.PortalApplication, InitializableHost.ServiceHost, InitializableHost.HostApplication }; }
        }

        public InitializablePhase Phase
        {
            get
            {
                // This step reports NonInitializablePhase to the boot framework, unlike steps that
                // use PostInitializablePhase.
                return InitializablePhase.NonInitializablePhase;
            }
        }

        public string Name
        {
            get { return "Generate DefinedTypes for JsonStructures"; }
        }
    }
}

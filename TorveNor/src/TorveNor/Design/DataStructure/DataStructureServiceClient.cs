using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.Design.DataStructure
{
    /// <summary>The client of the data structure service (the defined types and enumerations the designers make).</summary>
    public class DataStructureServiceClient : ServiceClient<IDataStructureService>
    {
        public DefinedTypeInfo GetDefinedDataStructureInfo(AbstractUserContext userContext, string definitionId) { return Call(s => s.GetDefinedDataStructureInfo(userContext, definitionId)); }
        public string[] GetEnumValuesByName(AbstractUserContext userContext, string enumName) { return Call(s => s.GetEnumValuesByName(userContext, enumName)); }
        public string[] GetAllFolderEntityTypes(AbstractUserContext userContext) { return Call(s => s.GetAllFolderEntityTypes(userContext)); }
    }
}

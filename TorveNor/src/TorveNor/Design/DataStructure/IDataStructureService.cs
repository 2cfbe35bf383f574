/*
 * WCF contract for reading data structure details: a defined type's info by its definition id, the
 * value names of an enum by its name, and the names of all folder entity types.
 */
using System.ServiceModel;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.Design.DataStructure
{
    [ServiceContract]
    public interface IDataStructureService
    {
        [OperationContract] DefinedTypeInfo GetDefinedDataStructureInfo(AbstractUserContext userContext, string definitionId);
        [OperationContract] string[] GetEnumValuesByName(AbstractUserContext userContext, string enumName);
        [OperationContract] string[] GetAllFolderEntityTypes(AbstractUserContext userContext);
    }
}

using System.ServiceModel;
using TorveNor.Data.ORMapper;
using TorveNor.Design.Form;
using TorveNor.Design.Text.Cells;
using TorveNor.ServiceLayer.Services.ContextData;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.Design.Text
{
    /// <summary>Merges the inputs opened for editing (FormEditService) into a stored cells merge's layout grid.</summary>
    [AutoRegisterService("TextMergeEditService", typeof(ITextMergeEditService))]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true)]
    public class TextMergeEditService : ITextMergeEditService
    {
        public static readonly TextMergeEditService Instance = new TextMergeEditService();

        /// <summary>Null when there is no such cells merge; the inputs are the edited object's pairs (the object itself, when it holds no pairs).</summary>
        [RegisterUser]
        public CellsMergeResult DoCellsMergeWithEditingData(AbstractUserContext userContext, string cellsMergeId, string inputsContextId)
        {
            CellsMerge merge = new ORM<CellsMerge>().Fetch(cellsMergeId);
            if (merge == null)
                return null;
            DataPair inputs = FormEditService.Instance.GetEditedObject(userContext, inputsContextId);
            return new CellsMergeResult { Template = merge.Template, Data = inputs.OutputValue as DataPair[] ?? new[] { inputs } };
        }
    }
}

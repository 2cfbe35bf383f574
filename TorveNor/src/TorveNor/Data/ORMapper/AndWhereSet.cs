namespace TorveNor.Data.ORMapper
{
    /// <summary>Conditions that must all hold.</summary>
    public class AndWhereSet
    {
        public AndWhereSet(FieldWhereCondition[] conditions)
        {
            Conditions = conditions ?? new FieldWhereCondition[0];
        }

        public FieldWhereCondition[] Conditions { get; private set; }
    }
}

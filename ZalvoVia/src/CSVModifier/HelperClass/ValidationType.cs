/*
 * Names the value types a CSV field can be checked against.
 */
namespace CSVModifier.HelperClass
{
    public enum ValidationType
    {
        String,
        Boolean,
        Float,
        Integer,
        DateTime
    }
}

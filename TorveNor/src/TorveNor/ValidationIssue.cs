using System.Runtime.Serialization;

namespace TorveNor
{
	/// <summary>One problem found when an object is validated.</summary>
	[DataContract]
	public class ValidationIssue
	{
		public ValidationIssue(object source, string reason)
			: this(source, reason, null, BreakLevel.Break, null)
		{
		}

		public ValidationIssue(object source, string reason, string details, BreakLevel level, string referenceProperty)
		{
			Source = source;
			Reason = reason;
			Details = details;
			Level = level;
			ReferenceProperty = referenceProperty;
		}

		[IgnoreDataMember]
		public object Source { get; private set; }

		[DataMember]
		public string Reason { get; set; }

		[DataMember]
		public string Details { get; set; }

		[DataMember]
		public BreakLevel Level { get; set; }

		[DataMember]
		public string ReferenceProperty { get; set; }
	}
}

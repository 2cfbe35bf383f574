/*
 * Defines a fixed set of named form events as shared static values. Each event pairs a display
 * name with a flag saying whether the event changes a value. Enter is the only one created with
 * the flag false.
 */
namespace Decisions.Silverlight.UI.Core.FormDesignerModel
{
	/// <summary>
	/// Static class containing all of the Silver Form Events!
	/// </summary>
	public static class SilverFormEvents
	{
		public static SilverFormEvent Click = new SilverFormEvent("Click", true);
		public static SilverFormEvent Clear = new SilverFormEvent("Clear", true);
		public static SilverFormEvent Exit = new SilverFormEvent("Exit", true);
		public static SilverFormEvent Enter = new SilverFormEvent("Enter", false);

		/// <summary>
		/// Gets fired when dropping out of text box
		/// </summary>
		public static SilverFormEvent StoppedTyping = new SilverFormEvent("Stopped Typing", true);
        
        /// <summary>
        /// Display names can contain spaces, so the Name "Value Changed" differs from the field
        /// name ValueChanged.
        /// </summary>
        public static SilverFormEvent ValueChanged = new SilverFormEvent("Value Changed", true);
		public static SilverFormEvent SelectionChanged = new SilverFormEvent("Selection Changed", true);
		
		public static SilverFormEvent RowAdded = new SilverFormEvent("Row Added", true);
		public static SilverFormEvent RowRemoved = new SilverFormEvent("Row Removed", true);
	}

	/// <summary>
	/// A value type, so assigning an event copies its name and flag, and setting ValueChanged on a
	/// copy leaves the shared static entry unchanged.
	/// </summary>
	public struct SilverFormEvent
	{
		private string name;
		private bool valueChanged;

		public string Name { get { return name; } }
		public bool ValueChanged { get { return valueChanged; } set { valueChanged = value; } }

		public SilverFormEvent(string name, bool changesValue)
		{
			this.name = name;
			valueChanged = changesValue;
		}
	}
}

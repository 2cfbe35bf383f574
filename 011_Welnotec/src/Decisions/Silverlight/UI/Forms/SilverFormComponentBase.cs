/*
 * Common base for form components: it carries identity, naming, view name, size requests, tab
 * order and help-key settings, and reports changes through INotifyPropertyChanged. Most setters
 * store the value and call OnPropertyChanged with the property name; several first return early
 * when the value is unchanged, and some also announce related names. Read and Save here handle
 * only ComponentId, and Read gives a component that lacks one a new Guid. Size requests use NaN to
 * mean unset, and the SetMinSize and SetMaxSize switches fill or clear the min and max values from
 * the current height and width.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TorveNor.Design.ConfigurationStorage;
using System.ComponentModel;
using TorveNor.Design.Flow;
using TorveNor.Design.Properties.Attributes;
using TorveNor.Design.Properties;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor;

namespace Decisions.Silverlight.UI.Forms
{
	/// <summary>
	/// Declares the Help, Settings and Size and Tabs categories that PropertyClassification
	/// attributes here and in derived classes refer to; Help and Size and Tabs are marked collapsed
	/// and not in the dialog.
	/// </summary>
	[CategoryClassification(1001, "Help")]
    [CategoryInDialog("Help", InDialog = false, Collapsed = true)]
	[CategoryClassification(1002, "Settings")]
	[CategoryInDialog("Settings")]
	[CategoryClassification(1003, "Size and Tabs")]
	[CategoryInDialog("Size and Tabs", InDialog = false, Collapsed = true)]
	public abstract class SilverFormComponentBase : IFormComponent, INotifyPropertyChanged, IWritable
    {
		public const string COMMON_CATEGORY = "Common";


        private string mvcViewName = String.Empty;
		/// <summary>
		/// A null, empty or whitespace value falls back to the runtime type name plus View, so a
		/// SilverPart instance reads SilverPartView and each subclass gets its own name without
		/// setting anything; assigning whitespace later restores that fallback.
		/// </summary>
		public string MVCViewName
        {
            get 
			{
                if (String.IsNullOrWhiteSpace(mvcViewName))
                {
                    return String.Format("{0}View", this.GetType().Name);
                }
                return mvcViewName;
            }
            set
            {
                if (mvcViewName == value)
                    return;
                mvcViewName = value;
                this.OnPropertyChanged("MVCViewName");
            }
        }

        /// <summary>
        /// ValueObject and ControlData are plain holders whose setters raise no PropertyChanged.
        /// </summary>
        private object ThevalueObject;
        public object ValueObject
        {
            get { return ThevalueObject; }
            set { ThevalueObject = value; }
        }

        private object ThecontrolData;
        public object ControlData
        {
            get { return ThecontrolData; }
            set { ThecontrolData = value; }
        }


        

        /// <summary>
        /// These are public fields, not properties, so changes to them are not announced.
        /// </summary>
        public bool IsComponentVisible = true;
        public bool IsEnabled = true;

        #region INotifyPropertyChanged support
        // Heads up: When implementing a deriving form component, 
        // use ChangeProperty( ref fieldName, value ) 
        //  in the setter rather than using fieldName = value.

        private PropertyChangedEventHandler ThePropertyChanged;
        public event PropertyChangedEventHandler PropertyChanged
        {
            // Lock-free subscribe: read the current delegate, build the combined one, and swap it
            // in with CompareExchange only if the field still holds what was read. If another
            // thread changed the field in the meantime, the loop retries from the newer value, so
            // no subscription is lost.
            add { PropertyChangedEventHandler currentEventHandler = ThePropertyChanged;
                PropertyChangedEventHandler previousEventHandler, desiredEventHandler;
                do
                {
                    previousEventHandler = currentEventHandler;
                    desiredEventHandler = (PropertyChangedEventHandler)Delegate.Combine(previousEventHandler, value);
                    currentEventHandler = System.Threading.Interlocked.CompareExchange
                        (ref ThePropertyChanged, desiredEventHandler, previousEventHandler);
                }
                while (currentEventHandler != previousEventHandler);
            }
            // Uses the same retry loop as add, with Delegate.Remove; removing a handler that was
            // never subscribed leaves the list as it was.
            remove { PropertyChangedEventHandler currentEventHandler = ThePropertyChanged;
                PropertyChangedEventHandler previousEventHandler, desiredEventHandler;
                do
                {
                    previousEventHandler = currentEventHandler;
                    desiredEventHandler = (PropertyChangedEventHandler)Delegate.Remove(previousEventHandler, value);
                    currentEventHandler = System.Threading.Interlocked.CompareExchange
                        (ref ThePropertyChanged, desiredEventHandler, previousEventHandler);
                }
                while (currentEventHandler != previousEventHandler);
            }
        }

        /// <summary>
        /// Raises PropertyChanged with this component as the sender; does nothing when there are no
        /// subscribers.
        /// </summary>
        protected void OnPropertyChanged( string propertyName )
        {
            if (ThePropertyChanged != null)
            {
                ThePropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }


        /// <summary>
        /// Compares with Object.Equals, so two nulls count as equal and no event fires. On a real
        /// change it assigns through the ref and notifies only the names passed in, not the changed
        /// field's own name. For example, ChangeProperty(ref text, "a", "Text", "Label") with text
        /// null raises Text then Label and returns true; passing null for the names assigns the
        /// value and raises nothing.
        /// </summary>
        protected bool ChangeProperty<T>( ref T property, T value, params string[] propertiesToUpdate) 
        {
            if (Object.Equals(property, value))
                return false;
            
            property = value;
            foreach(string propertyName in propertiesToUpdate??new string[0])
                OnPropertyChanged(propertyName);

            return true;
        }

        #endregion

        #region IWritable Members


        private Guid componentId;
		[PropertyHidden]
        public Guid ComponentId
        {
            get
            {
                return componentId;
            }
			protected set
            {
                componentId = value;
            }
        }


        /// <summary>
        /// Takes ComponentId from the stream when present. If the ID is still Guid.Empty
        /// afterwards, a new Guid is generated, so a component always leaves Read with a non-empty
        /// ID; unless Save writes it back, the next Read of the same data produces a different one.
        /// </summary>
        public virtual void Read(ReadStream stream)
        {
            if (stream.ContainsValue("ComponentId"))
                this.ComponentId = stream.GetValue<Guid>("ComponentId");
            if (ComponentId == Guid.Empty)
            {
                ComponentId = Guid.NewGuid();
            }
        }

        /// <summary>
        /// Writes only ComponentId; no other setting is written by this method.
        /// </summary>
        public virtual void Save(WriteStream stream)
        {
            stream.Add("ComponentId", ComponentId);
        }

		private int tabOrder;
		[WritableValue]
		[PropertyClassification(0, "Tab Index", "Size and Tabs")]
		public virtual int TabOrder
		{
			get
			{
				return tabOrder;
			}
			set
			{
				if (tabOrder == value)
					return;
				tabOrder = value;
				OnPropertyChanged("TabOrder");
			}
		}

        private string oldName;
        private string name;
        [PropertyClassification(-10, "Name", "Settings")]
        [WritableValue]
        public virtual string ComponentName
        {
            get 
            {
                return name;
            }
            set
            {
                if (name == value)
                    return;
                // The previous name is kept in oldName only while the ComponentName notification
                // runs, and is cleared straight after.
                oldName = name;
                name = value;
                OnPropertyChanged("ComponentName");
                oldName = null;
            }
        }
		

		private bool setMinSize;
		[WritableValue]
		[PropertyClassification(0, "Set Min Size", "Size and Tabs", "Minimum")]
		public bool SetMinSize
		{
			get
			{
				return setMinSize;
			}
			// There is no equality check, so every assignment reruns this logic and raises
			// SetMinSize. Turning it on fills only the limits that are still NaN: with
			// RequestedHeight 300 and min height NaN, min height becomes 300, while an existing
			// min of 120 is kept. Turning it off resets both minimums to NaN.
			set
			{
				setMinSize = value;
				if (value)
				{
					if (Double.IsNaN(RequestedMinHeight))
						RequestedMinHeight = RequestedHeight;
					if (Double.IsNaN(RequestedMinWidth))
						RequestedMinWidth = RequestedWidth;
				}
				else
				{
					RequestedMinHeight = Double.NaN;
					RequestedMinWidth = Double.NaN;
				}
				OnPropertyChanged("SetMinSize");
			}
		}

		private bool setMaxSize;
		[WritableValue]
		[PropertyClassification(0, "Set Max Size", "Size and Tabs", "Maximum")]
		public bool SetMaxSize
		{
			get
			{
				return setMaxSize;
			}
			// Mirrors SetMinSize for the maximums: when on, NaN maximums copy the current height
			// and width; when off, both go back to NaN.
			set
			{
				setMaxSize = value;
				if (value)
				{
					if (Double.IsNaN(RequestedMaxHeight))
						RequestedMaxHeight = RequestedHeight;
					if (Double.IsNaN(RequestedMaxWidth))
						RequestedMaxWidth = RequestedWidth;
				}
				else
				{
					RequestedMaxHeight = Double.NaN;
					RequestedMaxWidth = Double.NaN;
				}
				OnPropertyChanged("SetMaxSize");
			}
		}

        
        private double requestedMinHeight = Double.NaN;
        [PropertyClassification(20, "Minimum Height", "Size and Tabs", "Minimum")]
		[PropertyHiddenByValue("SetMinSize", true, false)]
        [WritableValue]
		public virtual double RequestedMinHeight
        {
            get
            {
                return requestedMinHeight;
            }
            // NaN never equals NaN, so assigning NaN over NaN skips this early return and still
            // raises the event; the same holds in the other size setters.
            set
            {
                if (requestedMinHeight == value)
                    return;
                requestedMinHeight = value;
                OnPropertyChanged("RequestedMinHeight");
            }
        }

        private double requestedMaxHeight = Double.NaN;
        [WritableValue]
		[PropertyHiddenByValue("SetMaxSize", true, false)]
        [PropertyClassification(20, "Maximum Height", "Size and Tabs", "Maximum")]
		public virtual double RequestedMaxHeight
        {
            get
            {
                return requestedMaxHeight;
            }
            set
            {
                if (requestedMaxHeight == value)
                    return;
                requestedMaxHeight = value;
                OnPropertyChanged("RequestedMaxHeight");
            }
        }

        private double requestedHeight = Double.NaN;
		[PropertyClassification(20, "Height", "Size and Tabs")]
        [WritableValue]
		public virtual double RequestedHeight
        {
            get
            {
                return requestedHeight;
            }
            // Clamps to at least 10, so Math.Max(10, 4) gives 10, while NaN passes through
            // Math.Max unchanged and can still mark the height as unset. A change also announces
            // RequestedMinHeight and RequestedMaxHeight, so listeners bound to those names read
            // them again.
            set
            {
				value = Math.Max(10, value);
                if (requestedHeight == value)
                    return;
                requestedHeight = value;
                OnPropertyChanged("RequestedHeight");
                OnPropertyChanged("RequestedMinHeight");
                OnPropertyChanged("RequestedMaxHeight");
            }
        }



        private double availableHeight = Double.NaN;


        private double requestedMinWidth = Double.NaN;
        [PropertyClassification(10, "Minimum Width", "Size and Tabs", "Minimum")]
		[PropertyHiddenByValue("SetMinSize", true, false)]
        [WritableValue]
		public virtual double RequestedMinWidth
        {
            get
            {
                return requestedMinWidth;
            }
            set
            {
                if (requestedMinWidth == value)
                    return;
                requestedMinWidth = value;
                OnPropertyChanged("RequestedMinWidth");
            }
        }

        private double requestedMaxWidth = Double.NaN;
		[WritableValue]
		[PropertyHiddenByValue("SetMaxSize", true, false)]
		[PropertyClassification(10, "Maximum Width", "Size and Tabs", "Maximum")]
		public virtual double RequestedMaxWidth
        {
            get
            {
                return requestedMaxWidth;
            }
            set
            {
                if (requestedMaxWidth == value)
                    return;
                requestedMaxWidth = value;
                OnPropertyChanged("RequestedMaxWidth");
            }
        }

        private double requestedWidth = Double.NaN;
		[WritableValue]
		[PropertyClassification(10, "Width", "Size and Tabs")]
		public virtual double RequestedWidth
        {
            get
            {
                return requestedWidth;
            }
            // Applies the same clamp to 10 and sends the same extra min and max notifications as
            // RequestedHeight, for the width.
            set
            {
				value = Math.Max(10, value);
                if (requestedWidth == value)
                    return;
                requestedWidth = value;
                OnPropertyChanged("RequestedWidth");
                OnPropertyChanged("RequestedMinWidth");
                OnPropertyChanged("RequestedMaxWidth");
            }
        }

        private double availableWidth = Double.NaN;



        private string helpMessageKey;
        [PropertyHiddenByValue("PickHelpMessageKey", true, true)]
        [PropertyClassification(0, "Help Message Key", "Help")]
        [WritableValue]
        public string HelpMessageKey
        {
            get
            {
                return helpMessageKey;
            }
            set
            {
                helpMessageKey = value;
                OnPropertyChanged("HelpMessageKey");
            }
        }

        private bool pickHelpMessageKey;
        [WritableValue]
        [PropertyClassification(1, "Pick Help Message Key", "Help")]
        public bool PickHelpMessageKey
        {
            get
            {
                return pickHelpMessageKey;
            }
            // Also announces AllHelpMessageKeys, the name the select editor on
            // SelectedHelpMessageKey draws its choices from, so that list is read again when
            // picking is switched.
            set
            {
                pickHelpMessageKey = value;
                OnPropertyChanged("PickHelpMessageKey");
                OnPropertyChanged("AllHelpMessageKeys");
            }
        }

        private string selectedHelpMessageKey;
        [PropertyHiddenByValue("PickHelpMessageKey", true, false)]
        [WritableValue]
        [PropertyClassification(2, "Help Message Key", "Help")]
        [SelectStringEditor("AllHelpMessageKeys", SelectStringEditorType.TextAndValue, true)]
        public string SelectedHelpMessageKey
        {
            get
            {
                return selectedHelpMessageKey;
            }
            // While picking is on, the choice is copied straight into the helpMessageKey field, so
            // HelpMessageKey takes the picked value but only SelectedHelpMessageKey is announced.
            // With picking off, the selection is stored and HelpMessageKey is left alone.
            set
            {
                selectedHelpMessageKey = value;
                if (PickHelpMessageKey)
                    helpMessageKey = value;
                OnPropertyChanged("SelectedHelpMessageKey");
            }
        }

        private string[] allHelpMessageKeys;


        #endregion
    }
}

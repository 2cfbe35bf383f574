/*
 * Abstract base for form components that raises property-change notifications, keeps a component
 * id through Read and Save, and stores tab order, name, requested sizes, help-message keys and a
 * view name. The class attributes group these properties into the dialog categories named in their
 * own attributes. Turning SetMinSize or SetMaxSize on fills any still-unset bound from the current
 * requested size, and turning it off clears both bounds back to NaN. Setting
 * SelectedHelpMessageKey while PickHelpMessageKey is true also overwrites the stored help key.
 */
using System;
using System.ComponentModel;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;

namespace Decisions.Silverlight.UI.Forms {
    [CategoryInDialog("Settings")]
    [CategoryInDialog("Size and Tabs", Collapsed = true, InDialog = false)]
    [CategoryClassification(1001, "Help")]
    [CategoryClassification(1002, "Settings")]
    [CategoryClassification(1003, "Size and Tabs")]
    [CategoryInDialog("Help", Collapsed = true, InDialog = false)]
    public abstract class SilverFormComponentBase : INotifyPropertyChanged, IWritable, IFormComponent {

        public const string COMMON_CATEGORY = "Common";

        private string oldName;
        private string name;
        private int tabOrder;
        private bool setMinSize;
        private bool setMaxSize;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged only when a handler is attached, so it is a no-op for unobserved
        /// components.
        /// </summary>
        protected void OnPropertyChanged(string propertyName) {
            if (PropertyChanged != null) {
                PropertyChanged(this,
                                new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Compares with object.Equals and returns false without raising anything when the values
        /// match. Otherwise it assigns and raises one event per name passed, and the property
        /// itself is not raised unless its name is in the list. A null list counts as empty, and
        /// the return value tells the caller whether a change happened.
        /// </summary>
        protected bool ChangeProperty<T>(ref T property, T value, params string[] propertiesToUpdate) {
            if (Equals(property, value)) return false;

            property = value;

            foreach (string s in propertiesToUpdate ?? new string[0]) OnPropertyChanged(s);

            return true;
        }

        #region Custom Properties

        /// <summary>
        /// NaN means "no size requested"; SetMinSize and SetMaxSize test IsNaN to decide whether to
        /// seed a bound from the current size.
        /// </summary>
        private double requestedMinHeight = double.NaN;
        private double requestedMaxHeight = double.NaN;
        private double requestedHeight = double.NaN;
        private double requestedMinWidth = double.NaN;
        private double requestedMaxWidth = double.NaN;
        private double requestedWidth = double.NaN;
        private double availableWidth = double.NaN;
        private double availableHeight = double.NaN;
        private string mvcViewName = string.Empty;
        
        /// <summary>
        /// These are public fields, not properties, so changing them raises no PropertyChanged
        /// event.
        /// </summary>
        public bool IsComponentVisible = true;
        public bool IsEnabled = true;

       
        #endregion

        #region methods
        /// <summary>
        /// ComponentId is read only when the stream has the key. If the key is missing or holds
        /// Guid.Empty, a new Guid is generated, so after Read the id is never empty.
        /// </summary>
        public virtual void Read(ReadStream stream) {
            if(stream.ContainsValue("ComponentId")) ComponentId = stream.GetValue<Guid>("ComponentId");
            if (ComponentId == Guid.Empty) {
                ComponentId = Guid.NewGuid();
            }
        }

        

        /// <summary>
        /// Writes ComponentId only; none of the other properties are written by this method.
        /// </summary>
        public virtual void Save(WriteStream stream) {
            stream.Add("ComponentId", ComponentId);
        }

        #endregion

        #region properties
        [PropertyHidden]
        public Guid ComponentId { get; protected set; }

        [WritableValue]
        [PropertyClassification(0, "Tab Index", new[] { "Size and Tabs" })]
        public virtual int TabOrder {
            get { return tabOrder; }
            set {
                // The equality guard stops a repeated assignment from raising a redundant change
                // event.
                if (tabOrder == value) return;
                tabOrder = value;
                OnPropertyChanged("TabOrder");
            }
        }


        [PropertyClassification(-10, "Name", new[] { "Settings" })]
        [WritableValue]
        public virtual string ComponentName {
            get { return name; }
            set {
                if (name == value) return;
                // oldName holds the previous name only while the ComponentName notification runs,
                // and is reset to null afterwards.
                oldName = name;
                name = value;
                OnPropertyChanged("ComponentName");
                oldName = null;
            }
        }

        [PropertyClassification(0, "Set Min Size", new[] { "Size and Tabs", "Minimum" })]
        [WritableValue]
        public bool SetMinSize {
            get { return setMinSize; }
            set {
                // There is no equality guard, so every assignment raises SetMinSize. For example,
                // with RequestedHeight 120 and RequestedMinHeight NaN, turning it on makes the
                // minimum height 120, while an existing minimum is kept. If RequestedHeight is
                // itself NaN, the minimum stays NaN.
                setMinSize = value;
                if(value) {
                    if(double.IsNaN(RequestedMinHeight)) RequestedMinHeight = RequestedHeight;
                    if (double.IsNaN(RequestedMinWidth)) RequestedMinWidth = RequestedWidth;
                } else {
                    RequestedMinHeight = double.NaN;
                    RequestedMinWidth = double.NaN;
                }
                OnPropertyChanged("SetMinSize");
            }
        }

        [PropertyClassification(0, "Set Max Size", new[] { "Size and Tabs", "Maximum" })]
        [WritableValue]
        public bool SetMaxSize {
            get { return setMaxSize; }
            set {
                // Mirrors SetMinSize for the maximum bounds: it seeds the unset maxima from the
                // current size when turned on and resets both to NaN when turned off.
                setMaxSize = value;
                if (value) {
                    if (double.IsNaN(RequestedMaxHeight)) RequestedMaxHeight = RequestedHeight;
                    if (double.IsNaN(RequestedMaxWidth)) RequestedMaxWidth = RequestedWidth;
                } else {
                    RequestedMaxHeight = double.NaN;
                    RequestedMaxWidth = double.NaN;
                }
                OnPropertyChanged("SetMaxSize");
            }
        }

        [PropertyClassification(20, "Minimum Height", new[] { "Size and Tabs", "Minimum" })]
        [PropertyHiddenByValue("SetMinSize", true, false)]
        [WritableValue]
        public virtual double RequestedMinHeight {
            get { return requestedMinHeight; }
            set {
                // NaN never equals NaN, so assigning NaN over NaN passes this guard and still
                // raises the event.
                if (requestedMinHeight == value) return;
                requestedMinHeight = value;
                OnPropertyChanged("RequestedMinHeight");
            }
        }

        [PropertyClassification(10, "Minimum Width", new[] { "Size and Tabs", "Minimum" })]
        [PropertyHiddenByValue("SetMinSize", true, false)]
        [WritableValue]
        public virtual double RequestedMinWidth {
            get { return requestedMinWidth; }
            set {
                if (requestedMinWidth == value) return;
                requestedMinWidth = value;
                OnPropertyChanged("RequestedMinWidth");
            }
        }

        [PropertyClassification(20, "Maximum Height", new[] { "Size and Tabs", "Maximum" })]
        [PropertyHiddenByValue("SetMaxSize", true, false)]
        [WritableValue]
        public virtual double RequestedMaxHeight {
            get { return requestedMaxHeight; }
            set {
                if (requestedMaxHeight == value) return;
                requestedMaxHeight = value;
                OnPropertyChanged("RequestedMaxHeight");
            }
        }

        [PropertyClassification(10, "Maximum Width", new[] { "Size and Tabs", "Maximum" })]
        [PropertyHiddenByValue("SetMaxSize", true, false)]
        [WritableValue]
        public virtual double RequestedMaxWidth {
            get { return requestedMaxWidth; }
            set {
                if (requestedMaxWidth == value) return;
                requestedMaxWidth = value;
                OnPropertyChanged("RequestedMaxWidth");
            }
        }

        [PropertyClassification(20, "Height", new[] { "Size and Tabs" })]
        [WritableValue]
        public virtual double RequestedHeight {
            get { return requestedHeight; }
            set {
                // Clamps to at least 10; for example, 4 becomes 10. Math.Max returns NaN when
                // given NaN, so NaN is stored as is. Min and max height are raised too so that
                // bound editors re-read their values.
                value = Math.Max(10, value);
                if (requestedHeight == value) return;
                requestedHeight = value;
                OnPropertyChanged("RequestedHeight");
                OnPropertyChanged("RequestedMinHeight");
                OnPropertyChanged("RequestedMaxHeight");
            }
        }

        [PropertyClassification(10, "Width", new[] { "Size and Tabs" })]
        [WritableValue]
        public virtual double RequestedWidth {
            get { return requestedWidth; }
            set {
                // Same clamp as RequestedHeight; for example, 0 becomes 10, and the width bounds
                // are re-raised after the change.
                value = Math.Max(10, value);
                if (requestedWidth == value) return;
                requestedWidth = value;
                OnPropertyChanged("RequestedWidth");
                OnPropertyChanged("RequestedMinWidth");
                OnPropertyChanged("RequestedMaxWidth");
            }
        }

        [WritableValue]
        [PropertyClassification(0, "Help Message Key", new[] { "Help" })]
        [PropertyHiddenByValue("PickHelpMessageKey", true, true)]
        public string HelpMessageKey {
            get { return helpMessageKey; }
            set {
                // This setter has no equality guard, so every assignment raises the event.
                helpMessageKey = value;
                OnPropertyChanged("HelpMessageKey");
            }
        }

        [WritableValue]
        [PropertyClassification(1, "Pick Help Message Key", new[] { "Help" })]
        public bool PickHelpMessageKey {
            get { return pickHelpMessageKey; }
            set {
                pickHelpMessageKey = value;
                // Also raises AllHelpMessageKeys so that anything bound to that name refreshes
                // when picking is switched on or off.
                OnPropertyChanged("PickHelpMessageKey");
                OnPropertyChanged("AllHelpMessageKeys");
            }
        }

        [PropertyHiddenByValue("PickHelpMessageKey", true, false)]
        [WritableValue]
        [PropertyClassification(2, "Help Message Key", new[] { "Help" })]
        [SelectStringEditor("AllHelpMessageKeys", SelectStringEditorType.TextBox, true)]
        public string SelectedHelpMessageKey {
            get { return selectedHelpMessageKey; }
            set {
                selectedHelpMessageKey = value;
                // Writes the backing field directly, which skips the HelpMessageKey setter and its
                // notification. When picking is off, the stored help key is left untouched.
                if (PickHelpMessageKey) helpMessageKey = value;
                OnPropertyChanged("SelectedHelpMessageKey");
            }
        }

        private string helpMessageKey;
        private bool pickHelpMessageKey;
        private string selectedHelpMessageKey;
        private string[] allHelpMessageKeys;

        public string MVCViewName {
            get {
                // A null, empty or whitespace value falls back to the runtime type's name plus
                // "View". For example, a subclass named GridComponent gives "GridComponentView",
                // even after whitespace has been assigned.
                if (string.IsNullOrWhiteSpace(mvcViewName))
                    return string.Format("{0}View", GetType().Name);

                return mvcViewName;
            }
            set {
                if (mvcViewName == value) return;
                mvcViewName = value;
                OnPropertyChanged("MVCViewName");
            }
        }


        #endregion

        /// <summary>
        /// Plain auto-properties that raise no change notifications.
        /// </summary>
        public object ValueObject { get; set; }
        public object ControlData { get; set; }
    }
}

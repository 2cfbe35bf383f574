/*
 * Base for tree node models whose typed child list is exposed both as Model and as the Children
 * interface. Label and ImageURI raise PropertyChanged only when the new value differs from the
 * stored one. The style members return null or an empty string and IsSelectable returns true
 * unless a subclass overrides them.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;

namespace Decisions.Silverlight.UI.Tree
{
    public abstract class SilverNodeModelBase<TModel> : ISilverNodeModel, INotifyPropertyChanged where TModel : ISilverTreeModel
    {
        #region Fields

        TModel model;
        string label;
        string imageUri;

        #endregion

        #region Construction

        /// <summary>
        /// The model passed here is stored once and never replaced, so Children always returns the
        /// same instance.
        /// </summary>
        protected SilverNodeModelBase(TModel model)
            : base()
        {
            this.model = model;
        }

        #endregion

        #region Public Properties

        public TModel Model
        {
            [DebuggerStepThrough]
            get { return model; }
        }

        public virtual string Label
        {
            get { return label; }
            protected set
            {
                // String equality is by value, so assigning the same text again raises no
                // PropertyChanged event.
                if (label == value)
                    return;

                label = value;
                OnPropertyChanged("Label");
            }
        }

        public virtual string ImageURI
        {
            get { return imageUri; }
            set
            {
                if (imageUri == value)
                    return;

                imageUri = value;
                OnPropertyChanged("ImageURI");
            }
        }

        public ISilverNodeModel ParentNode { get; set; }

        public ISilverTreeModel Children
        {
            get { return model; }
        }

        #endregion

        #region Style

        public virtual Style Style
        {
            get { return null; }
        }

        public virtual Style LeafStyle
        {
            get { return null; }
        }

        public virtual string StyleThemeKey
        {
            get { return string.Empty; }
        }

        public virtual string LeafStyleThemeKey
        {
            get { return string.Empty; }
        }

        #endregion

        #region Events

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Copies nothing before the null check; it raises the event only when a handler is
        /// attached.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
        #region IsSelectable

        public virtual bool IsSelectable
        {
            get { return true; }
        }

        #endregion



    }
}

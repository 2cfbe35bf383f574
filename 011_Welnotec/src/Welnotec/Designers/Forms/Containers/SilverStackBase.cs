/*
 * A base class for stacked containers that collects child info through the base class's per-child
 * ReadChildInfo hook, not by parsing keys itself. BeforeRead clears Children and attaches
 * OnChildRead. Each child then read through the override is appended, and ReadComplete detaches
 * the handler. BeforeWrite copies Children into ChildrenInfo for writing. FillMode, InnerMargin
 * and OuterMargin are stored through WritableValue and raise a change notification only when their
 * value actually changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using Decisions.Silverlight.UI;
using Decisions.Silverlight.UI.Forms;

namespace Welnotec.Designers.Forms.Containers
{
    public abstract class SilverStackBase : SilverContainerBase, IBeforeRead, IReadComplete, IFormContainer, IBeforeWrite
    {
        private SilverStackFillMode fillMode;
        /// <summary>
        /// Non-null only between BeforeRead and ReadComplete.
        /// </summary>
        private Action<SilverStackChildInfo> ChildRead;
        double innerMargin = 0;
        double outerMargin = 0;
        public List<SilverStackChildInfo> Children { get; private set; }

        public SilverStackBase()
        {
            Children = new List<SilverStackChildInfo>();
        }
        public void BeforeRead()
        {
            // Clearing first means a repeated read replaces the children instead of adding to
            // them.
            Children.Clear();
            ChildRead += OnChildRead;
        }
        private void OnChildRead(SilverStackChildInfo obj)
        {
            Children.Add(obj);
        }
        public void ReadComplete()
        {
            ChildRead -= OnChildRead;
        }

        IFormComponent[] IFormContainer.Children
        {
            // Entries whose content is not an IFormComponent are left out.
            get { return Children.Select(x => x.Child).OfType<IFormComponent>().ToArray(); }
        }
        public void BeforeWrite()
        {
            ChildrenInfo = Children.ToArray();
        }

        [WritableValue()]
        [PropertyClassification(0, "Children size mode", new[] { "Layout" })]
        public SilverStackFillMode FillMode
        {
            get
            {
                return this.fillMode;
            }
            set
            {
                // Skipping equal values avoids change notifications when nothing changed.
                if (this.fillMode == value)
                {
                    return;
                }
                this.fillMode = value;
                this.OnPropertyChanged("FillMode");
            }
        }

        [WritableValue()]
        [PropertyClassification(0, "Inner Margin", new[] { "Display", "Margins" })]
        public double InnerMargin
        {
            get
            {
                return this.innerMargin;
            }
            set
            {
                // Exact double equality is used, so any differing value raises a notification, and
                // NaN always does because NaN never equals itself.
                if (this.innerMargin == value) return;
                this.innerMargin = value;
                this.OnPropertyChanged("InnerMargin");
            }
        }

        [WritableValue()]
        [PropertyClassification(1, "Outer Margin", new[] { "Display", "Margins" })]
        public double OuterMargin
        {
            get
            {
                return this.outerMargin;
            }
            set
            {
                if (this.outerMargin == value) return;
                this.outerMargin = value;
                this.OnPropertyChanged("OuterMargin");
            }
        }

        protected override void SaveChildInfo(TorveNor.Design.ConfigurationStorage.WriteStream stream, SilverContainerChildInfo child, string prefix)
        {
            // A stack child writes only the base fields and adds no keys of its own.
            base.SaveChildInfo(stream, child, prefix);
        }

        protected override void ReadChildInfo(TorveNor.Design.ConfigurationStorage.ReadStream stream, object child, string prefix)
        {
            base.ReadChildInfo(stream, child, prefix);

            // The base still reads each child, but it is added to Children only while the handler
            // is attached.
            if (ChildRead != null)
                ChildRead(new SilverStackChildInfo(child));
        }
    }
}

/*
 * A canvas container for wizard screens that keeps panel shape settings and, for each child, a
 * left and top offset on top of what the base canvas stores. Read loads the settings, while
 * SaveChildInfo and ReadChildInfo add the offsets under prefixed keys. BeforeRead, ReadChildInfo
 * and ReadComplete work together to rebuild Children: BeforeRead clears the list and subscribes to
 * ChildRead, each child read raises that event, and ReadComplete unsubscribes. IFormContainer sees
 * only the children that are form components.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Decisions.Silverlight.UI.Forms;
using TorveNor.Design.ConfigurationStorage;
using Decisions.Silverlight.UI.Utilities;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;

namespace Welnotec.Designers.Forms.Containers
{
    public class SilverWizardPanel : SilverCanvas, IBeforeRead, IReadComplete, IFormContainer
    {
        private double radius;
        private double radiusExtent;
        private bool insideCurve;
        private bool autoAdjustMargins;
        private Thickness wizardPanelBorder;
        private WizardPosition wizardPosition;
        
        public override void Read(ReadStream stream)
        {
            base.Read(stream);
            wizardPanelBorder = stream.GetValue<Thickness>("PanelBorder");
            radius = stream.GetValue<double>("Radius");
            radiusExtent = stream.GetValue<double>("Extent");
            insideCurve = stream.GetValue<bool>("InsideCurve");
            autoAdjustMargins = stream.GetValue<bool>("AutoAdjustMargins");

            try
            {
                // Any exception while reading the position leaves it at Right instead of failing
                // the whole read.
                wizardPosition = stream.GetValue<WizardPosition>("WizardPosition");
            }
            catch (Exception)
            {
                wizardPosition = WizardPosition.Right;
            }
        }

        /// <summary>
        /// Read-only view of the base BorderWidth: the setter body is empty, so assigned values are
        /// dropped.
        /// </summary>
        [PropertyHidden]
        public double WizardBorderWidth
        {
            get
            {
                return BorderWidth;
            }
            set
            {
            }
        }

        /// <summary>
        /// Mirrors the base DesignerCornerRadius; assignments are ignored in the same way.
        /// </summary>
        [PropertyHidden]
        public double WizardDesignerCornerRadius
        {
            get
            {
                return DesignerCornerRadius;
            }
            set
            {
            }
        }

        [PropertyHidden]
        public Thickness WizardPanelBorder
        {
            get
            {
                return wizardPanelBorder;
            }
            set 
            {
                wizardPanelBorder = value;
            }
        }

        [PropertyHidden]
        public double WizardRadius
        {
            get 
            {
                return radius;
            }

            set
            {
                radius = value;
            }
        }

        [PropertyHidden]
        public double WizardExtent
        {
            get
            {
                return radiusExtent;
            }
            set
            {
                radiusExtent = value;
            }
        }
        
        /// <summary>
        /// Also loaded explicitly in Read, which falls back to Right when that read throws.
        /// </summary>
        [PropertyHidden]
        [WritableValue]
        public WizardPosition WizardPosition
        {
            get
            {
                return wizardPosition;
            }
            set
            {
                wizardPosition = value;
            }
        }

        [PropertyHidden]
        public bool WizardInsideCurve
        {
            get
            {
                return insideCurve;
            }
            set 
            {
                insideCurve = value;
            }
        }

        [PropertyHidden]
        public bool WizardAutoAdjustMargins
        {
            get
            {
                return autoAdjustMargins;
            }
            set
            {
                autoAdjustMargins = value;
            }
        }

        protected override void SaveChildInfo(WriteStream stream, SilverContainerChildInfo child, string prefix)
        {
            // Offsets are written only for SilverWizardChildInfo entries, under the child prefix;
            // prefix c0 gives keys c0_left and c0_top.
            base.SaveChildInfo(stream, child, prefix);
            SilverWizardChildInfo wizChild = child as SilverWizardChildInfo;
            if (wizChild == null)
                return;
            stream.Add($"{prefix}_left", wizChild.Left);
            stream.Add($"{prefix}_top", wizChild.Top);
        }

        private event Action<SilverWizardChildInfo> ChildRead;

        protected override void ReadChildInfo(ReadStream stream, object child, string prefix)
        {
            base.ReadChildInfo(stream, child, prefix);
            // Reads the same prefixed keys SaveChildInfo writes, for every child, and wraps the
            // values with the child in a new info object.
            var left = stream.GetValue<double>($"{prefix}_left");
            var top = stream.GetValue<double>($"{prefix}_top");
            var info = new SilverWizardChildInfo(child, left, top);

            // The info reaches Children only while OnChildRead is subscribed, between BeforeRead
            // and ReadComplete; with no subscriber it is discarded.
            ChildRead?.Invoke(info);
        }

        public List<SilverWizardChildInfo> Children { get; private set; }
        public SilverWizardPanel()
	    {
		    // Created here and never reassigned, so Children is never null, even before the first
		    // read.
		    Children = new List<SilverWizardChildInfo>();;
        }

        public void BeforeRead()
        {
            // Clearing first keeps a re-read from appending to the old children. Each call
            // subscribes again, so it has to be paired with ReadComplete, or every child is added
            // once per extra subscription.
            Children.Clear();
            ChildRead += OnChildRead;
        }

        private void OnChildRead(SilverWizardChildInfo obj)
        {
            Children.Add(obj);
        }

        public void ReadComplete()
        {
            // Unsubscribing stops later child reads from changing the list.
            ChildRead -= OnChildRead;
        }

        IFormComponent[] IFormContainer.Children
        {
            // Unwraps each info to its child and keeps only those implementing IFormComponent, in
            // the order they were read.
            get { return Children.Select(x => x.Child).OfType<IFormComponent>().ToArray(); }
        }
    }
}

/*
 * A canvas-based wizard panel that adds border, curve and position settings to SilverCanvas and
 * stores a left/top position for each child. Read takes the base fields first and then its own
 * keys. A WizardPosition that cannot be read falls back to Right. Children are collected in the
 * same order as in the other containers: BeforeRead clears and attaches, ReadChildInfo reports
 * each child with its coordinates, and ReadComplete detaches. BeforeWrite copies Children into
 * ChildrenInfo. SaveChildInfo writes the coordinates under the same per-child keys that
 * ReadChildInfo reads.
 */
using System;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using Decisions.Silverlight.UI;
using Decisions.Silverlight.UI.Forms;
using System.Linq;
using System.Collections.Generic;
using System.Windows;

namespace Welnotec.Designers.Forms.Containers
{
    public class SilverWizardPanel : SilverCanvas, IBeforeRead, IReadComplete, IFormContainer, IBeforeWrite
    {  
        double radius = 0;
        double radiusExtent = 0;
        bool insideCurve = false;
        bool autoAdjustMargins = false;
        Thickness wizardPanelBorder;
        WizardPosition wizardPosition;
        /// <summary>
        /// Non-null only between BeforeRead and ReadComplete.
        /// </summary>
        private Action<SilverWizardChildInfo> ChildRead;

        public List<SilverWizardChildInfo> Children { get; private set; }

        public SilverWizardPanel()
        {
            Children = new List<SilverWizardChildInfo>();
        }

        public void BeforeRead()
        {
            Children.Clear();
            ChildRead += OnChildRead;
        }
        private void OnChildRead(SilverWizardChildInfo obj)
        {
            Children.Add(obj);
        }
        public void ReadComplete()
        {
            ChildRead -= OnChildRead;
        }

        IFormComponent[] IFormContainer.Children
        {
            get { return Children.Select(x => x.Child).OfType<IFormComponent>().ToArray(); }
        }
        public void BeforeWrite()
        {
            // ToArray copies the list, so edits made after BeforeWrite do not reach ChildrenInfo.
            ChildrenInfo = Children.ToArray();
        }

        public override void Read(ReadStream stream)
        {
            base.Read(stream);
            // These run after base.Read, so they overwrite anything assigned through the Wizard*
            // properties beforehand.
            wizardPanelBorder = stream.GetValue<Thickness>("PanelBorder");
            radius = stream.GetValue<double>("Radius");
            radiusExtent = stream.GetValue<double>("Extent");
            insideCurve = stream.GetValue<bool>("InsideCurve");
            autoAdjustMargins = stream.GetValue<bool>("AutoAdjustMargins");
            // Any exception while reading the position is caught, and the panel falls back to
            // Right instead of failing the whole read.
            try
            {
                wizardPosition = stream.GetValue<WizardPosition>("WizardPosition");
            }
            catch (System.Exception)
            {
                wizardPosition = WizardPosition.Right;
            }
            
        }

        [PropertyHidden()]
        public double WizardBorderWidth
        {
            // Assignments are ignored; the value always comes from BorderWidth.
            get { return this.BorderWidth; }
            set { }
        }

        [PropertyHidden()]
        public double WizardDesignerCornerRadius
        {
            // Assignments are ignored; the value always mirrors DesignerCornerRadius.
            get { return this.DesignerCornerRadius; }
            set { }
        }

        [PropertyHidden()]
        public Thickness WizardPanelBorder
        {
            get { return this.wizardPanelBorder; }
            set { this.wizardPanelBorder = value; }
        }

        [PropertyHidden()]
        public double WizardRadius
        {
            get { return this.radius; }
            set { this.radius = value; }
        }

        [PropertyHidden()]
        public double WizardExtent
        {
            get { return this.radiusExtent; }
            set { this.radiusExtent = value; }
        }

        /// <summary>
        /// Of the Wizard* properties, only this one carries WritableValue.
        /// </summary>
        [WritableValue]
        [PropertyHidden()]
        public WizardPosition WizardPosition
        {
            get { return this.wizardPosition; }
            set { this.wizardPosition = value; }
        }

        [PropertyHidden()]
        public bool WizardInsideCurve
        {
            get { return this.insideCurve; }
            set { this.insideCurve = value; }
        }

        [PropertyHidden()]
        public bool WizardAutoAdjustMargins
        {
            get { return this.autoAdjustMargins; }
            set { this.autoAdjustMargins = value; }
        }

        protected override void SaveChildInfo(TorveNor.Design.ConfigurationStorage.WriteStream stream, SilverContainerChildInfo child, string prefix)
        {
            base.SaveChildInfo(stream, child, prefix);

            var wizardChild = child as SilverWizardChildInfo;
            // Children without wizard info store only the base fields, and ReadChildInfo then
            // reads their left and top from absent keys.
            if (wizardChild == null)
                return;
            // For prefix "c1" the keys are c1_left and c1_top.
            stream.Add(string.Format("{0}_left", prefix), wizardChild.Left);
            stream.Add(string.Format("{0}_top", prefix), wizardChild.Top);
        }

        protected override void ReadChildInfo(TorveNor.Design.ConfigurationStorage.ReadStream stream, object child, string prefix)
        {
            base.ReadChildInfo(stream, child, prefix);

            // Coordinates are read for every child, but the child is recorded only while the
            // handler is attached.
            var left = stream.GetValue<double>(string.Format("{0}_left", prefix));
            var top = stream.GetValue<double>(string.Format("{0}_top", prefix));
            var info = new SilverWizardChildInfo(child, left, top);
            if (ChildRead != null)
                ChildRead(info);
        }
    }
}

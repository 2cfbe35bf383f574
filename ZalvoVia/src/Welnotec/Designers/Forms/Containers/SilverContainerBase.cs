/*
 * Holds the style state of form containers (background, border and corners) and saves and restores
 * their children. Background settings go through ChangeProperty with the property's name, while
 * the colour, radius and width setters raise OnPropertyChanged themselves. Save writes the base
 * data, then "children_count", then for each non-null entry of ChildrenInfo a type name, a body
 * and any subclass extras from SaveChildInfo. Read reverses this: it resolves each stored type by
 * name, reads the body as that type and passes the result to ReadChildInfo. This class never fills
 * ChildrenInfo, so a subclass must set it before Save and collect children in ReadChildInfo.
 */
using System;
using System.Linq;
using System.Windows;
using TorveNor;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using Decisions.Silverlight.UI.Forms;
using Decisions.Silverlight.UI.Utilities;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Flow;
using TorveNor.ServiceLayer.Services.Image;
using TorveNor.Utilities;

namespace Welnotec.Designers.Forms.Containers
{
    /// <summary>
    /// Base for styled containers: background, border and corners, plus saving children under
    /// indexed "child_N" keys.
    /// </summary>
    public class SilverContainerBase : SilverFormComponentBase
    {
        /// <summary>
        /// Defaults to Transparent, so a new container has no fill and TransparentBackground reads
        /// true until another type is chosen.
        /// </summary>
        SilverContainerBackgroundType backgroundType = SilverContainerBackgroundType.Transparent;
        [PropertyClassificationAttribute(2, "Transparent background", "Display", "Style")]
        [WritableValue]
        public SilverContainerBackgroundType BackgroundType
        {
            get { return backgroundType; }
            set { ChangeProperty<SilverContainerBackgroundType>(ref backgroundType, value, "BackgroundType"); }
        }

        /// <summary>
        /// Hidden from the editor, and unlike BackgroundType it has no WritableValue attribute;
        /// Read sets it only from the older "TransparentBackground" key.
        /// </summary>
        [PropertyHidden]
        public bool TransparentBackground
        {
            get
            {
                // TransparentBackground is a boolean view of BackgroundType, kept for older data
                // that stored only that flag.
                return backgroundType == SilverContainerBackgroundType.Transparent;
            }
            // For example, true from any type gives Transparent, false from Transparent gives
            // Color, and false from Image or Color changes nothing.
            set
            {
                // Setting false only switches away from Transparent; an Image background stays as
                // it is.
                if (value)
                    BackgroundType = SilverContainerBackgroundType.Transparent;
                else if (BackgroundType == SilverContainerBackgroundType.Transparent)
                    BackgroundType = SilverContainerBackgroundType.Color;
            }
        }

        /// <summary>
        /// Null means no image is chosen; the editor shows this only when BackgroundType is Image.
        /// </summary>
        ImageInfo backgroundImage = null;
        [WritableValue]
        [PropertyClassificationAttribute(3, "Background Image", "Display", "Style")]
        [PropertyHiddenByValue("BackgroundType", SilverContainerBackgroundType.Image, false)]
        public ImageInfo BackgroundImage
        {
            get{ return backgroundImage; }
            set{ ChangeProperty<ImageInfo>(ref backgroundImage, value, "BackgroundImage"); }
        }
        
        /// <summary>
        /// Image alignment defaults to Center on both axes.
        /// </summary>
        SilverContainerBackgroundAlignmentX backgroundAlignmentX = SilverContainerBackgroundAlignmentX.Center;
        [PropertyHiddenByValue("BackgroundStretch", true, true)]
        [PropertyClassificationAttribute(5, "Background Horizontal Alignment", "Display", "Style")]
        [PropertyHiddenByValue("BackgroundType", SilverContainerBackgroundType.Image, false)]
        [WritableValue]
        public SilverContainerBackgroundAlignmentX BackgroundAlignmentX
        {
            get { return backgroundAlignmentX; }
            set { ChangeProperty<SilverContainerBackgroundAlignmentX>(ref backgroundAlignmentX, value, "BackgroundAlignmentX"); }
        }

        SilverContainerBackgroundAlignmentY backgroundAlignmentY = SilverContainerBackgroundAlignmentY.Center;
        [WritableValue]
        [PropertyHiddenByValue("BackgroundStretch", true, true)]
        [PropertyHiddenByValue("BackgroundType", SilverContainerBackgroundType.Image, false)]
        [PropertyClassificationAttribute(6, "Background Vertical Alignment", "Display", "Style")]
        public SilverContainerBackgroundAlignmentY BackgroundAlignmentY
        {
            get { return backgroundAlignmentY; }
            set { ChangeProperty<SilverContainerBackgroundAlignmentY>(ref backgroundAlignmentY, value, "BackgroundAlignmentY"); }
        }

        bool backgroundStretch = false;
        [WritableValue]
        [PropertyHiddenByValue("BackgroundType", SilverContainerBackgroundType.Image, false)]
        [PropertyClassificationAttribute(4, "Background Image Stretch", "Display", "Style")]
        public bool BackgroundStretch
        {
            get { return backgroundStretch; }
            set { ChangeProperty<bool>(ref backgroundStretch, value, "BackgroundStretch"); }
        }

        [PropertyClassificationAttribute(3, "Background color", "Display", "Style")]
        [PropertyHiddenByValue("BackgroundType", SilverContainerBackgroundType.Color, false)]
        [PropertyEditor("Welnotec.Editors.ColorEditor,Welnotec.Editors, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        [WritableValue]
        public DesignerColor BackgroundDesignerColor
        {
            get => backgroundDesignerColor;
            // Unlike the background properties above, the colour setters assign the value directly
            // and raise the change on every set, even when the value is the same.
            set
            {
                backgroundDesignerColor = value;
                OnPropertyChanged("BackgroundDesignerColor");
            }
        }
        private DesignerColor backgroundDesignerColor;

        [WritableValue]
        [PropertyClassificationAttribute(1, "Border color", "Display", "Style")]
        [PropertyHiddenByValue("BorderWidth", 0.0, true)]
        [PropertyEditor("Welnotec.Editors.ColorEditor,Welnotec.Editors, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        public virtual DesignerColor BorderDesignerColor
        {
            get => borderDesignerColor;
            set
            {
                borderDesignerColor = value;
                OnPropertyChanged("BorderDesignerColor");
            }
        }

        DesignerColor borderDesignerColor;

        [PropertyClassificationAttribute(0, "Corner radius", "Display", "Style")]
        public virtual double DesignerCornerRadius
        {
            get
            {
                CornerRadius r = CornerRadius;
                // The editor shows one radius, the mean of the four corners; e.g. corners 2, 2, 6,
                // 6 show as 4, and setting 4 makes all four corners 4.
                return (r.TopLeft + r.TopRight + r.BottomLeft + r.BottomRight) / 4;
            }
            set
            {
                // A single value is applied to all four corners, so any earlier per-corner
                // differences are lost after an edit here.
                CornerRadius = new CornerRadius(value);
                OnPropertyChanged("CornerRadius");
            }
        }

        /// <summary>
        /// Hidden from the editor but written, so the four separate corner values are what is
        /// saved; DesignerCornerRadius is only the edited view.
        /// </summary>
        [PropertyHidden]
        [WritableValue]
        public virtual CornerRadius CornerRadius
        {
            get { return cornerRadius; }
            set
            {
                cornerRadius = value;
                OnPropertyChanged("CornerRadius");
            }
        }
        CornerRadius cornerRadius;

        [PropertyClassificationAttribute(0, "Border width", "Display", "Style")]
        [WritableValue]
        public virtual double BorderWidth
        {
            get => borderWidth;
            set
            {
                // An equal value returns before notifying, so setting 1.0 twice raises one change.
                if (borderWidth == value) return;
                borderWidth = value;
                OnPropertyChanged("BorderWidth");
            }
        }
        double borderWidth;

        /// <summary>
        /// Save reads this array, and null means no children. Read never writes it, so after a load
        /// it keeps whatever value it had until a subclass sets it again.
        /// </summary>
        [PropertyHidden]
        protected SilverContainerChildInfo[] ChildrenInfo { get; set; }

        public override void Save(TorveNor.Design.ConfigurationStorage.WriteStream stream)
        {
            base.Save(stream);
            // Null entries are dropped before counting, so the indices of "child_N" keys stay
            // contiguous and match children_count.
            SilverContainerChildInfo[] finalList = (this.ChildrenInfo ?? new SilverContainerChildInfo[0]).Where(c => !(c == null)).ToArray();
            // The count is written before the entries so that Read knows how many prefixes to loop
            // over.
            stream.Add("children_count", finalList.Length);
            for (int i = 0; i < finalList.Length; i++)
            {
                // The prefixes run child_0, child_1 and so on, giving keys such as "child_0__type"
                // and "child_0__body".
                string prefix = string.Format("child_{0}", i);
                SilverContainerChildInfo child = finalList[i];
                // The assembly-qualified type is stored so the child body can be rebuilt on read.
                stream.Add(String.Format("{0}__type", prefix), child.ChildType.AssemblyQualifiedName);
                stream.Add(String.Format("{0}__body", prefix), child.Child);
                // Subclasses add their own per-child fields under the same prefix.
                SaveChildInfo(stream, child, prefix);
            }
        }

        /// <summary>
        /// Does nothing here. Save calls it after the type and body keys, so an override can add
        /// more keys under the same prefix.
        /// </summary>
        protected virtual void SaveChildInfo(TorveNor.Design.ConfigurationStorage.WriteStream stream, SilverContainerChildInfo child, string prefix)
        {

        }

        public override void Read(TorveNor.Design.ConfigurationStorage.ReadStream stream)
        {
            base.Read(stream);
            // Only older data carries this key; newer data restores BackgroundType itself.
            if (stream.ContainsValue("TransparentBackground"))
                TransparentBackground = stream.GetValue<bool>("TransparentBackground");

            // A missing count is expected to read as zero, loading no children.
            int count = stream.GetValue<int>("children_count");
            // Indices 0 to count-1 match the contiguous numbering that Save writes.
            for (int i = 0; i < count; i++)
            {
                string prefix = string.Format("child_{0}", i);
                String objType = stream.GetValue<String>(String.Format("{0}__type", prefix));
                // Starts as null so that an unresolved type falls through to the skip below.
                var child = null as object;
                // Children whose type cannot be found are logged and skipped, so the rest of the
                // form still loads.
                var type = TypeUtilities.FindTypeByFullName(objType, true);
                if (type != null)
                    child = stream.GetValue(String.Format("{0}__body", prefix), type);
                else
                    log.LogWarn((object)null, "Cannot find type '{0}'", new object[] { objType });
                // A body that reads back as null is also skipped, so ReadChildInfo never receives
                // a null child, and later indices are still read.
                if (child == null)
                    continue;
                // Subclasses receive each restored child here; this base keeps none.
                ReadChildInfo(stream, child, prefix);
            }
        }

        /// <summary>
        /// Does nothing here, so a container that does not override it discards every child it
        /// reads.
        /// </summary>
        protected virtual void ReadChildInfo(TorveNor.Design.ConfigurationStorage.ReadStream stream, object child, string prefix)
        {
        }

        /// <summary>
        /// One logger is shared by every instance. It records the type names that Read could not
        /// resolve.
        /// </summary>
        static TorveNor.Log log = new TorveNor.Log(typeof(SilverContainerBase));
    }
}

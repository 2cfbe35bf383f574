/*
 * Base designer model for form containers that holds background, border and corner settings and
 * saves and loads a list of child entries. BackgroundType selects the kind of background, and the
 * PropertyHiddenByValue attributes tie the visibility of the image, alignment and color fields to
 * BackgroundType and BackgroundStretch. Save writes a count and then, for each child, its type
 * name and body under child_N keys before calling SaveChildInfo. Read walks the same keys,
 * resolves each type by name and calls ReadChildInfo, so subclasses must read and write their
 * extra data under the same prefix. Read also accepts a TransparentBackground value and maps it
 * onto BackgroundType.
 */
using Decisions.Silverlight.UI.Utilities;
using TorveNor;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using TorveNor.ServiceLayer.Services.Image;
using TorveNor.Utilities;
using System;
using System.Linq;
using System.Windows;

namespace Welnotec.Designers.Forms.Containers
{
    public class SilverContainerBase : Decisions.Silverlight.UI.Forms.SilverFormComponentBase
    {
        private ImageInfo backgroundImage = null;

        private SilverContainerBackgroundType backgroundType = SilverContainerBackgroundType.Transparent;
        private SilverContainerBackgroundAlignmentX backgroundAlignmentX = SilverContainerBackgroundAlignmentX.Center;
        private SilverContainerBackgroundAlignmentY backgroundAlignmentY = SilverContainerBackgroundAlignmentY.Center;
        private bool backgroundStretch = false;

        [WritableValue]
        [PropertyClassification(2, "Transparent background", new[] { "Display", "Style" })]
        public SilverContainerBackgroundType BackgroundType
        {
            get { return this.backgroundType; }
            set { ChangeProperty(ref this.backgroundType, value, new[] { "BackgroundType" }); }
        }

        /// <summary>
        /// Boolean view of BackgroundType that is hidden in the grid and has no field of its own.
        /// </summary>
        [PropertyHidden]
        public bool TransparentBackground
        {
            get { return this.backgroundType == SilverContainerBackgroundType.Transparent; }
            set
            {
                if (value)
                {
                    this.BackgroundType = SilverContainerBackgroundType.Transparent;
                }
                else
                {
                    // Clearing transparency picks Color only when the current type is Transparent,
                    // so an Image background stays an Image.
                    if (this.BackgroundType == SilverContainerBackgroundType.Transparent )
                        this.BackgroundType = SilverContainerBackgroundType.Color;
                }
            }
        }

        [PropertyClassification(3, "Background Image", new[] { "Display", "Style" })]
        [PropertyHiddenByValue("BackgroundType", SilverContainerBackgroundType.Image, false)]
        [WritableValue]
        public ImageInfo BackgroundImage
        {
            get { return this.backgroundImage; }
            set { ChangeProperty(ref this.backgroundImage, value, new[] { "BackgroundImage" }); }
        }
        [PropertyClassification(5, "Background Horizontal Alignment", new[] { "Display", "Style" })]
        [PropertyHiddenByValue("BackgroundStretch", true, true)]
        [PropertyHiddenByValue("BackgroundType", SilverContainerBackgroundType.Image, false)]
        [WritableValue]
        public SilverContainerBackgroundAlignmentX BackgroundAlignmentX
        {
            get { return this.backgroundAlignmentX; }
            set { ChangeProperty(ref this.backgroundAlignmentX, value, new[] { "BackgroundAlignmentX" }); }
        }

        [PropertyClassification(6, "Background Vertical Alignment", new[] { "Display", "Style" })]
        [PropertyHiddenByValue("BackgroundStretch", true, true)]
        [WritableValue]
        [PropertyHiddenByValue("BackgroundType", SilverContainerBackgroundType.Image, false)]
        public SilverContainerBackgroundAlignmentY BackgroundAlignmentY
        {
            get { return this.backgroundAlignmentY; }
            set { ChangeProperty(ref this.backgroundAlignmentY, value, new[] { "BackgroundAlignmentY" }); }
        }

        [PropertyClassification(4, "Background Image Stretch", new[] { "Display", "Style" })]
        [WritableValue]
        [PropertyHiddenByValue("BackgroundType", SilverContainerBackgroundType.Image, false)]
        public bool BackgroundStretch
        {
            get { return this.backgroundStretch; }
            set { ChangeProperty(ref this.backgroundStretch, value, new[] { "BackgroundStretch" }); }
        }

        private Decisions.Silverlight.UI.Utilities.DesignerColor backgroundDesignerColor;

        [PropertyEditor("Welnotec.Editors.ColorEditor,Welnotec.Editors, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        [WritableValue]
        [PropertyHiddenByValue("BackgroundType", SilverContainerBackgroundType.Color, false)]
        [PropertyClassification(3, "Background color", new[] { "Display", "Style" })]
        public Decisions.Silverlight.UI.Utilities.DesignerColor BackgroundDesignerColor
        {
            get { return backgroundDesignerColor; }
            set { backgroundDesignerColor = value; OnPropertyChanged("BackgroundDesignerColor"); }
        }

        private Decisions.Silverlight.UI.Utilities.DesignerColor borderDesignerColor;

        [PropertyClassification(1, "Border color", new[] { "Display", "Style" })]
        [PropertyEditor("Welnotec.Editors.ColorEditor,Welnotec.Editors, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        [PropertyHiddenByValue("BorderWidth", 0.0, true)]
        [WritableValue]
        public virtual Decisions.Silverlight.UI.Utilities.DesignerColor BorderDesignerColor
        {
            get { return borderDesignerColor; }
            set { borderDesignerColor = value; this.OnPropertyChanged("BorderDesignerColor"); }
        }

        private System.Windows.CornerRadius cornerRadius;

        /// <summary>
        /// Single editable number over the four-corner CornerRadius: the getter averages the
        /// corners and the setter gives all four the value. For example, corners 2, 2, 6, 6 read as
        /// 4, and writing 4 makes them 4, 4, 4, 4.
        /// </summary>
        [PropertyClassification(0, "Corner radius", new[] { "Display", "Style" })]
        public virtual double DesignerCornerRadius
        {
            get
            {
                var cr = this.CornerRadius;
                return (cr.TopLeft + cr.TopRight + cr.BottomLeft + cr.BottomRight) / 4;
            }

            set
            {
                this.CornerRadius = new CornerRadius(value);
                this.OnPropertyChanged("CornerRadius");
            }
        }

        [WritableValue]
        [PropertyHidden]
        public virtual System.Windows.CornerRadius CornerRadius
        {
            get { return cornerRadius; }
            set
            {
                cornerRadius = value;
                OnPropertyChanged("CornerRadius");
            }
        }

        private double borderWidth;
        [WritableValue]
        [PropertyClassification(0, "Border width", new[] { "Display", "Style" })]
        public virtual double BorderWidth
        {
            get { return borderWidth; }
            set
            {
                // An equal value returns early, so assigning the same width raises no change
                // notice.
                if (borderWidth == value)
                    return;

                borderWidth = value;

                this.OnPropertyChanged("BorderWidth");
            }
        }

        private SilverContainerChildInfo[] childrenInfo;

        static private Log log = new Log(typeof(SilverContainerBase));

        /// <summary>
        /// Subclasses supply child entries through this property. Read does not fill it and only
        /// hands each loaded child to ReadChildInfo.
        /// </summary>
        [PropertyHidden]
        protected SilverContainerChildInfo[] ChildrenInfo
        {
            get { return this.childrenInfo; }
            set { this.childrenInfo = value; }
        }

        public override void Save(WriteStream stream)
        {
            base.Save(stream);

            // Null entries are dropped before counting, so the written indices have no gaps. With
            // entries A, null, B the stream gets children_count 2 and the keys child_0 and
            // child_1.
            var children = (this.ChildrenInfo ?? new SilverContainerChildInfo[]{}).Where(c => c != null).ToArray();

            stream.Add("children_count", children.Length);
            for (int i = 0; i < children.Length; ++i)
            {
                string prefix = string.Format("child_{0}", i);
                var c = children[i];
                // The assembly-qualified name is stored so Read can find the type again.
                // SaveChildInfo runs after the body so a subclass can add keys with the same
                // child_N prefix.
                stream.Add(string.Format("{0}__type", prefix), c.ChildType.AssemblyQualifiedName);
                stream.Add(string.Format("{0}__body", prefix), c.Child);
                this.SaveChildInfo(stream, c, prefix);
            }
        }

        /// <summary>
        /// Hook for subclasses to write extra per-child values, and the base writes nothing. Keys
        /// built from the given prefix stay paired with their child when read back.
        /// </summary>
        protected virtual void SaveChildInfo(WriteStream stream, SilverContainerChildInfo child, string prefix) { }

        public override void Read(ReadStream stream)
        {
            base.Read(stream);
            // TransparentBackground is applied after base.Read, so if base.Read restored
            // BackgroundType, this value is applied over it. True sets Transparent, and false
            // turns Transparent into Color.
            if (stream.ContainsValue("TransparentBackground"))
                this.TransparentBackground = stream.GetValue<bool>("TransparentBackground");

            int childrenCount = stream.GetValue<int>("children_count");
            for (int i = 0; i < childrenCount; ++i)
            {
                string prefix = string.Format("child_{0}", i);
                string typeName = stream.GetValue<string>(string.Format("{0}__type", prefix));
                object c = null;
                // The lookup receives the assembly-qualified name written by Save. An unknown type
                // logs a warning and skips both the body and ReadChildInfo for that index, and the
                // loop then continues with the next child.
                var type = TypeUtilities.FindTypeByFullName(typeName, true);
                if (type != null)
                    c = stream.GetValue(string.Format("{0}__body", prefix), type);
                else
                    log.LogWarn( null, "Cannot find type '{0}'", typeName);
                // ReadChildInfo gets the deserialized child and its prefix, so a subclass can read
                // its own extra keys and keep the child.
                if (c != null)
                    this.ReadChildInfo(stream, c, prefix);
            }
        }

        /// <summary>
        /// Counterpart of SaveChildInfo, called once for each child whose type was resolved; the
        /// base does nothing with it.
        /// </summary>
        protected virtual void ReadChildInfo(ReadStream stream, object child, string prefix) { }
    }
}

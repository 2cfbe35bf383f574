/*
 * Defines a form part that holds at most one child object, saved as its type name plus body and
 * restored on load. Restoring happens only between BeforeRead and ReadComplete. BeforeRead clears
 * Child and subscribes to the private ChildRead event, Read raises that event with the loaded
 * child or null, and ReadComplete unsubscribes. The child is exposed as a form component and for
 * print export only when it implements those interfaces.
 */
using System;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Flow;
using TorveNor.Design.Page;
using TorveNor.Utilities;
using TorveNor.Design.Page.Layouts;
using TorveNor.Design.Properties;
using Decisions.Silverlight.UI.Controls;
using Decisions.Silverlight.UI.Forms;

namespace Welnotec.Designers.Forms.Containers
{
    public sealed class SilverPartContainer : SilverPart,  IBeforeRead, IReadComplete, IFormContainer, IPrintExport
    {
        SilverContainerChildInfo child;
        /// <summary>
        /// With no child, Save writes an empty child_type, which Read treats as a failure and turns
        /// into a null Child.
        /// </summary>
        public override void Save(WriteStream stream)
        {
            base.Save(stream);
            if (this.Child == null || this.Child.Child == null)
                stream.Add("child_type", string.Empty);
            else
            {
                stream.Add("child_type", this.Child.ChildType.AssemblyQualifiedName);
                stream.Add("child_body", this.Child.Child);
            }
        }

        event Action<SilverPartContainerChildInfo> ChildRead;
        public override void Read(ReadStream stream)
        {
            base.Read(stream);
            // With no handler, as when Read runs outside a BeforeRead/ReadComplete pair, no child
            // is read from the stream and Child stays as it was.
            if (this.ChildRead == null)
                return;
            var typeString = stream.GetValue<string>("child_type", string.Empty);
            // Any failure, whether an empty type name, an unresolved type or a missing body,
            // raises ChildRead with null and so clears Child.
            bool ok = true;
            if (string.IsNullOrEmpty(typeString))
                ok = false;
            else
            {
                var type = TypeUtilities.FindTypeByFullName(typeString, true);
                if (type == null)
                    ok = false;
                else
                {
                    var child = stream.GetValue("child_body", type);
                    if (child == null)
                        ok = false;
                    else
                    {
                        this.ChildRead(new SilverPartContainerChildInfo(child));
                    }
                }
            }
            if (!ok)
            {
                this.ChildRead(null);
            }
        }

        SilverPartContainerChildInfo childInfo;
        public SilverPartContainerChildInfo Child
        {
            get { return this.childInfo; }
            private set { this.childInfo = value; }
        }


        public SilverPartContainer()
        {
            this.Child = null;
        }

        /// <summary>
        /// Clears Child before subscribing, so a previous child does not survive the load.
        /// </summary>
        public void BeforeRead()
        {
            this.Child = null;
            this.ChildRead += this.OnChildRead;
        }

        void OnChildRead(SilverPartContainerChildInfo obj)
        {
            this.Child = obj;
        }

        public void ReadComplete()
        {
            this.ChildRead -= this.OnChildRead;
        }
        /// <summary>
        /// Returns a one-element array when the child is a form component, and an empty array
        /// otherwise.
        /// </summary>
        IFormComponent[] IFormContainer.Children
        {
            get
            {
                if (this.Child != null && this.Child.Child is IFormComponent)
                    return new IFormComponent[] { (IFormComponent)this.Child.Child };
                return new IFormComponent[0];

            }
        }
        /// <summary>
        /// Delegates to the child's own export, and returns null when there is no child or the
        /// child cannot export.
        /// </summary>
        public ExportElement Export(PrintExportContext context)
        {
            IPrintExport child = this.Child == null ? null : this.Child.Child as IPrintExport;
            return child != null ? child.Export(context) : null;
        }

    }
    /// <summary>
    /// Wraps the child in the base info type without adding members; Read creates one for each
    /// child it loads.
    /// </summary>
    public sealed class SilverPartContainerChildInfo : SilverContainerChildInfo
    {
        public SilverPartContainerChildInfo(object child)
            : base(child)
        {


        }
    }
}

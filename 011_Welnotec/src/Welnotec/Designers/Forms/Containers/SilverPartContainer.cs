/*
 * Wraps at most one embedded form component and stores it as a type name plus a body. Reading
 * takes a fixed order of calls. BeforeRead clears Child and attaches OnChildRead. Read then
 * decodes child_type and child_body and reports the result through ChildRead, which sets Child.
 * ReadComplete detaches the handler. Writing also takes two steps: BeforeWrite copies Child into
 * the private snapshot, and Save writes that snapshot. Printing and the IFormContainer view both
 * pass through to the wrapped component.
 */
using System;
using Decisions.Silverlight.UI;
using Decisions.Silverlight.UI.Controls;
using Decisions.Silverlight.UI.Forms;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.Design.Page;
using TorveNor.Design.Page.Layouts;

namespace Welnotec.Designers.Forms.Containers
{
    public sealed class SilverPartContainer : SilverPart, IBeforeRead, IReadComplete, IFormContainer, IBeforeWrite, IPrintExport
    {
        /// <summary>
        /// Snapshot written by Save; it changes only in BeforeWrite, so a Save without a fresh
        /// BeforeWrite writes an older child.
        /// </summary>
        private SilverContainerChildInfo child;
        /// <summary>
        /// Non-null only between BeforeRead and ReadComplete; while it is null, Read leaves Child
        /// untouched.
        /// </summary>
        private Action<SilverPartContainerChildInfo> ChildRead;
        public SilverPartContainerChildInfo Child { get; private set; }

        public SilverPartContainer()
        {
            Child = null;
        }
        public void BeforeRead()
        {
            Child = null;
            ChildRead += OnChildRead;
        }
        private void OnChildRead(SilverPartContainerChildInfo obj)
        {
            Child = obj;
        }
        public void ReadComplete()
        {
            ChildRead -= OnChildRead;
        }

        IFormComponent[] IFormContainer.Children
        {
            // Yields an empty array unless the held content is an IFormComponent, so the array has
            // at most one element.
            get { return Child != null && Child.Child is IFormComponent ? new[] { (IFormComponent)Child.Child } : new IFormComponent[0]; }
        }
        public void BeforeWrite()
        {
            child = Child;
        }
        #region IPrintExport Members
        public ExportElement Export(PrintExportContext context)
        {
            // Returns null when there is no child or when the child cannot export itself.
            var export = Child == null ? null : Child.Child as IPrintExport;
            return export != null ? export.Export(context) : null;
        }
        #endregion

        public override void Save(WriteStream stream)
        {
            base.Save(stream);
            // An empty child_type marks "no child", and no child_body is written; Read treats an
            // empty type the same way.
            if (child == null || child.Child == null)
                stream.Add("child_type", string.Empty);
            else
            {
                stream.Add("child_type", child.ChildType.AssemblyQualifiedName);
                stream.Add("child_body", child.Child);
            }
        }

        public override void Read(ReadStream stream)
        {
            base.Read(stream);
            if (ChildRead == null)
                return;

            var childTypeName = stream.GetValue<string>("child_type", string.Empty);
            // Any failed step (an empty type name, an unresolved type or a null body) leaves flag
            // false, so the handler gets null and Child ends up null rather than keeping an
            // earlier value.
            var flag = true;
            if (string.IsNullOrEmpty(childTypeName))
                flag = false;
            else
            {
                var type = TorveNor.Utilities.TypeUtilities.FindTypeByFullName(childTypeName, true);
                if (type == null)
                    flag = false;
                else
                {
                    var body = stream.GetValue("child_body", type);
                    if (body == null)
                        flag = false;
                    else
                    {
                        ChildRead(new SilverPartContainerChildInfo(body));
                    }
                }
            }
            if (!flag)
            {
                ChildRead(null);
            }
        }
    }
}

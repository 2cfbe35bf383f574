/*
 * A container that wraps each child in a SilverScrollBoxChildInfo as it is read from storage and
 * passes it to any handler attached to a private event. For printing it exports through its first
 * child. The event accessors update the handler delegate with a compare-and-swap loop.
 */
using System;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.Design.Page;
using TorveNor.Design.Page.Layouts;
using TorveNor.Design.ConfigurationStorage.Attributes;
using System.Linq;

namespace Welnotec.Designers.Forms.Containers
{
    public class SilverScrollBox : SilverContainerBase, IPrintExport
    {

        private Action<SilverScrollBoxChildInfo> onChildInfo;
        private event Action<SilverScrollBoxChildInfo> ChildRead
        {
            add
            {
                Action<SilverScrollBoxChildInfo> action, newHandler;
                do
                {
                    action = onChildInfo;
                    newHandler = (Action<SilverScrollBoxChildInfo>)Delegate.Combine(action, value);
                }
                while (System.Threading.Interlocked.CompareExchange(ref onChildInfo, newHandler, action) != action);
            }
            remove
            {
                Action<SilverScrollBoxChildInfo> action, newHandler;
                do
                {
                    action = onChildInfo;
                    newHandler = (Action<SilverScrollBoxChildInfo>)Delegate.Remove(action, value);
                }
                while (System.Threading.Interlocked.CompareExchange(ref onChildInfo, newHandler, action) != action);
            }
        }

        protected override void ReadChildInfo(ReadStream stream, object child, string prefix)
        {
            base.ReadChildInfo(stream, child, prefix);
            // The info object is built even with no handler attached; it is only delivered when
            // onChildInfo is non-null.
            var childInfo = new SilverScrollBoxChildInfo(child);
            if (onChildInfo != null) onChildInfo(childInfo);
        }

        public ExportElement Export(PrintExportContext context)
        {
            // Only the first child is used. With no children, a null ChildrenInfo or a first child
            // that is not IPrintExport, Export returns null.
            var child = (ChildrenInfo ?? new SilverContainerChildInfo[0])
                .FirstOrDefault()?.Child as IPrintExport;
            return child == null ? null : child.Export(context);
        }
    }

    public sealed class SilverScrollBoxChildInfo : SilverContainerChildInfo
    {
        public SilverScrollBoxChildInfo(object child)
            : base(child)
        {

        }
    }
}

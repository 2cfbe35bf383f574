/*
 * Extension method that yields the direct children of type T of a form container; only the root is
 * ever queued, so grandchildren are not visited.
 */
using System.Collections.Generic;
using Decisions.Silverlight.UI.Forms;

public static class CustomFormComponentExtenders
{
    // Returns the direct children of the root that are T instances
    public static IEnumerable<T> GetChildrenOneLevel<T>(this IFormComponent root)
    {
        // A root that is not a container yields an empty sequence.
        if (root is IFormContainer)
        {
            Queue<IFormContainer> queue = new Queue<IFormContainer>();
            queue.Enqueue((IFormContainer)root);
            while (queue.Count > 0)
            {
                IFormContainer cur = queue.Dequeue();
                // Null Children counts as no children.
                foreach (IFormComponent c in cur.Children ?? new IFormComponent[0])
                {
                    if (c is T)
                    {
                        yield return (T)c;
                    }
                }
            }
        }
    }
}

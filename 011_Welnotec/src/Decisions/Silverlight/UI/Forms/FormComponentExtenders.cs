/*
 * Extension methods that walk a tree of form components and lazily yield those of a requested
 * type. GetChildren goes breadth-first with a queue of containers. GetChildrenAndSelf puts the
 * root first when it matches.
 */
using System.Collections.Generic;

namespace Decisions.Silverlight.UI.Forms
{
    public static class FormComponentExtenders
    {
        public static IEnumerable<T> GetChildrenAndSelf<T>(this IFormComponent root)
        {
            if (root is T)
                yield return (T)root;

            foreach (var child in root.GetChildren<T>())
                yield return child;
        }

        public static IEnumerable<T> GetChildren<T>(this IFormComponent root)
        {
            // We'll do a BFS since it will prevent unnecessary deserialization of persisted objects
            var resultQueue = new Queue<IFormContainer>();

            // A root that is not a container yields nothing, and the root itself is never yielded
            // here.
            if (root is IFormContainer)
                resultQueue.Enqueue((IFormContainer)root);

            while (resultQueue.Count > 0)
            {
                var result = resultQueue.Dequeue();
                // A null Children array is treated as empty.
                var resultChildren = result.Children ?? new IFormComponent[0];
                for (int i = 0 ; i < resultChildren.Length ; i++)
                {
                    var child = resultChildren[i];
                    if (child is T)
                        yield return (T) child;
                
                    // A child can be yielded and also enqueued when it both matches T and is a
                    // container.
                    if (child is IFormContainer)
                        resultQueue.Enqueue((IFormContainer) child);
                }
            }
        }

    }
}

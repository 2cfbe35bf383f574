/*
 * Provides an extension that returns a new path array with one category appended, leaving the
 * input array unchanged.
 */
namespace Decisions.Silverlight.UI.Controls.PropertyGrid.Model
{
    public static class Extenders
    {
        public static string[] Add(this string[] path, string category)
        {
            // A null or empty path gives a single-element array; ["A"] plus "B" gives ["A","B"].
            if (path == null || path.Length == 0)
                return new[] { category };

            string[] newPath = new string[path.Length + 1];
            System.Array.Copy(path, 0, newPath, 0, path.Length);
            newPath[newPath.Length - 1] = category;
            return newPath;
        }
    }
}

/*
 * Converts a FormSurface to and from bytes through ObjectGraphSerializer, with a factory for empty
 * surfaces.
 */
using Decisions.Silverlight.UI.Controls;
using Decisions.Silverlight.UI.Core.FormDesignerModel;
using Decisions.Silverlight.UI.Forms;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Page;


namespace TorveNor.ComponentData
{
    public static class FormSurfaceHelpers
    {
        public static FormSurface Create()
        {
            return new FormSurface() ;
        }

        public static FormSurface ReadSurface(this byte[]  buffer, bool createNew = true)
        {
            // A null or empty buffer yields a fresh surface by default, or null when createNew is
            // false.
            if (buffer == null || buffer.Length == 0)
                return createNew ? Create() : null;

             // The fresh instance is handed to the deserializer together with the bytes.
             FormSurface surface = new FormSurface();
             return ObjectGraphSerializer.Deserialize<FormSurface>(buffer,surface);
        }


        public static byte[] WriteSurface( this FormSurface surface)
        {
             return ObjectGraphSerializer.Serialize(surface);
        }
    }
}

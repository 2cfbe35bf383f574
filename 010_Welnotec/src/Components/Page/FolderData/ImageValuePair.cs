/*
 * A stored pair of a string value and the bytes of a JPEG image picked through a file picker; both
 * properties are persisted and default to null.
 */
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using TorveNor.Design.UITypeEditors.Attributes;

namespace Welnotec.Components.Page.FolderData
{
    [Writable]
    public class ImageValuePair
    { 
        [WritableValue]
        public string ValueToMatch { get; set; }

        [WritableValue]
        [FileContentPickerEditor(TorveNor.Design.Properties.Attributes.FileType.JPEG)]
        [PropertyClassification(1, "Pick Image", "Image")]
        public byte[] ImageData { get; set; }
    }
}

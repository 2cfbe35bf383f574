/*
 * Video component whose source is either file bytes stored with the configuration or a URL, and
 * the PickVideoFile flag is referenced by the hidden-by-value attributes of both. It implements
 * ISilverFormDataConsumer but declares no inputs and ignores any data handed to it. The video
 * bytes are saved and read back under the key "VideoData" on top of the base persistence.
 */
using System.Collections.Generic;
using System.ComponentModel;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Flow.Mapping;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using Decisions.Silverlight.UI.Core.FormDesignerModel;
using Decisions.Silverlight.UI.Core.Customizations;

namespace Welnotec.Components
{
    /// <summary>
    /// Video Component which Displays a video either from a byte array or through file URL
    /// </summary>
	public sealed class SilverVideo : ContentBase<object>, ISilverFormDataConsumer
	{
        /// <summary>
        /// Empty, so form data never changes the video source.
        /// </summary>
        public void ConsumeData(IDictionary<string, object> data)
        {
        }

        public DataDescription[] InputData
        {
            get
            {
                return null;
            }
        }

        private bool pickVideoFile = false;
        /// <summary>
        /// Toggles between video file at run time or a URL to the video
        /// </summary>
        [PropertyClassification(1, "Pick Video File", new[] { "Video Data" })]
        [WritableValue]
        public bool PickVideoFile
        {
            get { return pickVideoFile; }
            // VideoData and VideoURL both key their PropertyHiddenByValue attributes on this flag,
            // with different third arguments.
            set { ChangeProperty(ref pickVideoFile, value, "PickVideoFile"); }
        }
        private byte[] videoFile;
        /// <summary>
        /// Gets/Sets byte array for the video file
        /// </summary>
        [FileContentPickerEditor(default(FileType))]
		[PropertyClassification( 1, "Video File", new[] { "Video Data" })]
		[WritableValue]
        [PropertyHiddenByValue("PickVideoFile", true, false)]
        public byte[] VideoData
		{
			get { return this.videoFile; }
			set { ChangeProperty( ref this.videoFile, value, "VideoData" ); }
        }

        private string videoURL;
        /// <summary>
        /// Gets/Sets URL path for video
        /// </summary>
        [WritableValue]
        [PropertyClassification(1, "Video URL", new[] { "Video Data" })]
        [PropertyHiddenByValue("PickVideoFile", true, true)]
        public string VideoURL
        {
            get { return this.videoURL; }
            set { ChangeProperty( ref this.videoURL, value, "VideoURL" ); }
        }

        #region Overrides of ContentBase<object>

        public override void Read(TorveNor.Design.ConfigurationStorage.ReadStream stream)
        {
            base.Read(stream);
            // Assigns the field directly, so loading raises no change notice for VideoData.
            this.videoFile = stream.GetValue<byte[]>("VideoData");
        }

        public override void Save(TorveNor.Design.ConfigurationStorage.WriteStream stream)
        {
            base.Save(stream);
            // Written after the base data under the same key that Read uses.
            stream.Add("VideoData", videoFile);
        }

        private int tabOrder;
        [PropertyHidden]
        public override int TabOrder
        {
            // Hidden from the grid and kept in its own field, and setting it raises no change
            // notice.
            get { return tabOrder; }
            set { tabOrder = value; }
        }

        #endregion
    }
}

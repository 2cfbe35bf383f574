using System.Collections.Generic;
using System.Xml.Serialization;
using Decisions.Silverlight.UI.Core;
using Decisions.Silverlight.UI.Core.FormDesignerModel;
using TorveNor;
using TorveNor.Data.ORMapper;
using TorveNor.Design;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Flow;
using TorveNor.Design.Flow.Mapping;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using TorveNor.Utilities.validation;
using Decisions.Silverlight.UI.Utilities;

namespace Welnotec.Components
{
	/// <summary>
	/// Silver Video is a HTML5 Video Player for Silverlight Forms. To use the Web Theme on a web page, type the URL of the Media to Reference a remote
	/// video and subsequently pass it through the page or Flow to the VideoURL property.   
    /// 
    /// To use with Metro Theme, the silver video component can still accept a Video byte array type to reference a local video and consume it through the 
	/// VideoData property. It currently doesn't support remote video of the WebPageTheme though.
	/// </summary>
	public sealed class SilverVideo : ContentBase<object>, ISilverFormDataConsumer, IDataConsumer
	{
        /// <summary>
        /// Raw video bytes, written and read explicitly in Save and Read under the key "VideoData".
        /// </summary>
        byte[] videoFile;
		private string videoURL;
		private int tabOrder;

		// Properties

		[PropertyHidden]
		public override int TabOrder
		{
			get { return this.tabOrder; }
			set { this.tabOrder = value; }
		}

		/// <summary>
		/// Switches which source the designer shows: VideoData when true, VideoURL when false.
		/// </summary>
		[WritableValue]
		[PropertyClassification(1, "Pick Video File", new string[] {"Video Data"})]
		public bool PickVideoFile
        {
            get
            {
                return this.pickVideoFile;
            }
            set
            {
                this.ChangeProperty(ref this.pickVideoFile, value, "PickVideoFile");
            }
        }

		[WritableValue]
		[PropertyClassification(1, "Video File", new string[] {"Video Data"})]
		[FileContentPickerEditor(TorveNor.Design.Properties.Attributes.FileType.User)]
		[PropertyHiddenByValue("PickVideoFile", true, false)]
        public byte[] VideoData
        {
            get
            {
                return this.videoFile;
            }
            set
            {
                this.ChangeProperty(ref this.videoFile, value, "VideoData");
            }
        }

		[PropertyClassification(1, "Video URL", new string[] {"Video Data"})]
		[WritableValue]
		[PropertyHiddenByValue("PickVideoFile", true, true)]
        public string VideoURL
        {
            get
            {
                return this.videoURL;
            }
            set
            {
                this.ChangeProperty(ref this.videoURL, value, "VideoURL");
            }
        }

		/// <summary>
		/// VideoData is restored after the base read; the key must match the one used in Save.
		/// </summary>
		public override void Read(ReadStream stream)
		{
			base.Read(stream);
            this.videoFile = stream.GetValue<byte[]>("VideoData");
		}

		public override void Save(WriteStream stream)
		{
			base.Save(stream);
            stream.Add("VideoData", this.videoFile);
		}	

		#region IDataConsumer Members

		public object ConsumeDataReturnValue { get; set; }

        private bool pickVideoFile = false;
        /// <summary>
        /// Declares no inputs, and ConsumeData ignores whatever it is given.
        /// </summary>
        public DataDescription[] InputData
        {
            get { return null; }
        }

		public void ConsumeData(IDictionary<string, object> data)
		{
		}
		#endregion
	}
}

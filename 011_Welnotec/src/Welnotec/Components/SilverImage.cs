/*
 * Describes an image component that uses either a fixed image or data bound by name. When
 * StaticImage is off and DataName is set, InputData declares one input under that name, while
 * ConsumeData ignores what it is given. The ImageInfo getter prefers an explicitly assigned image
 * and otherwise falls back to one that Read rebuilds from raw bytes stored under the "Image" key.
 * GetElementUsages forwards to whichever image the getter returns.
 */
using TorveNor.Design.Flow.Mapping;
using TorveNor.Design.Properties;
using TorveNor.ServiceLayer.Services.ContextData;
using Decisions.Silverlight.UI.Core.FormDesignerModel;
using TorveNor.ServiceLayer.Services.Image;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.ConfigurationStorage;
using System;
using System.Collections.Generic;
using TorveNor.Design;

namespace Welnotec.Components
{
    public sealed class SilverImage : ContentBase<object>, ISilverFormDataConsumer, IElementLinkProvider
    {
        /// <summary>
        /// Set only by Read and used only while imageInfo is null, so assigning a non-null
        /// ImageInfo hides it and assigning null exposes it again.
        /// </summary>
        private ImageInfo tempImageInfo = null;

        public object ConsumeDataReturnValue { get; set; }
        public void ConsumeData(IDictionary<string, object> data)
        {
        }

        public DataDescription[] InputData
        {
            get
            {
                // Example: StaticImage false and DataName "Logo" yield one description named
                // "Logo" of the native Byte type; a static image or an empty name yields null, not
                // an empty array.
                if (!this.StaticImage)
                    if (!String.IsNullOrEmpty(DataName))
                        return new DataDescription[] { new DataDescription(new DecisionsNativeType(typeof(Byte)), dataName, true, false, true), };
                return null;
            }
        }


        /// <summary>
        /// Stored in this class's own field and hidden from the property editor.
        /// </summary>
        [PropertyHidden]
        public override int TabOrder
        {
            get { return tabOrder; }
            set { tabOrder = value; }
        }
        private int tabOrder;

        private bool staticImage=false;

        [WritableValue]
        [PropertyClassification(0, "Static Image", "Data")]
        public bool StaticImage
        {
            get
            {
                return this.staticImage;
            }
            set
            {
                // Raises the change event even when the value is the same, unlike SizeToImage.
                staticImage = value;
                OnPropertyChanged("StaticImage");
            }
        }

        private string dataName;
        
        [WritableValue]
        [PropertyClassification(2, "Data Name", "Data")]
        [PropertyHiddenByValue("StaticImage", true, true)]
        public string DataName
        {
            get
            {
                return this.dataName;
            }
            set
            {
                dataName = value;
                OnPropertyChanged("DataName");
            }
        }

        private ImageInfo imageInfo;

        [WritableValue]
        [PropertyClassification(1, "Image", "Data")]
        [PropertyHiddenByValue("StaticImage", true, false)]
        public ImageInfo ImageInfo
        {
            get
            {
                return this.imageInfo ?? this.tempImageInfo;
            }
            set
            {
                imageInfo = value;
                OnPropertyChanged("ImageInfo");
            }
        }

        private bool sizeToImage;

        [WritableValue]
        public bool SizeToImage
        {
            get { return this.sizeToImage; }
            set
            {
                if (sizeToImage == value)
                    return;
                sizeToImage = value;
                OnPropertyChanged("SizeToImage");
            }
        }

        #region Saving

        public override void Read(ReadStream stream)
        {
            base.Read(stream);

            if (stream.ContainsValue("Image"))
            {
                var imageValue = stream.GetValue<byte[]>("Image");
                // Null or zero-length bytes leave tempImageInfo unset, so ImageInfo stays whatever
                // was assigned.
                if (imageValue != null && imageValue.Length > 0)
                {
                    this.tempImageInfo = new ImageInfo()
                    {
                        ImageType = ImageInfoType.BinaryContent,
                        RawData = imageValue
                    };
                }
            }
        }

        #endregion


        public ElementUsageData[] GetElementUsages()
        {
            // Returns null, not an empty array, when neither image source is set.
            return this.ImageInfo == null ? null : this.ImageInfo.GetElementUsages();
        }
    }
}

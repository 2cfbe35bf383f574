/*
 * Describes one downloadable file: its name, type, URL, caption text, button type and output type,
 * each a plain get/set property over a private field. Each instance gets an identifier when it is
 * built, and callers can read that identifier but not change it.
 */
using System;

namespace Welnotec.Components
{
    public  class DownloadFileInfo
    {
        public DownloadFileInfo()
        {
            // The default Guid format is 32 lowercase hex digits joined by four hyphens, so
            // removing them leaves a 32-character id that is different for each instance.
            FileId = Guid.NewGuid().ToString().Replace("-",string.Empty);
        }

        private string _fileId;

        private string _fileName;
        private string _fileType;
        private string _fileUrl;
        private string _text;

        /// <summary>
        /// Enum fields that are never set keep the enum's zero value, so ButtonType and
        /// FileOutputType have that value until assigned.
        /// </summary>
        private FileDownloadButtonType _buttonType;

        private FileReferenceOutputType _fileOutputType;

        public string FileId
        {
            get { return this._fileId; }
            // Only the constructor assigns the id, so it stays fixed for the life of the object.
            private set
            {
                this._fileId = value;
            }
        }

        public string FileName
        {
            get { return this._fileName; }
            set
            {
                this._fileName = value;
            }
        }

        public string FileType
        {
            get { return this._fileType; }
            set
            {
                this._fileType = value;
            }
        }

        public string FileUrl
        {
            get { return this._fileUrl; }
            set
            {
                this._fileUrl = value;
            }
        }

        public string Text
        {
            get { return this._text; }
            set
            {
                this._text = value;
            }
        }

        public FileDownloadButtonType ButtonType
        {
            get { return this._buttonType; }
            set
            {
                this._buttonType = value;
            }
        }

        public FileReferenceOutputType FileOutputType
        {
            get { return this._fileOutputType; }
            set
            {
                this._fileOutputType = value;
            }
        }
    }
}

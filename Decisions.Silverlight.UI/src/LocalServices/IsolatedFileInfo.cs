/*
 * Holds one file's name, size and last write time, each set once by the constructor and read-only
 * to other code.
 */
using System;

namespace Decisions.Silverlight.UI.LocalServices
{
    public sealed class IsolatedFileInfo 
    {

		private string fileName;
		public string FileName {
			get { return fileName; }
			private set { fileName = value; }
		}

		private long fileSize;
		public long FileSize {
			get { return fileSize; }
			private set { fileSize = value; }
		}

		public DateTime LastWrite { get; private set; }

		/// <summary>
		/// The values are stored as given, with no checks for a null name or a negative size.
		/// </summary>
		public IsolatedFileInfo(string fileName, long fileSize, DateTimeOffset lastWrite) {
			this.FileName = fileName;
			this.FileSize = fileSize;
            // Only the clock time is kept; the offset from UTC is dropped.
            this.LastWrite = lastWrite.DateTime;
		}
    }
}

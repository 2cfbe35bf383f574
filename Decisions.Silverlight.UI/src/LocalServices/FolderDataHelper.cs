using System;
using System.Collections.Generic;
using System.Linq;
using TorveNor.ServiceLayer.Services.ContextData;
using TorveNor.ServiceLayer.Services.Folder;
using TorveNor.Utilities.Messaging;

namespace Decisions.Silverlight.UI.LocalServices
{
	/// <summary>
	/// Helpers for editing a folder's cached data pairs. The first change to a name keeps the old
	/// pair under an "[orig]_" name, so the original value survives any later edits.
	/// </summary>
	public class FolderDataHelper
	{
		private const string ORIGINAL_PREFIX = "[orig]_";

		/// <summary>
		/// This method will return the local copy of a dataPair object, if available.
		/// Otherwise it returns the serverside copy.
		/// </summary>
		/// <param name="folderId">The folder Id to extract the FolderDataResult object from which contains a list of DataPairs.</param>
		/// <param name="dataName">The name of the DataPair that we wish to extract from the list of DataPairs.</param>
		public static DataPair GetDataElement(string folderId, string dataName)
		{
			DataPair[] viewData = LocalServicesHelper.CachingService.GetViewData(folderId);
			return GetDataPair(dataName, viewData);
		}

		/// <summary>
		/// For use by guest editors.  Allows them to save values to their particular datapair.
		/// </summary>
		/// <param name="folderId">The folder Id to extract the FolderDataResult object from which contains a list of DataPairs</param>
		/// <param name="newValue">The value and name that we would like the local or source element to be set to.</param>
		public static void SaveDataElement(string folderId, DataPair newValue)
		{
			DataPair[] viewData = LocalServicesHelper.CachingService.GetViewData(folderId);
			LocalServicesHelper.CachingService.StoreViewData( folderId, SetDataPair(newValue, viewData, folderId, false));
		}

		public static void SaveDataElementForcibly(string folderId, DataPair newValue)
		{
			DataPair[] viewData = LocalServicesHelper.CachingService.GetViewData(folderId);
			LocalServicesHelper.CachingService.StoreViewData(folderId, SetDataPair(newValue, viewData, folderId, true));
		}
		
		/// <summary>
		/// This method only works if our problem editor supports creating copies of edited data and 
		/// saving them with the [orig] prefix.  In the case of image and document editors, this strategy
		/// is well suited as long as none of their data is serialized, since when the SetDataPair paradigm
		/// where automatic ([orig] data marking), any changes will be lost when saved and re-loaded.
		/// 
		/// The mechanism is simple, when a property is changed, the overwritten value is tagged with [orig]
		/// and the new value is stored in the property
		/// </summary>
		public static bool HasFolderDataChanged(string folderId) {
			DataPair[] viewData = LocalServicesHelper.CachingService.GetViewData(folderId);
			// Any pair with the original prefix counts as a change, even if the current value was
			// set back to match it.
			return viewData.Count(pair => pair.Name.StartsWith(ORIGINAL_PREFIX)) > 0;
		}

		/// <summary>
		/// Returns the current versions of the data items that have an original version.
		/// </summary>
		public static DataPair[] GetChangedData(string folderId)
		{
			DataPair[] viewData = LocalServicesHelper.CachingService.GetViewData(folderId);
            
            List<DataPair> newPairs = new List<DataPair>();

            // An empty cache is returned as it is; otherwise only the current pairs with a stored
            // original are returned, and an original with no current pair is skipped.
            if (viewData.Length > 0)
            {
                var originalPairs = viewData.Where(pair => pair.Name.StartsWith(ORIGINAL_PREFIX));

                foreach (var originalPair in originalPairs)
                {
                    var originalName = originalPair.Name.Substring(ORIGINAL_PREFIX.Length);
                    var currPair = GetDataPair(originalName, viewData);

                    if (currPair != null)
                        newPairs.Add(currPair);
                }
                return newPairs.ToArray();
            }
            return viewData;
        }

		/// <summary>
		/// Sets the value of a DataPair using the assigned dataPairs
		/// </summary>
		/// <param name="value">The DataPair to assign</param>
		/// <returns>A list of the new DataPairs</returns>
		private static DataPair[] SetDataPair(DataPair value, DataPair[] dataPairs, string folderId, bool overrideDataChanged)
		{
			// Equal non-null values count as unchanged unless forced; a null existing value always
			// counts as modified.
			bool modified = true;

			DataPair existingPair = GetDataPair(value.Name, dataPairs);
			if (overrideDataChanged == false && existingPair != null && existingPair.OutputValue != null && existingPair.OutputValue.Equals(value.OutputValue))
			{
				modified = false;
			}

			if (existingPair == null || modified)
			{
				// The original name is the prefix followed by the name: "Title" becomes
				// "[orig]_Title".
				DataPair originalPair = GetDataPair(string.Format("{1}{0}", value.Name, ORIGINAL_PREFIX), dataPairs);

				// if there is already an original, then leave it alone, otherwise save the original, by renaming it
				// and adding a new version of the existing pair
				if (originalPair == null)
				{
					// at this point, we should rename the existing to indicate that it is the original,
					// and we should create a new one for the current version.
					DataPair origionalPair = GetDataPair(value.Name, dataPairs);
					// The existing pair object is renamed in place rather than copied, and on this
					// path no pair is left under the plain name.
					if (origionalPair != null)
						origionalPair.Name = string.Format("{1}{0}", value.Name, ORIGINAL_PREFIX);
				}

				// After a rename this lookup finds nothing, so the caller's pair itself is
				// appended as the current version.
				existingPair = GetDataPair( value.Name, dataPairs );
				if( existingPair != null ) {
					existingPair.OutputValue = value.OutputValue;
				} else {
					dataPairs = new List<DataPair>(dataPairs) { value }.ToArray();
				}
			}

			// Listeners on the folder bus are told of every modification, including forced saves.
			if ( modified )
				NotificationBusRepository.GetBus( KnownNotificationBuses.FolderNotificationBus ).Send( new FolderDataChangedMessage { FolderId = folderId } );

			return dataPairs;
		}

		private static DataPair GetDataPair(string dataName, DataPair[] dataPairs)
		{
			if (dataPairs != null)
			{
				foreach (DataPair data in dataPairs)
				{
					if (data.Name == dataName)
						return data;
				}
			}
			return null;
		}

		public static void RefreshData(string folderId)
		{
			LocalServicesHelper.CachingService.RefreshFolderViewData(folderId);
		}

		public static IEnumerable<string> GetAllPairNames(string folderId) {
			var viewData = LocalServicesHelper.CachingService.GetViewData(folderId);
			// Original copies are hidden, so callers see each logical name only once.
			return viewData.Where(pair => pair != null && !pair.Name.StartsWith( ORIGINAL_PREFIX )).Select(pair => pair.Name);
		}
	}
}

/*
 * Converts a comma-separated form value into records looked up by key through
 * DynamicObjectContextProvider.GetRegisteredObject, so those entries must be registered before
 * Convert runs. After spaces are stripped, the number of parts picks the path. Three parts select
 * one record, or build an array, from a registered record list. Four parts pick parameters by
 * '$'-separated positions. Empty input, another part count or a missing registry entry yields
 * null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TorveNor.Design.Flow.Mapping;
using ZalvoVia.Mvc.Host.Models.PropertyGrid;

namespace ZalvoVia.Mvc.Host.Areas.HtmlPage.Utilities
{
    public sealed class SilverDynamicDataGridConverter : IFormValueConverter
    {
        public object Convert(string value, DecisionsType targetType)
        {
            if (string.IsNullOrEmpty(value))
            {
                return null;
            }

            string[] strArr;

            // Removing every space lets "a, b, c" and "a,b,c" split the same way.
            strArr = value.Replace(" ", "").Split(',');


            // Three parts are the records key, the selected-index key and a mode word.
            if(strArr.Length == 3) {

                var thisPropGridrRecs = DynamicObjectContextProvider.GetRegisteredObject(strArr[0]);
                var selectedID = DynamicObjectContextProvider.GetRegisteredObject(strArr[1]);


                if (thisPropGridrRecs == null || selectedID == null)
                {
                    return null;
                }
                else
                {
                    // The registered records must be an object[], or this cast throws.
                    object[] records = (object[])thisPropGridrRecs;

                    if (strArr[2].Equals("InlineEdit") && !strArr[2].Equals("MultipleSelect"))
                    {
                        // InlineEdit copies every record, in order, into an array typed from the
                        // target type, so each record must be assignable to that type.
                        var nativeType = ((DecisionsNativeType)targetType).ToNativeType();
                        Array arr = Array.CreateInstance(nativeType, records.Length);
                        for (int i = 0; i < records.Length; i++)
                        {
                            arr.SetValue(records[i], i);
                        }
                        return arr;
                    }

                    // The index is 1-based: a selection of 3 with 5 records returns records[2],
                    // and a selection of 0 is treated as 1.
                    int columnID = System.Convert.ToInt32(selectedID);
                    columnID = columnID == 0 ? 1 : columnID; //for propertyGrid check
                    // Guards both bounds; the selected value is parsed with
                    // Convert.ToInt32, so a non-numeric value throws.
                    if (columnID > 0 && records.Length >= columnID)
                    {
                        if (strArr[2].Equals("PropertyGridEdit"))
                        {
                            // The array's element type comes from the first record, and the array
                            // holds only the selected record.
                            Type recordType = records[0].GetType();
                            Array arr = Array.CreateInstance(recordType, 1);
                            arr.SetValue(records[columnID - 1], 0);
                            return arr;

                        }

                        // Any other mode returns the record itself rather than an array.
                        return columnID > 0 ? records[columnID - 1] : records[columnID];
                    }

                    return null;
                }
            }
            else if (strArr.Length == 4)
            {
                object thisParams = DynamicObjectContextProvider.GetRegisteredObject(strArr[0]);
                var incomeData = DynamicObjectContextProvider.GetRegisteredObject(strArr[1]);



                if (thisParams == null || incomeData == null)
                {
                    return null;
                }
                else
                {

                    object[] arrayOfParams = (object[])thisParams;
                    var paramsArrayLength = arrayOfParams.Length;

                    if (paramsArrayLength >= 1)
                    {


                        var arrayType = arrayOfParams[0].GetType();
                        var columns = strArr[3].Split('$');
                        

                        // With 4 parameters, "1$3$9" gives 0, 2 and 8; 8 is filtered out, so
                        // params[0] and params[2] are returned in that order, and duplicates are
                        // kept. A non-numeric position throws.
                        List<int> paramsID = columns.Select(s => System.Convert.ToInt32(s) - 1).ToList();

                        List<int> selectedParams = paramsID
                            .Where(id => id >= 0 && (paramsArrayLength > id))
                            .ToList();

                        Array selectedArr = null;

                        // If no position is in range, the result stays null.
                        if (selectedParams.Any())
                        {
                            selectedArr = Array.CreateInstance(arrayType, selectedParams.Count);
                            int selectedArrIndex = 0;

                            foreach (int arrayID in selectedParams)
                            {
                                selectedArr.SetValue(arrayOfParams[arrayID], selectedArrIndex);
                                selectedArrIndex++;

                            }
                        }

                        return selectedArr;

                    }
                }

                // This is reached when the parameter array is empty.
                return null;

            }

            return null;
             

        }
         


    }
}

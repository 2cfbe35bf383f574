/*
 * Turns registered row data into a downloadable CSV or Excel file and, in the other direction,
 * parses a supplied file into grid rows that it registers for later lookup. GetValue splits
 * ValueObject on '#' into three registry keys, writes the row list as CSV text and, for Excel
 * types, converts that text to bytes through the Excel service. SetValue needs the control's
 * cached data model and the ShowHeaders flag, and its parsed rows replace any earlier registration
 * under the folder id. Column validators persist separately through Read and Save.
 */
namespace Welnotec.Components
{
    using System.Text;
    using System.Collections.Generic;
    using ZalvoVia.Mvc.Host.Models.PropertyGrid;
    using DynamicObjectContextProvider = ZalvoVia.Mvc.Host.Models.PropertyGrid.DynamicObjectContextProvider;
    using ZalvoVia.Mvc.Host.Helpers;
    using ZalvoVia.Mvc.Host.Areas.HtmlPage.Models;
    using TorveNor.Data.DataTypes;
    using TorveNor.Design.Properties;
    using TorveNor.Design.ConfigurationStorage;
    using TorveNor.Design.ConfigurationStorage.Attributes;
    using TorveNor.Design.Properties.Attributes;
    using TorveNor.ServiceLayer.Services.Excel;
    using ZalvoVia.Security;
    using CSVModifier.HelperClass;

    public sealed class SilverCSVEditor : DataContentBase<object, FileData>
    {
        /// <summary>
        /// Tells SetValue whether the first row of a parsed file is a header row.
        /// </summary>
        private bool showHeaders;
        private int expectedColumns;
        private bool readOnly;
        private FileData file;
        private List<ColumnValidator> colValidators;

        [PropertyClassification(0, "First Row is Header", "Header")]
        [WritableValue]
        public bool ShowHeaders
        {
            get
            {
                return this.showHeaders;
            }
            set
            {
                this.showHeaders = value;
                this.OnPropertyChanged("ShowHeaders");
            }
        }

        [PropertyClassification(10, "Info Only", "Data")]
        [WritableValue]
        public bool ReadOnly
        {
            get
            {
                return this.readOnly;
            }
            set
            {
                this.readOnly = value;
                this.OnPropertyChanged("ReadOnly");
            }
        }

        [PropertyClassification(0, "Columns Expected", "Validation")]
        [WritableValue]
        public int ColumnsExpected
        {
            get
            {
                return this.expectedColumns;
            }
            set
            {
                this.expectedColumns = value;
                this.OnPropertyChanged("ColumnsExpected");
            }
        }

        [PropertyHiddenByValueComparable("StaticInput", false)]
        [PropertyClassification(2, "CSV File", "Data")]
        [WritableValue]
        public override FileData DefaultValue
        {
            get
            {
                return base.DefaultValue;
            }
            set
            {
                base.DefaultValue = value;
            }
        }

        [PropertyHidden]
        public List<ColumnValidator> ColValidators 
        { 
            get 
            {
                return colValidators;
            }
            set 
            {
                this.colValidators = value;
            }
        }


        public override void Read(ReadStream stream)
        {
            base.Read(stream);
            // When the key is missing, the new empty list passed as the default is used, so
            // ColValidators is set after loading. The key must stay identical to the one Save
            // writes.
            ColValidators = stream.GetValue<List<ColumnValidator>>("ColumnsValidators", new List<ColumnValidator>());
        }

        public override void Save(WriteStream stream)
        {
            base.Save(stream);
            // Written after the base state, under the same key that Read looks up.
            stream.Add("ColumnsValidators", ColValidators);
        }

        protected override FileData GetValue()
        {
            string value = (string)this.ValueObject;
            // ValueObject must hold at least three '#'-separated parts, and fewer parts throw at
            // temp[2]. For example, "a#b#c" gives key a for the file binding, b for the file type
            // and c for the row list.
            string[] temp = value.Split('#');
            object obActiveRecord = DynamicObjectContextProvider.GetRegisteredObject(temp[2]);
            dynamic valueBinding = DynamicObjectContextProvider.GetRegisteredObject(temp[0]);
            object valueChartType = DynamicObjectContextProvider.GetRegisteredObject(temp[1]);

            //result for switch usage
            ExcelFileType excelFileType = ExcelFileType.CSV;
            string extension = ".csv";
            // A type value that is not a string becomes null here and, like any unmatched text,
            // leaves the CSV defaults in place.
            string fileType = valueChartType as string;

            switch (fileType)
            {
                case "csv":
                    {
                        excelFileType = ExcelFileType.CSV;
                        extension = ".csv";
                        break;
                    }
                case "excel_xls":
                    {
                        // The "excel_xls" key maps to the OLDORXLSX service type.
                        excelFileType = ExcelFileType.OLDORXLSX;
                        extension = ".xls";
                        break;
                    }
                case "xlsx":
                    {
                        excelFileType = ExcelFileType.XLSX;
                        extension = ".xlsx";
                        break;
                    }
            }


            // The as-cast gives null when the registered object is not a list of string
            // dictionaries, and CSVHelper receives it unchanged.
            List<Dictionary<string, string>> dictBinding = obActiveRecord as List<Dictionary<string, string>>;
            string resultingData = string.Empty;
            resultingData = CSVHelper.ParseDataAndCreateCSV(dictBinding);

            byte[] resultingByte = new byte[0];
            // Only non-CSV types go through the Excel service, which converts the CSV text under
            // the current user's context. Plain CSV is the text encoded as UTF-8, and GetBytes
            // adds no byte-order mark.
            if (excelFileType != ExcelFileType.CSV)
            {
                ExcelServiceClient excelService = new ExcelServiceClient();
                resultingByte = excelService.CSVToExcel(ContextHolder.GetCurrentUserContext(), resultingData, excelFileType);

            }
            else
            {
                resultingByte = Encoding.UTF8.GetBytes(resultingData);
            }

            // The result is also kept in the file field, and the binding object becomes FileData's
            // first constructor argument.
            this.file = new FileData(valueBinding, resultingByte);

            return this.file;
        }

        protected override void SetValue(FileData value)
        {
            // The cache is keyed by the component id as a string. With no model, or a model whose
            // Model is null, nothing changes.
            ControlDataModel model = ControlDataCache.GetControlData(this.ComponentId.ToString());
            if (model != null && model.Model != null)
            {

                // ShowHeaders decides whether the first row is read as headers, and the whole
                // result map becomes the consumed data.
                var returnValue = CSVHelper.GetRowsAndColumnsForCSV(value, this.showHeaders, model.FolderId);
                this.ConsumeDataReturnValue = returnValue;

                // Only the "GridRows" entry is registered. A missing or differently typed entry
                // gives null.
                List<Dictionary<string, string>> parsedData = returnValue["GridRows"] as List<Dictionary<string, string>>;

                // Any earlier registration is removed first so the new rows take its place. The id
                // that is registered has its "DynamicContextID_" prefix stripped.
                if (DynamicObjectContextProvider.IsRegistered(model.FolderId))
                {
                    DynamicObjectContextProvider.UnRegisterDynamicObjectContext(model.FolderId.Replace("DynamicContextID_", ""));
                }

                DynamicObjectContextProvider.RegisterDynamicObjectContext(parsedData, model.FolderId.Replace("DynamicContextID_", ""));
            }
        }
    }
}

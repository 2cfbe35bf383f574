/*
 * Turns the log file into a report: GetLogOutput reads the whole file, parses each line with the
 * EntryLine pattern into a four-column ReportRow, and returns the rows with matching column
 * definitions. Lines that don't match are appended to the previous row's Message, so multi-line
 * entries stay together; such lines before the first entry are dropped.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.ServiceModel;
using System.Text.RegularExpressions;
using TorveNor.Design.Report.Service.Comunication;
using TorveNor.ServiceLayer.Services.Accounts;
using TorveNor.ServiceLayer.Services.ContextData;
using TorveNor.ServiceLayer.Utilities;
using TorveNor.Utilities.Data;

namespace TorveNor.ServiceLayer.Services.Logging
{
    /// <summary>Reads the entries of the log file this instance writes (Log.LogFilePath) as rows: Time, Level, Category, Message.</summary>
    [AutoRegisterService("LoggingService", typeof(ILoggingService))]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true)]
    public class LoggingService : ILoggingService
    {
        public static readonly LoggingService Instance = new LoggingService();

        /// <summary>A log line as Log writes it: "yyyy-MM-dd HH:mm:ss.fff [LEVEL] category: message".</summary>
        private static readonly Regex EntryLine = new Regex(@"^(\d{4}-\d\d-\d\d \d\d:\d\d:\d\d\.\d{3}) \[(\w+)\] ([^:]*): (.*)$");

        [RegisterUser]
        public ReportViewResult GetLogOutput(AbstractUserContext userContext)
        {
            AccountService.Instance.CheckUserContext(userContext);
            List<ReportRow> rows = new List<ReportRow>();
            // No log file gives an empty report rather than an error.
            if (File.Exists(Log.LogFilePath))
            {
                string text;
                // ReadWrite and Delete sharing let the file be opened while another writer holds
                // it open or deletes it; without them the open could fail with an IOException.
                using (FileStream stream = new FileStream(Log.LogFilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
                using (StreamReader reader = new StreamReader(stream))
                    text = reader.ReadToEnd();
                // Splits on CRLF or LF and drops empty lines, so blank lines never reach the
                // pattern.
                foreach (string line in text.Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries))
                {
                    Match match = EntryLine.Match(line);
                    // Example: a line with level INFO, category Sync and message "done: 3" gives
                    // Time parsed in the invariant culture, then "INFO", "Sync", "done: 3"; the
                    // category stops at the first colon, the message may hold more. Message is at
                    // index 3, which the continuation branch relies on.
                    if (match.Success)
                        rows.Add(new ReportRow { Data = new[] {
                            new DataPair("Time", DateTime.ParseExact(match.Groups[1].Value, "yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture)),
                            new DataPair("Level", match.Groups[2].Value), new DataPair("Category", match.Groups[3].Value), new DataPair("Message", match.Groups[4].Value) } });
                    else if (rows.Count > 0)
                        rows[rows.Count - 1].Data[3].OutputValue += Environment.NewLine + line; // an exception's lines belong to its entry
                }
            }
            // Column order matches the Data order in each row; only Time gets a date format.
            return new ReportViewResult
            {
                Columns = new[] { Column("Time", DateTimeFormat.FullLongTime), Column("Level"), Column("Category"), Column("Message") },
                Rows = rows.ToArray(),
                RowCount = rows.Count
            };
        }

        /// <summary>
        /// ID, FieldName and Title all equal name, the same string used as the DataPair name in
        /// each row.
        /// </summary>
        private static ReportColumnInfo Column(string name, DateTimeFormat format = DateTimeFormat.Default)
        {
            return new ReportColumnInfo { ID = name, FieldName = name, Title = name, IsVisible = true, DateTimeFormat = format };
        }
    }
}

/*
 * Passes every XML write on to a wrapped XmlDictionaryWriter and changes only date values on the
 * way, and only when date translation was switched on at construction. WriteString and the string,
 * DateTime and object WriteValue overloads go through TranslateString, TranslateDate and
 * TranslateObject; every other override forwards its call unchanged. Translation uses the time
 * zone of the account in InterceptorSerializer.DeserializeUserContext and leaves values as they
 * are while that context is null.
 */
using System;
using System.Xml;

namespace ZenreLia.Utilities
{
    /// <summary>
    /// Wraps an XmlDictionaryWriter and, when enabled, translates dates written through it
    /// into the local time of the current user.
    /// </summary>
    public class InterceptorWriter : XmlDictionaryWriter
    {
        /// <summary>
        /// Fixed at construction; when it is false, every Translate method returns its input
        /// unchanged.
        /// </summary>
        private bool doDateTranslation;
        /// <summary>
        /// Receives all output, including Close and Flush, and is also the source of WriteState and
        /// LookupPrefix.
        /// </summary>
        private XmlDictionaryWriter realwriter;

        /// <summary>
        /// Any text that parses as a date is handled as a date, even when it comes from an ordinary
        /// string field.
        /// </summary>
        public string TranslateString(string? value) {
            if (doDateTranslation) {
                // Only strings of 11 to 29 characters are tried: a 10-character or a 30-character
                // text passes through without any parse attempt, and so does null.
                if (InterceptorSerializer.DeserializeUserContext != null && value != null && value.Length < 30 && value.Length > 10) {
                    DateTime parsedDate;
                    if (DateTime.TryParse(value, out parsedDate)) {
                        // The parsed value is moved to the user's time zone and written back in
                        // XML date form; Unspecified mode means no zone offset is added to the
                        // text.
                        return XmlConvert.ToString(TorveNor.Utilities.DateUtilities.ToUserTime(parsedDate, InterceptorSerializer.DeserializeUserContext.GetAccount().GetUserTimeZone()), XmlDateTimeSerializationMode.Unspecified);
                    }
                }
            }
            return value;
        }
        public DateTime TranslateDate(DateTime dateTime)
        {
            if (doDateTranslation)
            {
                // Without a user context, the date is written exactly as it was received.
                if (InterceptorSerializer.DeserializeUserContext != null)
                    return TorveNor.Utilities.DateUtilities.ToUserTime(dateTime, InterceptorSerializer.DeserializeUserContext.GetAccount().GetUserTimeZone());
            }
            return dateTime;
        }
        /// <summary>
        /// Sorts boxed values: a DateTime goes to TranslateDate and a string goes to
        /// TranslateString, while any other value is returned as it is.
        /// </summary>
        public object TranslateObject(object value) {
            if (value is DateTime) {
                return TranslateDate((DateTime)(value));
            }
            else if (value is Nullable<DateTime> && (value as Nullable<DateTime>).HasValue) {
                return new Nullable<DateTime>(TranslateDate((value as Nullable<DateTime>).Value));
            }
            else if (value is string) {
                return TranslateString((string)(value));
            }
            return value;
        }

        public InterceptorWriter(XmlDictionaryWriter realwriter, bool doDateTranslation) {
            this.doDateTranslation = doDateTranslation;
            this.realwriter = realwriter;
        }

        /*
         * INTERFACE METHODS
         */
        public override void WriteStartDocument() {
            realwriter.WriteStartDocument();
        }
        public override void WriteStartDocument(bool standalone) {
            realwriter.WriteStartDocument(standalone);
        }
        public override void WriteEndDocument() {
            realwriter.WriteEndDocument();
        }
        public override void WriteDocType(string name, string? pubid, string? sysid, string? subset) {
            realwriter.WriteDocType(name, pubid, sysid, subset);
        }
        public override void WriteStartElement(string? prefix, string? localName, string? ns) {
            realwriter.WriteStartElement(prefix, localName, ns);
        }
        public override void WriteEndElement() {
            realwriter.WriteEndElement();
        }
        public override void WriteFullEndElement() {
            realwriter.WriteFullEndElement();
        }
        public override void WriteStartAttribute(string? prefix, string localName, string? ns) {
            realwriter.WriteStartAttribute(prefix, localName, ns);
        }
        public override void WriteEndAttribute() {
            realwriter.WriteEndAttribute();
        }
        public override void WriteCData(string? text) {
            realwriter.WriteCData(text);
        }
        public override void WriteComment(string? text) {
            realwriter.WriteComment(text);
        }
        public override void WriteProcessingInstruction(string name, string? text) {
            realwriter.WriteProcessingInstruction(name, text);
        }
        public override void WriteEntityRef(string name) {
            realwriter.WriteEntityRef(name);
        }
        public override void WriteCharEntity(char ch) {
            realwriter.WriteCharEntity(ch);
        }
        public override void WriteWhitespace(string? ws) {
            realwriter.WriteWhitespace(ws);
        }
        public override void WriteString(string? text) 
        {
            realwriter.WriteString(TranslateString(text));
        }
        /// <summary>
        /// Written with WriteString, so string values get the same text translation as WriteString
        /// itself.
        /// </summary>
        public override void WriteValue(string value) 
        {
            realwriter.WriteString(TranslateString(value));
        }
        public override void WriteValue(DateTime value) 
        {
            realwriter.WriteValue(TranslateDate(value));
        }
        public override void WriteValue(object value) {
            realwriter.WriteValue(TranslateObject(value));
        }
        public override void WriteSurrogateCharEntity(char lowChar, char highChar) {
            realwriter.WriteSurrogateCharEntity(lowChar, highChar);
        }
        /// <summary>
        /// Character buffers, raw text and base64 are forwarded untouched, so a date written
        /// through these calls is not translated.
        /// </summary>
        public override void WriteChars(char[] buffer, int index, int count) {
            realwriter.WriteChars(buffer, index, count);
        }
        public override void WriteRaw(char[] buffer, int index, int count) {
            realwriter.WriteRaw(buffer, index, count);
        }
        public override void WriteRaw(string data) {
            realwriter.WriteRaw(data);
        }
        public override void WriteBase64(byte[] buffer, int index, int count) {
            realwriter.WriteBase64(buffer, index, count);
        }
        public override void Close() {
            realwriter.Close();
        }
        public override void Flush() {
            realwriter.Flush();
        }
        public override string? LookupPrefix(string ns) {
            return realwriter.LookupPrefix(ns);
        }
        public override WriteState WriteState {
            get { return realwriter.WriteState; }
        }
        public override void WriteXmlnsAttribute(string prefix, string namespaceUri)
        {
            realwriter.WriteXmlnsAttribute(prefix, namespaceUri);
        }
    }
}

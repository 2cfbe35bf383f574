/*
 * Builds the HTML fragments that show sample API requests and responses for flow elements, plus
 * the sample call URLs and a few URL and layout helpers. Each sample is plain text split into
 * lines: every line sits in a span with class 'pad', and lines are separated by an empty span with
 * class 'cl'. GetXml and GetJsonString produce a request body in three parts: a header with
 * outputtype and one credential entry taken from the model, then one entry per input from
 * GetXmlByDataDescription or GetJsonByDataDescription, then a footer that closes the body.
 * GetOutcomeSenarios uses the same two walkers for output paths. Values come from the GetDefault
 * overloads and type labels from GetTypeof, so changes to those affect every sample and the query
 * string from GetUrlByDataDescriptions.
 */
using TorveNor.Design.Flow.Mapping;
using TorveNor.ServiceLayer.Services.ConfigurationStorage;
using TorveNor.ServiceLayer.Services.ContextData;
using TorveNor.Utilities;
using ZalvoVia.Mvc.Host.Models;
using ZalvoVia.Security;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Mvc;

namespace ZalvoVia.Mvc.Host.Controllers
{
    public partial class ActionController : DecisionsController
    {
        /// <summary>
        /// Both arguments must be non-blank. Searches the folder for configurations with that name
        /// under the current user's context and returns the first one marked Flow, ServicesFlow or
        /// TestFlow, or null when none is.
        /// </summary>
        private ElementRegistration GetElementRegistrationByFolderIdAndElementName(string folderId, string elementName)
        {
            // Whitespace-only values count as missing, so they throw before storage is queried.
            if (string.IsNullOrWhiteSpace(folderId) || string.IsNullOrWhiteSpace(elementName))
                throw new Exception("elementRegistrationId, or folderId and elementName is Required");

            var elements = Helpers.ServiceHolder.ConfigurationStorageService.FindConfigurationsInFolderByName(ContextHolder.GetCurrentUserContext(), folderId, elementName);
            // Several registrations can share a name within a folder, so the order returned by the
            // storage service decides which flow-type match wins.
            return elements.FirstOrDefault(s => s.ElementAttribute.Any(p => p == ElementType.Flow || p == ElementType.ServicesFlow || p == ElementType.TestFlow));
        }
        /// <summary>
        /// Maps each input name to a display type name, adding "[]" for list inputs, so an input of
        /// type Foo with IsList set maps to "Foo[]".
        /// </summary>
        private Dictionary<string, string> GetParameters(ElementRegistration element, bool showFullTypeName = false)
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            foreach (var dataDescription in element.InputData)
            {
                string typeName = dataDescription.Type.Name;
                // Only native types have a FullName, so other types keep their short Name even
                // when the full name is requested.
                if (showFullTypeName && dataDescription.Type is DecisionsNativeType)
                {
                    typeName = (dataDescription.Type as DecisionsNativeType).FullName;
                }
                // Dictionary.Add throws ArgumentException if two inputs share a name.
                parameters.Add(dataDescription.Name,dataDescription.IsList  ? $"{typeName}[]" : typeName);
            }
            return parameters;
        }
        /// <summary>
        /// Renders one block per output path in the chosen format; a null array gives an empty
        /// string and any format other than XML or JSON adds nothing. For ElementType.Flow each
        /// block is wrapped in an element or a JSON object named after the path; other element
        /// types emit only the path's fields. The tag delimiters default to null, and
        /// StringBuilder.Append ignores a null string, so JSON callers can leave them out.
        /// </summary>
        private string GetOutcomeSenarios(ElementOutputTypeDescription[] outputTypeDescriptions, ElementType elementType, RestDataOption outputType, string startOfStartTag = null, string endOfStartOrEndTag = null, string endOfStartTag = null)
        {
            if (outputTypeDescriptions == null)
                return string.Empty;
            StringBuilder outcomeSenari = new StringBuilder();
            foreach (var typeDescription in outputTypeDescriptions)
            {
                // Only the TypeDescription property of this wrapper is read below; it carries the
                // output path's descriptions to the walkers.
                ElementInputTypeDescription elementInputTypeDescription = new ElementInputTypeDescription();
                elementInputTypeDescription.TypeDescription = typeDescription.TypeDescriptions;
                if (outputType == RestDataOption.XML)
                {
                    if (elementType == ElementType.Flow)
                    {
                        outcomeSenari.Append("<span class = 'pad'>");
                        outcomeSenari.Append(startOfStartTag);
                        // The path name is inserted into HTML, so it is encoded like every other
                        // name in the XML samples.
                        outcomeSenari.Append(System.Web.HttpUtility.HtmlEncode(typeDescription.PathName));
                        outcomeSenari.Append(endOfStartOrEndTag);
                    }
                    outcomeSenari.Append(GetXmlByDataDescription(elementInputTypeDescription.TypeDescription, startOfStartTag, endOfStartOrEndTag, endOfStartTag));
                    if (elementType == ElementType.Flow)
                    {
                        outcomeSenari.Append(endOfStartTag);
                        outcomeSenari.Append(System.Web.HttpUtility.HtmlEncode(typeDescription.PathName));
                        outcomeSenari.Append(endOfStartOrEndTag);
                        outcomeSenari.Append("</span>");
                        outcomeSenari.Append("<span class='cl' ></span>");
                    }
                }
                else if (outputType == RestDataOption.JSON)
                {
                    if (elementType == ElementType.Flow)
                    {
                        // Each outcome becomes its own object, so several outcomes show as
                        // consecutive objects rather than a single array.
                        outcomeSenari.Append('{');
                        outcomeSenari.Append("<span class = 'pad'>");
                        outcomeSenari.Append('"');
                        // As in the XML branch, the path name is HTML-encoded.
                        outcomeSenari.Append(System.Web.HttpUtility.HtmlEncode(typeDescription.PathName));
                        outcomeSenari.Append('"');
                        outcomeSenari.Append(":");
                    }
                    // The walker drops its own final comma, so the closing brace below follows the
                    // last field directly.
                    outcomeSenari.Append(GetJsonByDataDescription(elementInputTypeDescription.TypeDescription));
                    if (elementType == ElementType.Flow)
                    {
                        outcomeSenari.Append("</span>");
                        outcomeSenari.Append('}');
                        outcomeSenari.Append("<span class='cl' ></span>");
                    }
                }
            }
            return outcomeSenari.ToString();
        }
        /// <summary>
        /// Header, fields and footer must be appended in this order so the Parameters wrapper
        /// encloses the fields.
        /// </summary>
        public static string GetXml(TypeDescription[] typeDescriptions, string startOfStartTag, string endOfStartOrEndTag, string endOfStartTag, ViewIntegrationDetailsModel model)
        {
            StringBuilder rawString = new StringBuilder();
            rawString.Append(GetInitialInputParametersXML(startOfStartTag, endOfStartOrEndTag, endOfStartTag, model));
            rawString.Append(GetXmlByDataDescription(typeDescriptions, startOfStartTag, endOfStartOrEndTag, endOfStartTag));
            rawString.Append(GetEndInputParametersXml());
            return rawString.ToString();
        }
        /// <summary>
        /// Emits an HTML-encoded literal opening Parameters tag, an outputtype element with the
        /// value Xml, and one credential block chosen by model.Credential. The delimiters are
        /// placed as follows: the first before an opening name, the second after any name, and the
        /// third before a closing name.
        /// </summary>
        public static string GetInitialInputParametersXML(string startOfStartTag, string endOfStartOrEndTag, string endOfStartTag, ViewIntegrationDetailsModel model)
        {
            StringBuilder rawString = new StringBuilder();
            rawString.Append("<span class='cl' ></span>");
            // This wrapper tag is a fixed encoded literal and does not use the caller's
            // delimiters.
            rawString.Append(System.Web.HttpUtility.HtmlEncode("<Parameters>"));
            rawString.Append("<span class = 'pad'>");
            rawString.Append(startOfStartTag);
            rawString.Append("outputtype");
            rawString.Append(endOfStartOrEndTag);
            rawString.Append("Xml");
            rawString.Append(endOfStartTag);
            rawString.Append("outputtype");
            rawString.Append(endOfStartOrEndTag);
            rawString.Append("</span>");
            // UserId adds two lines, userid and password. NamedSession adds sessionid, Guest adds
            // guest with the value true, and AuthId adds authid. Any other credential value adds
            // no line.
            switch (model.Credential)
            {
                case Models.Credential.UserId:
                    rawString.Append("<span class = 'pad'>");
                    rawString.Append(startOfStartTag);
                    rawString.Append("userid");
                    rawString.Append(endOfStartOrEndTag);
                    // Credential values are HTML-encoded before insertion.
                    rawString.Append(System.Web.HttpUtility.HtmlEncode(model.UserID));
                    rawString.Append(endOfStartTag);
                    rawString.Append("userid");
                    rawString.Append(endOfStartOrEndTag);
                    rawString.Append("</span>");
                    rawString.Append("<span class = 'pad'>");
                    rawString.Append(startOfStartTag);
                    rawString.Append("password");
                    rawString.Append(endOfStartOrEndTag);
                    rawString.Append(System.Web.HttpUtility.HtmlEncode(model.Password));
                    rawString.Append(endOfStartTag);
                    rawString.Append("password");
                    rawString.Append(endOfStartOrEndTag);
                    rawString.Append("</span>");
                    break;
                case Models.Credential.NamedSession:
                    rawString.Append("<span class = 'pad'>");
                    rawString.Append(startOfStartTag);
                    rawString.Append("sessionid");
                    rawString.Append(endOfStartOrEndTag);
                    rawString.Append(System.Web.HttpUtility.HtmlEncode(model.SessionValue));
                    rawString.Append(endOfStartTag);
                    rawString.Append("sessionid");
                    rawString.Append(endOfStartOrEndTag);
                    rawString.Append("</span>");
                    break;
                case Models.Credential.Guest:
                    rawString.Append("<span class = 'pad'>");
                    rawString.Append(startOfStartTag);
                    rawString.Append("guest");
                    rawString.Append(endOfStartOrEndTag);
                    rawString.Append("true");
                    rawString.Append(endOfStartTag);
                    rawString.Append("guest");
                    rawString.Append(endOfStartOrEndTag);
                    rawString.Append("</span>");
                    break;
                case Models.Credential.AuthId:
                    rawString.Append("<span class = 'pad'>");
                    rawString.Append(startOfStartTag);
                    rawString.Append("authid");
                    rawString.Append(endOfStartOrEndTag);
                    rawString.Append(System.Web.HttpUtility.HtmlEncode(model.AuthId));
                    rawString.Append(endOfStartTag);
                    rawString.Append("authid");
                    rawString.Append(endOfStartOrEndTag);
                    rawString.Append("</span>");
                    break;
            }
            // The separator ends the header, so the first field starts on a new line.
            rawString.Append("<span class='cl' ></span>");
            return rawString.ToString();
        }
        /// <summary>
        /// Closes the wrapper opened by GetInitialInputParametersXML with a matching encoded
        /// literal.
        /// </summary>
        public static string GetEndInputParametersXml()
        {
            StringBuilder rawString = new StringBuilder();
            rawString.Append("<span class='cl' ></span>");
            rawString.Append(System.Web.HttpUtility.HtmlEncode("</Parameters>"));
            return rawString.ToString();
        }

        /// <summary>
        /// JSON counterpart of GetXml: the header opens the brace, the walker adds the fields, and
        /// the footer closes it.
        /// </summary>
        public static string GetJsonString(TypeDescription[] typeDescriptions, ViewIntegrationDetailsModel model)
        {
            StringBuilder rawString = new StringBuilder();
            rawString.Append(GetInitialInputParametersJson(model));
            rawString.Append(GetJsonByDataDescription(typeDescriptions));
            rawString.Append(GetEndInputParametersJson());
            return rawString.ToString();
        }

        /// <summary>
        /// Every header entry ends with a comma because the input fields follow in the same object;
        /// the value of outputtype is Json.
        /// </summary>
        private static string GetInitialInputParametersJson(ViewIntegrationDetailsModel model)
        {
            StringBuilder rawString = new StringBuilder();
            rawString.Append("{");
            rawString.Append("<span class='cl' ></span>");
            rawString.Append("<span class = 'pad'>");
            rawString.Append('"');
            rawString.Append("outputtype");
            rawString.Append('"');
            rawString.Append(":");
            rawString.Append('"');
            rawString.Append("Json");
            rawString.Append('"');
            rawString.Append(",");
            rawString.Append("</span>");
            // The credential cases match the XML header: userid and password, sessionid, guest set
            // to "true", or authid. Any other value adds nothing.
            switch (model.Credential)
            {
                case Models.Credential.UserId:
                    rawString.Append("<span class = 'pad'>");
                    rawString.Append('"');
                    rawString.Append("userid");
                    rawString.Append('"');
                    rawString.Append(":");
                    rawString.Append('"');
                    rawString.Append(System.Web.HttpUtility.HtmlEncode(model.UserID));
                    rawString.Append('"');
                    rawString.Append(",");
                    rawString.Append("</span>");
                    rawString.Append("<span class = 'pad'>");
                    rawString.Append('"');
                    rawString.Append("password");
                    rawString.Append('"');
                    rawString.Append(":");
                    rawString.Append('"');
                    rawString.Append(System.Web.HttpUtility.HtmlEncode(model.Password));
                    rawString.Append('"');
                    rawString.Append(",");
                    rawString.Append("</span>");
                    break;
                case Models.Credential.NamedSession:
                    rawString.Append("<span class = 'pad'>");
                    rawString.Append('"');
                    rawString.Append("sessionid");
                    rawString.Append('"');
                    rawString.Append(":");
                    rawString.Append('"');
                    rawString.Append(System.Web.HttpUtility.HtmlEncode(model.SessionValue));
                    rawString.Append('"');
                    rawString.Append(",");
                    rawString.Append("</span>");
                    break;
                case Models.Credential.Guest:
                    rawString.Append("<span class = 'pad'>");
                    rawString.Append('"');
                    rawString.Append("guest");
                    rawString.Append('"');
                    rawString.Append(":");
                    rawString.Append('"');
                    rawString.Append("true");
                    rawString.Append('"');
                    rawString.Append(",");
                    rawString.Append("</span>");
                    break;
                case Models.Credential.AuthId:
                    rawString.Append("<span class = 'pad'>");
                    rawString.Append('"');
                    rawString.Append("authid");
                    rawString.Append('"');
                    rawString.Append(":");
                    rawString.Append('"');
                    rawString.Append(System.Web.HttpUtility.HtmlEncode(model.AuthId));
                    rawString.Append('"');
                    rawString.Append(",");
                    rawString.Append("</span>");
                    break;
            }
            rawString.Append("<span class='cl' ></span>");
            return rawString.ToString();
        }
        /// <summary>
        /// Closes the brace opened by GetInitialInputParametersJson.
        /// </summary>
        private static string GetEndInputParametersJson()
        {
            StringBuilder rawString = new StringBuilder();
            rawString.Append("}");
            return rawString.ToString();
        }
        /// <summary>
        /// Walks the descriptions and emits one XML sample per entry; null entries are skipped and
        /// a null array gives an empty string. A simple non-list entry becomes one element holding
        /// its sample value. A simple list becomes an ArrayOf wrapper around one sample item. A
        /// complex entry becomes an element (inside an ArrayOf wrapper when it is a list) with one
        /// line per child. Each entry also gets a display-only "//of type" annotation.
        /// </summary>
        public static string GetXmlByDataDescription(TypeDescription[] typeDescriptions, string startOfStartTag, string endOfStartOrEndTag, string endOfStartTag)
        {
            var rawString = new StringBuilder();
            if (typeDescriptions != null && typeDescriptions != null)
            {
                foreach (var typeDescription in typeDescriptions)
                {
                    if (typeDescription == null)
                        continue;
                    // ParentNode is dereferenced in every branch, so each non-null description
                    // must have one.
                    if (!typeDescription.IsComplexType && !typeDescription.ParentNode.IsList)
                    {
                        rawString.Append("<span class = 'pad'>");
                        rawString.Append(startOfStartTag);
                        rawString.Append(HttpUtility.HtmlEncode(typeDescription.ParentNode.Name));
                        rawString.Append(endOfStartOrEndTag);
                        // A DefaultValue wins when present; otherwise GetDefault supplies the type
                        // default or "null".
                        rawString.Append(HttpUtility.HtmlEncode(GetDefault(typeDescription.ParentNode.Type, typeDescription.DefaultValue)));
                        rawString.Append(endOfStartTag);
                        rawString.Append(HttpUtility.HtmlEncode(typeDescription.ParentNode.Name));
                        rawString.Append(endOfStartOrEndTag);
                        // The annotation sits in its own span after the element and is not part of
                        // the XML.
                        rawString.Append($"<span class='padLeft'>//of type {GetTypeof(typeDescription.ParentNode.Type)}</span>");
                        rawString.Append("</span>");
                        rawString.Append("<span class='cl' ></span>");
                    }
                    else if (!typeDescription.IsComplexType && typeDescription.ParentNode.IsList)
                    {
                        rawString.Append("<span class = 'pad'>");
                        rawString.Append(startOfStartTag);
                        // For a list input named Ids, this opens ArrayOfIds; a single Ids element
                        // follows inside a nested pad span.
                        rawString.Append($"ArrayOf{HttpUtility.HtmlEncode(typeDescription.ParentNode.Name)}");
                        rawString.Append(endOfStartOrEndTag);
                        rawString.Append($"<span class='padLeft'>//of type {GetTypeof(typeDescription.ParentNode.Type)}[]</span>");
                        rawString.Append("<span class = 'pad'>");
                        rawString.Append(startOfStartTag);
                        rawString.Append(HttpUtility.HtmlEncode(typeDescription.ParentNode.Name));
                        rawString.Append(endOfStartOrEndTag);
                        rawString.Append(HttpUtility.HtmlEncode(GetDefault(typeDescription.ParentNode.Type, typeDescription.DefaultValue)));
                        rawString.Append(endOfStartTag);
                        rawString.Append(HttpUtility.HtmlEncode(typeDescription.ParentNode.Name));
                        rawString.Append(endOfStartOrEndTag);
                        rawString.Append("</span>");
                        // Closes the ArrayOf wrapper after closing the inner span of the sample
                        // item.
                        rawString.Append(endOfStartTag);
                        rawString.Append($"ArrayOf{HttpUtility.HtmlEncode(typeDescription.ParentNode.Name)}");
                        rawString.Append(endOfStartOrEndTag);
                        rawString.Append("</span>");
                        rawString.Append("<span class='cl' ></span>");
                    }
                    else
                    {
                        rawString.Append("<span class = 'pad'>");
                        // A list opens the ArrayOf wrapper and then the item element, with the
                        // "[]" annotation on the wrapper line. A non-list opens the item directly
                        // with its annotation.
                        if (typeDescription.ParentNode.IsList)
                        {
                            rawString.Append(startOfStartTag);
                            rawString.Append($"ArrayOf{HttpUtility.HtmlEncode(typeDescription.ParentNode.Name)}");
                            rawString.Append(endOfStartOrEndTag);
                            rawString.Append($"<span class='padLeft'>//of type {GetTypeof(typeDescription.ParentNode.Type)}[]</span>");
                            rawString.Append("<span class = 'pad'>");
                            rawString.Append(startOfStartTag);
                            rawString.Append(HttpUtility.HtmlEncode(typeDescription.ParentNode.Name));
                            rawString.Append(endOfStartOrEndTag);
                        }
                        else
                        {
                            rawString.Append(startOfStartTag);
                            rawString.Append(HttpUtility.HtmlEncode(typeDescription.ParentNode.Name));
                            rawString.Append(endOfStartOrEndTag);
                            rawString.Append($"<span class='padLeft'>//of type {GetTypeof(typeDescription.ParentNode.Type)}</span>");
                        }
                        // A complex type with null ChildNodes renders as an empty element here.
                        if (typeDescription.ChildNodes != null)
                        {
                            foreach (var childNode in typeDescription.ChildNodes)
                            {
                                rawString.Append("<span class = 'pad'>");
                                rawString.Append(startOfStartTag);
                                rawString.Append(HttpUtility.HtmlEncode(childNode.Name));
                                rawString.Append(endOfStartOrEndTag);
                                // A child value is the default of the resolved CLR type for native
                                // types and the literal "null" for all others; child DefaultValues
                                // are not used.
                                var nativeType = childNode.Type as DecisionsNativeType;
                                if (nativeType != null)
                                    rawString.Append(HttpUtility.HtmlEncode(GetDefault(TypeUtilities.FindTypeByFullName(nativeType.FullName, true), null)));
                                else
                                    rawString.Append("null");
                                // The child's closing tag is built from an encoded "</" literal
                                // rather than from the caller's delimiter arguments.
                                rawString.Append(HttpUtility.HtmlEncode("</"));
                                rawString.Append(HttpUtility.HtmlEncode(childNode.Name));
                                rawString.Append(endOfStartOrEndTag);
                                rawString.Append($"<span class='padLeft'>//of type {GetTypeof(childNode.Type) + (childNode.IsList ? "[]" : "")}</span>");
                                rawString.Append("</span>");
                                rawString.Append("<span class='cl' ></span>");
                            }
                        }
                        rawString.Append(endOfStartTag);
                        rawString.Append(HttpUtility.HtmlEncode(typeDescription.ParentNode.Name));
                        rawString.Append(endOfStartOrEndTag);
                        // For lists, the item's span is closed before the closing ArrayOf tag,
                        // mirroring how they were opened.
                        if (typeDescription.ParentNode.IsList)
                        {
                            rawString.Append("</span>");
                            rawString.Append(endOfStartTag);
                            rawString.Append($"ArrayOf{HttpUtility.HtmlEncode(typeDescription.ParentNode.Name)}");
                            rawString.Append(endOfStartOrEndTag);
                        }
                        rawString.Append("</span>");
                    }
                }
            }
            return rawString.ToString();
        }
        /// <summary>
        /// JSON counterpart of GetXmlByDataDescription; a null array gives an empty string and null
        /// entries are skipped. A simple entry becomes "name":"value", and a simple list becomes
        /// "name":[value], with one sample item. A complex entry becomes an object (or an array
        /// holding one object) that starts with a "__type" entry and then lists its children. Every
        /// entry ends with a comma, and the last comma is trimmed at the end.
        /// </summary>
        public static string GetJsonByDataDescription(TypeDescription[] typeDescriptions)
        {
            if (typeDescriptions == null)
                return string.Empty;
            var rawString = new StringBuilder();
            foreach (var typeDescription in typeDescriptions)
            {
                if (typeDescription == null)
                    continue;
                if (!typeDescription.IsComplexType && !typeDescription.ParentNode.IsList)
                {
                    rawString.Append("<span class = 'pad'>");
                    rawString.Append('"');
                    // Unlike the XML walker, names are appended here without HTML encoding.
                    rawString.Append(typeDescription.ParentNode.Name);
                    rawString.Append('"');
                    rawString.Append(":\"");
                    // The value is always quoted, so an Int32 field named Count renders as
                    // "Count":"0", because GetDefault creates a zero Int32.
                    rawString.Append(GetDefault(typeDescription.ParentNode.Type, typeDescription.DefaultValue));
                    rawString.Append("\",");
                    rawString.Append($"<span class='padLeft'>//of type {GetTypeof(typeDescription.ParentNode.Type)}</span>");
                    rawString.Append("</span>");
                    rawString.Append("<span class='cl' ></span>");
                }
                else if (!typeDescription.IsComplexType && typeDescription.ParentNode.IsList)
                {
                    rawString.Append("<span class = 'pad'>");
                    rawString.Append('"');
                    rawString.Append(typeDescription.ParentNode.Name);
                    rawString.Append('"');
                    rawString.Append(":[");
                    // The list sample value is unquoted, giving [0] for a non-nullable value type
                    // and [null] for other types.
                    rawString.Append(GetDefault(typeDescription.ParentNode.Type, typeDescription.DefaultValue));
                    rawString.Append("],");
                    rawString.Append($"<span class='padLeft'>//of type {GetTypeof(typeDescription.ParentNode.Type)}[]</span>");
                    rawString.Append("</span>");
                    rawString.Append("<span class='cl' ></span>");
                }
                else
                {
                    rawString.Append("<span class = 'pad'>");
                    rawString.Append('"');
                    rawString.Append(typeDescription.ParentNode.Name);
                    rawString.Append('"');
                    rawString.Append(typeDescription.ParentNode.IsList ? ":[{" : ":{");
                    rawString.Append("<span class = 'pad'>");
                    rawString.Append('"');
                    rawString.Append("__type");
                    rawString.Append('"');
                    rawString.Append(":\"");
                    // Builds "Name:#Namespace" from the descriptor text before its last dot. A
                    // descriptor A.B.Customer with name Customer gives "Customer:#A.B". A
                    // descriptor with no dot makes Substring(0, -1) throw
                    // ArgumentOutOfRangeException.
                    rawString.Append(
                        $"{typeDescription.ParentNode.Type.Name}:#{typeDescription.ParentNode.Type.Descriptor.Substring(0, typeDescription.ParentNode.Type.Descriptor.LastIndexOf('.'))}");
                    rawString.Append("\",");
                    rawString.Append("</span>");
                    rawString.Append("<span class='cl' ></span>");
                    // ChildNodes is not null-checked here, so complex descriptions must carry a
                    // child list.
                    foreach (var childNode in typeDescription.ChildNodes)
                    {
                        rawString.Append("<span class = 'pad'>");
                        rawString.Append('"');
                        rawString.Append(childNode.Name);
                        rawString.Append('"');
                        rawString.Append(":\"");
                        // Children get only their type default, quoted, and ignore any
                        // DefaultValue.
                        rawString.Append(GetDefault(childNode.Type));
                        rawString.Append("\",");
                        rawString.Append($"<span class='padLeft'>//of type {GetTypeof(childNode.Type) + (childNode.IsList ? "[]" : "")}</span>");
                        rawString.Append("</span>");
                        rawString.Append("<span class='cl' ></span>");
                    }
                    // The search covers everything built so far, so the comma removed is the one
                    // after the last child, or after "__type" when there are no children; this
                    // keeps the object free of a trailing comma.
                    var lastIndexComma = rawString.ToString().LastIndexOf(',');
                    if (lastIndexComma >= 0)
                        rawString.Remove(lastIndexComma, 1);
                    // The comma after the closing brace lets a sibling entry follow; the final
                    // trim below removes it if this entry is last.
                    rawString.Append(typeDescription.ParentNode.IsList ? "}]," : "},");
                    rawString.Append("</span>");
                    rawString.Append("<span class='cl' ></span>");
                }
            }

            // Removes the trailing comma of the last entry. For two simple fields a and b, the
            // comma after b's value is dropped so the caller can close the object.
            var finalCommaIndex = rawString.ToString().LastIndexOf(',');
            if (finalCommaIndex >= 0)
                rawString.Remove(finalCommaIndex, 1);
            return rawString.ToString();
        }
        /// <summary>
        /// Builds a sample call URL: the base URI with instance name, then elementParam, then
        /// "&amp;Action=api", then the GET-only extras, then the input parameters. Inputs appear in
        /// the query string only when there is no complex input and the call is not POST. Each
        /// qualifying simple non-list input adds "&amp;name=value", so Count (Int32) and Name
        /// (String, no default) give "&amp;Count=0&amp;Name=null".
        /// </summary>
        private string GetUrlByDataDescriptions(ElementInputTypeDescription elementInputTypeDescription, string elementParam, bool isPost, ViewIntegrationDetailsModel apiModel)
        {
            var paramString = string.Empty;
            if (elementInputTypeDescription != null)
            {
                // A null TypeDescription is treated as empty, so it neither forces the POST-style
                // form nor adds parameters.
                var isMandateAuthentication = (elementInputTypeDescription.TypeDescription ?? new TypeDescription[0]).Any(s => s.IsComplexType) || isPost;
                if (!isMandateAuthentication)
                {
                    foreach (var typeDescription in elementInputTypeDescription.TypeDescription ?? new TypeDescription[0])
                    {
                        if (!typeDescription.IsComplexType && !typeDescription.ParentNode.IsList)
                            paramString += $"&{typeDescription.ParentNode.Name}={GetDefault(typeDescription.ParentNode.Type, typeDescription.DefaultValue)}";
                    }
                }
            }
            // Params for integration [START]

            string queryParams = "&Action=api";
            // For POST, the authentication and outputtype parameters are left out of the URL; the
            // request bodies built by GetXml and GetJsonString carry outputtype and credential
            // entries instead.
            if (!isPost)
            {
                if (!string.IsNullOrEmpty(apiModel.AuthenticationParam))
                    queryParams += "&" + apiModel.AuthenticationParam;
                // SelectedRestData is formatted through string interpolation, so its ToString text
                // becomes the outputtype value.
                queryParams += $"&outputtype={apiModel.SelectedRestData}";
            }
            // Params for integration [END]

            return $"{this.GetBaseUriWithInstanceName()}/{elementParam}{queryParams}{paramString}";
        }
        /// <summary>
        /// Uses the current request's instance name and falls back to the server configuration's
        /// default when that is blank.
        /// </summary>
        private string GetInstanceName()
        {
            var instanceId = Helpers.ServiceClientsAspNetHelper.GetCurrentInstanceName();
            if (string.IsNullOrWhiteSpace(instanceId))
                instanceId = Security.ServerConfiguration.ServerConfigurationClient.GetServerConfiguration().DefaultInstanceName;
            return instanceId;
        }
        
        /// <summary>
        /// Returns inline CSS that positions an element absolutely at the given location; any
        /// location not listed gets only "position:absolute". TopCenter pins all four offsets with
        /// "margin:0 auto", which in CSS centers horizontally only when the element has a width.
        /// Center uses "margin:auto", which needs both width and height to center on both axes.
        /// </summary>
        private string GetStyleForLocation(DisplayLocation location)
        {
            string sty = " position:absolute;";
            switch (location)
            {
                case DisplayLocation.TopRight:
                    sty += " top:0px; right:0px;";
                    break;
                case DisplayLocation.TopCenter:
                    sty += " top:0px; bottom:0px; right:0px; left:0px; margin:0 auto;";
                    break;
                case DisplayLocation.Center:
                   sty += " top:0px; bottom:0px; right:0px; left:0px; margin:auto;";
                    break;
                case DisplayLocation.BottomLeft:
                    sty += " bottom:0px;";
                    break;
                case DisplayLocation.BottomRight:
                    sty += " bottom:0px; right:0px;";
                    break;
                default:
                break;
            }
            return sty;
        }
       
        public static string GetBaseUri()
        {
            return Helpers.Helpers.GetBaseUri();
        }

        public string GetPortalBaseUrl()
        {
            return Helpers.Helpers.GetPortalBaseURL();
        }

        /// <summary>
        /// Uses the same instance fallback as GetInstanceName but is static, and returns
        /// "{base}/{instance}/API/" with a trailing slash.
        /// </summary>
        public static string GetBaseAPIUrl()
        {
            var instanceId = Helpers.ServiceClientsAspNetHelper.GetCurrentInstanceName();
            if (string.IsNullOrWhiteSpace(instanceId))
                instanceId = Security.ServerConfiguration.ServerConfigurationClient.GetServerConfiguration().DefaultInstanceName;
            string baseUrl = $"{GetBaseUri()}/{instanceId}/API/";
            return baseUrl;
        }

        /// <summary>
        /// Gives the label shown after "//of type". A native type that resolves to
        /// Nullable&lt;T&gt; is labeled "Nullable T", so Nullable&lt;Int32&gt; becomes "Nullable
        /// Int32". Every other case, including unresolved native types, uses the type's Name, so a
        /// null argument throws.
        /// </summary>
        public static string GetTypeof(DecisionsType decisionsType)
        {
            DecisionsNativeType nativeType = decisionsType as DecisionsNativeType;
            if (nativeType != null)
            {
                Type type = TypeUtilities.FindTypeByFullName(nativeType.FullName, true);
                if (type != null && TypeExtensions.IsNullable(type))
                {
                    return $"Nullable {type.GetGenericArguments()[0].Name}";
                }
            }

            return decisionsType.Name;
        }
        /// <summary>
        /// A supplied DataPair always wins and returns its OutputValue. Otherwise a non-nullable
        /// value type yields its default instance, such as 0 for Int32 or false for Boolean.
        /// Reference types, Nullable types and a null type yield the string "null". The nullable
        /// check is needed because Nullable&lt;T&gt; is itself a value type.
        /// </summary>
        private static object GetDefault(Type type, DataPair dataPair = null)
        {
            if (dataPair != null)
                return dataPair.OutputValue;
            if (type != null)
            {
                if (!type.IsNullable() && type.IsValueType)
                {
                    return Activator.CreateInstance(type);
                }
            }
            return "null";
        }
        /// <summary>
        /// Resolves a native type to its CLR type and returns the HTML-encoded result of the Type
        /// overload. Non-native types return "null" even when a DataPair is supplied.
        /// </summary>
        private static string GetDefault(DecisionsType type, DataPair dataPair = null)
        {
            var nativeType = type as DecisionsNativeType;
            if (nativeType != null)
                return HttpUtility.HtmlEncode(GetDefault(TypeUtilities.FindTypeByFullName(nativeType.FullName, true), dataPair));
            return "null";
        }

        /// <summary>
        /// An empty typeName is rejected with ArgumentNullException, just like null. The view
        /// receives a model built from the name alone.
        /// </summary>
        public ActionResult DisplayServiceDataTypeProperties(string typeName)
        {
            if (string.IsNullOrEmpty(typeName))
                throw new ArgumentNullException(nameof(typeName));

            var model = new DisplayServiceDataTypePropertiesModel(typeName);
            return PartialView("~/Views/Action/DisplayServiceDataTypeProperties.cshtml", model);
        }
    }
}

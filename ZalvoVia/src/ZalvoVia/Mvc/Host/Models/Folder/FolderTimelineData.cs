/*
 * Builds a display record for one entry in a folder's timeline from a FolderEntitySummaryData
 * result, and notifies listeners as each field is set. The static GetFolderTimelineData reads the
 * entity's short type name, casts the wrapped output value to the matching service type, and fills
 * the creator, date, id, hidden flag, an image category and a small HTML fragment describing the
 * entry. Names and file names go through HtmlText before entering that fragment, while description
 * bodies go through the StringUtils helpers. Each property follows one pattern: its setter stores
 * the value and then raises PropertyChanged with the property's name.
 */
using System;
using System.Net;
using System.Text;
using System.ComponentModel;
using TorveNor;
using TorveNor.Data.ORMapper;
using TorveNor.ServiceLayer.Services.Folder;
using TorveNor.ServiceLayer.Services.Comment;

namespace ZalvoVia.Mvc.Host.Models.Folder
{
    /// <summary>
    /// Detail level of a Folder Entity 
    /// </summary>
    public class FolderTimelineData : INotifyPropertyChanged
    {
        /// <summary>
        /// Prefix that marks a comment whose name reports a progress change; the Comment case
        /// strips it off and keeps the remainder as Percentage when that remainder parses as a
        /// number.
        /// </summary>
        private const string PERCENT = "Percent Complete Changed to ";

        /// <summary>
        /// Converts any value to text with ToString and HTML-encodes it, so a name such as A&lt;B
        /// is written as A&amp;lt;B; null stays null, and StringBuilder.Append then adds nothing
        /// for it.
        /// </summary>
        private static string HtmlText(object value)
        {
            return value == null ? null : WebUtility.HtmlEncode(value.ToString());
        }

        #region CreatedOnDate (DateTime)

        /// <summary>
        /// Backing field for CreatedOnDate; like every backing field here it is assigned only
        /// through its property setter, so a change notification always follows the write.
        /// </summary>
        private DateTime createdOnDate;

        /// <summary>
        /// Gets or sets the creation date of the item in the timeline.
        /// </summary>
        /// <value>The creation date.</value>
        public DateTime CreatedOnDate
        {
            get { return this.createdOnDate; }
            // The setter raises PropertyChanged on every assignment, even when the new value
            // equals the old one, because no comparison is made before notifying.
            set
            {
                this.createdOnDate = value;
                this.OnPropertyChanged("CreatedOnDate");
            }
        }

        #endregion

        #region CreatedBy (string)

        /// <summary>
        /// Filled from the wrapped entity's CreatedBy in each case of GetFolderTimelineData that
        /// finds a matching entity, and left null otherwise.
        /// </summary>
        private string createdBy;

        /// <summary>
        /// Gets or sets the System Name of the Creator.
        /// </summary>
        /// <value>The created by.</value>
        public string CreatedBy
        {
            get { return this.createdBy; }
            set
            {
                this.createdBy = value;
                this.OnPropertyChanged("CreatedBy");
            }
        }

        #endregion

        #region Description (string)

        /// <summary>
        /// Holds an HTML fragment wrapped in html and body tags for the named entity types, but the
        /// raw EntityDescription for the default case, so consumers may receive either form.
        /// </summary>
        private string description;

        /// <summary>
        /// Gets or sets the Text Description of the Entity.
        /// </summary>
        /// <value>The description.</value>
        public string Description
        {
            get { return this.description; }
            set
            {
                this.description = value;
                this.OnPropertyChanged("Description");
            }
        }

        #endregion

        #region AssignmentState (string)

        /// <summary>
        /// Set only in the Assignment case, where it mirrors the assignment's State; all other
        /// timeline entries leave it null.
        /// </summary>
        private string assignmentState;

        /// <summary>
        /// Gets or sets the assignment state if entity is an assignment.
        /// </summary>
        /// <value>The state of the assignment.</value>
        public string AssignmentState
        {
            get { return this.assignmentState; }
            set
            {
                this.assignmentState = value;
                this.OnPropertyChanged("AssignmentState");
            }
        }

        #endregion

        #region EntityId (string)

        /// <summary>
        /// Receives the type-specific id: DocumentID, AssignmentId, CommentId, FileReferenceId or
        /// the header Id, depending on which case matched.
        /// </summary>
        private string entityId;

        /// <summary>
        /// Gets or sets the id of the entity.
        /// </summary>
        /// <value>The entity id.</value>
        public string EntityId
        {
            get { return this.entityId; }
            set
            {
                this.entityId = value;
                this.OnPropertyChanged("EntityId");
            }
        }

        #endregion

        #region FullTypeName (string)

        /// <summary>
        /// FullTypeName and ShortTypeName are the only properties set for every non-null result,
        /// even when the wrapped value does not cast to the expected type.
        /// </summary>
        private string fullTypeName;

        /// <summary>
        /// Gets or sets Class FullName.
        /// </summary>
        /// <value>The full type name.</value>
        public string FullTypeName
        {
            get { return this.fullTypeName; }
            set
            {
                this.fullTypeName = value;
                this.OnPropertyChanged("FullTypeName");
            }
        }

        #endregion

        #region ShortTypeName (string)

        /// <summary>
        /// Copied unchanged from EntityShortTypeName; this is the same string the switch in
        /// GetFolderTimelineData compares against.
        /// </summary>
        private string shortTypeName;

        /// <summary>
        /// Gets or sets Class ShortName.
        /// </summary>
        /// <value>The short type name.</value>
        public string ShortTypeName
        {
            get { return this.shortTypeName; }
            set
            {
                this.shortTypeName = value;
                this.OnPropertyChanged("ShortTypeName");
            }
        }

        #endregion

        #region ImageType (FolderTimelineImageType)

        /// <summary>
        /// When no case assigns an image type, for example because the cast failed, this keeps the
        /// enum's default value.
        /// </summary>
        private FolderTimelineImageType imageType;

        /// <summary>
        /// Gets or sets the image type of the item.
        /// </summary>
        /// <value>The image type.</value>
        public FolderTimelineImageType ImageType
        {
            get { return this.imageType; }
            set
            {
                this.imageType = value;
                this.OnPropertyChanged("ImageType");
            }
        }

        #endregion

        #region Percentage (string)

        /// <summary>
        /// Written only by the Comment case, where it is the text after the progress prefix, or
        /// empty when there is none or it does not parse; for every other entry type it stays null.
        /// </summary>
        private string percentage;

        /// <summary>
        /// Gets or sets percentage if applicable.
        /// </summary>
        /// <value>The percentage.</value>
        public string Percentage
        {
            get { return this.percentage; }
            set
            {
                this.percentage = value;
                this.OnPropertyChanged("Percentage");
            }
        }

        #endregion

        #region IsSubProcess (bool)

        /// <summary>
        /// Set to true only for Process Data entries; every other entry keeps false.
        /// </summary>
        private bool isSubProcess;

        /// <summary>
        /// Gets or sets if Data Element is SubProcess Data.
        /// </summary>
        /// <value>True if the element is sub process data.</value>
        public bool IsSubProcess
        {
            get { return this.isSubProcess; }
            set
            {
                this.isSubProcess = value;
                this.OnPropertyChanged("IsSubProcess");
            }
        }

        #endregion

        #region IsHidden (bool)

        /// <summary>
        /// Copied from the wrapped entity's Hidden flag in each case that finds its entity.
        /// </summary>
        private bool isHidden;

        /// <summary>
        /// Gets or sets if Data Element is Hidden from Normal View.
        /// </summary>
        /// <value>True if the element is hidden.</value>
        public bool IsHidden
        {
            get { return this.isHidden; }
            set
            {
                this.isHidden = value;
                this.OnPropertyChanged("IsHidden");
            }
        }

        #endregion

        #region PropertyChanged

        /// <summary>
        /// Occurs when [property changed].
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Called when [property changed].
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        protected void OnPropertyChanged(string propertyName)
        {
            // Copies the delegate to a local first, so a handler removed on another thread between
            // the null check and the call cannot cause a null reference.
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        #region GetFolderTimelineData

        /// <summary>
        /// Gets the folder timeline data.
        /// </summary>
        /// <param name="resultData">The result data.</param>
        /// <returns>FolderTimelineData.</returns>
        public static FolderTimelineData GetFolderTimelineData(FolderEntitySummaryData resultData)
        {
            // A null result yields null rather than an empty record, so callers must check the
            // return value.
            if (resultData != null)
            {
                // No handler can be attached to this new instance yet, so the notifications raised
                // while it is being filled reach no listener.
                var timelineData = new FolderTimelineData();
                timelineData.FullTypeName = resultData.EntityFullTypeName;
                timelineData.ShortTypeName = resultData.EntityShortTypeName;

                // The match is an exact, case-sensitive string comparison; for instance,
                // "document" would fall through to the default case.
                switch (resultData.EntityShortTypeName)
                {
                    case "Document":
                        {
                            // The as cast yields null both when EntityData is missing and when
                            // OutputValue is some other type; either way the record is returned
                            // with only its type names set.
                            var dataElement = resultData.EntityData != null ? resultData.EntityData.OutputValue as TorveNor.ServiceLayer.Services.Document.Document : null;
                            if (dataElement != null)
                            {
                                timelineData.CreatedBy = dataElement.CreatedBy;
                                timelineData.CreatedOnDate = dataElement.CreatedOnDate;
  
                                StringBuilder sb = new StringBuilder();
                                sb.Append("<html><body>");
                                sb.Append("<p><span style=\"color:#5E5E5E\">File: </span><span style=\"color:#CC6600\">");
                                // The file name is encoded before it is placed inside the orange
                                // span.
                                sb.Append(HtmlText(dataElement.DocumentFileName));
                                sb.Append("</span></p>");
                                sb.Append("</body></html>");
                                timelineData.Description = sb.ToString();
                                timelineData.ImageType = FolderTimelineImageType.Document;
                                timelineData.EntityId = dataElement.DocumentID;
                                timelineData.IsHidden = dataElement.Hidden;   
                            }
                            break;
                        }

                    case "Assignment":
                        {
                            // Same guarded cast as for documents, here to an Assignment; a
                            // mismatch leaves the record with only its type names.
                            var dataElement = resultData.EntityData != null ? resultData.EntityData.OutputValue as TorveNor.ServiceLayer.Services.Assignments.Assignment : null;
                            if (dataElement != null)
                            {
                                timelineData.CreatedBy = dataElement.CreatedBy;
                                timelineData.CreatedOnDate = dataElement.CreatedOnDate;

                                StringBuilder sb = new StringBuilder();
                                sb.Append("<html><body>");
                                sb.Append("<p><span style=\"color:#5E5E5E\">Name: </span><span style=\"color:#CC6600\">");
                                sb.Append(HtmlText(dataElement.EntityName));
                                sb.Append("</span></p>");
                                sb.Append("<p><span style=\"color:#5E5E5E\">Assignment: </span><span style=\"color:#CC6600\">");
                                // The assignee text comes from the summary result, not from the
                                // assignment object itself.
                                sb.Append(HtmlText(resultData.AssignedTo));
                                sb.Append("</span></p>");
                                sb.Append("<p><span style=\"color:#5E5E5E\">Status: </span><span style=\"color:#2D2D2D\">");
                                sb.Append(HtmlText(dataElement.State));
                                sb.Append("</span></p>");

                                sb.Append("<p><span style=\"color:#5E5E5E\">Date Due: </span><span style=\"color:#2D2D2D\">");
                                // The due date is written as the Date Due value in the default
                                // text form of its type.
                                sb.Append(dataElement.LateDate);
                                sb.Append("</span></p>");
                                // The Description paragraph is added only when the assignment has
                                // a non-empty description, and its text is run through CleanupHtml
                                // and then GetBodyInnerHtml rather than HtmlText.
                                if (!string.IsNullOrEmpty(dataElement.EntityDescription))
                                {
                                    var cleanDesc = StringUtils.GetBodyInnerHtml(StringUtils.CleanupHtml(dataElement.EntityDescription));
                                    sb.Append("<p><span style=\"color:#5E5E5E\">Description: </span><span style=\"color:#2D2D2D\">");
                                    sb.Append(cleanDesc);
                                    sb.Append("</span></p>");
                                }
                                sb.Append("</body></html>");
                                timelineData.Description = sb.ToString();
                                timelineData.EntityId = dataElement.AssignmentId;
                                timelineData.AssignmentState = dataElement.State;
                                timelineData.IsHidden = dataElement.Hidden;

                                // Maps the four known state names to their matching image types;
                                // any other state, including null, falls to Info.
                                switch (dataElement.State)
                                {
                                    case "Current":
                                        timelineData.ImageType = FolderTimelineImageType.Current;
                                        break;
                                    case "Late":
                                        timelineData.ImageType = FolderTimelineImageType.Late;
                                        break;
                                    case "Pending":
                                        timelineData.ImageType = FolderTimelineImageType.Pending;
                                        break;
                                    case "Completed":
                                        timelineData.ImageType = FolderTimelineImageType.Completed;
                                        break;
                                    default:
                                        timelineData.ImageType = FolderTimelineImageType.Info;
                                        break;
                                }
                            }

                            break;
                        }

                    case "Comment":
                        {
                            // Comments are cast to the Comment service type imported at the top of
                            // the file.
                            var dataElement = resultData.EntityData != null ? resultData.EntityData.OutputValue as Comment : null;
                            if (dataElement != null)
                            {
                                timelineData.CreatedBy = dataElement.CreatedBy;
                                timelineData.CreatedOnDate = dataElement.CreatedOnDate;

                                StringBuilder sb = new StringBuilder();
                                sb.Append("<html><body>");
                                sb.Append("<p><span style=\"color:#2D2D2D\">");
                                sb.Append(HtmlText(dataElement.EntityName));
                                sb.Append("</span></p>");

                                // As in the Assignment case, the description paragraph appears
                                // only for a non-empty description and uses the StringUtils
                                // helpers.
                                if (!string.IsNullOrEmpty(dataElement.EntityDescription))
                                {
                                    var cleanDesc = StringUtils.GetBodyInnerHtml(StringUtils.CleanupHtml(dataElement.EntityDescription));
                                    sb.Append("<p><span style=\"color:#2D2D2D\">");
                                    sb.Append(cleanDesc);
                                    sb.Append("</span></p>");
                                }
                                sb.Append("</body></html>");
                                timelineData.Description = sb.ToString();
                                timelineData.EntityId = dataElement.CommentId;
                                timelineData.ImageType = FolderTimelineImageType.Comment;
                                timelineData.IsHidden = dataElement.Hidden;
                                // Example: a name of "Percent Complete Changed to 75" gives "75",
                                // while a null or empty name, or one without the prefix, gives an
                                // empty string; Substring starts at the prefix's length, matching
                                // the text after it when the name begins with the prefix.
                                var percentageString = string.IsNullOrEmpty(dataElement.EntityName) ? string.Empty : dataElement.EntityName.Contains(PERCENT) ? $"{dataElement.EntityName.Substring(PERCENT.Length)}" : string.Empty;
                                if (!string.IsNullOrEmpty(percentageString))
                                {
                                    double percentage;
                                    // The parsed number is discarded and parsing, in the current
                                    // culture's number format, only decides whether the text is
                                    // kept; "Percent Complete Changed to abc" leaves abc, which
                                    // fails and is cleared.
                                    var success = Double.TryParse(percentageString, out percentage);
                                    if(!success)
                                        percentageString = string.Empty;
                                }
                                timelineData.Percentage = percentageString;
                            }

                            break;
                        }

                    case "FolderStateChange":
                        {
                            // State changes also arrive as Comment objects, but the displayed
                            // state text is read from EntityData.Name instead of the comment's own
                            // name.
                            var dataElement = resultData.EntityData != null ? resultData.EntityData.OutputValue as Comment : null;
                            if (dataElement != null)
                            {
                                timelineData.CreatedBy = dataElement.CreatedBy;
                                timelineData.CreatedOnDate = dataElement.CreatedOnDate;

                                StringBuilder sb = new StringBuilder();
                                sb.Append("<html><body>");
                                sb.Append("<p><span style=\"color:#5E5E5E\">State: </span><span style=\"color:#2D2D2D\">");
                                sb.Append(HtmlText(resultData.EntityData.Name));
                                sb.Append("</span></p>");
                                sb.Append("</body></html>");
                                timelineData.Description = sb.ToString();
                                timelineData.EntityId = dataElement.CommentId;
                                timelineData.ImageType = FolderTimelineImageType.StateChange;
                                timelineData.IsHidden = dataElement.Hidden;

                            }

                            break;
                        }


                    case "Process Data":
                        {
                            // Process data is read through the generic EntityHeaderData shape,
                            // whose ShortTypeName names the added item's type.
                            var dataElement = resultData.EntityData != null ? resultData.EntityData.OutputValue as EntityHeaderData : null;
                            if (dataElement != null)
                            {
                                timelineData.CreatedBy = dataElement.CreatedBy;
                                timelineData.CreatedOnDate = dataElement.CreatedOnDate;

                                StringBuilder sb = new StringBuilder();
                                sb.Append("<html><body>");
                                sb.Append("<p><span style=\"color:#0B4885\">");
                                // The type name and entity name are encoded separately; for
                                // example, a type of Invoice and a name of A&B give "Added
                                // [Invoice]:A&amp;B".
                                sb.AppendFormat("Added [{0}]:{1}", HtmlText(dataElement.ShortTypeName), HtmlText(dataElement.EntityName));
                                sb.Append("</span></p>");
                                if (!string.IsNullOrEmpty(dataElement.EntityDescription))
                                {
                                    var cleanDesc = StringUtils.GetBodyInnerHtml(StringUtils.CleanupHtml(dataElement.EntityDescription));
                                    sb.Append("<p><span style=\"color:#2D2D2D\">");
                                    sb.Append(cleanDesc);
                                    sb.Append("</span></p>");
                                }
                                sb.Append("</body></html>");
                                timelineData.Description = sb.ToString();
                                timelineData.EntityId = dataElement.Id;
                                // Only this case marks the entry as sub-process data.
                                timelineData.IsSubProcess = true;
                                timelineData.ImageType = FolderTimelineImageType.Info;
                                timelineData.IsHidden = dataElement.Hidden;

                            }

                            break;
                        }
                    case "FileReferenceEntity":
                        {
                            var dataElement = resultData.EntityData != null ? resultData.EntityData.OutputValue as TorveNor.ServiceLayer.Services.FileReference.FileReferenceEntity : null;
                            if (dataElement != null)
                            {
                                timelineData.CreatedBy = dataElement.CreatedBy;
                                timelineData.CreatedOnDate = dataElement.CreatedOnDate;

                                StringBuilder sb = new StringBuilder();
                                sb.Append("<html><body>");
                                sb.Append("<p><span style=\"color:#5E5E5E\">File: </span><span style=\"color:#CC6600\">");
                                // Uses the referenced file's name when a FileReference is
                                // attached, and otherwise falls back to the entity's own name.
                                sb.Append(HtmlText(dataElement.FileReference != null ? dataElement.FileReference.FileName : dataElement.EntityName));              
                                sb.Append("</span></p>");
                                sb.Append("</body></html>");
                                timelineData.Description = sb.ToString();
                                // File references share the Document image type with documents, so
                                // the two look alike in the timeline.
                                timelineData.ImageType = FolderTimelineImageType.Document;
                                timelineData.EntityId = dataElement.FileReferenceId;
                                timelineData.IsHidden = dataElement.Hidden;
                            }
                            break;
                        }
                    default:
                        {
                            // Any other type name, including a null one, is treated as a generic
                            // EntityHeaderData.
                            var dataElement = resultData.EntityData != null ? resultData.EntityData.OutputValue as EntityHeaderData : null;
                            if (dataElement != null)
                            {
                                timelineData.CreatedBy = dataElement.CreatedBy;
                                timelineData.CreatedOnDate = dataElement.CreatedOnDate;
                                // Unlike the named cases, the description is stored as it comes,
                                // with no HTML wrapping or cleanup.
                                timelineData.Description = dataElement.EntityDescription;
                                timelineData.EntityId = dataElement.Id;
                                timelineData.ImageType = FolderTimelineImageType.Info;
                                timelineData.IsHidden = dataElement.Hidden;
                            }

                            break;
                        }
                        
                }

                return timelineData;
            }

            return null;
        }
        #endregion
    }
}

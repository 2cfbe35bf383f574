/*
 * Edit model for a notification the user subscribes to: type, enabled flag and chosen modes, with
 * attributes that drive a property editor. The type dropdown reads its choices from AvailableTypes
 * and the mode list from NotifyMode, both named by string in the attributes. GetValidationIssues
 * rejects a subscription with no mode selected.
 */
using TorveNor;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using TorveNor.ServiceLayer.Services.Notifications;
using TorveNor.Utilities.validation.Rules;
using System.Collections.Generic;

namespace ZalvoVia.Mvc.Host.Models
{
    [ValidationRules]
    public class NotifyToMeData : IValidationSource
    {
        public NotifyToMeData()
        {
        }

        public NotifyToMeData(string folderID)
        {
            this.InFolderID = folderID;
        }

        /// <summary>
        /// The dropdown finds its options by the property name "AvailableTypes", so renaming that
        /// property breaks the editor.
        /// </summary>
        [EmptyStringRule]
        [PropertyClassification(new string[] { "Notification Information" }, "Notification Type", 0)]
        [SelectStringEditor("AvailableTypes", SelectStringEditorType.Dropdown, true)]
        public string NotificationTypeName { get; set; }

        [PropertyHidden]
        public string[] AvailableTypes { get; set; }

        [PropertyClassification(new string[] { "Notification Information" }, "Is Enabled", 1)]
        public bool Enabled { get; set; }

        /// <summary>
        /// Builds a new three-element array of mode names on each read; NotificationModes refers to
        /// it by the name "NotifyMode".
        /// </summary>
        [PropertyHidden]
        public string[] NotifyMode
        {
            get
            {
                return new List<string>()
                {
                    NotificationMode.Immediate.ToString(),
                    NotificationMode.Batch.ToString(),
                    NotificationMode.BatchIgnoreNoDataMatch.ToString(),
                }.ToArray();
            }
        }

        [PropertyClassification(new string[] { "Notification Information" }, "Notification Modes", 2)]
        [StringList("NotifyMode")]
        public string[] NotificationModes { get; set; }

        [PropertyHidden]
        public string NotificationID { get; set; }

        [PropertyHidden]
        public string InFolderID { get; set; }

        /// <summary>
        /// Null and empty NotificationModes each add one Fatal issue tied to "NotificationModes";
        /// any other value gives an empty array. NotificationTypeName is not checked in this
        /// method.
        /// </summary>
        public TorveNor.ValidationIssue[] GetValidationIssues()
        {
            List<ValidationIssue> list = new List<ValidationIssue>();
            if (this.NotificationModes == null)
            {
                list.Add(new ValidationIssue(this, "Select any Notification Mode", null, BreakLevel.Fatal, "NotificationModes"));
            }
            else if (this.NotificationModes.Length == 0)
            {
                list.Add(new ValidationIssue(this, "Select any Notification Mode", null, BreakLevel.Fatal, "NotificationModes"));
            }
            return list.ToArray();
        }
    }
}

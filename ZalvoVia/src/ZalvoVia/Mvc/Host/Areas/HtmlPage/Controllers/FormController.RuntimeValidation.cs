/*
 * Validates one submitted form control against the posted name/value pairs at runtime and returns
 * the problems found, or null when there are none. The method first works out which data name the
 * control writes to. If a validator is registered for the control's type, that validator does all
 * the work. Otherwise checks run only when the outcome path is one the control is required on, or
 * when the path is empty. Type-specific checks (password length, number range, file sizes, masked
 * text) can return early; anything that passes them then goes through a shared required-value
 * test.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.Mvc;
using ZalvoVia.Mvc.Host.Helpers;
using TorveNor;
using TorveNor.Data.DataTypes;
using TorveNor.ServiceLayer.Services.Accounts;
using TorveNor.ServiceLayer.Services.ContextData;
using TorveNor.ServiceLayer.Services.Folder;
using TorveNor.ServiceLayer.Utilities;
using Newtonsoft.Json;
using Welnotec.Components;
using Decisions.Silverlight.UI.Forms;


namespace ZalvoVia.Mvc.Host.Areas.HtmlPage.Controllers
{
    public partial class FormController : Controller
    {


        /// <summary>
        /// The control is dynamic, so its members are bound only at runtime and a missing member
        /// throws. Callers should treat a null result as "no issues"; the method never returns an
        /// empty array itself.
        /// </summary>
        public ValidationIssue[] GetRunTimeValidationIssuesForComponent(List<DataPair> formdata, dynamic contentControl, string outComePath)
        {
            var dataname = string.Empty;
            // The name is picked in a set order: the selected-item name for single-select lists,
            // the selected-items name for list data controls, then DataName if the type has one.
            // When none of these applies, the name stays an empty string.
            if(contentControl is ListBase<Object>)
            {
                dataname = contentControl.SelectedItemDataName;
            }
            else if (IsControlListDataContentBase(contentControl))
            {
                dataname = contentControl.SelectedItemsDataName;
            }

            else if ((contentControl.GetType() as Type).GetProperty("DataName") != null)
            {
                dataname = contentControl.DataName;
            }
            // A registered validator replaces every check below, including the required test. The
            // matching pair passed to it is null when no posted pair has this name.
            if (_componentsValidationFactory.IsComponentRegistered(contentControl.GetType()))
            {
                var formdatapair = formdata.FirstOrDefault(f => f.Name == dataname);
                return _componentsValidationFactory.RunValidation(contentControl as SilverFormComponentBase, formdatapair, outComePath);
            }
            string[] requiredOutputs = null;
            // The property is looked up by reflection first, because reading a missing member
            // through dynamic would throw.
            if ((contentControl.GetType() as Type).GetProperties().FirstOrDefault(p => p.Name == "RequiredOnOutputs") != null)
            {
                requiredOutputs = contentControl.RequiredOnOutputs;
            }
            if (IsControlDataContentBase(contentControl) && contentControl.UseAdditionalOutputProperties && contentControl.GetRequiredFromInputData)
            {
                // When the control takes its required flags from input data, optional outputs
                // count as required too, and a null list on either side is treated as empty. For
                // example, required {"Done"} plus optional {"Save"} gives {"Done","Save"}.
                requiredOutputs = (Enumerable.Concat(requiredOutputs ?? new string[0], contentControl.OptionalOnOutputs ?? new string[0]) as IEnumerable<string> ?? new string[0]).ToArray();
            }
            // With no required outputs at all, nothing is checked, even for an empty outcome path.
            if (requiredOutputs != null && (requiredOutputs.Contains(outComePath) || outComePath == ""))
            {
                bool isDropDown = false;
                if (contentControl != null)
                {
                    // The switch matches on the exact runtime class name. A subclass with another
                    // name skips these cases and gets only the required test.
                    switch (contentControl.GetType().Name)
                    {
                        case "SilverPasswordBox":
                            //password length
                            int pwMinlength = contentControl.MinimumLength;
                            int pwMaxlength = contentControl.MaximumLength;
                            dataname = contentControl.DataName;
                            var passwords = formdata.Where(f => f.Name == dataname && f.OutputValue != null).Select(s => s.OutputValue.ToString());

                            // Length is checked only when a value was submitted; a missing or null
                            // value is left to the required test below.
                            if (passwords.FirstOrDefault() != null && pwMinlength > passwords.FirstOrDefault().Count())
                                return new ValidationIssue[] { 
                                    new ValidationIssue(contentControl, 
                                        String.Format("Password length cannot be less than {0}", pwMinlength)) };

                            // A maximum of zero or less means there is no upper limit. Length is
                            // counted in characters. For example, with a minimum of 8, the value
                            // "abc" (3 characters) fails the minimum check.
                            if (pwMaxlength > 0 && passwords.FirstOrDefault() != null && pwMaxlength < passwords.FirstOrDefault().Count())
                                return new ValidationIssue[] { 
                                    new ValidationIssue(contentControl, 
                                        String.Format("Password length cannot be greater than {0}", pwMaxlength)) };
                            break;
                        case "SilverNumberBox":
                            double max = contentControl.Maximum;
                            double min = contentControl.Minimum;
                            dataname = contentControl.DataName;
                            var fdata = formdata.Where(f => f.Name == dataname);
                            var fdataarray = fdata as DataPair[] ?? fdata.ToArray();
                            if (fdataarray.Any())
                            {
                                var value = fdataarray.First().OutputValue;
                                if (value != null)
                                {
                                    if (contentControl.UseMinMax && (Convert.ToDouble(value) > max || Convert.ToDouble(value) < min))
                                        return new ValidationIssue[] { 
                                            new ValidationIssue(contentControl, 
                                                String.Format("Number should between {0} and {1}", min, max)) };
                                }
                            }
                            break;
                        case "SilverCombo":
                            // Marks the control as a combo so that the required test below also
                            // looks at the posted selected index.
                            isDropDown = true;
                            break;
                        case "SilverFileUpload":
                            int maxsizefileupload = contentControl.MaxFileSize;
                            dataname = contentControl.DataName;
                            var formdatapair = formdata.FirstOrDefault(f => f.Name == dataname);
                            // File-reference outputs carry no contents here, so their size is not
                            // checked.
                            if (formdatapair != null && contentControl.OutputType != Welnotec.Components.SilverFileUpload.FileOutputType.FileReference)
                            {
                                if (contentControl.OutputType == Welnotec.Components.SilverFileUpload.FileOutputType.FileData)
                                {
                                    var filedata = formdatapair.OutputValue as FileData;
                                    if (filedata != null)
                                    {
                                        var fileContentLength = filedata.Contents.LongCount();
                                        // Size is compared in whole kilobytes after integer
                                        // division. With MaxFileSize 1, a 2047-byte file gives 1
                                        // and passes, while a 2048-byte file gives 2 and fails.
                                        if (fileContentLength / 1024 > maxsizefileupload)
                                        {
                                            return new ValidationIssue[] {new ValidationIssue(contentControl,"File size is greater than MaxFileSize")};
                                        }
                                    }
                                }
                                else
                                {
                                    if (contentControl.OutputType == Welnotec.Components.SilverFileUpload.FileOutputType.ByteArray)
                                    {
                                        var filedata = formdatapair.OutputValue as Byte[];
                                        if (filedata != null)
                                        {
                                            var fileContentLength = filedata.LongCount();
                                            if (fileContentLength / 1024 > maxsizefileupload)
                                            {
                                                // Byte-array output uses the same truncated-kilobyte
                                                // rule as file data.
                                                return new ValidationIssue[]{new ValidationIssue(contentControl, "File size is greater than MaxFileSize")};
                                            }
                                        }
                                    }
                                }
                            }
                            break;
                        case "SilverMultiFileUpload":
                            int maxsizemutlifileupload = contentControl.MaxFileSize;
                            dataname = contentControl.DataName;
                            var formmutlifileupload = formdata.FirstOrDefault(f => f.Name == dataname);
                            if (formmutlifileupload != null && contentControl.MultiOutputType == Welnotec.Components.SilverMultiFileUpload.MultiFileOutputType.FileData)
                            {

                                // Every oversized file adds its own Fatal issue naming the file,
                                // so all of them are reported together. Other multi-file output
                                // types are not size-checked.
                                List<ValidationIssue> validations = null;
                                var items = formmutlifileupload.OutputValue as FileData[];
                                if (items != null)
                                {
                                    foreach (var df in items)
                                    {
                                        var fileContentLength = df.Contents.LongCount();
                                        if (fileContentLength / 1024 > maxsizemutlifileupload)
                                        {
                                            if (validations == null)
                                                validations = new List<ValidationIssue>();
                                            validations.Add(new ValidationIssue(contentControl, string.Format("{0}, File size is greater than MaxFileSize", df.FileName), null, BreakLevel.Fatal));
                                        }

                                    }
                                }
                                if (validations != null)
                                {
                                    return validations.ToArray();
                                }
                            }
                            break;
                        case "SilverAdvancedMaskedTextBox":
                            var maskTextfield = formdata.FirstOrDefault(f => f.Name == contentControl.DataName);
                            if (maskTextfield != null)
                            {
                                // Values that are not strings reach the helper as null. A null
                                // result from the helper means the mask check passed, and control
                                // falls through to the required test.
                                ValidationIssue[] maskvalidation = this.GetValidationsForAdvancedMaskedTextBox(maskTextfield.OutputValue as string, contentControl);
                                if (maskvalidation != null)
                                {
                                    return maskvalidation;
                                }
                            }
                            break;
                        case "SilverAutoCompleteBox":
                            // Autocomplete boxes are never reported here, even when the value is
                            // required and empty.
                            return null;
                    }
                    // Earlier cases may have reset dataname to the control's DataName, so this
                    // test uses that name.
                    var isEmpty = false;
                    // An empty list counts as a missing value. A null list leaves isEmpty false.
                    // When the list is non-empty but has no pair with this name, nothing is
                    // flagged either.
                    if (formdata != null && !formdata.Any())
                    {
                        isEmpty = true;
                    }
                    else if (formdata != null)
                    {
                        foreach (var pair in formdata)
                        {
                            if (pair.Name == dataname)
                            {
                                // A null value, an empty string, or a lone double-quote character
                                // all count as not supplied.
                                if (pair.OutputValue == null || pair.OutputValue.Equals("") || pair.OutputValue.Equals("\""))
                                {
                                    isEmpty = true;
                                    break;
                                }
                                if (isDropDown)
                                {
                                    // For combos, the posted "<name>_SelectedIndex" field must be
                                    // present and not "-1". Without that, the combo counts as
                                    // empty even if a value was posted.
                                    var selectedIndex = Request.Form[dataname + "_SelectedIndex"];
                                    if (string.IsNullOrEmpty(selectedIndex) || selectedIndex == "-1")
                                    {
                                        isEmpty = true;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    if (isEmpty)
                    {
                        var issue = new ValidationIssue();
                        // The reason quotes the data name rather than any display label.
                        issue.Reason = string.Format("'{0}' must be specified", dataname ?? "");
                        issue.Source = contentControl;
                        return new ValidationIssue[] { issue };
                    }
                }
            }
            // Reached when nothing applied or every check passed.
            return null;
        }
    }
}

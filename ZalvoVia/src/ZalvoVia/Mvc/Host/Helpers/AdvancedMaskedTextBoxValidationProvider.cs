/*
 * Checks the submitted text of a SilverAdvancedMaskedTextBox against the box's TextType and
 * returns the problems as ValidationIssue entries. GetValidationIssues replaces the base
 * provider's null check and runs only after RunValidation has matched the outcome scenario. It
 * passes the pattern test to IsValueValidForMaskedText, which uses either a fixed regex for the
 * type or the box's own custom pattern.
 */
using System;
using System.Collections.Generic;
using Decisions.Silverlight.UI.Forms;
using TorveNor;
using TorveNor.ServiceLayer.Services.ContextData;
using Welnotec.Components;

namespace ZalvoVia.Mvc.Host.Helpers
{
    public class AdvancedMaskedTextBoxValidationProvider : BaseComponentValidationProvider
    {
        /// <summary>
        /// A null or empty value yields only the 'must be specified' issue. Otherwise a Custom box
        /// gets at most one issue, and any other type can get both a length issue and a format
        /// issue.
        /// </summary>
        public override ValidationIssue[] GetValidationIssues(SilverFormComponentBase component, DataPair value, string outcomeSenarioName)
        {
            // Any other component type is rejected with an exception rather than an empty result.
            var maskedTextBox = component as SilverAdvancedMaskedTextBox;
            if (maskedTextBox == null)
                throw new Exception("Invalid control");

            var issues = new List<ValidationIssue>();
            var text = value.Name;
            var val = value.OutputValue as string;
            if (string.IsNullOrEmpty(val))
            {
                issues.Add(new ValidationIssue(){Reason = String.Format("'{0}' must be specified", text??""), Source = maskedTextBox});
            }
            else
            {
                if (maskedTextBox.TextType == TextType.Custom)
                {
                    //if mask is set to Custom we assume that intention of the form creator was to provide our own mask 
                    if (string.IsNullOrEmpty(maskedTextBox.CustomRegex))
                    {
                        issues.Add(new ValidationIssue(maskedTextBox, "Please Provide the valid custom mask", null, BreakLevel.Fatal, "CustomRegex"));
                    }
                    else if (!IsValueValidForMaskedText(maskedTextBox.TextType, val, maskedTextBox.CustomRegex))
                        issues.Add(new ValidationIssue(maskedTextBox, String.Format("Please enter valid text"), null, BreakLevel.Fatal, "Text"));
                }
                else
                {
                    // MaximumNumber limits the character count, so a limit of 5 flags 'abcdef'.
                    // Custom boxes skip this check.
                    if(val.Length > maskedTextBox.MaximumNumber)
                    {
                        issues.Add(new ValidationIssue(maskedTextBox, "Text length cannot be greater then Maximum length"));
                    }
                    if (!IsValueValidForMaskedText(maskedTextBox.TextType, val, null))
                    {
                        issues.Add(new ValidationIssue(){Reason = String.Format("Please enter valid {0}",  maskedTextBox.TextType.ToString()), Source = maskedTextBox});
                    }
                }
               
            }
            return issues.ToArray();
        }
        
        /// <summary>
        /// General returns true without testing any pattern, Custom with no pattern returns false,
        /// and a type outside the listed cases throws ArgumentOutOfRangeException.
        /// </summary>
        private bool IsValueValidForMaskedText(TextType textType, string valueToTest, string customRegex = null)
        {


            var regex = String.Empty;
            switch (textType)
            {
                case TextType.General:
                    return true;
                case TextType.Number:
                    // GetValidationIssues only passes a non-empty value, so in practice this
                    // accepts digits only: '123' passes and '12a' fails.
                    regex = @"^\d*[0-9]?$";
                    break;
                case TextType.Decimal:
                    // Accepts an integer part optionally followed by a dot or comma and more
                    // digits: '12.5' and '12,5' pass, '12.' fails.
                    regex = @"^\d*[0-9](|\.\d*[0-9]|,\d*[0-9])?$";
                    break;
                case TextType.Currency:
                    // Allows an optional leading dollar sign and, when a decimal point is present,
                    // exactly two decimals: '$10.50' passes, '10.5' fails.
                    regex = @"^\$?\d+(\.(\d{2}))?$";
                    break;
                case TextType.EmailAddress:
                    // Anchored, so the whole text must be one address.
                    regex = @"^\w+([-+.']\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*$";
                    break;
                case TextType.SSN:
                    // Requires three, two and four digits separated by hyphens, as in
                    // '123-45-6789'.
                    regex = @"^\d{3}-\d{2}-\d{4}$";
                    break;
                case TextType.Custom:
                    if (string.IsNullOrEmpty(customRegex))
                        return false;
                    else
                        regex = customRegex;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("textType");
            }

            // A custom pattern is used as given, so without its own anchors it matches any
            // substring; an invalid pattern matches nothing.
            try
            {
                return System.Text.RegularExpressions.Regex.IsMatch(valueToTest, regex);
            }
            catch (ArgumentException)
            {
                return false;
            }
        }
    }
}

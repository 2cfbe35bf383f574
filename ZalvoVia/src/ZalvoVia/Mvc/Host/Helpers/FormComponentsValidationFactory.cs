/*
 * Maps component types to their validation providers and sends each component to its provider's
 * RunValidation. Unmapped types get no issues.
 */
using System;
using System.Collections.Generic;
using Decisions.Silverlight.UI.Forms;
using TorveNor;
using TorveNor.ServiceLayer.Services.ContextData;
using Welnotec.Components;

namespace ZalvoVia.Mvc.Host.Helpers
{
    public class FormComponentsValidationFactory
    {
        /// <summary>
        /// Filled once in the constructor with two providers; only InitializeFactory adds entries.
        /// </summary>
        private Dictionary<Type, BaseComponentValidationProvider> validationsDictonary;

        public FormComponentsValidationFactory()
        {
            validationsDictonary = new Dictionary<Type, BaseComponentValidationProvider>();
            InitializeFactory();
        }
       
        /// <summary>
        /// Dictionary.Add rejects keys that already exist, so calling this a second time on the
        /// same instance throws ArgumentException.
        /// </summary>
        public void InitializeFactory()
        {
            validationsDictonary.Add(typeof(SilverCheckBox), new CheckBoxValidationProvider());
            validationsDictonary.Add(typeof(SilverAdvancedMaskedTextBox), new AdvancedMaskedTextBoxValidationProvider());
        }

        public bool IsComponentRegistered(Type componenetType)
        {
            return validationsDictonary.ContainsKey(componenetType);
        }

        public ValidationIssue[] RunValidation(SilverFormComponentBase component, DataPair value, string outcomeSenarioName)
        {
            Type componentType = component.GetType();
            // Lookup uses the exact runtime type, so a subclass of a registered component counts
            // as unregistered and gets an empty result.
            if (IsComponentRegistered(componentType))
            {
                BaseComponentValidationProvider validationProvider = validationsDictonary[componentType];
                return validationProvider.RunValidation(component, value, outcomeSenarioName);
            }
            else
            {
                return new ValidationIssue[] { };
            }
        }
    }
}

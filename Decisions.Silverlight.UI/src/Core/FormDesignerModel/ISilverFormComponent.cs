extern alias web;
using System;
using System.ComponentModel;
using System.Collections.Generic;

using TorveNor;
using TorveNor.Design.Flow.Mapping;
using TorveNor.ServiceLayer.Actions.Common;
using System.Windows;
using TorveNor.Design.Properties.Attributes;
using TorveNor.Design.Properties;
using Decisions.Silverlight.UI.Adorners;


namespace Decisions.Silverlight.UI.Core.FormDesignerModel
{
    /// <summary>
    /// Base of every form component. It has a fixed id and a name and knows its surface and
    /// container.
    /// </summary>
    public interface ISilverFormComponent : INotifyPropertyChanged
    {
        Guid ComponentId { get; }

        string ComponentName { get; set; }

        ISilverFormSurface Surface { get; set; }
        ISilverFormContainer Container { get; set; }

        // this is called when the designer is loaded, as well as from the portal when data is used
        void Initialize(); 

        /// <summary>
        /// Design, Runtime or Preview, which components use to change their behavior.
        /// </summary>
        SilverEnvironmentState EnvironmentState { get; }

        /// <summary>
        /// this allows something that contains it to ask for detailed information in addition to its name
        /// e.g. the containing tab panel could ask it's tab panes for their captions, or if they used a binding, the binding value.
        /// Some things will return null.  This should be assumed, if you ask for this, you should be ready to treat it like a
        /// nullable string.
        /// </summary>
        /// <returns></returns>
        string GetInformation();

        /// <summary>
        /// Size requests that the container takes into account when laying out the component.
        /// </summary>
        double RequestedMinHeight { get; set; }
        double RequestedMinWidth { get; set; }
        double RequestedMaxHeight { get; set; }
        double RequestedMaxWidth { get; set; }
        double RequestedWidth { get; set; }
        double RequestedHeight { get; set; }

        /// <summary>
        /// Applies the final size chosen by the container.
        /// </summary>
        void SetSize(double width, double height);
        

    }

    /// <summary>
    /// Handler for component events on a form container.
    /// </summary>
    public delegate void SilverFormContainerEventHandler(ISilverFormContainer sender, SilverFormContainerEventArgs args);
    /// <summary>
    /// Form component that holds child components and gives feedback while one is dragged over it.
    /// </summary>
    public interface ISilverFormContainer : ISilverFormComponent, INotifyPropertyChanged
    {
        /// <summary>
        /// Returns whether the child was accepted at the given location and offset.
        /// </summary>
        bool AddChild(ISilverFormComponent child, GlobalPoint location, Point offset);
        void RemoveChild(ISilverFormComponent child);
        IEnumerable<ISilverFormComponent> Children { get; }
        /// <summary>
        /// Returns whether the container would accept the component here, shown as hover feedback.
        /// </summary>
        bool ShowHoverFeedback(ISilverFormComponent component, GlobalPoint location, Point offset);
        void HideHoverFeedback();
        
        // helpers
        event SilverFormContainerEventHandler ComponentAdded;
        event SilverFormContainerEventHandler ComponentRemoved;

        /// <summary>
        /// Extra detail about a child, such as a tab caption. The result may be null.
        /// </summary>
        string GetChildInformation(ISilverFormComponent child);

        /// <summary>
        /// Whether Paste can take a component now.
        /// </summary>
        bool CanPaste { get; }
        void Paste(ISilverFormComponent component);
    }

#if SILVERLIGHT_UI_COPIES // copy: built in ZalvoVia (Decisions/Silverlight/UI/Core/FormDesignerModel/FormDesignerInterfaces.cs)
    /// <summary>
    /// Must be implemented by anything that wants to provide the list of outcomes for a Form.  Subordinate components need to do
    /// this sometimes, also.
    /// </summary>
    public interface ISilverFormOutcomePathProvider
    {
        /// <summary>
        /// Outcome names that this provider adds to the outcome list of the form.
        /// </summary>
        string[] PossibleOutcomeNames { get; }

    }
#endif

    /// <summary>
    /// This interface must be provided by components that are children of a Silver Form container
    /// and can have their position set.  
    /// </summary>
    public interface ISilverFormPositionAwareComponent
    {
        /// <summary>
        /// Tells the child where it sits within its container.
        /// </summary>
        void SetPosition(SilverFormComponentPosition position);
    }

    /// <summary>
    /// Bit flags, so one horizontal and one vertical value can be combined. For example Left | Top
    /// is 9.
    /// </summary>
    [Flags]
    public enum SilverFormComponentPosition 
    { 
        /// <summary>
        /// Values 1, 2 and 4 are horizontal, while 8, 16 and 32 are vertical.
        /// </summary>
        None = 0,
        Left = 1,
        Center = 2,
        Right = 4,
        Top = 8,
        Middle = 16,
        Bottom = 32
    };


#if SILVERLIGHT_UI_COPIES // copies: built in ZalvoVia (Decisions/Silverlight/UI/Core/FormDesignerModel/FormDesignerInterfaces.cs)
    /// <summary>
    /// This interface allows for the implementing object to get data from other data producers and determine which will produce data on the output path.
    /// As a rule if you implement this interface you must immediately submit a call to SubmitProducedData after this method returns.
    /// This allows the portal App to anytime after this method is called to request enough data to continue
    /// </summary>
    public interface ISilverFormDataConsumer : IDataConsumer
    {
        // This method cannot be done by reflection because the complex text was bringing the portalApp object to a crawl. The hash keys are example complex text
        void ConsumeData(Dictionary<string, object> data);
    }

    /// <summary>
    /// An interface for a UIElement that produces data for the output mapping panel on a path.
    /// (In contrast, a ISilverFormSubmittableDataProducer is an interface for a UIElement that needs to be submitted.)
    /// </summary>
    public interface ISilverFormDataProducer : IDataProducer
    {
        // This method cannot be done by reflection because the complex text was bringing the portalApp object to a crawl. The hash keys are example complex text
        Dictionary<string, object> ProduceData(string outcomePath);

        /// <summary>
        /// require that data is present on the output path. Will also have required input paths
        /// </summary>
        string[] RequiredOnOutputs { get; }
        
        /// <summary>
        /// optional outputs.
        /// </summary>
        string[] OptionalOnOutputs { get; }
    }

    /// <summary>
    /// If a silverform data producer implements this interface, OnSubmit_Click must call Submit() first to get the updated data.
    /// </summary>
    public interface ISilverFormSubmittableDataProducer
    {
        /// <summary>
        /// Pushes edited values into the data before ProduceData is called.
        /// </summary>
        void Submit();
    }
#endif

    /// <summary>
    /// Design surface for a form, whose top component is RootContainer.
    /// </summary>
    public interface ISilverFormSurface : ISilverSurface
    {
        /// <summary>
        /// Unlike the container AddChild, this takes a surface Point and a Size offset.
        /// </summary>
        bool AddChild(ISilverFormComponent child, Point location, Size offset);
        event SilverFormContainerEventHandler ComponentSelected;
        event SilverFormContainerEventHandler ComponentAdded;
        event SilverFormContainerEventHandler ComponentRemoved;
        
        ISilverFormContainer RootContainer { get; set; }
        /// <summary>
        /// Raised when RootContainer is replaced.
        /// </summary>
        event EventHandler RootContainerChanged;

        SilverEnvironmentState EnvironmentState { get; }
        string ElementRegistrationId { get; }
        /// <summary>
        /// Returns the components that satisfy the predicate.
        /// </summary>
        IEnumerable<ISilverFormComponent> FilterChildren(Predicate<ISilverFormComponent> verb);
        
        /// <summary>
        /// May not want to export this here, might want to give each form implementation its own interface
        /// </summary>
        web::Decisions.Silverlight.UI.Forms.FormCustomRule[] CustomRules { get; }
        
    }

    /// <summary>
    /// Runs form validation against the portal and reports the result through callbacks.
    /// </summary>
    public interface ISilverRuntimeFormValidationProvider
    {
        /// <summary>
        /// The callback receives true when the outcome passed validation.
        /// </summary>
        void RunFormValidation(ISilverFormComponent outcomeComp, string outcomeName, Action<bool> validationCompleted);
        
        /// <summary>
        /// This method will run the validation against the given paths (should include all visible fields)
        /// with the given rules (expressed as FormCustomRule - which allows handling)
        /// using the portal.  The process: determine the data available to the rules, validate the data that we are sending
        /// against the requested rule, run the rule, display the return validations
        /// then return whether it's valid
        /// </summary>
        void RunValidation(string[] paths, web::Decisions.Silverlight.UI.Forms.FormCustomRule[] rules, Action<bool> validationComplete);

        /// <summary>
        /// Shows the issues against the outcome component.
        /// </summary>
        void ShowValidationIssues(ISilverFormComponent outcomeComp, ValidationIssue[] issues);
    }

    /// <summary>
    /// Stored as distinct bit values 1, 2 and 4, with Unknown as 0.
    /// </summary>
    public enum SilverEnvironmentState 
    {
        Unknown = 0, Design = 1, Runtime = 2, Preview = 4
    }

    /// <summary>
    /// Used to describe a Runtime Form Surface that can participate with the flow
    /// </summary>
    public interface ISilverRuntimeFormSurface
    {
        /// <summary>
        /// Surface of a running form tied to a flow: choosing a path, closing and reading the
        /// current data.
        /// </summary>
        void SelectPath(string outcomePath);
        void Close(bool? dialogReslt);
        void Run(string flowId);
        bool IsRunningFromFlow { get; }
        string FlowTrackingId { get; }
        TorveNor.Design.Flow.Service.Execution.BaseFormInSessionInstruction CurrentInstruction { get; }

        // kind of DataAware
        void ProvidedValueChanged(ISilverFormComponent component);

        // for custom rules
        Dictionary<string, object> GetCurrentData(params string[] paths);
        /// <summary>
        /// Reads one named input value given to the form.
        /// </summary>
        object GetCurrentInputData(string dataName);
    }
}

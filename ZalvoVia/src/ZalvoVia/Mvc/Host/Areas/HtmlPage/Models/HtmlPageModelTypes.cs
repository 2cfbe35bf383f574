/*
 * Types shared by the HTML page models: render and container kinds, cell measuring, merge data
 * loading, matrix sizing and a component position flag set. The merge loader contracts all extend
 * IMergeDataLoader, and each adds one extra family of lookups: calculated, dynamic or factory
 * data.
 */
using System;
using System.ComponentModel;
using System.Drawing;

namespace ZalvoVia.Mvc.Host.Areas.HtmlPage.Models
{
    public enum CompactTagRenderType
    {
        Page,
        Form,
        AdvanceSearch,
        ManageTagsActionHandler,
        DesignerItem,
        None
    }

    public enum ContainerType
    {
        Canvas,
        Grid,
        HorizontalStack,
        VerticalStack,
        VerticalSplitPanel,
        HorizontalSplitPanel,
        CurvePanel,
        WizardPanel,
        BackroundContainer,
        HeaderContainer,
        Tab,
        ScrollPanel
    }

    public interface IMeasureCell
    {
        void SetCellData(CellInfo cellInfo);
        void Measure(Size availableSize);
        Size DesiredSize { get; set; }
    }

    public interface IMergeDataLoader
    {
        bool IsLoadingAsync { get; }
        string[] LoadData(string path);
        string GetLabel(string path);
    }

    public interface IMergeCalculatedDataLoader : IMergeDataLoader
    {
        string[] LoadCalculateData();
    }

    public interface IMergeDynamicDataLoader : IMergeDataLoader
    {
        string[] LoadDynamicCategories(string path);
        string[] LoadDynamicData(string path);
    }

    public interface IMergeFactoryDataLoader : IMergeDataLoader
    {
        string[] LoadFactoryCategories(string path);
        string[] LoadFactoryData(string path);
    }

    public enum IntersectionType
    {
        Data,
        Summary
    }

    /// <summary>
    /// Same members as Decisions.Silverlight.UI.Controls.Matrix.MatrixCellSizeMode, but the
    /// UseMinimum label here reads Use Minimum.
    /// </summary>
    public enum MatrixCellSizeMode
    {
        [Description("Auto Size")]
        Auto,
        Stretch,
        [Description("Use Minimum")]
        UseMinimum,
        [Description("Use Specified Value")]
        UseValue
    }

    /// <summary>
    /// Horizontal values use bits 1, 2 and 4 and vertical values use bits 8, 16 and 32, so one
    /// value can hold both; for example Right | Bottom = 36, and None is 0.
    /// </summary>
    [Flags]
    public enum SilverFormComponentPosition
    {
        None = 0,
        Left = 1,
        Center = 2,
        Right = 4,
        Top = 8,
        Middle = 16,
        Bottom = 32
    }
}

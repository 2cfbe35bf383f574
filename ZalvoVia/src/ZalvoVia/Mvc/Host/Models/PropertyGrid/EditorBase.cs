/*
 * Defines property-grid editor types whose only behaviour is where the editor's label goes.
 * EditorBase places none, LabeledEditorBase and its subclasses place it left unless they override
 * it, and a few editors choose top. Most subclasses add no members and differ only by type and
 * inherited placement.
 */
using TorveNor.ServiceLayer.Actions.Common;

namespace ZalvoVia.Mvc.Host.Models.PropertyGrid {
  public class EditorBase {
    public virtual PropertyEditorLabelPlacement LabelPlacement { get { return PropertyEditorLabelPlacement.None; } }
    public EditorBase() {

    }
  }
  public abstract class LabeledEditorBase : EditorBase {
    public override PropertyEditorLabelPlacement LabelPlacement {
      get { return PropertyEditorLabelPlacement.Left; }
    }
    protected LabeledEditorBase() {
    }
  }
  public class PropertyGridEmbeddedEditor : EditorBase {
  }
  public class StringEditor : LabeledEditorBase {
  }
  public class BoolEditor : LabeledEditorBase {
  }
  public class ComboEditor : LabeledEditorBase {
  }
  public class DateEditor : LabeledEditorBase {
  }
  /// <summary>
  /// Puts the long-text label above the field instead of to the left.
  /// </summary>
  public class LongTextEditor : LabeledEditorBase {
    public override PropertyEditorLabelPlacement LabelPlacement {
      get { return PropertyEditorLabelPlacement.Top; }
    }
  }

  public class PasswordTextModeEditor : LabeledEditorBase {
    
  }

  public class NullableBoolEditor : LabeledEditorBase {
  }
  public class ReadOnlyEditor : LabeledEditorBase {
  }
  public class DateAndTimeEditor : LabeledEditorBase {
  }
  public class StringFormatEditor : LabeledEditorBase {
  }
  public class ImageInfoEditor : LabeledEditorBase {
  }
  public class RadioListEditor : LabeledEditorBase {
  }
  public class ThemeSelector : LabeledEditorBase {
  }
  public class ShortcutEditor : LabeledEditorBase {
  }
  public class PickApprovalLevelRuleEditor : LabeledEditorBase {
  }
  /// <summary>
  /// Inherits the left placement through StringEditor.
  /// </summary>
  public class DigitsEditor : StringEditor {
  }
  /// <summary>
  /// LinkArrayEditor also inherits this top placement.
  /// </summary>
  public class ArrayEditor : EditorBase {
    public override PropertyEditorLabelPlacement LabelPlacement {
      get {
        return PropertyEditorLabelPlacement.Top;
      }
    }
  }
  /// <summary>
  /// Derives from EditorBase directly, so it must set left placement itself.
  /// </summary>
  public class GridPopupEditor : EditorBase {
    public override PropertyEditorLabelPlacement LabelPlacement {
      get {
        return PropertyEditorLabelPlacement.Left;
      }
    }
  }
  /// <summary>
  /// Sets top placement directly, because this is not a labeled editor.
  /// </summary>
  public class TimeSpanEditor : EditorBase {
    public override PropertyEditorLabelPlacement LabelPlacement {
      get {
        return PropertyEditorLabelPlacement.Top;
      }
    }
  }
  public class ApprovalChainEditor : EditorBase {
    public override PropertyEditorLabelPlacement LabelPlacement {
      get {
        return PropertyEditorLabelPlacement.Left;
      }
    }
  }
  public class LinkArrayEditor : ArrayEditor {
  }
}

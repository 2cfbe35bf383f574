/*
 * A base class for steps that tracks validity and whether a next step or an Advanced option
 * exists, and keeps the list of button labels matching those flags. Setting HasNextStep or
 * HasAdvancedButton rebuilds NextStepButtons, so that list stays null until either setter runs.
 * Subclasses implement Submit, which receives a button name.
 */
namespace ZalvoVia.Mvc.Host.Areas.HtmlPage.Models {
    public abstract class ContentStepBase
{
	  
	  public abstract void Submit(System.String button);
	  public System.Boolean HasNextStep
	  {
	    get
	    {
	      return hasNextStep;
	    }
	    set
	    {
	      hasNextStep = value;
	      UpdateNextButtons();
	    }
	  }
	  public System.Boolean HasAdvancedButton
	  {
	    get
	    {
	      return hasAdvancedButton;
	    }
	    set
	    {
	      hasAdvancedButton = value;
	      UpdateNextButtons();
	    }
	  }
	  
	  /// <summary>
	  /// Builds the labels in display order, with Advanced first when enabled and then exactly one
	  /// of Next or Finish; for example, advanced true and next false gives Advanced, Finish.
	  /// </summary>
	  private void UpdateNextButtons()
	  {
	    System.Collections.Generic.List<System.String> list = new System.Collections.Generic.List<System.String>();
	    if (hasAdvancedButton)
	    {
	      list.Add("Advanced");
	    }
	    if (!hasNextStep){
	      list.Add("Finish");
	    }else {
	      list.Add("Next");
	    }
	    NextStepButtons = list.ToArray();
	  }
	  /// <summary>
	  /// A value assigned here directly is replaced the next time either flag setter runs.
	  /// </summary>
	  public System.String[] NextStepButtons
	  {
	    get
	    {
	      return nextStepButtons;
	    }
	    set
	    {
	      nextStepButtons = value;
	    }
	  }
	  
	  public System.Boolean IsValid
	  {
	    get
	    {
	      return isValid;
	    }
	    set
	    {
	      isValid = value;
	    }
	  }
	  public virtual void Cancel()
	  {
	  }
	  
	  protected virtual void Reset()
	  {
	  }
	  private System.String[] nextStepButtons = null;
	  
	  private System.Boolean isValid = false;
	  
	  private System.Boolean hasAdvancedButton = false;
	  
	  private System.Boolean hasNextStep = false;
	  public const System.String NextButtonName = "Next";
	  public const System.String AdvancedButtonName = "Advanced";
	  public const System.String FinishButtonName = "Finish";
	
	}

}

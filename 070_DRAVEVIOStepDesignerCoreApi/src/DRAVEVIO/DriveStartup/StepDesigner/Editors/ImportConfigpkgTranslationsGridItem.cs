using DRAVEVIO.DriveStartup.Services.Api.ConfigpkgLangauge;
using DRAVEVIO.DriveStartup.WizardEngine.Api;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using System;

namespace DRAVEVIO.DriveStartup.StepDesigner.Editors
{
  /// <summary>
  /// One grid row of an imported translation, holding its parsed ids and the wizard step or
  /// component it gets linked to.
  /// </summary>
  public class ImportConfigpkgTranslationsGridItem
  {
    private string translationId;
    private string newValue;
    private string englishText;
    private bool import;
    private bool isEmpty;
    private readonly string stepId;
    private readonly string componentId;
    private readonly string translationId1;
    private IWizardComponent step;
    private IWizardComponent component;
    private DateTime timeStamp;

    public ImportConfigpkgTranslationsGridItem(
      ITranslationIdProvider provider,
      string translationID,
      string englishText,
      string translatedText)
    {
      // The ids start empty so they stay defined before the out parameters of the parse call
      // assign them.
      this.stepId = string.Empty;
      this.componentId = string.Empty;
      this.translationId1 = string.Empty;
      // The stamp is local time when the row is built; callers may overwrite it.
      this.timeStamp = DateTime.Now;
      this.GlobalTranslationId = translationID;
      this.Value = translatedText;
      // The three ids receive whatever the provider writes even when parsing fails; IsEmpty
      // records the failure.
      this.IsEmpty = !provider.TryParseTranslationId(this.GlobalTranslationId, ref this.stepId, ref this.componentId, ref this.translationId1);
      this.EnglishText = englishText;
      // Rows are preselected for import only when the translation differs from the English text,
      // using an ordinal-sensitive, case-sensitive culture compare; two nulls compare equal, so
      // such rows start unselected.
      this.Import = string.Compare(englishText, translatedText) != 0;
    }

    /// <summary>Gets the global translation id</summary>
    public string GlobalTranslationId
    {
      get
      {
        return this.translationId;
      }
      private set
      {
        this.translationId = value;
      }
    }

    /// <summary>Gets/sets the new value of each translation item</summary>
    public string Value
    {
      get
      {
        return this.newValue;
      }
      private set
      {
        this.newValue = value;
      }
    }

    /// <summary>Gets the english text of the translation item</summary>
    public string EnglishText
    {
      get
      {
        return this.englishText;
      }
      private set
      {
        this.englishText = value;
      }
    }

    /// <summary>
    /// Gets/sets whether the translation item should be imported
    /// </summary>
    public bool Import
    {
      get
      {
        return this.import;
      }
      set
      {
        this.import = value;
      }
    }

    /// <summary>
    /// Gets whether the translation item was parsed from an empty value
    /// </summary>
    public bool IsEmpty
    {
      get
      {
        return this.isEmpty;
      }
      private set
      {
        this.isEmpty = value;
      }
    }

    /// <summary>Gets the id of the step</summary>
    public string StepID
    {
      get
      {
        return this.stepId;
      }
    }

    /// <summary>Gets the id of the component</summary>
    public string ComponentID
    {
      get
      {
        return this.componentId;
      }
    }

    /// <summary>Get the translation id</summary>
    public string TranslationID
    {
      get
      {
        return this.translationId1;
      }
    }

    /// <summary>Fetch the connected builtin or custom component/step</summary>
    public IWizardStep FetchConnectedStep()
    {
      // A linked component that is not itself a step resolves to its parent step, which may be
      // null.
      if (this.step == null)
        return (IWizardStep) null;
      if (!(this.step is IWizardStep))
        return this.step.ParentStep;
      return this.step as IWizardStep;
    }

    /// <summary>Gets the Step, if any, this item is related to</summary>
    public IWizardComponent Step
    {
      get
      {
        return this.step;
      }
      set
      {
        this.step = value;
      }
    }

    /// <summary>
    /// Gets the Component this item is related to
    /// </summary>
    public IWizardComponent Component
    {
      get
      {
        return this.component;
      }
      set
      {
        this.component = value;
      }
    }

    /// <summary>
    /// Gets the name of the step this item is related to
    /// </summary>
    public string StepName
    {
      get
      {
        // Without a linked step, the raw parsed step id is shown instead.
        if (this.step == null)
          return this.StepID;
        return this.step.DisplayName;
      }
    }

    /// <summary>
    /// Gets the name of the owner component this item is related to
    /// </summary>
    public string OwnerComponentName
    {
      get
      {
        // The linked component takes precedence over the step; with neither linked, the component
        // id is shown unless it is blank, else the step id.
        if (this.Component != null)
          return string.Format("{0} ({1})", this.Component.DisplayName, this.ComponentID);
        if (this.Step != null)
          return string.Format("{0} ({1})", this.Step.DisplayName, this.StepID);
        return string.IsNullOrWhiteSpace(this.ComponentID) ? this.StepID : this.ComponentID;
      }
    }

    /// <summary>Gets the timestamp</summary>
    public DateTime TimeStamp
    {
      get
      {
        return this.timeStamp;
      }
      set
      {
        this.timeStamp = value;
      }
    }
  }
}

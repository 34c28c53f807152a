namespace Core.CustomWizard.ViewModels
{
  using Core.Lib.DynamicViewModels;

  /// <summary>
  /// View model for wizard pages.
  /// </summary>
  public class WizardPageViewModel : DynamicViewModel
  {
    private bool? finishButtonEnable;
    private bool? nextButtonEnable = null;
    private readonly bool isEditable = true;

    /// <summary>
    /// Initializes a new instance of the <see cref="WizardPageViewModel"/> class.
    /// </summary>
    /// <param name="position">The position index in the Wizard pages collection.</param>
    public WizardPageViewModel(uint position) : this(position, true)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="WizardPageViewModel"/> class.
    /// </summary>
    /// <param name="position">The position index in the Wizard pages collection.</param>
    /// <param name="isEditable">True if the user can edit any entries on this page.</param>
    public WizardPageViewModel(uint position, bool isEditable) : base()
    {
      this.Position = position;
      this.isEditable = isEditable;

      // A read-only page starts with Finish disabled and Next left null; the same state is
      // reapplied whenever IsValid changes.
      if (!this.IsEditable)
      {
        this.finishButtonEnable = false;
        this.nextButtonEnable = null;
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the finish button should be enabled or disabled then wizard
    /// completes.
    /// </summary>
    public bool? FinishButtonEnable
    {
      get
      {
        return this.finishButtonEnable;
      }

      set
      {
        this.finishButtonEnable = value;
        this.OnPropertyChanged(nameof(this.FinishButtonEnable));
      }
    }

    /// <summary>
    /// Gets a value indicating whether or not the user is allowed to edit the page.
    /// </summary>
    public bool IsEditable
    {
      get
      {
        return this.isEditable;
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the next button should be enabled or disabled when wizard
    /// completes.
    /// </summary>
    public bool? NextButtonEnable
    {
      get
      {
        return this.nextButtonEnable;
      }

      set
      {
        this.nextButtonEnable = value;
        this.OnPropertyChanged(nameof(this.NextButtonEnable));
      }
    }

    /// <summary>
    /// Gets the position index in the <see cref="WizardPage"/> collection.
    /// </summary>
    public uint Position { get; private set; }

    /// <summary>
    /// Indicates a change in the Window UI.
    /// </summary>
    /// <param name="propertyName">name of the property being changed</param>
    protected override void OnPropertyChanged(string propertyName)
    {
      base.OnPropertyChanged(propertyName);
      // Only IsValid changes drive the button states, which also stops the setters below, raising
      // their own change notifications, from recursing here.
      if (propertyName != nameof(this.IsValid))
      {
        return;
      }
      // Editability wins over validity: a read-only page never enables Finish, whatever IsValid
      // says.
      if (!this.IsEditable)
      {
        FinishButtonEnable = false;
        NextButtonEnable = null;
      }
      else if (this.IsValid)
      {
        // Null clears any override on both buttons once the page is valid, while an invalid page
        // sets both to false.
        this.FinishButtonEnable = null;
        this.NextButtonEnable = null;
      }
      else
      {
        this.FinishButtonEnable = false;
        this.NextButtonEnable = false;
      }
    }
  }
}

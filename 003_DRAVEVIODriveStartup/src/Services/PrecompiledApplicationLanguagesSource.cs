namespace DRAVEVIO.DriveStartup.Services
{
  using System.Globalization;
  using System.Runtime.CompilerServices;
  using DRAVEVIO.DriveStartup.Services.Api;
  using System.Collections.Generic;

  public class PrecompiledApplicationLanguagesSource : IApplicationLanguageSource, IApplicationLanguageLoader
  {
    /// <summary>
    /// Built once in the constructor and never changed afterwards, since every add, remove, load
    /// and commit request leaves it untouched.
    /// </summary>
    private readonly List<ApplicationLanguageSourceItem> _applicationLanguages;

    /// <summary>
    /// Initializes a new instance of the <see cref="PrecompiledApplicationLanguagesSource"/> class.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public PrecompiledApplicationLanguagesSource()
    {
      // GetCultureInfo returns a cached read-only culture, so these instances can be shared by
      // every caller.
      CultureInfo en = CultureInfo.GetCultureInfo("en-US");
      CultureInfo zh = CultureInfo.GetCultureInfo("zh-CN");

      // US English comes first and is the only entry created with the flag set to true, which
      // marks it as the default language; simplified Chinese follows with the flag set to false.
      _applicationLanguages = new List<ApplicationLanguageSourceItem>
      {
        new ApplicationLanguageSourceItem(new ApplicationLanguage(en, true)),
        new ApplicationLanguageSourceItem(new ApplicationLanguage(zh, false))
      };
    }

    /// <summary>
    /// Adds the specified application language to this instance.
    /// </summary>
    /// <param name="paremeter">The application language to add to the files.</param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Add(ApplicationLanguageSourceItem paremeter)
    {
      // Nothing to be done as the set has been hardcoded
    }

    /// <summary>
    /// Commits the changes to the files.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void CommitChanges()
    {
      // Nothing to be done as the set has been hardcoded
    }

    /// <summary>
    /// Gets the application language items.
    /// </summary>
    /// <returns>The reference to the ApplicationLanguage files list.</returns>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public IEnumerable<ApplicationLanguageSourceItem> GetApplicationLanguageItems()
    {
      // Returns the list itself rather than a copy, so a caller that casts it back to a list and
      // edits it changes what this source reports from then on.
      return _applicationLanguages;
    }

    /// <summary>
    /// Lists the application languages.
    /// </summary>
    /// <returns>The application languages.</returns>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public IEnumerable<IApplicationLanguage> ListApplicationLanguages()
    {
      // Runs lazily, so each enumeration walks the current list again.
      foreach (var appLang in GetApplicationLanguageItems())
      {
        yield return appLang.ApplicationLanguage;
      }
    }

    /// <summary>
    /// Loads the specified URL.
    /// </summary>
    /// <param name="url">The location to load the resources from.</param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Load(string url)
    {
      // Do nothing
    }

    /// <summary>
    /// Removes the specified application language from this instance.
    /// </summary>
    /// <param name="dl">The application language to remove from the files.</param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Remove(ApplicationLanguageSourceItem dl)
    {
      // Nothing to be done as the set has been hardcoded
    }

    /// <summary>
    /// Adds the specified application language to this instance.
    /// </summary>
    /// <param name="applicationLanguage">The application language to add to the files.</param>
    /// <exception cref="System.NotImplementedException"></exception>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Add(IApplicationLanguageSourceItem applicationLanguage)
    {
      // Unlike the overload that takes the concrete item type, which silently ignores the request,
      // this overload throws.
      throw new System.NotImplementedException();
    }

    /// <summary>
    /// Gets the application language items.
    /// </summary>
    /// <returns>The reference to the application language items.</returns>
    [MethodImpl(MethodImplOptions.NoInlining)]
    IEnumerable<IApplicationLanguageSourceItem> IApplicationLanguageSource.GetApplicationLanguageItems()
    {
      // The explicit interface version yields the same items typed as the interface, so both views
      // always show the same two languages in the same order.
      foreach (var appLang in GetApplicationLanguageItems())
      {
        yield return appLang;
      }
    }

    /// <summary>
    /// Removes the specified application language from this instance.
    /// </summary>
    /// <param name="applicationLanguage">The application language to remove from the files.</param>
    /// <exception cref="System.NotImplementedException"></exception>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Remove(IApplicationLanguageSourceItem applicationLanguage)
    {
      // Throws for the same reason as the matching Add overload, while the concrete Remove
      // overload does nothing.
      throw new System.NotImplementedException();
    }
  }
}

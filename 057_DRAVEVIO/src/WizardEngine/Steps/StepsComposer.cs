namespace DRAVEVIO.WizardEngine.Steps
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using DRAVEVIO.DriveStartup.Services.Api;
  using DRAVEVIO.DriveStartup.WizardEngine.Steps;
  using Core.Lib.Extensions;

  /// <summary>Composer of steps.</summary>
  public class StepsComposer
  {
    /// <summary>
    /// Stays true until the first Aggregate call, which fills Begining and End directly; later
    /// calls merge into them instead. Clear does not reset it.
    /// </summary>
    private bool _first = true;
    private readonly bool _hasMultipleDevices = true;

    /// <summary>Initializes a new instance of the <see cref="StepsComposer"/> class.</summary>
    /// <param name="cfrPackagesAmount"> CFR packages amount. </param>
    public StepsComposer(int cfrPackagesAmount = 0)
    {
      Content = new List<IWizardStep>();
      Begining = Enumerable.Empty<IWizardStep>();
      End = Enumerable.Empty<IWizardStep>();
      // With the default of 0 or a value of 1 this is false, so RePositionSteps may flatten
      // multi-CFR steps; above 1 flattening is skipped.
      _hasMultipleDevices = cfrPackagesAmount > 1;
    }

    /// <summary>Gets all steps.</summary>
    /// <value>All steps.</value>
    public IEnumerable<IWizardStep> AllSteps
    {
      get
      {
        // Union drops duplicates and keeps first-seen order, so a step present in two sections
        // appears once, in the earlier position.
        return Begining.Union(Content).Union(End);
      }
    }

    /// <summary>Gets or sets steps content.</summary>
    /// <value>The content.</value>
    public List<IWizardStep> Content { get; private set; }

    /// <summary>Gets or sets steps begining.</summary>
    /// <value>The steps begining.</value>
    internal IEnumerable<IWizardStep> Begining { get; private set; }

    /// <summary>Gets or sets steps end.</summary>
    /// <value>The steps end.</value>
    internal IEnumerable<IWizardStep> End { get; private set; }

    /// <summary> Aggregates the specified steps. </summary>
    /// <param name="steps" > array of steps. </param>
    /// <exception cref="ArgumentException">Wizard contains no steps.</exception>
    public void Aggregate(IEnumerable<IWizardStep> steps)
    {
      if (steps == null)
        throw new ArgumentException("Wizard contains no steps.", "steps");
      // A copy is needed because flattening inserts into and reorders this list.
      List<IWizardStep> allSteps = steps.ToList();
      RePositionSteps(allSteps);

      // Begining holds the leading run of IsGeneral steps, and End holds the trailing run in
      // original order. Both are deferred queries over allSteps.
      IEnumerable<IWizardStep> beggining = TakeBegining(allSteps);
      IEnumerable<IWizardStep> end = TakeEnd(allSteps);

      // True when the two runs share no step. If every step is general, both runs are the whole
      // list, so End stays empty and everything counts as beginning.
      var hasEndSteps = beggining.Intersect(end).Count().Equals(0);

      if (!_first)
      {
        IEnumerable<IWizardStep> stepsToAdd = allSteps;
        // CheckOverlaps returns true when the Order ranges do not overlap. For example, new 1..2
        // against existing 5..7 gives maxEnd 2 < minD 5, so the steps merge. Steps that are not
        // merged fall through to Content.
        if (CheckOverlaps(beggining, Begining))
        {
          Begining = (Begining.Concat(beggining)).OrderBy(x => x.Order);
          stepsToAdd = stepsToAdd.Except(beggining);
        }

        if (hasEndSteps && CheckOverlaps(end, End))
        {
          End = End.Concat(end).OrderBy(x => x.Order);
          stepsToAdd = stepsToAdd.Except(end);
        }

        Content.AddRange(stepsToAdd);
        // Only merged calls re-sort Content by Order; the first call keeps input order.
        Content = Content.OrderBy(x => x.Order).ToList();
      }
      else {
        Begining = beggining;

        End = hasEndSteps ? end : Enumerable.Empty<IWizardStep>();

        Content.AddRange(allSteps.Except(beggining).Except(end));
      }

      _first = false;
    }

    /// <summary>Clears this instance.</summary>
    public void Clear()
    {
      Content.Clear();
      Begining = Enumerable.Empty<IWizardStep>();
      End = Enumerable.Empty<IWizardStep>();
    }

    private static IEnumerable<IWizardStep> TakeBegining(IEnumerable<IWizardStep> c)
    {
      return c.TakeWhile(step => step.IsGeneral);
    }

    private static IEnumerable<IWizardStep> TakeEnd(IEnumerable<IWizardStep> c)
    {
      return c.Reverse().TakeWhile(step => step.IsGeneral).Reverse();
    }

    private bool CheckOverlaps(IEnumerable<IWizardStep> c, IEnumerable<IWizardStep> d)
    {
      // An empty set yields a single null, which counts as Order 0 for both its min and max.
      int minStart = c.DefaultIfEmpty().Min(x => x == null ? 0 : x.Order);
      int maxEnd = c.DefaultIfEmpty().Max(x => x == null ? 0 : x.Order);
      int minD = d.DefaultIfEmpty().Min(x => x == null ? 0 : x.Order);
      int maxD = d.DefaultIfEmpty().Max(x => x == null ? 0 : x.Order);

      return minStart > maxD || maxEnd < minD;
    }

    private void FlattenMultiCfrSteps(IList<IWizardStep> c)
    {
      // Iterates a snapshot because the list is changed inside the loop.
      foreach (IWizardStep s in c.ToList())
      {
        // Recursing first flattens nested multi-CFR steps before their parent.
        FlattenMultiCfrSteps(s.SubSteps);
        if (s is IMultiCFRWizardStep)
        {
          var index = c.IndexOf(s);
          if (index != -1)
          {
            // Enumerable.Reverse buffers the sub-steps, so removing them is allowed. Inserting
            // each at the same index keeps their order: [A,M,B] with M holding [x,y] becomes
            // [A,x,y,M,B].
            foreach (IWizardStep ss in s.SubSteps.AsEnumerable().Reverse())
            {
              c.Insert(index, ss);
              s.SubSteps.Remove(ss);
            }

            s.HideOnTree();
          }
        }
      }
    }

    private void RePositionSteps(IList<IWizardStep> c)
    {
      if (_hasMultipleDevices)
        return;
      if (!c.Any())
        return;
      // Skips the work unless some step or sub-step reached through Descendants is a multi-CFR
      // step.
      if (!c.Descendants(d => d.SubSteps).OfType<IMultiCFRWizardStep>().Any())
        return;

      FlattenMultiCfrSteps(c);
    }
  }
}

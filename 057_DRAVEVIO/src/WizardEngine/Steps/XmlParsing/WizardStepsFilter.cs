/*
 * Wraps another IWizardStepsLoader, delegates loading to it and narrows the loaded steps to
 * production ones. If any loaded step has IsProduction true, every step whose flag is not true is
 * removed in place, recursing into the SubSteps of kept steps; otherwise the steps stay whole. The
 * result goes into cachedSteps, which Connect passes to the wrapped loader, so a load call must
 * come before Connect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using DRAVEVIO.DriveStartup.WizardEngine.Steps.Configs;
using DRAVEVIO.WizardEngine.Api.Steps;

namespace DRAVEVIO.WizardEngine.Steps.XmlParsing
{
   public class WizardStepsFilter : IWizardStepsLoader
   {
      /// <summary>
      /// Steps from the latest load call; null until LoadSteps or LoadStepsFromContent has run.
      /// </summary>
      private IEnumerable<IWizardStep> cachedSteps = null;
      private IWizardStepsLoader _loader = null;
      public IWizardStepsLoader Loader
      {
         get { return this._loader; }

         set
         {
            if (value == null)
            {
               throw new ArgumentNullException();
            }
            this._loader = value;
         }
      }

      public WizardStepsFilter(IWizardStepsLoader loader)
      {
         if(loader == null)
         {
            throw new ArgumentNullException();
         }
         this._loader = loader;
      }

      public void Connect()
      {
         (Loader as WizardStepsLoader).ConnectSteps(cachedSteps);
      }

      public void Invalidate()
      {
         Loader.Invalidate();
      }

      public IEnumerable<IWizardStep> LoadSteps(string configFile)
      {
         if (string.IsNullOrEmpty(configFile))
         {
            throw new ArgumentNullException();
         }

         if(Loader == null) {
            throw new InvalidOperationException();
         }

         // ToList gives a list that the filter can remove items from, so the returned list is the
         // filtered one too.
         var steps = Loader.LoadSteps(configFile).ToList();
         if(steps.Any(s => s.Config.IsProduction == true)) {
            cachedSteps = FilterProductionSteps(steps);
         } else {
            cachedSteps = steps;
         }
         return steps;
      }

      public ICollection<IWizardStep> LoadStepsFromContent(string content)
      {
         if(content == null)
         {
            throw new ArgumentNullException(nameof(content));
         }

         if(Loader == null) {
            throw new InvalidOperationException();
         }

         var steps = Loader.LoadStepsFromContent(content);
         if(steps.Any(s => s.Config.IsProduction == true)) {
            cachedSteps = FilterProductionSteps(steps);
         } else {
            cachedSteps = steps;
         }
         return steps;
      }

      /// <summary>
      /// Walks backwards so each removal leaves unvisited indices in place: for [A prod, B not, C
      /// prod] it keeps C, removes B and keeps A, giving [A, C].
      /// </summary>
      private ICollection<IWizardStep> FilterProductionSteps(ICollection<IWizardStep> steps) {
         for(int i = steps.Count - 1; i >= 0; i--)
         {
            var currentStep = steps.ElementAt(i);
            if(currentStep.Config.IsProduction != true)
            {
               steps.Remove(steps.ElementAt(i));
            }
            else
            {
               FilterProductionSteps(currentStep.SubSteps);
            }
         }
         return steps;
      }
   }

}

/*
 * Reads parameter description files into a shared reader for the software packages found in drive
 * startup packages, and clears that reader again on unconfigure. Configure keeps only the
 * DriveStartupPackage instances among the given package information. It walks their software
 * packages and passes each package's parameter file path and board type to the reader. The UI
 * service, assigned through the property before Configure, only shows a status message, and
 * reading proceeds when it is null.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using DRAVEVIO.DriveStartup.Packaging;
using DRAVEVIO.DriveStartup.Parameters;
using DRAVEVIO.DriveStartup.Parameters.DriveSWDatabase;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Packaging;
using DRAVEVIO.WizardEngine.Api;
using DRAVEVIO.WizardEngine.Api.Packaging;

namespace DRAVEVIO.DriveStartup.DriveSWDatabaseIntegration
{
   public class ParamInfoConfigurator : IPackageConfigurable<PackageInformation>
   {
      private readonly DriveSoftwareExportReader paramInfoReader;
      private IUIService uiService;

      public ParamInfoConfigurator(DriveSoftwareExportReader paramInfoReader)
      {
         this.paramInfoReader = paramInfoReader;
      }

      public IUIService UIService
      {
         get { return uiService; }
         set { uiService = value; }
      }

      public void Configure(IEnumerable<PackageInformation> packageInformation)
      {
         if (UIService != null)
            UIService.ShowStatus(Translator.Translate(Resources.Info_ReadingParamDescription));

         var driveStartupPackeges = packageInformation.Select(p => p.Package).OfType<DriveStartupPackage>();
         foreach (var package in driveStartupPackeges)
         {
            foreach (SoftwarePackage pkg in package.SoftwarePackages)
            {
               // Software packages with no ParamInfo are skipped entirely, so the reader only ever
               // sees packages that carry a parameter description.
               if (pkg.ParamInfo != null)
                  AddTranslationDocument(pkg, pkg.Info.BoardType);
            }
         }
      }

      public void Unconfigure()
      {
         // Clearing the reader undoes everything the Configure calls loaded into it.
         paramInfoReader.Clear();
      }

      private void AddTranslationDocument(SoftwarePackage pkg, string boardType)
      {
         string ptxPath = pkg.ParamInfo.FullPath;
         // A null or empty path skips the read instead of handing it to the reader.
         if (String.IsNullOrEmpty(ptxPath))
            return;

         paramInfoReader.Read(ptxPath, boardType);
      }
   }
}

/*
 * Treats two packages as equal only when both are non-null and their Version and FileName strings
 * match ordinally. Two nulls compare unequal. The hash uses only Version, so equal packages always
 * hash alike.
 */
using System;
using System.Collections.Generic;

namespace DRAVEVIO.DriveStartup.Controls
{
  using System.Collections.Generic;
  using DRAVEVIO.WizardEngine.Api.Packaging;

  internal class PackageComparer : IEqualityComparer<IPackage>
  {
    public bool Equals(IPackage x, IPackage y)
    {
      if (x != null && y != null && string.Equals(x.Version, y.Version))
      {
        return string.Equals(x.FileName, y.FileName);
      }

      return false;
    }

    public int GetHashCode(IPackage pkg)
    {

      if (pkg == null)
        return 0;
      else
        return pkg.Version.GetHashCode();

    }
  }
}

/*
 * Supplies the user's name and email address.
 */
using System;

namespace Core.Modules.DrivesInstalledBase.Interfaces
{
  public interface IDIBUserProvider : IDisposable
  {
    string GetUserEmail();

    string GetUserName();
  }
}

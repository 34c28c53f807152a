using System;
using System.Linq;

namespace DRAVEVIO.DriveStartup.Configuration.Invparam
{
    /// <summary>
    /// Delegate for selecting an Updatable Configuration Option from the the provided list of possible <paramref name="values"/> <br/>
    /// The Selected value's <paramref name="index"/> is returned the value of the function
    /// </summary>
    /// <param name="index">returned -1 if no alternative was chosen</param>
    /// <param name="values">array of available alternatives</param>
    /// <returns></returns>
    public delegate string SelectionFunction(out int index, params string[] values);
}

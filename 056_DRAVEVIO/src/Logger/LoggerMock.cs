/*
 * Declares an empty class marked Obsolete, with no members.
 */
namespace DRAVEVIO.Logger
{
    using System;

    [Obsolete]
    public class LoggerMock
    {
    }
}

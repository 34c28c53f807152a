/*
 * A plain holder for a file name and three callbacks: two take no arguments, and the third
 * receives an Exception.
 */
using System;

namespace DRAVEVIO.DriveStartup.Controls.Api.Plotting
{
    public class DeserializeArgument
    {
        public string Filename { get; set; }

        public Action OnBegin { get; set; }

        public Action OnCompleted { get; set; }

        public Action<Exception> OnError { get; set; }
    }
}

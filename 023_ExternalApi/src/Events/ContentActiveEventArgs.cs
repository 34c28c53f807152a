/*
 * Holds a settable active flag that defaults to false and converts explicitly from the Core.Lib
 * args of the same name, with a null source converting to null.
 */
using System;

namespace ExternalApi.Events
{
    public class ContentActiveEventArgs : EventArgs
    {
        public ContentActiveEventArgs() : this(false)
        {
        }

        public ContentActiveEventArgs(bool isActive) => 
            IsActive = isActive;

        public bool IsActive { get; set; }

        public static explicit operator ContentActiveEventArgs(Core.Lib.Events.ContentActiveEventArgs args) =>
            args is null ?
                (ContentActiveEventArgs)null :
                new ContentActiveEventArgs(args.IsActive);
    }
}

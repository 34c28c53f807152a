/*
 * Exposes the current wrapper, a call to create a new wrapper, and an event named for that
 * creation.
 */
using System;
using GarrotroCommWrapper;

namespace Core.Lib.Garrotro
{
    public interface IGarrotroWrapperProvider
    {
        event EventHandler NewGarrotroWrapperHasBeenCreatedEvent;
        GarrotroWrapper GarrotroWrapper { get; }
        void CreateNewWrapper();
    }
}

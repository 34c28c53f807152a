/*
 * Adapts a core active drive to the external IActiveDrive contract by passing every call straight
 * to the wrapped drive. The constructor gives the drive to the ExternalDriveProxy base and also
 * keeps it in a field typed with the active-drive members. Each method below forwards its
 * arguments and result unchanged through that field.
 */
using Core.Lib.Interface;

namespace ExternalApi.Proxies.External
{
    using Interfaces;

    internal class ExternalActiveDriveProxy : ExternalDriveProxy, IActiveDrive
    {

        /// <summary>
        /// Holds the same object given to the base constructor. The new modifier hides an inherited
        /// member named Actuator. The full name is needed because the unqualified IActiveDrive is
        /// looked up first through the inner using Interfaces.
        /// </summary>
        private new Core.Lib.Interface.IActiveDrive Actuator;

        public ExternalActiveDriveProxy(Core.Lib.Interface.IActiveDrive drive) : base(drive)
        {
            Actuator = drive;
        }

        /// <summary>
        /// NoInlining stops the JIT from inlining each forwarding method, so every call stays its
        /// own stack frame.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public void CoastStop()
{
    {
    this.Actuator.CoastStop();
}
}

[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public bool IsDriveControlBlocked()
{
    {

            return this.Actuator.IsDriveControlBlocked();
}
}

[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public bool LongOperationPrevented()
{
    {

            return this.Actuator.LongOperationPrevented();
}
}

[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public void RaiseDriveControlBlockNotification(bool block)
{
    {
    this.Actuator.RaiseDriveControlBlockNotification(block);
}
}

[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public void RemoveFromLocalControl()
{
    {
    this.Actuator.RemoveFromLocalControl();
}
}

[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public void ResetFaults()
{
    {
    this.Actuator.ResetFaults();
}
}

[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public void SetReference(double value)
{
    {
    // The value reaches the drive unchecked, with no range enforced here.
    this.Actuator.SetReference(value);
}
}

[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public void SetToLocalControl()
{
    {
    this.Actuator.SetToLocalControl();
}
}

[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public void Start()
{
    {
    this.Actuator.Start();
}
}

[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public void Stop()
{
    {
    this.Actuator.Stop();
}
}
    }
}

using System;

namespace DRAVEVIO.DriveStartup.WizardEngine
{
    /// <summary>
    /// How many components of the marked type one step's surface may hold.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class AmountOnSurfaceAttribute : Attribute
    {
        public AmountOnSurfaceAttribute(int amount)
        {
            Amount = amount;
        }

        public int Amount { get; }
    }
}

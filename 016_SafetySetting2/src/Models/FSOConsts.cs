/*
 * Holds the default password as a constant visible only inside this assembly.
 */
using System;

namespace SafetySetting2.Models
{
    internal static class FSOConsts
    {
        public const String DefaultPassword = "12345678";
    }
}

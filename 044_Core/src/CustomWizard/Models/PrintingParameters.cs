/*
 * Holds the drive and report details for a printed report, with value equality over all seven
 * fields and a Spanish multi-line text form. The constructor sets every string to empty text and
 * the date to the current time, so a fresh instance has no null fields. The static constructor
 * creates one shared Empty instance, and Clone returns that same instance instead of copying it.
 */
using System;

namespace Core.CustomWizard.Models
{
    public class PrintingParameters
        : ICloneable
    {
        public PrintingParameters()
        {
            DriveType = string.Empty;

            DriveModel = string.Empty;

            DriveUserVersion = string.Empty;

            DriveSerial = string.Empty;

            // PrintDate takes part in Equals, so two instances built at different moments compare
            // unequal even when all their strings match.
            PrintDate = DateTime.Now;

            ReportName = string.Empty;

            DriveName = string.Empty;
        }

        public static PrintingParameters Empty { get; }

        public string DriveModel { get; set; }

        public string DriveName { get; set; }

        public string DriveSerial { get; set; }

        public string DriveType { get; set; }

        public string DriveUserVersion { get; set; }

        public DateTime PrintDate { get; set; }

        public string ReportName { get; set; }

        public object Clone()
        {
            // No == overload is declared here, so this is a reference check, which keeps Empty a
            // single shared instance.
            if (this == Empty)
                return Empty;
            // Shallow copy; every field is a string or DateTime, so the copy shares no mutable
            // state.
            return MemberwiseClone();
        }

        static PrintingParameters()
        {
            // Runs once before the type is first used, so Empty's PrintDate is the time of that
            // first use.
            Empty = new PrintingParameters();
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            // The runtime types must match exactly, so a subclass instance never equals a base
            // instance.
            if (obj.GetType() != GetType())
                return false;
            return Equals((PrintingParameters)obj);
        }

        public override int GetHashCode()
        {
            // Combines the same seven fields that Equals compares, multiplying by 397 between each
            // one; a null string contributes 0.
            return ((((((DriveModel != null ? DriveModel.GetHashCode() : 0) * 397 ^
                        (DriveName != null ? DriveName.GetHashCode() : 0)) * 397 ^
                       (DriveSerial != null ? DriveSerial.GetHashCode() : 0)) * 397 ^
                      (DriveType != null ? DriveType.GetHashCode() : 0)) * 397 ^
                     (DriveUserVersion != null ? DriveUserVersion.GetHashCode() : 0)) * 397 ^ PrintDate.GetHashCode()) *
                   397 ^
                   (ReportName != null ? ReportName.GetHashCode() : 0);
        }

        public override string ToString()
        {
            // Only {0} supplies line breaks; the values sit at odd indices 1 to 13, giving seven
            // labeled lines.
            return String.Format("Modelo del actuador: {1}{0}Nombre del actuador: {3}{0}Número de serie: {5}{0}" +
                                 "Tipo del actuador: {7}{0}Versión de usuario: {9}{0}" +
                                 "Fecha de impresión del reporte: {11}{0}Nombre del reporte: {13}", "\r\n",
                DriveModel,
                "\r\n",
                DriveName,
                "\r\n",
                DriveSerial,
                "\r\n",
                DriveType,
                "\r\n",
                DriveUserVersion,
                "\r\n",
                PrintDate,
                "\r\n",
                ReportName);
        }

        protected bool Equals(PrintingParameters other)
        {
            // string.Equals compares ordinally here and treats two nulls as equal.
            return other != null &&
                   string.Equals(DriveType, other.DriveType) && string.Equals(DriveSerial, other.DriveSerial) &&
                   string.Equals(DriveUserVersion, other.DriveUserVersion) &&
                   string.Equals(DriveName, other.DriveName) && PrintDate.Equals(other.PrintDate) &&
                   string.Equals(DriveModel, other.DriveModel) &&
                   string.Equals(ReportName, other.ReportName);
        }
    }
}

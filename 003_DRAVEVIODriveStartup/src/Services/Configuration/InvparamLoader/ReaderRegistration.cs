/*
 * Holds one worksheet reader's registration: ApplyWhen sets which worksheets it matches and
 * IsRequired marks it mandatory, each returning the same object for chaining, while internal
 * properties carry the data type, the reader instance and a used flag.
 */
using System;
using DRAVEVIO.DriveStartup.Excel;
using DRAVEVIO.DriveStartup.Services.Api.Configuration.InvparamLoader;
namespace DRAVEVIO.DriveStartup.Services.Configuration.InvparamLoader
{


    public class ReaderRegistration : IWorksheetReaderRegistration
    {


        public ReaderRegistration()
        {

            // Matches no worksheet until ApplyWhen replaces the predicate.
            ApplyPredicate = (w => false);
        }

        public IWorksheetReaderRegistration ApplyWhen(Predicate<IWorksheet> applyPredicate)
        {
            ApplyPredicate = applyPredicate; return this;
        }

        IWorksheetReaderRegistration IWorksheetReaderRegistration.IsRequired()
        {
            IsRequired = true; return this;
        }

        internal Predicate<IWorksheet> ApplyPredicate { get; private set; }
        internal Type DataType { get; set; }
        internal bool HasBeenUsed { get; set; }
        internal IWorksheetReader Instance { get; set; }
        internal bool IsRequired { get; private set; }
    }
}

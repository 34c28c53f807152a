/*
 * Integer group numbers used to address parameter groups. The values do not follow declaration
 * order: SSE is 20 and SS1 is 21, POUS is 12, and SAR at 200 sits well apart from SARx at 40.
 */
namespace SafetySetting2.ViewModel
{
    public static class Groups
    {
        public const int FSOGEN = 1;

        public const int STO = 10;

        public const int SS1 = 21;

        public const int SSE = 20;

        public const int SLSx = 30;

        public const int SMS = 31;

        public const int SAR = 200;

        public const int SARx = 40;

        public const int SDI = 50;

        public const int SSMx = 60;

        public const int SAFEIO = 100;

        public const int SBUSGEN = 150;

        public const int PROFISafe = 151;

        public const int POUS = 12;

        public const int S_ENCGEN = 89;

        public const int ENCODER_MODULE_SETTINGS = 91;

        public const int ENCODER1_CONFIGURATION = 92;
    }
}

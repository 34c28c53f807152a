/*
 * Builds three compiled regular expressions, once per process, that check drive and parameter
 * address strings and split them into named parts: a board character, then dot-separated numbers,
 * then an optional name or unit. The nested Groups class supplies the capture-group names that the
 * patterns define and that callers use to read matches. The private Build helpers put the pattern
 * text together from fragments.
 */
using System.Text.RegularExpressions;

namespace DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive
{

    public static class DrivePatternDefinitions
        {
            public static readonly Regex DriveAddressValidator;
            public static readonly Regex ParameterAddressValidator;
            public static readonly Regex ParameterAddressWithUnitValidator;

            /// <summary>
            /// Capture-group names; the patterns are built from these values, so changing one
            /// changes every pattern that uses it.
            /// </summary>
            public static class Groups
            {
                public static string Addr;

                public static string BoardType;

                public static string GrNumber;

                public static string Index;

                public static string Name;

                public static string Unit;

                static Groups()
                {
                    Addr = "addr";
                    BoardType = "boardType";
                    GrNumber = "gNumber";
                    Index = "index";
                    Name = "name";
                    Unit = "unit";
                }
            }

            static DrivePatternDefinitions()
            {
                // Only the end is anchored: "A.12" gives boardType A and addr 12, and text before
                // the board character is not rejected.
                DriveAddressValidator = new Regex(BuildDriveAddress(), RegexOptions.Compiled | RegexOptions.IgnoreCase);
                // Case-insensitive and fully anchored board.addr.name, as in "A.12.Speed"; the
                // name is either free text or digits with a dot, such as "c1.5".
                ParameterAddressValidator = new Regex(string.Format("^(?'{0}'\\w{{1}})\\.(?'{1}'\\d{{1,3}})\\.(?'{2}'([a-zA-Z0-9_]*[ ]*[\\/%]{{0,1}}[a-zA-Z0-9]*[ ]{{0,1}}[\\(]{{0,1}}[a-zA-Z0-9]+[\\)]{{0,1}})|([c0-9]+\\.[0-9]+))$", Groups.BoardType, Groups.Addr, Groups.Name), RegexOptions.Compiled | RegexOptions.IgnoreCase);
                ParameterAddressWithUnitValidator = new Regex(BuildParameterUnitAddressWithUnit(), RegexOptions.Compiled);
            }

            static string BuildAddr()
            {
                // Doubled braces emit a literal {1,3} quantifier; the leading dot belongs to this
                // fragment.
                return string.Format("\\.(?'{0}'\\d{{1,3}})", Groups.Addr);
            }

            static string BuildBoardType()
            {
                return string.Format("(?'{0}'\\w{{1}})", Groups.BoardType);
            }

            static string BuildDriveAddress()
            {
                return string.Concat("", BuildBoardType(), BuildAddr(), "$");
            }

            static string BuildFcsParameterUnitAddress()
            {
                return string.Format("^{0}\\.{1}", BuildBoardType(), BuildGroupNumber());
            }

            static string BuildParameterUnitAddressWithUnit()
            {
                string arg = string.Format("(?'{0}'([a-zA-Z0-9_]*[ ]*[\\/%]{{0,1}}[a-zA-Z0-9]*[ ]{{0,1}}[\\(]{{0,1}}[a-zA-Z0-9]+[\\)]{{0,1}})|([c0-9]+\\.[0-9]+))", Groups.Name);
                // The name is matched lazily, so for "x=5" the name is "x" and the unit after the
                // optional equals sign is "5".
                string nameAndUnitPattern = string.Format("(?'{0}'[a-zA-Z]+?)(=?(?'{1}'[^\\s%]+))?", Groups.Name, Groups.Unit);
                // The whole suffix is optional, so "A.1.23" alone matches; this pattern is
                // case-sensitive.
                return string.Format("{0}( ({1}|{2})?)?$", BuildFcsParameterUnitAddress(), nameAndUnitPattern, arg);
            }

            static string BuildGroupNumber()
            {
                return string.Format("(?'{0}'\\d{{1,3}})\\.(?'{1}'\\d{{1,3}})", Groups.GrNumber, Groups.Index);
            }
        }
        }

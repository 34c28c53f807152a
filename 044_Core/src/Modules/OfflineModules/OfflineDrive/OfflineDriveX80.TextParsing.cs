/*
 * Turns delimited text into the drive's lookup lists. Semicolon-separated group.index pairs become
 * the description and value index lists, which are sorted after parsing. Block entries go into the
 * block group list, and comma-separated names go into the monitoring signal list. Each list parser
 * only appends to an existing instance field, so repeated calls accumulate entries. Keyword checks
 * compare against strings returned by VZPKsGUxclMfyfM7N4AY for fixed numbers and fall back to
 * Unknown. LoadSourceParameters copies container parameters into a signal list that skips
 * duplicates, decoding type, dependency and handling text through the same kind of keyword
 * helpers.
 */
namespace Core.Modules.OfflineModules.OfflineDrive
{
    using Core.Modules.OfflineModules.OfflineDriveContainer;
    using Core.Lib.Interface;

    public partial class OfflineDriveX80 : IOpcDrive, IBaseDrive, IRadiusAuthenticatedDrive, IAuthenticatedDrive
    {
        private GrpIndex ParseGroupIndex(string text)
        {
            // Both fields start at -1 so a missing or unparsable part reads as -1: "7" gives Group
            // 7, Index -1; "7.x" gives the same; "7.3.9" gives 7 and 3, ignoring extra parts.
            GrpIndex result = new GrpIndex();
            result.Group = -1;
            result.Index = -1;
            if (string.IsNullOrEmpty(text))
                return result;

            string[] parts = text.Split('.');
            if (parts.Length == 0)
                return result;

            // TryParse writes 0 when it fails, so the field is reset to keep -1 as the failure
            // value.
            if (!int.TryParse(parts[0], out result.Group))
                result.Group = -1;
            // When there is no second part, the check short-circuits before TryParse and Index is
            // set to -1.
            if (parts.Length < 2 || !int.TryParse(parts[1], out result.Index))
                result.Index = -1;
            return result;
        }

        private LanguageFileLinkType ParseBlockMode(string text)
        {
            if (string.IsNullOrEmpty(text))
                return LanguageFileLinkType.Unknown;
            // The match is exact and case-sensitive; any other text, including surrounding spaces,
            // yields Unknown.
            if (text == VZPKsGUxclMfyfM7N4AY(63700))
                return LanguageFileLinkType.First;
            if (text == VZPKsGUxclMfyfM7N4AY(63720))
                return LanguageFileLinkType.Second;
            return LanguageFileLinkType.Unknown;
        }

        private void ParseStringEntries(string text)
        {
            if (string.IsNullOrEmpty(text))
                return;

            // Every occurrence of this string is removed before splitting; empty pieces from
            // adjacent or trailing commas are still added as empty names.
            text = text.Replace(VZPKsGUxclMfyfM7N4AY(1752), "");
            string[] entries = text.Split(',');
            for (int i = 0; i < entries.Length; i++)
            {
                string entry = entries[i];
                _monitoringSignalList.Add(entry);
            }
        }

        private void ParseGroupIndices(string text)
        {
            if (string.IsNullOrEmpty(text))
                return;

            // Empty entries are not skipped here, so a trailing semicolon adds a GrpIndex with
            // both fields -1, which the sort then places first.
            string[] entries = text.Split(';');
            for (int i = 0; i < entries.Length; i++)
            {
                string entry = entries[i];
                GrpIndex item = ParseGroupIndex(entry);
                _offlineDriveParameterDescriptionIndex.Add(item);
            }
            // Sorting after the adds orders the whole list, including items added by earlier
            // calls, by CompareGroupIndex.
            _offlineDriveParameterDescriptionIndex.Sort(CompareGroupIndex);
        }

        private void ParseBlockGroupIndices(string text)
        {
            if (string.IsNullOrEmpty(text))
                return;

            string[] entries = text.Split(';');
            // Declared outside the loop, but each entry overwrites both values before they are
            // used.
            int group = -1;
            int index = -1;
            for (int i = 0; i < entries.Length; i++)
            {
                string entry = entries[i];
                if (string.IsNullOrEmpty(entry))
                    continue;

                BlockGrpIndex item = new BlockGrpIndex();
                item.Group = -1;
                item.BlockGroup = false;
                item.Index = -1;

                string[] parts = entry.Split('.');
                if (parts.Length == 0)
                    continue;

                if (!int.TryParse(parts[0], out group))
                    group = -1;

                // A second part equal to this keyword marks a whole group: BlockGroup becomes true
                // and Index stays -1, so no index parse is attempted.
                if (parts.Length > 1 && parts[1] == VZPKsGUxclMfyfM7N4AY(62480))
                {
                    item.Group = group;
                    item.BlockGroup = true;
                }
                else
                {
                    if (parts.Length < 2 || !int.TryParse(parts[1], out index))
                        index = -1;
                    item.Group = group;
                    item.Index = index;
                }
                _blockGroupList.Add(item);
            }
        }

        private void ParseSecondaryGroupIndices(string text)
        {
            if (string.IsNullOrEmpty(text))
                return;

            string[] entries = text.Split(';');
            for (int i = 0; i < entries.Length; i++)
            {
                string entry = entries[i];
                GrpIndex item = ParseGroupIndex(entry);
                _offlineDriveParameterValueIndex.Add(item);
            }
            _offlineDriveParameterValueIndex.Sort(CompareGroupIndex);
        }

        private static int CompareGroupIndex(GrpIndex first, GrpIndex second)
        {
            // The key packs group and index into one number: 2.5 gives 517 and 3.0 gives 768, so
            // 2.5 sorts first; (-1,-1) gives -257.
            int firstKey = first.Group * 256 + first.Index;
            int secondKey = second.Group * 256 + second.Index;
            if (firstKey < secondKey)
                return -1;
            if (firstKey > secondKey)
                return 1;
            return 0;
        }

        private void LoadSourceParameters(ref DynamicParameterContainer container)
        {
            // The container is taken by ref but only read here.
            SourceParameter[] parameters = container.SourceParameters;
            for (int i = 0; i < parameters.Length; i++)
            {
                SourceParameter parameter = parameters[i];
                DynamicSourceParameter entry = new DynamicSourceParameter();
                entry.Address.Group = parameter.group;
                entry.Address.Index = parameter.index;

                string type = parameter.type;
                // The type text is checked against five keywords in order, and the first match
                // wins; anything else becomes Unknown.
                if (type == VZPKsGUxclMfyfM7N4AY(63730))
                    entry.Type = SourceParameterKind.First;
                else if (type == VZPKsGUxclMfyfM7N4AY(63752))
                    entry.Type = SourceParameterKind.Second;
                else if (type == VZPKsGUxclMfyfM7N4AY(63786))
                    entry.Type = SourceParameterKind.Third;
                else if (type == VZPKsGUxclMfyfM7N4AY(63822))
                    entry.Type = SourceParameterKind.Fourth;
                else if (type == VZPKsGUxclMfyfM7N4AY(63840))
                    entry.Type = SourceParameterKind.Fifth;
                else
                    entry.Type = SourceParameterKind.Unknown;

                // RuleOfDependency supplies the text mapped to a DependencyKind, while
                // DataOfDependency supplies the text that is stored unchanged.
                entry.PreDependency = new SourceParameterDependency()
                {
                    Type = ParseDependencyType(RuleOfDependency(parameter.PreDependency)),
                    Text = DataOfDependency(parameter.PreDependency)
                };
                entry.PostDependency = new SourceParameterDependency()
                {
                    Type = ParseDependencyType(RuleOfDependency(parameter.PostDependency)),
                    Text = DataOfDependency(parameter.PostDependency)
                };
                // Handling is built the same way: TypeOfHandling supplies the kind text and
                // DataOfHandling supplies the line.
                entry.Handling = new SourceParameterHandling()
                {
                    Type = ParseHandlingType(TypeOfHandling(parameter.HandlingData)),
                    Line = DataOfHandling(parameter.HandlingData)
                };

                // Contains relies on DynamicSourceParameter equality, so a later parameter equal
                // to an earlier one is dropped and the first one stays.
                if (!_hwOptionsX80SignalIndexes.Contains(entry))
                    _hwOptionsX80SignalIndexes.Add(entry);
            }
        }

        private HandlingKind ParseHandlingType(string text)
        {
            // Three keywords map to handling kinds, and any other text returns Unknown.
            if (text == VZPKsGUxclMfyfM7N4AY(63876))
                return HandlingKind.Third;
            if (text == VZPKsGUxclMfyfM7N4AY(63888))
                return HandlingKind.Second;
            if (text == VZPKsGUxclMfyfM7N4AY(63912))
                return HandlingKind.First;
            return HandlingKind.Unknown;
        }

        private DependencyKind ParseDependencyType(string text)
        {
            // Only two dependency keywords are recognised; everything else returns Unknown.
            if (text == VZPKsGUxclMfyfM7N4AY(63928))
                return DependencyKind.First;
            if (text == VZPKsGUxclMfyfM7N4AY(63976))
                return DependencyKind.Second;
            return DependencyKind.Unknown;
        }
    }
}

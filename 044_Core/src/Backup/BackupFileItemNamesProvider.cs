/*
 * Turns numeric group and command ids into display text, using two fixed tables filled in the
 * constructor. Command text is looked up by a string key built from both ids. If that fails, it
 * falls back to a per-group entry, and then to a generated placeholder. Group text is looked up by
 * id, with a placeholder string for unknown ids. No lookup throws for an unknown id, so callers
 * always get some text back.
 */
using System;
using System.Collections.Generic;

namespace Core.Backup
{
    /// <summary>
    /// Implementation of <see cref="IBackupFileItemNamesProvider" />.
    /// </summary>
    internal class BackupFileItemNamesProvider : IBackupFileItemNamesProvider
    {
        /// <summary>
        /// Keyed by text rather than numbers. Both tables are filled only in the constructor and
        /// not changed afterwards.
        /// </summary>
        private Dictionary<string, string> _commandNames;
        private Dictionary<byte, string> _groupNames;

        /// <inheritdoc />
        public string GetCommandName(byte groupId, byte commandId)
        {
            // Example: group 1 and command 5 give the key "1_5".
            string key = $"{groupId}_{commandId}";
            if (_commandNames.ContainsKey(key))
            {
                return _commandNames[key];
            }

            // Second try: a fallback entry keyed by group id alone, so every command of that group
            // shares its text.
            key = $"Error_Message_Unkown_Command_id_{groupId}";

            if (!_commandNames.ContainsKey(key))
            {
                // Neither key exists. Example: group 3 and command 9 give "[Unknown (GroupId: 3,
                // CommandId: 9)]".
                return $"[Unknown (GroupId: {groupId}, CommandId: {commandId})]";
            }
            // The command id is appended, for example " (9)", so different commands that hit the
            // same group fallback stay distinguishable.
            return $"{_commandNames[key]} ({commandId})";
        }

        /// <inheritdoc />
        public string GetGroupName(byte groupId)
        {
            if (!_groupNames.ContainsKey(groupId))
            {
                // Unknown groups get a key-like string instead of an exception. Example: id 7
                // gives "Error_Message_Unkown_Group_id_7".
                return $"Error_Message_Unkown_Group_id_{groupId}";
            }
            return _groupNames[groupId];
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public BackupFileItemNamesProvider()
        {
            // The collection initializer adds entries one by one, so a duplicated key in either
            // table would throw when the provider is constructed.
            _commandNames = new Dictionary<string, string>
            {
                { "0_ReservedForFuturePurpose", "Reserved for future purpose." },
                { "0_ParamSpaceLargerThan65536Byte", "Parameter space is larger than 65536 byte." },
                { "0_ParamSpaceSmallerThan80Byte", "Parameter space is smaller than 80 byte." },
                { "0_ParamSpaceContainsNotAllSectionInfoSections", "Parameter space does not contain all section info sections or they are corrupt." },
                { "0_ParamSpaceContainsNotAllMandatorySections", "Parameter space does not contain all mandatory sections or they are corrupt." },
                { "0_LansaraWhileParsingSectionInfoIncorrect", "A parameter space does not contain all mandatory sections." },
                { "0_OptionalDataSetContainsLocationIndependentData", "Position independent memory space within a parameter block is used." },
                { "0_OptionalDataSetContainsLocationDependentData", "Position dependent memory space within a parameter block is used." },
                { "0_OptionalDataSetContainsNoData", "Optional data set is not present in the file." },
                { "0_OptionalDataSetContainsDataWithUnknownType1", "Unkown data set type 1." },
                { "0_OptionalDataSetContainsDataWithUnknownType2", "Unkown data set type 2." },
                { "0_ParamBlockHeaderContainsUnknownVersion", "The parameter block version is unkown." },
                { "0_OptionalDataSetContainsLocationIndependentParamsData", "One or more optional data blocks are missing." },
                { "0_OptionalDataSetContainsLocationDependentParamsData", "One or more position dependent optional  data blocks are missing." },
                { "0_ParameterBlockContainesIrregularSubClass", "A parameter block has sub blocks with invalid size." },
                { "1_SUCCESS", "The action has been finished successfully." },
                { "1_UNKOWN_PARAMETER", "One or more parameter are unknown." },
                { "1_FAILURE", "The Action has been failed." },
                { "1_ARGUMENTS_TOO_LONG", "The command arguments are too long." },
                { "1_ARGUMENT_MISSING", "One or more mandatory parameter are missing." },
                { "1_ARGUMENT_VALUE_OUT_OF_RANGE", "The parameter value is out of range." },
                { "1_WRONG_ARGUMENT_TYPE", "The parameter type does not match the expected parameter type." },
                { "1_PARAMSPACE_FILE_NOT_FOUND", "The file to be downloaded can not be found." },
                { "1_LANSARA_ERROR", "Checksum error, please repeat the the action." },
            };

            // Index is Group ID
            _groupNames = new Dictionary<byte, string>
            {
                { 0, "ACKs / Error Messages Special Parameters" },
                { 1, "General / Motor / I/O Parameters" },
                { 2, "Multi-Motion Parameters" },
                { 3, "Reserved" },
                { 4, "File transfer" },
            };
        }

    }
}

/*
 * Builds, for one diagram, a dictionary from the input placeholder at one end of each connection
 * to the block at the other end. For every connection it finds both endpoint placeholders and the
 * blocks that own them by searching all blocks for the placeholder ids. It then loads each
 * placeholder's Type string with Type.GetType and records the pair if either side is a Boolean or
 * numeric input placeholder subclass, checking the output end first. The sequence-step overload
 * passes on that step's diagram, and both private helpers are stateless linear scans.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Dravevio.NextGenAP.Controls.BlockElements.IoPlaceholders;
using Dravevio.NextGenAP.Controls.Io.StateProvider.Entities;

namespace Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider.Converters
{
    public static class MapperHelper
    {
        public static IDictionary<IoPlaceholderState, BlockState> CollectConnectionsToInputs(SequenceStateElementState sequenceStepState)
        {
            return CollectConnectionsToInputs(sequenceStepState.DiagramHostState);
        }
        /// <summary>
        /// Each connection yields at most one entry, and connections that touch no input
        /// placeholder add nothing.
        /// </summary>
        public static IDictionary<IoPlaceholderState, BlockState> CollectConnectionsToInputs(DiagramHostState diagramHostState)
        {
            var connectionsToInputs = new Dictionary<IoPlaceholderState, BlockState>();
            foreach (var connectionState in diagramHostState.Connections)
            {
                var outputPh = FindIoPlaceholder(diagramHostState.Blocks, connectionState.OutputElement);

                // An unresolvable type name makes Type.GetType return null, which stops the whole
                // collection with an exception.
                var outputType = Type.GetType(outputPh.Type);
                if (outputType == null) throw new Exception("Type not found. This also means that the placeholder is not configured correctly and therefore null. Please check block wilKch3ip.cs (Login InterlockDone)");

                var inputPh = FindIoPlaceholder(diagramHostState.Blocks, connectionState.InputElement);

                var inputType = Type.GetType(inputPh.Type);
                if (inputType == null) throw new Exception("Type not found. This also means that the placeholder is not configured correctly and therefore null. Please check block wilKch3ip.cs (Login InterlockDone)");

                var outputBlockState = FindBlockContainingPlaceholderById(diagramHostState.Blocks, connectionState.OutputElement);

                if (outputBlockState == null)
                    throw new Exception("Block state not found.");

                var inputBlockState = FindBlockContainingPlaceholderById(diagramHostState.Blocks, connectionState.InputElement);

                if (inputBlockState == null)
                    throw new Exception("Block state not found.");
                
                // IsSubclassOf excludes the two base classes themselves. When both ends qualify,
                // only the output-side placeholder is recorded. Because Dictionary.Add is used, a
                // placeholder that is the key of two connections throws ArgumentException.
                if (outputType.IsSubclassOf(typeof(BooleanInputPlaceholder)) || outputType.IsSubclassOf(typeof(NumericInputPlaceholder)))
                {
                    connectionsToInputs.Add(outputPh, inputBlockState);
                }
                else if (inputType.IsSubclassOf(typeof(BooleanInputPlaceholder)) || inputType.IsSubclassOf(typeof(NumericInputPlaceholder)))
                {
                    connectionsToInputs.Add(inputPh, outputBlockState);
                }
            }
            return connectionsToInputs;
        }
        
        /// <summary>
        /// The id arrives as object and is cast to string, so a non-string id throws
        /// InvalidCastException. The first block in enumeration order wins, and null means no block
        /// holds that id.
        /// </summary>
        private static BlockState FindBlockContainingPlaceholderById(IEnumerable<BlockState> blocks, object o)
        {
            var placeholderId = (string)o;
            return blocks.FirstOrDefault(blockState =>
                blockState.PlaseholderStates.Any(y => y.Id.Equals(placeholderId)));
        }

        /// <summary>
        /// The search matches FindBlockContainingPlaceholderById but returns the placeholder
        /// itself, or null when no block has that id.
        /// </summary>
        private static IoPlaceholderState FindIoPlaceholder(IEnumerable<BlockState> blocks, object o)
        {
            foreach (var block in blocks)
                foreach(var ph in block.PlaseholderStates)
                    if (ph.Id.Equals((string)o))
                        return ph;
            return null;
        }
    }
}

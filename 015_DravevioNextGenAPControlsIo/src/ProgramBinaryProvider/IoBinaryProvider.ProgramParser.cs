/*
 * Copies stored comment text from a program's comment section onto diagram elements. ApplyComments
 * finds the pin number of a block's input or output element, then uses the first pin comment with
 * that execution id and pin number to set the element's label header and content. ApplyCommentTo
 * sets a sequence state's display name from the sequence comment whose execution id equals the
 * state's order. Both return unchanged when the section, its container, a matching comment or its
 * text is missing or blank.
 */
using Dravevio.NextGenAP.Controls.Abstract;
using Dravevio.NextGenAP.Controls.BlockElements;
using Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider.ProgramEntities.CommentSection;
using Dravevio.NextGenAP.Controls.SequenceElements;
using Dravevio.NextGenAP.Core.BaseClasses;
using System.Linq;

namespace Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider
{
    internal static class ProgramCommentApplier
    {
        internal static void ApplyComments(object element, object? commentSection, object targetInstance, uint executionId)
        {
            if (commentSection == null)
                return;

            var commentContainer = ((CommentSection)commentSection).CommentContainer;

            if (commentContainer == null)
                return;

            // Input pins are numbered by 1-based position in this list; outputs are numbered the
            // same way but with 61440 OR'd in.
            var additionalInputs = ((BlockElement)targetInstance).InputPlaceholders.Select(x => (BaseIoElement) x.IoElement!).ToList();
            var additionalOutputs = ((BlockElement)targetInstance).GetAdditionalOutputs().Select(x => (BaseIoElement)((BaseBlockIoElement)x.IoElement!).DiagramOutputPlaceholder!.IoElement!).ToList();

            var mainOutput = ((BaseBlockIoElement)((BlockElement)targetInstance).OutputPlaceholder.IoElement!).DiagramOutputPlaceholder!.IoElement;

            // Putting the main output first gives it pin 61440|1 = 61441, and shifts each
            // additional output up one place.
            if (mainOutput != null)
                additionalOutputs.Insert(0, (BaseIoElement)mainOutput);

            // An element in neither list keeps pin 0.
            int pinNumber = 0;

            if (additionalInputs.Contains((BaseIoElement) element))
            {
                pinNumber = additionalInputs.IndexOf((BaseIoElement) element) + 1;
            }
            else if (additionalOutputs.Contains((BaseIoElement) element))
            {
                // Example: the first additional output after a main output sits at index 1, so its
                // pin is 61440|2 = 61442.
                pinNumber = 61440 | (additionalOutputs.IndexOf((BaseIoElement) element) + 1);
            }

            var comment = commentContainer.Comments.FirstOrDefault(x => x.AssocType == (int)CommentAssociationType.Pin && x.ExecutionId == executionId && x.PinNumber == pinNumber);

            if (comment == null)
                return;

            if (string.IsNullOrWhiteSpace(comment.Text))
                return;

            // Text "A|B|C" gives header "A" and content "B"; parts after the second are ignored.
            var splitted = comment.Text.Split('|');

            ((LabeledElement)element).LabelHeader = splitted[0];

            if (splitted.Length > 1)
            {
                ((LabeledElement)element).LabelContent = splitted[1];
            }
        }

        internal static void ApplyCommentTo(object element, object? commentSection)
        {
            var targetInstance = (SequenceStateElement)element;

            if (commentSection == null)
                return;

            var commentContainer = ((CommentSection)commentSection).CommentContainer;

            if (commentContainer == null)
                return;

            // The state's Order is compared against the comment's execution id.
            var comment = commentContainer.Comments.FirstOrDefault(x => x.AssocType == (int)CommentAssociationType.Sequence
                                                                        && x.ExecutionId == targetInstance.Order);

            if (comment == null)
                return;

            if (!string.IsNullOrWhiteSpace(comment.Text))
                ((BaseElement)targetInstance).DisplayName = comment.Text;
        }
    }
}

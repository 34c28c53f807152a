using Dravevio.NextGenAP.Controls.Abstract;
using Dravevio.NextGenAP.Core.BaseClasses;
using Dravevio.NextGenAP.Core.Models;
using Dravevio.Tools.Common.Messaging;
using Dravevio.NextGenAP.Controls.BlockElements;
using Dravevio.NextGenAP.Controls.Messages.AppMessages;
using Dravevio.NextGenAP.Controls.Messages.ElementDroppedMessages;
using Dravevio.Tools.Common.Messaging;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Xml.Serialization;
using ZenLog;


namespace Dravevio.NextGenAP.Controls.Hosts
{
	/// <summary>
	/// Interaction logic for DiagramHost.xaml
	/// </summary>
	public partial class DiagramHost : BaseConnectionHost
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
		{
			// Container positions and input subscriptions are refreshed before the base handler
			// runs, so item positions are already current when it does.
			RefreshContainerPositions();
			SubscribeInputPositionInDiagram();
			UpdateItemPositions();

			base.OnItemsChanged(e);

			// Block counts are only published when a parent sequence state exists; a host without
			// one reports nothing.
			if (ParentSequenceState != null)
			{
				Messager.Instance.Publish(new UpdateBlockCountIndicatorMessage(Channel, DriveNode));
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
		{
			RefreshContainerPositions();
			SubscribeInputPositionInDiagram();
			UpdateItemPositions();

			base.OnItemsSourceChanged(oldValue, newValue);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void UpdateItemPositions()
		{
			if (this.Items == null)
			{
				return;
			}

			foreach (var element in this.Items.OfType<BaseElement>())
			{
				SetElementYPositionHistoryIfInDiagram(element, IsPrintMode);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnBlockSizeChanged(BlockSizeChangedMessage msg)
		{
			var SizeChangedElement = msg.Element as BaseElement;

			if (SizeChangedElement == null)
			{
				return;
			}

			var blockParent = msg.DiagramHostOfBlock;
			// Size-change messages are broadcast to every host; only the host that owns the block
			// reacts.
			if (!this.Equals(blockParent))
			{
				return;
			}

			// Only block elements move the elements below them.
			var changedBlock = SizeChangedElement as BlockElement;
			if (changedBlock == null)
			{
				return;
			}

			MoveOtherBlocksAndStandAloneInputsOrDownIfNeeded(changedBlock);
		}

		/// <summary>
		/// Move all elements in the area below the changedBlock down if needed
		/// </summary>
		/// <param name="recalculateConnections">Indicates wether updated block should have recalculated connections</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public List<BaseConnectionElement> MoveOtherBlocksAndStandAloneInputsOrDownIfNeeded(BlockElement changedBlock, bool recalculateConnections = true)
		{
			var allBlocks = GetBlocksAndStandAloneElements().AsEnumerable();
			Rect totalBounds = GetBlockAreaWithDiagramOutputs(changedBlock);

			//Add a bigger margin to the bounds in the up and down direction, 120
			var totalBoundsWithMargin = new Rect(totalBounds.X, totalBounds.Y - 60, totalBounds.Width, totalBounds.Height + 120);

			//Save the blocks that are moved down
			var movedBlocks = new List<BlockElement>();

			//Save the standalone inputs too
			var movedStandAloneInputsOrHidden = new List<BaseBlockIoElement>();

			//Save input placeholders for all blocks that are moved
			//To recalculate the connections in the end (for the placeholders that are moved need to take into account all connection modficiations)
			var allPlaceholders = new List<BaseElement>();

			var elementsToMoveDown = new List<BaseElement>();
			//Filter out elements that are not below the block that dropped and should not be moved down, all other elements in the diagram need to be moved down and saved in a list
			foreach (var element in allBlocks)
			{
				// Elements above the changed block's top are never moved, even when they intersect
				// the widened area.
				if (element.Y >= changedBlock.Y)
				{
					var currentBlock = element as BlockElement;

					if (currentBlock != null)
					{
						//Dont move the block that was changed, the block that was changed already has the right position 
						//This could happen if the block was dropped above another block with a space in the middle
						if (!changedBlock.Equals(currentBlock))
						{
							//Only down those that are directly below the current changed block, not +6000 negative blocks
							var currentTotalBounds = GetBlockAreaWithDiagramOutputs(currentBlock);

							// Only blocks touching the widened area are queued, so far-away blocks
							// lower in the diagram keep their positions.
							if (currentTotalBounds.IntersectsWith(totalBoundsWithMargin))
							{
								elementsToMoveDown.Add(currentBlock);
							}
						}
					}

					var m_inputOrStandAlone = element as BaseBlockIoElement;

					if (m_inputOrStandAlone != null)
					{
						if (m_inputOrStandAlone.GetTotalBounds().IntersectsWith(totalBoundsWithMargin))
						{
							elementsToMoveDown.Add(m_inputOrStandAlone);
						}
					}
				}
			}

			//Go through all block and set new positions, intersecting blocks are moved down by the amount of the size of the moving blocks and the size of the placeholders
			var alreadyMovedElements = new List<BaseElement>();
			// The loop ends only once every queued element is removed; the skip branch below
			// continues without removing, so an already-moved element left at the head would
			// repeat forever.
			while (elementsToMoveDown.Count > 0)
			{
				//Get next intersecting element
				var intersectingElement = elementsToMoveDown.FirstOrDefault();


				//Already an element above that intersects this element has checked the overlapping of this element wth the other elements, do not overwrite position again!
				//It does not need to check if it intersects the current block that was moved down, because we would just move it down twice if it intersects it.
				//E.g. If element 1 overlaps with element 2, and element 3 with element 2 then we would have moved element 2 down twice.
				if (alreadyMovedElements.Contains(intersectingElement))
				{
					// Elements are removed from the queue when they appear as intersecting
					// elements of an earlier head, so a head reaching this check was normally
					// taken out already.
					continue;
				}

				//Get all elements that intersect the current element
				var intersectingElements = allBlocks.Where(m => m.Y >= intersectingElement.Y && !m.Equals(intersectingElement)).Where(n => n.GetTotalBounds().IntersectsWith(intersectingElement.GetTotalBounds())).ToList();
				intersectingElements.Sort(new ElementPositionComparer());

				//Set new Y position on intersecting element
				SetToNextValidPositionBelow(intersectingElement, changedBlock);
				var intersectingBlock = intersectingElement as BlockElement;
				if (intersectingBlock != null)
				{
					//Save the input placeholders of the moved block
					allPlaceholders.AddRange(intersectingBlock.InputPlaceholders);
					allPlaceholders.Add(intersectingBlock.OutputPlaceholder);

					movedBlocks.Add(intersectingBlock);
				}
				var intersectingInputOrStandAlone = intersectingElement as BaseBlockIoElement;
				if (intersectingInputOrStandAlone != null)
				{
					movedStandAloneInputsOrHidden.Add(intersectingInputOrStandAlone);
				}

				//Save element that alrady has new Y position and check for its intersecting elements to make sure it doesnt intersect
				alreadyMovedElements.Add(intersectingElement);
				
				var lastElement = intersectingElement;
				//Move all intersecting elements again down by the amount of the moved block size, and check
				//recursively if any of these children intersect other blocks, to push them down if needed
				for (int i = 0; i < intersectingElements.Count; i++)
				{
					if (elementsToMoveDown.Contains(intersectingElements[i]))
					{
						elementsToMoveDown.Remove(intersectingElements[i]);
					}

					if (alreadyMovedElements.Contains(intersectingElements[i]))
					{
						continue;
					}
					SetToNextValidPositionBelow(intersectingElements[i], lastElement);

					//For every block save its placeholders in the list
					intersectingBlock = intersectingElements[i] as BlockElement;
					if (intersectingBlock != null)
					{
						//Save the input placeholders of the moved block
						allPlaceholders.AddRange(intersectingBlock.InputPlaceholders);
						allPlaceholders.Add(intersectingBlock.OutputPlaceholder);
						movedBlocks.Add(intersectingBlock);
					}

					intersectingInputOrStandAlone = intersectingElements[i] as BaseBlockIoElement;
					if (intersectingInputOrStandAlone != null)
					{
						movedStandAloneInputsOrHidden.Add(intersectingInputOrStandAlone);
					}

					alreadyMovedElements.Add(intersectingElements[i]);
					lastElement = intersectingElements[i];
				}

				//Already saved for recalculation of updated connections
				elementsToMoveDown.Remove(intersectingElement);
			}

			//Recalculate all connections for moved elements
			var updatedConnections = GetConnections(allPlaceholders);

			//Also recalculate the connections for the blocks original position (in this area) because blocks have moved and they are no longer in the same positions!
			var connectionsInArea = GetConnectionsInArea(changedBlock);
			updatedConnections.AddRange(connectionsInArea);

			foreach (var movedBlock in movedBlocks)
			{
				connectionsInArea = GetConnectionsInArea(movedBlock);
				updatedConnections.AddRange(connectionsInArea);
			}

			foreach (var movedStandAloneInput in movedStandAloneInputsOrHidden)
			{
				connectionsInArea = GetConnectionsInArea(movedStandAloneInput);
				updatedConnections.AddRange(connectionsInArea);
			}

			// With recalculateConnections false the caller receives the affected connections and
			// must refresh them itself.
			if (recalculateConnections)
			{
				//Refresh the connection to recalculate line style and look for the changed source or target element
				RefreshConnections(updatedConnections);
			}

			return updatedConnections;
		}

		/// <summary>
		/// Calculate a new position that is the margin away from the elementAbove that blocks do not intersect
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetToNextValidPositionBelow(BaseElement element, BaseElement elementAbove)
		{
			//Determine a save starting position
			var host = elementAbove.GetParent<DiagramHost>();
			if (host == null)
			{
				Logger.Instance.Error("Parent diagram host of the element above could not be found.");
				return;
			}

			// Candidate positions advance in steps of 60 from 60, so the resulting Y is always a
			// multiple of 60; e.g. with an element above at Y 120 and header height 90, the first
			// fit is 300 (needs at least 270).
			var newElementY = 60.0;

			// The search is capped at 600 below the host's output placeholder; if no step fits
			// before that, the element keeps its old position and nothing is logged.
			while (newElementY < host.ActualHeight + 600)
			{
				//Check for overlapping with previous element if we have some
				var elementAsBlock = elementAbove as BlockElement;
				if (elementAsBlock != null)
				{
					var headerBounds = new Rect(elementAsBlock.DesiredSize);

					// Blocks are measured by their header height only, so body content below the
					// header is not part of the required gap.
					if (newElementY >= elementAbove.Y + headerBounds.Height + 60)
					{
						//Set new Y position 
						SetElementYPositionWithoutHistory(element, newElementY);
						return;
					}
				}

				var elementAsInputOrStandAlone = elementAbove as BaseBlockIoElement;

				if (elementAsInputOrStandAlone != null)
				{
					// Standalone inputs have no header, so their measured UI size is used instead
					// for the same 60 gap.
					var uiElementSize = MeasureElement(elementAsInputOrStandAlone);
					if (newElementY >= elementAbove.Y + uiElementSize.Height + 60)
					{
						//Set new Y position 
						SetElementYPositionWithoutHistory(element, newElementY);
						return;
					}
				}

				newElementY += 60;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SetInputOutputDefaultPositions()
		{
			foreach (var element in this.Items.OfType<BaseElement>())
			{
				SetElementYPositionHistoryIfInDiagram(element, IsPrintMode);
			}
			RefreshConnectionsWithoutRecalculation(Connections);
		}
	}
}

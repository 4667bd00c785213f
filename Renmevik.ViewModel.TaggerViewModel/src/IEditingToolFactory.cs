/*
 * Creates an editing tool view model for one node of a drawing group, given a special action
 * index, and updates a group's temporary attributes.
 */
using Renmevik.Model.Drawing;

namespace Renmevik.ViewModel.Tagger
{
	public interface IEditingToolFactory
	{
		IEditingToolViewModel CreateEditingToolViewModel(IGroup drawingGroup, INode node, int specialActionIndex);
		void UpdateTemporaryAttributes(IGroup drawingGroup);
	}
}

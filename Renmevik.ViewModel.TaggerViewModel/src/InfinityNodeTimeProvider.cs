/*
 * Reports every node's time as long.MaxValue, whichever node is passed.
 */
using Renmevik.Model.Drawing;

namespace Renmevik.ViewModel.Tagger
{
	public class InfinityNodeTimeProvider : INodeTimeProvider
	{
		public long GetNodeTime(INode node)
		{
			return 9223372036854775807L;
		}
	}
}

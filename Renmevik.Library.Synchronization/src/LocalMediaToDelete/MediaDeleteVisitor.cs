/*
 * Adds nothing of its own: all deletion behavior comes from LocalMediaDeleteVisitor, built with
 * the given media manager.
 */
using Renmevik.Library.Base;
using Renmevik.Library.Publishing;
using Renmevik.Model.Session;
using Renmevik.Common;

namespace Renmevik.Library.Synchronization.LocalMediaToDelete
{
  public class MediaDeleteVisitor : LocalMediaDeleteVisitor
  {
    public MediaDeleteVisitor(IMediaManager mediaManager) : base(mediaManager)      
    {
    }
  }
}

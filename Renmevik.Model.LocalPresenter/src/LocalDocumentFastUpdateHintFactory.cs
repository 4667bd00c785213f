using Renmevik.Model.Presenter;

namespace Renmevik.Model.LocalPresenter
{
    /// <summary>
    /// Creates instances of the local 'IDocumentFastUpdateHint' implementations
    /// </summary>
    public class LocalDocumentFastUpdateHintFactory : IDocumentFastUpdateHintFactory
    {
        #region IDocumentFastUpdateHintFactory Members

        /// <summary>
        /// Creates an instance of 'IDocumentFastUpdateHint' to inform about a modification to the match
        /// </summary>
        /// <returns></returns>
        public IDocumentFastUpdateHint CreateMatchModifiedHint()
        {
            return new LocalDocumentFastUpdateHint(new Library.DocumentFastUpdateHint(Renmevik.Library.DocumentFastUpdateHint.UpdatedElementKind.Match,
                                                                               Renmevik.Library.DocumentFastUpdateHint.UpdateOperationKind.Modify));
        }

        /// <summary>
        /// Creates an instance of 'IDocumentFastUpdateHint' to inform about a modification to the scene
        /// </summary>
        /// <returns></returns>
        public IDocumentFastUpdateHint CreateSceneModifiedHint(IPresenterItemScene scene)
        {
            return new LocalDocumentFastUpdateHint(new Library.DocumentFastUpdateHint(Renmevik.Library.DocumentFastUpdateHint.UpdatedElementKind.Scene,
                                                                               Renmevik.Library.DocumentFastUpdateHint.UpdateOperationKind.Modify,
                                                                               (int) scene.Id,
                                                                               Renmevik.Library.DocumentFastUpdateHint.LocatorKindKind.OrderBasedOnId));	
        }

        /// <summary>
        /// Creates an instance of 'IDocumentFastUpdateHint' to inform about an added segment
        /// </summary>
        /// <returns></returns>
        public IDocumentFastUpdateHint CreateSegmentAddedHint(IPresenterItemSegment segment)
        {
            PISegment piSegment = (PISegment) segment;
            return new LocalDocumentFastUpdateHint(new Library.DocumentFastUpdateHint(Renmevik.Library.DocumentFastUpdateHint.UpdatedElementKind.Segment,
                                                                               Renmevik.Library.DocumentFastUpdateHint.UpdateOperationKind.Add,
                                                                               piSegment.ReferenceId,
                                                                               Renmevik.Library.DocumentFastUpdateHint.LocatorKindKind.UniqueReference));	
        }

        /// <summary>
        /// Creates an instance of 'IDocumentFastUpdateHint' to inform about a deleted segment
        /// </summary>
        /// <returns></returns>
        public IDocumentFastUpdateHint CreateSegmentDeletedHint(IPresenterItemSegment segment)
        {
            return new LocalDocumentFastUpdateHint(new Library.DocumentFastUpdateHint(Renmevik.Library.DocumentFastUpdateHint.UpdatedElementKind.Segment,
                                                                               Renmevik.Library.DocumentFastUpdateHint.UpdateOperationKind.Delete,
                                                                               (int) segment.Id,
                                                                               Renmevik.Library.DocumentFastUpdateHint.LocatorKindKind.OrderBasedOnId));
        }

        /// <summary>
        /// Creates an instance of 'IDocumentFastUpdateHint' to inform about a modified segment
        /// </summary>
        /// <returns></returns>
        public IDocumentFastUpdateHint CreateSegmentModifiedHint(IPresenterItemSegment segment)
        {
            return new LocalDocumentFastUpdateHint(new Library.DocumentFastUpdateHint(Renmevik.Library.DocumentFastUpdateHint.UpdatedElementKind.Segment,
                                                                               Renmevik.Library.DocumentFastUpdateHint.UpdateOperationKind.Modify,
                                                                               (int) segment.Id,
                                                                               Renmevik.Library.DocumentFastUpdateHint.LocatorKindKind.OrderBasedOnId));	
        }

        #endregion
    }
}

namespace Renmevik.Library
{
	/// <summary>
	/// Tells a repository which part of a document changed, so that it may update only that part.
	/// </summary>
	public class DocumentFastUpdateHint
	{
		public enum UpdatedElementKind
		{
			Match,
			Scene,
			Segment
		}

		public enum UpdateOperationKind
		{
			Modify,
			Add,
			Delete
		}

		public enum LocatorKindKind
		{
			OrderBasedOnId,
			UniqueReference
		}

		public DocumentFastUpdateHint(UpdatedElementKind element, UpdateOperationKind operation)
		{
			Element = element;
			Operation = operation;
		}

		public DocumentFastUpdateHint(UpdatedElementKind element, UpdateOperationKind operation, int locator, LocatorKindKind locatorKind)
			: this(element, operation)
		{
			Locator = locator;
			LocatorKind = locatorKind;
		}

		public UpdatedElementKind Element { get; private set; }
		public UpdateOperationKind Operation { get; private set; }
		public int Locator { get; private set; }
		public LocatorKindKind LocatorKind { get; private set; }
	}
}

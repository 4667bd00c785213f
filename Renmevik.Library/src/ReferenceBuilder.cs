namespace Renmevik.Library
{
	using System;
	using System.Collections.Generic;
	using System.Text;

	using Renmevik.Library.Base;

	#region REFERENCE GENERATION AND UNPARSER
	internal class ReferenceBuilder
	{
		#region Constants & members
		private const string DEFAULT_CBS_HOST = "www.contentserver.example";
		private const string DCP_URI_SCHEME = "dcpl";
		private const string CONTENTPOOL_PREFIX = "p";
		private const string COLLECTION_PREFIX = "c";

		public const string DF5_REFERENCE_URI_SCHEME = "dfsl"; // a DF5 DCP reference.

		private static readonly char[] PATH_SEPARATOR = {'/'};
		private static readonly PathMapperDesc[] PATH_MAPPER_DESCRIPTION = {
			new PathMapperDesc(Type.GetType("Renmevik.Library.ILibraryPool"), "o"),
			new PathMapperDesc(Type.GetType("Renmevik.Library.IDocument"),    "m"), // m as in ... match
			new PathMapperDesc(Type.GetType("Renmevik.Library.IScene"),       "s"),
			new PathMapperDesc(Type.GetType("Renmevik.Library.ISegment"),     "g"),
			new PathMapperDesc(Type.GetType("Renmevik.Library.IMarker"),      "k")  };
		#endregion

		#region Path mapper description
		// Maps an element type to its path prefix
		private struct PathMapperDesc
		{
			public System.Type ObjectType;
			public string PathPrefix;

			public PathMapperDesc(System.Type aType, string prefix)
			{
				ObjectType = aType;
				PathPrefix = prefix;
			}
		}
		#endregion

		#region Class constructors
		public ReferenceBuilder() {}
		#endregion

		#region Public interfaces
		public DCPReference CreateDCPReference(IReferenceBuildable element)
		{
			if (element == null)
				throw new ArgumentNullException();

			// Build an array partial path (recursive) and generate a reference from it.
			// NOTE: partial path items are in reverse order, the first element is always bottom-level => first element is element to build
			List<IReferenceBuildable> pathList = new List<IReferenceBuildable>();

			IReferenceBuildable buildableItem = element;
			do
			{
				pathList.Add(buildableItem);
				if (buildableItem is ISegment)
				{
					// restriction on climbing
					buildableItem = (IReferenceBuildable)((ISegment)buildableItem).Scene; 
					// raise an error if the item is null because invalid tree/graph configuration
					if (buildableItem == null)
						throw new LibraryCoreException(LibraryCoreException.ErrorCodes.ERR_LINK_CANT_CREATE_OBJECT_NULL);
				}
				else
					buildableItem = ClimbUpNextBuildable(buildableItem);
			}
			while (buildableItem != null);

			if ((pathList[0] as Segment) != null)
			{
				return new DCPReference(-1, -1, ((Document)pathList[2]).Id, ((Scene)pathList[1]).Id, ((Segment)pathList[0]).Id);
			}

			if ((pathList[0] as Scene) != null)
			{
				return new DCPReference(-1, -1, ((Document)pathList[1]).Id, ((Scene)pathList[0]).Id);
			}

			if ((pathList[0] as Document) != null)
			{
				return new DCPReference(-1, -1, ((Document)pathList[0]).Id);
			}
			// error, no match element !
			return null;
		}

		// Generic DCP reference generation
		public DCPReference BuildReference(IReferenceBuildable element)
		{
			if (element == null)
				throw new ArgumentNullException();
			
			// Build an array partial path (recursive) and generate a reference from it.
			// NOTE: partial path items are in reverse order, the first element is always bottom-level => first element is element to build
			List<IReferenceBuildable> pathList = new List<IReferenceBuildable>();

			IReferenceBuildable buildableItem = element;
			do
			{
				pathList.Add(buildableItem);
				buildableItem = ClimbUpNextBuildable(buildableItem);
			}
			while (buildableItem != null);

			return GenerateUriRefFromLocalPathList(pathList);
		}
		#endregion

		#region DF5 specific stuff
		// locates the top-level document and the top-level IReferenceIdGenerator object in a tree/graph
		// Per convention, other objects further up in the tree/graph cannot implement the interface.
		internal static IReferenceIdGenerator GetTopLevelRefIdGenerator(IOwnership owner)
		{
			if (owner == null)
				return null;

			IParentHood parentRef = owner;
			while (parentRef.Parent != null)
				parentRef = parentRef.Parent;

			return parentRef as IReferenceIdGenerator;
		}

		// Builds a complete DF5-specific URI reference
		internal static Uri BuildStraighDocReference(long poolId, long collectionId, long matchId)
		{
			if (poolId == 0 || collectionId == 0 || matchId == 0)
				return null;

			StringBuilder pathBuilder = new StringBuilder();
			AppendObjectPartialPathDirect(pathBuilder, CONTENTPOOL_PREFIX, (int)poolId);
			AppendObjectPartialPathDirect(pathBuilder, COLLECTION_PREFIX, (int)collectionId);
			AppendTypePartialPath(pathBuilder, Type.GetType("Renmevik.Library.IDocument"), (int)matchId);


			UriBuilder uriBuilder = new UriBuilder();
			uriBuilder.Host = DEFAULT_CBS_HOST;
			uriBuilder.Scheme = DCP_URI_SCHEME;
			uriBuilder.Path = pathBuilder.ToString();
			return uriBuilder.Uri;
		}

		internal static bool UnparseContentPoolElement(string pathElement, ref long referenceId)
		{
			if (string.IsNullOrEmpty(pathElement) || pathElement.Length < 2)
				return false;
			
			if (pathElement.Substring(0, 1) != CONTENTPOOL_PREFIX)
				return false;

			return long.TryParse(pathElement.Substring(1), out referenceId);
		}

		internal static bool UnparseCollectionElement(string pathElement, ref long referenceId)
		{
			if (string.IsNullOrEmpty(pathElement) || pathElement.Length < 2)
				return false;
			
			if (pathElement.Substring(0, 1) != COLLECTION_PREFIX)
				return false;

			return long.TryParse(pathElement.Substring(1), out referenceId);
		}

		// Unparser function for a path element (that references a secondary object)
		internal static bool UnparseLinkPathElement(string pathElement, ref System.Type elementType, ref int referenceId)
		{
			if (string.IsNullOrEmpty(pathElement) || pathElement.Length < 2)
				return false;
			
			// First validate prefix/idType here
			if (!TryConvertPathPrefixToType(pathElement.Substring(0, 1), ref elementType))
				return false;

			return int.TryParse(pathElement.Substring(1), out referenceId);
		}

		// Splits a DCP path string in elements and returns the array
		internal static string[] SplitPathInElements(string path)
		{
			if (string.IsNullOrEmpty(path))
				return null;
			
			return path.Split(PATH_SEPARATOR);
		}

		internal static bool IsRemotePath(string pathProtocol)
		{
			return pathProtocol == DCP_URI_SCHEME;
		}
		#endregion

		#region Helpers
		private static string ConvertToPathPrefix(object item)
		{
			foreach (PathMapperDesc desc in PATH_MAPPER_DESCRIPTION)
			{
				if (desc.ObjectType.IsInstanceOfType(item))
					return desc.PathPrefix;
			}
			return null;
		}

		private static string ConvertTypeToPathPrefix(System.Type givenType)
		{
			foreach (PathMapperDesc desc in PATH_MAPPER_DESCRIPTION)
			{
				if (givenType.Equals(desc.ObjectType))
					return desc.PathPrefix;
			}
			return null;
		}

		// if no matching prefix, returns false.
		private static bool TryConvertPathPrefixToType(string prefix, ref System.Type outValue)
		{
			foreach (PathMapperDesc desc in PATH_MAPPER_DESCRIPTION)
			{
				if (string.Compare(desc.PathPrefix, prefix, true) == 0)
				{
					outValue = desc.ObjectType;
					return true;
				}
			}
			return false;
		}

		// Find the next parent in graph of tree that is a valid side of a reference (IReferenceBuildable)
		private static IReferenceBuildable ClimbUpNextBuildable(IReferenceBuildable element)
		{
			IParentHood parentRef = element as IParentHood;
			if (parentRef == null)
				return null;

			IReferenceBuildable buildableItem = null;
			do
			{
				parentRef = parentRef.Parent;
				if (parentRef == null)
					break;
				buildableItem = parentRef as IReferenceBuildable;
			}
			while (buildableItem == null);
			return buildableItem;
		}

		private static void AppendObjectPartialPath(StringBuilder pathBuilder, object item, int objectId)
		{
			string pathPrefix = ConvertToPathPrefix(item);
			if (string.IsNullOrEmpty(pathPrefix))
				throw new Exception("va pas car pas de prefix trouvé");
			
			// ... append it to path
			pathBuilder.Append("/");
			pathBuilder.Append(pathPrefix);
			pathBuilder.Append(objectId);
		}

		private static void AppendTypePartialPath(StringBuilder pathBuilder, System.Type itemType, int objectId)
		{
			string pathPrefix = ConvertTypeToPathPrefix(itemType);
			if (string.IsNullOrEmpty(pathPrefix))
				throw new Exception("va pas car pas de prefix trouvé");
			
			// ... append it to path
			pathBuilder.Append("/");
			pathBuilder.Append(pathPrefix);
			pathBuilder.Append(objectId);
		}

		private static void AppendObjectPartialPathDirect(StringBuilder pathBuilder, string prefix, int objectId)
		{
			pathBuilder.Append("/");
			pathBuilder.Append(prefix);
			pathBuilder.Append(objectId);
		}

		private static DCPReference GenerateUriRefFromLocalPathList(List<IReferenceBuildable> pathList)
		{
			for (int i = pathList.Count - 1; i >= 0; i --) // scan list in reverse order to speed-up validity check
			{
				if (pathList[i].ReferenceId == 0)
					throw new LibraryCoreException(LibraryCoreException.ErrorCodes.ERR_LINK_CANT_CREATE_LINK_ZERO);
			}

			return null;
		}
		#endregion
	}
	#endregion
}

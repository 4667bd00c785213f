/*
 * Declares reference interfaces: an item exposing a reference id is also a locator that can look
 * up another referenced item by type and id.
 */
using System;
using System.Security.Permissions;
using Renmevik.Library;

namespace Renmevik.Library
{
	/// <summary>
	/// IReferenceLocator
	/// </summary>
	internal interface IReferenceLocator
	{
		IReferenceBuildable LocateReferencedItem(Type itemType, int referenceId );
	}

	/// <summary>
	/// IReferenceBuildable
	/// </summary>
	internal interface IReferenceBuildable: IReferenceLocator
	{
		int ReferenceId { get; }
	}



}//namespace

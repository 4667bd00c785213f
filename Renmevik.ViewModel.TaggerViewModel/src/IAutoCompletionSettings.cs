/*
 * Versionable settings for autocompletion: names kept in sorted key order, each with a DateTime,
 * plus separate stable name lists for match, scene and segment.
 */
using System;
using System.Collections.Generic;
using Renmevik.Common;

namespace Renmevik.ViewModel.Tagger
{
	/// <summary>
	/// Autocompletion algorithm settings
	/// </summary>
	public interface IAutoCompletionSettings : IVersionableSettings
	{
		SortedDictionary<string, DateTime> Names { get; set; }

		List<string> StableNamesForMatch { get; set; }

		List<string> StableNamesForScene { get; set; }

		List<string> StableNamesForSegment { get; set; }
	}
}

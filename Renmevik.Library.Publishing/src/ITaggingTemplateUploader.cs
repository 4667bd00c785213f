/*
 * Declares a job configured with a tagging template, target channel, write-only media manager and
 * security token.
 */
using Renmevik.Common;
using Renmevik.Library.Base;
using Renmevik.Model.Session;

namespace Renmevik.Library.Publishing
{
	public interface ITaggingTemplateUploader : IPublishingJob
	{
		ITaggingTemplate TaggingTemplate { get; set; }
		long TargetChannelId { get; set; }
		IMediaManager MediaManager { set; }
		string SecurityToken { get; set; }
	}
}

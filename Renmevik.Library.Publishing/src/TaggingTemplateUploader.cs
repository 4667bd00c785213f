/*
 * Publishes a tagging template by booking sub contractors: a media uploader for the thumbnail when
 * there is one, then a body uploader. Both constructors and every setter except
 * BackgroundUploadManager's end in TryPrepare. TryPrepare rebuilds the sub contractors from the
 * current field values and sets the job to Ready or back to Created. The guarded setters throw
 * InvalidOperationException while the job is Running or Paused.
 */
using System;

using Renmevik.Common;
using Renmevik.Component.ReporterLib;
using Renmevik.Library.Base;
using Renmevik.Model.Session;
using Renmevik.Publishing.MediaGenerationService;
using Renmevik.Publishing.BackgroundTransferService;

namespace Renmevik.Library.Publishing
{
	public class TaggingTemplateUploader : PublishingJobContractor, ITaggingTemplateUploader
	{
		//Members
		private ITaggingTemplate m_targetTaggingTemplate;
		private long m_targetChannelId;
		private string m_securityToken;
		private IMediaManager m_mediaManager;

		//Services
		private IBackgroundUploadManager m_backgroundUploadManager;

		public TaggingTemplateUploader(
			ITaggingTemplate taggingTemplate, 
			IMediaManager mediaManager,
			long targetChannelId,
			string securityToken)
		{
			m_targetTaggingTemplate = taggingTemplate;
			m_targetChannelId = targetChannelId;
			m_mediaManager = mediaManager;
			m_securityToken = securityToken;
			BackgroundUploadManager = AmazonS3UploadManager.Instance;
			TryPrepare();
		}

		public TaggingTemplateUploader()
		{
			m_targetTaggingTemplate = null;
			// These values keep TryPrepare in Created until the template, media manager and token
			// are set through the properties.
			m_targetChannelId = -1;
			m_securityToken = null;
			m_mediaManager = null;
			BackgroundUploadManager = AmazonS3UploadManager.Instance;
			TryPrepare();
		}

		//Properties
		public IBackgroundUploadManager BackgroundUploadManager
		{
			get { return m_backgroundUploadManager; }
			set
			{
				// A null manager is ignored and the previous one is kept. This setter does not
				// call TryPrepare, so sub contractors that are already booked keep the manager
				// they were given.
				if(value == null)
				{
					return;
				}
				m_backgroundUploadManager = value;
			}
		}

		public long TargetChannelId
		{
			get { return m_targetChannelId; }
			set
			{
				if(State == BackgroundWorkerState.Running || State == BackgroundWorkerState.Paused)
				{
					throw new InvalidOperationException("Cannot modify job properties in current state: " + State);
				}

				m_targetChannelId = value;
				TryPrepare();
			}
		}

		public ITaggingTemplate TaggingTemplate
		{
			get { return m_targetTaggingTemplate; }
			set
			{
				if(State == BackgroundWorkerState.Running || State == BackgroundWorkerState.Paused)
				{
					throw new InvalidOperationException("Cannot modify job properties in current state: " + State);
				}

				m_targetTaggingTemplate = value;
				TryPrepare();
			}
		}

		public string SecurityToken
		{
			get { return m_securityToken; }
			set
			{
				if(State == BackgroundWorkerState.Running || State == BackgroundWorkerState.Paused)
				{
					throw new InvalidOperationException("Cannot modify job properties in current state: " + State);
				}

				m_securityToken = value;
				TryPrepare();
			}
		}

		public IMediaManager MediaManager
		{
			set
			{
				if(State == BackgroundWorkerState.Running || State == BackgroundWorkerState.Paused)
				{
					throw new InvalidOperationException("Cannot modify job properties in current state: " + State);
				}

				m_mediaManager = value;
				TryPrepare();
			}
		}

		// members

		protected void TryPrepare()
		{
			if (State == BackgroundWorkerState.Running || State == BackgroundWorkerState.Paused)
			{
				throw new InvalidOperationException();
			}

			// Error is cleared on each prepare, whatever the outcome.
			Error = null;

			// Readiness needs a template, a media manager and a non-empty token. The channel id is
			// not checked, so -1 from the parameterless constructor still allows Ready.
			if(m_targetTaggingTemplate != null && m_mediaManager != null && !string.IsNullOrEmpty(m_securityToken))
			{
				BookSubContractors();
				State = BackgroundWorkerState.Ready;
			}
			else
			{
				State = BackgroundWorkerState.Created;
				ReleaseSubContractors();
			}
		}

		protected override void BookSubContractors()
		{
			// Releases any booked sub contractors before adding new ones.
			ReleaseSubContractors();

			// The media uploader is booked only for a non-empty Thumbnail and is added before the
			// body uploader. It rewrites Thumbnail and MediaRootDir on the same template object
			// that the body uploader receives.
			if(!string.IsNullOrEmpty(m_targetTaggingTemplate.Thumbnail))
			{
				this.AddSubContractor(new TaggingTemplateMediaUploader(
					m_targetTaggingTemplate,
					m_mediaManager,
					m_targetChannelId,
					m_securityToken,
					BackgroundUploadManager));
			}

			this.AddSubContractor(new TaggingTemplateBodyUploader(
					m_targetTaggingTemplate,
					m_targetChannelId,
					m_securityToken));
		}

		protected override void ReleaseSubContractors()
		{
			base.ReleaseSubContractors();
		}
	}
}

/*
 * Supplies the built-in fallback video profiles through a list that is static and therefore shared
 * by every instance. The list is built on the first read of EncodingProfiles. It holds three MP4
 * profiles in a fixed order: medium, low, high. MediaConversionVisitorBase takes index 0, so it
 * uses the medium profile.
 */
using Renmevik.Component.Media;
using System;
using System.Collections.Generic;

namespace Renmevik.Library.Publishing
{
	public class PublishEncodingProfileEnumerator : IEncodingProfileEnumerator
	{
		private static List<IEncodingProfile> m_encodingProfiles;		

		public PublishEncodingProfileEnumerator()
		{
		}			

		#region IEncodingProfileEnumerator Members

		public List<IEncodingProfile> EncodingProfiles
		{
			get
			{
				if (m_encodingProfiles == null)
				{
					CreateEncodingProfileList();
				}

				return m_encodingProfiles;
			}
		}

		private void CreateEncodingProfileList()
		{
			// Each profile receives a new GUID as its id, so the ids differ from one process run
			// to the next, but they stay stable within a run.
			m_encodingProfiles = new List<IEncodingProfile>();
			m_encodingProfiles.Add(new VideoAudioEncodingProfile(Guid.NewGuid().ToString(), "Medium Quality", MediaContainerType.Mp4Dv, 0, 0, 1500, 64, 30));
			m_encodingProfiles.Add(new VideoAudioEncodingProfile(Guid.NewGuid().ToString(), "Low Quality", MediaContainerType.Mp4Dv, 0, 0, 500, 64, 30));
			m_encodingProfiles.Add(new VideoAudioEncodingProfile(Guid.NewGuid().ToString(), "High Quality", MediaContainerType.Mp4Dv, 0, 0, 2000, 64, 30));
		}

		#endregion
	}
}

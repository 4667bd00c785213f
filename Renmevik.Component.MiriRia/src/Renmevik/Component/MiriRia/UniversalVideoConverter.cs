using System;
using System.Collections.Generic;
using Renmevik.Component.Media;

namespace Renmevik.Component.MiriRia
{
	/// <summary>
	/// A converter over several: Start hands the document to the first of them that accepts it,
	/// and the others' members answer through that one, with this converter as the sender of its
	/// events. A converter given twice counts once.
	/// </summary>
	public class UniversalVideoConverter : IVideoConverter
	{
		private readonly List< IVideoConverter > m_converters = new List< IVideoConverter >();
		private IVideoConverter m_activeConverter;

		public UniversalVideoConverter( IVideoConverter converter1, IVideoConverter converter2, IVideoConverter converter3, IVideoConverter converter4 )
		{
			foreach ( IVideoConverter converter in new[] { converter1, converter2, converter3, converter4 } )
			{
				if ( converter != null && !m_converters.Contains( converter ) )
				{
					m_converters.Add( converter );
					converter.StateChanged += Converter_StateChanged;
					converter.ProgressChanged += Converter_ProgressChanged;
				}
			}
		}

		public event MediaConverterStateChangedHandler StateChanged;

		public event MediaConverterProgressChangedHandler ProgressChanged;

		public bool Accepts( IConversionDocument conversionDocument )
		{
			return m_converters.Exists( converter => converter.Accepts( conversionDocument ) );
		}

		/// <summary>
		/// Throws MediaComponentException when no converter accepts the document.
		/// </summary>
		public void Start( IConversionDocument conversionDocument )
		{
			IVideoConverter converter = m_converters.Find( candidate => candidate.Accepts( conversionDocument ) );
			if ( converter == null )
			{
				throw new MediaComponentException( "UniversalVideoConverter::Start: no converter accepts the conversion document" );
			}
			m_activeConverter = converter;
			converter.Start( conversionDocument );
		}

		public void Cancel()
		{
			if ( m_activeConverter != null )
			{
				m_activeConverter.Cancel();
			}
		}

		public void Reset()
		{
			if ( m_activeConverter != null )
			{
				m_activeConverter.Reset();
			}
		}

		public MediaConverterState State
		{
			get { return m_activeConverter != null ? m_activeConverter.State : MediaConverterState.Unstarted; }
		}

		public Exception Error
		{
			get { return m_activeConverter != null ? m_activeConverter.Error : null; }
		}

		public MediaProgress Progress
		{
			get { return m_activeConverter != null ? m_activeConverter.Progress : new MediaProgress( 0.0 ); }
		}

		public void Dispose()
		{
			foreach ( IVideoConverter converter in m_converters )
			{
				converter.StateChanged -= Converter_StateChanged;
				converter.ProgressChanged -= Converter_ProgressChanged;
				converter.Dispose();
			}
			m_converters.Clear();
			m_activeConverter = null;
		}

		private void Converter_StateChanged( IMediaConverter converter, IConversionDocument conversionDocument, MediaConverterState oldState, MediaConverterState newState )
		{
			MediaConverterStateChangedHandler handler = StateChanged;
			if ( handler != null )
			{
				handler( this, conversionDocument, oldState, newState );
			}
		}

		private void Converter_ProgressChanged( IMediaConverter converter )
		{
			MediaConverterProgressChangedHandler handler = ProgressChanged;
			if ( handler != null )
			{
				handler( this );
			}
		}
	}
}

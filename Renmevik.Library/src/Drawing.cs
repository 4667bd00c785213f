/*
 * Drawing element that raises change notifications whenever its image links or its drawing
 * document are set, and that can carry one aggregated extension object. Each setter hides the base
 * property with new, stores the value through the base, then notifies the extension before raising
 * PropertyChanged.
 */
using System;
using System.ComponentModel;

using Renmevik.Library.Base;
using Renmevik.Library.Data;
using Renmevik.Common;

namespace Renmevik.Library
{
	/// <summary>
	/// A 2D drawing based on the Sollenia Drawing implementation that exhibits additional features because it is bound to the CoreBase project.
	/// </summary>
	internal class Drawing : Renmevik.Library.Data.Drawing, IDrawing, INotifyPropertyChanged {

		#region Construction, Fields

		private IAggregatedObject m_aggregatedObject;
		public Drawing()
			:base((IElementFactory)DocumentFactory.Instance)
		{
		}

		#endregion

		#region Public Properties

		public new Uri ImageUri
		{
			get { return base.ImageUri; }
			set
			{
				base.ImageUri = value;
				NotifyPropertyChanged("ImageUri");
			}
		}

		public new Uri ImageUriRemote
		{
			get { return base.ImageUriRemote; }
			set
			{
				base.ImageUriRemote = value;
				NotifyPropertyChanged("ImageUriRemote");
			}
		}

		public new IDrawingDocument DrawingDocument
		{
            get { return (IDrawingDocument)base.DrawingDocument; }
			set
			{
                base.DrawingDocument = (Renmevik.Library.Base.IDrawingDocument)value;
				NotifyPropertyChanged("DrawingDocument");
			}
		}

		#endregion

		#region IDrawing Members

		/// <summary>
		/// Attaching first detaches the previous object with InitAggregate(null), then calls
		/// InitAggregate(this) on the new one. Assigning the same instance does nothing, and
		/// clearing to null detaches without raising an Extension notification.
		/// </summary>
		public IAggregatedObject Extension
		{
			get { return m_aggregatedObject; }
			set
			{
				if (value == null)
				{
					if (null != m_aggregatedObject)
					{
						m_aggregatedObject.InitAggregate(null);
						m_aggregatedObject = null;
					}
				}
				else if (! ReferenceEquals(m_aggregatedObject, value))
				{
					if (m_aggregatedObject != null)
					{
						m_aggregatedObject.InitAggregate(null);
					}
					m_aggregatedObject = value;
					m_aggregatedObject.InitAggregate(this);
					NotifyPropertyChanged("Extension");
				}
			}
		}

		#endregion

		#region INotifyPropertyChanged Members

		/// <summary>
		/// Starts with an empty handler so it can be raised without a null check.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged = delegate { };

		private void NotifyPropertyChanged(string propertyName)
		{
			//Be sure to first notify our listeners (the aggregated object)
			if (m_aggregatedObject != null)
			{
				m_aggregatedObject.NotifyPropertyChanged(propertyName);
			}
			PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}

		#endregion
	}
}

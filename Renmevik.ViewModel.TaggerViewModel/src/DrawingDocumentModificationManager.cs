#region Using Directives

using System;

using Renmevik.Model.Drawing;


#endregion

namespace Renmevik.ViewModel.Tagger
{
	public class DrawingDocumentModificationManager
	{
		#region Member Variables
		
		private readonly IDrawingDocumentOwner m_drawingDocumentOwner;
		
		private string m_serializedDrawingDocument;
		
		#endregion
		
		
		#region Constructor
		
		public DrawingDocumentModificationManager(IDrawingDocumentOwner drawingDocumentOwner)
		{
			m_drawingDocumentOwner = drawingDocumentOwner;
			m_serializedDrawingDocument = null;
		}
		
		#endregion

		public IDrawingDocumentOwner DrawingDocumentOwner
		{
			get {return m_drawingDocumentOwner;}
		}
		
		public void SetCheckPoint()
		{
			try
			{
				if (m_drawingDocumentOwner.DrawingDocument != null)
				{
					m_serializedDrawingDocument = XMLDumper.DumpToString(m_drawingDocumentOwner.DrawingDocument, false, false);
				}
				else
				{
					m_serializedDrawingDocument = null;
				}
			}
			catch(Exception)
			// There appears to be a bug somewhere that sometimes causes a serialization error.
			// We will simply set to null.  This may cause a false positive at the HasDrawingDocumentChanged
			// level.  However, this case is rare enough.
			{
				m_serializedDrawingDocument = null;
			}
		}
		
		public bool HasDrawingDocumentChanged()
		{
			string serializedCurrentState = null;
		
			try
			{
				if (m_drawingDocumentOwner.DrawingDocument != null)
				{
					serializedCurrentState = XMLDumper.DumpToString(m_drawingDocumentOwner.DrawingDocument, false, false);
				}
			}
			catch(Exception)
			// There appears to be a bug somewhere that sometimes causes a serialization error.
			// We will simply report a change.  This may cause a false positive at the HasDrawingDocumentChanged
			// level.  However, this case is rare enough.
			{
				return true;
			}
					
			if (serializedCurrentState != m_serializedDrawingDocument)
			{
				return true;
			}
			else
			{
				return false;
			}
		}
	}
}

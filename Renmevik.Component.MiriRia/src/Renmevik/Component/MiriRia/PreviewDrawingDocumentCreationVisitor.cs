using Renmevik.Common;
using Renmevik.Component.Media;
using Renmevik.Component.MediaCore;
using Renmevik.Math;
using Renmevik.Model.Data;
using Renmevik.Model.Drawing;

namespace Renmevik.Component.MiriRia
{
	/// <summary>
	/// Class PreviewDrawingDocumentCreationVisitor.
	/// </summary>
	public class PreviewDrawingDocumentCreationVisitor : TimeStackVisitorBase, IVisitor< IGroup >, IVisitor< IProxyNode >, IVisitor< IVideoNode >
	{
		//--------------------------------------------	PreviewDrawingDocumentCreationVisitor::public

		#region public

		public PreviewDrawingDocumentCreationVisitor()
			:	base( 0 )
		{			
		}

		/// <summary>
		/// Returns the group made by Visit(IVideoNode), or null if the walk met no video node.
		/// </summary>
		public INode VisitDocument( IDocument drawingDocument )
		{
			drawingDocument.Accept( this );
			return m_previewNode;
		}

		#endregion public

		//--------------------------------------------	PreviewDrawingDocumentCreationVisitor::private

		#region private members

		public virtual void Visit( IVideoNode videoNode )
		{
			//--- Create the group to hold both the image node and another rectangle
			//--- for darkening the TV screen
			IGroup group = new Group();
			// The flag marks every node built here, the group and both of its children.
			group.TempFlags = TempNodeFlags.CreatedFromPreviewSource;

			//--- Add the image node for the video preview
			IImageNode imageNode = new ImageNode();
			// The timing is copied so the preview lives over the same span as the video. The
			// rectangles are cloned so the preview shares no data objects with the video node, and
			// a missing rectangle stays null.
			imageNode.Start = videoNode.Start;
			imageNode.End	= videoNode.End;
			imageNode.SourceRect = (IData< Rect2 > )( videoNode.SourceRect != null ? videoNode.SourceRect.Clone() : null );
			imageNode.DestRect	 = (IData< Rect2 > )( videoNode.DestRect != null ? videoNode.DestRect.Clone() : null );
			imageNode.Path = videoNode.PreviewImagePath;
			imageNode.TempFlags = TempNodeFlags.CreatedFromPreviewSource;
			group.AddChild( imageNode );

			//--- Add a semi-transparent rectangle to provide the dark overlay look
			IRectangle rectangle = new Rectangle();
			rectangle.Start = videoNode.Start;
			rectangle.End	= videoNode.End;

			if ( videoNode.DestRect != null )
			{
				// The overlay corners come from DestRect sampled at DataTime.Zero, so an animated
				// destination gives a fixed overlay at its time-zero position. Without a DestRect,
				// the rectangle keeps its default corners.
				Rect2 rect = videoNode.DestRect.GetValue( DataTime.Zero );
				Vector2 vect;
				vect = rect.P00;
				rectangle.P0 = new Vector2ConstData( vect );
				vect = rect.P11;
				rectangle.P1 = new Vector2ConstData( vect );
			}

			FillAttribute fillAttribute = new FillAttribute();
			// Black with an alpha of 0.6 darkens the preview image beneath it.
			fillAttribute.FillBrush = new SolidColorBrush( new Color( 0, 0, 0, 0.6 ) );
			rectangle.FillAttribute = fillAttribute;

			rectangle.TempFlags = TempNodeFlags.CreatedFromPreviewSource;

			group.AddChild( rectangle );
			
			//--- Add the group to the parent
			videoNode.Parent.AddChild( group );

			//--- Save the node
			m_previewNode = group;
		}

		public virtual void Visit( IProxyNode proxyNode )
		{
			//	IProxy should not have an impact in terms of interpreting the tree
			if ( proxyNode.Node != null )
			{
				// The proxy's time is pushed only when it has a target node, and it is popped
				// right after, keeping the stack balanced.
				PushTime( proxyNode );
				proxyNode.Node.Accept( this );
				PopTime();
			}
		}

		public virtual void Visit( IGroup group )
		{
			// The group stamping the time should not have an impact on the children times
			// since it should have already propagated its time to the children
			PushTime( group );

			int i_child = 0;
			while ( i_child < group.ChildCount )
			{
				group.Children[ i_child ].Accept( this );

				// Stops at the first child that produced a preview, so only one preview group is
				// ever created and later siblings are not visited.
				if ( m_previewNode != null )
					break;

				++i_child;
			}

			PopTime();
		}

		private IGroup		m_previewNode = null;

		#endregion private
	}

}

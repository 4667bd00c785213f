/*
 * Defines the tool and color identifiers and the settings contract for per-tool drawing defaults.
 * These cover font sizes, colors, stroke thicknesses, anchor sizing, the length unit, the default
 * tool and a text input handler factory. The Persist methods key a color, a thickness or a font
 * size by tool id instead of by property.
 */
using Renmevik.Model.Data;
using Renmevik.Common;
using Renmevik.Math;

namespace Renmevik.ViewModel.Tagger
{
	/// <summary>
	/// Ellipse to Measure take implicit values 0 to 10. SmartArrow, SmartSight, Selection and
	/// DataGraphSynchro are fixed at 100, 101, 102 and 200. Inserting a member before Measure
	/// shifts every later implicit value but none of the explicit ones.
	/// </summary>
	public enum DrawingToolIdsEnum
	{
		Ellipse,
		Rectangle,
		Arrow,
		Line,
		Scribble,
		Edit,
		EllipseBy2Points,
		Angle,
		Text,
		TimeCode,
		Measure,
		SmartArrow = 100,
		SmartSight = 101,
		Selection = 102,
		DataGraphSynchro = 200
	}

	/// <summary>
	/// Color ids are numbered explicitly from 0 to 7, so reordering the members keeps their values.
	/// </summary>
	public enum DrawingColorIdsEnum
	{
		Red = 0,
		Yellow = 1,
		Green = 2,
		Blue = 3,
		Purple = 4,
		White = 5,
		Black =6,
		Ruby = 7,
	}

	/// <summary>
	/// Drawing app settings interface
	/// </summary>
	public interface IDrawingSettings : ISettings
	{
        #region Annotation Stroke Widths

        /// <summary>
        /// Only Angle, Text, Measure and TimeCode carry a font size, so PersistFontSize has a
        /// matching property for those four tools alone.
        /// </summary>
        double AngleFontSize { get; set; }
        double AngleMaxArcRadius { get; set; }
        double TextFontSize { get; set; }
        double MeasureFontSize { get; set; }
        double TimeCodeFontSize { get; set; }

		Vector2 RelativeTimeCodeTextBoxSize { get; set; }

		#endregion Annotation Stroke Widths

		#region Drawing Control Properties

		bool EnableAnchors { get; set; }
		double AnchorSize { get; set; }
		double HighlightAnchorSize { get; set; }
		double AnchorTouchSizeInPixels { get; set; }

		LengthUnit LengthMeasureUnit { get; set; }

		DrawingToolIdsEnum DefaultDrawingTool { get; set; }

		#endregion Drawing Control Properties

		#region Drawing Colors

		/// <summary>
		/// Colors are stored as palette ids, one for each tool. Edit, EllipseBy2Points, Selection
		/// and DataGraphSynchro have no color property here, and the same eleven tools reappear in
		/// the thickness list below.
		/// </summary>
		DrawingColorIdsEnum EllipseColor { get; set; }
		DrawingColorIdsEnum RectangleColor { get; set; }
		DrawingColorIdsEnum ArrowColor { get; set; }
		DrawingColorIdsEnum LineColor { get; set; }
		DrawingColorIdsEnum MeasureColor { get; set; }
		DrawingColorIdsEnum ScribbleColor { get; set; }
		DrawingColorIdsEnum AngleColor { get; set; }
		DrawingColorIdsEnum TextColor { get; set; }
		DrawingColorIdsEnum TimeCodeColor { get; set; }
		DrawingColorIdsEnum SmartArrowColor { get; set; }
		DrawingColorIdsEnum SmartSightColor { get; set; }

		#endregion Drawing Colors

		#region Drawing Stroke Thicknesses

		double EllipseStrokeThickness { get; set; }
		double RectangleStrokeThickness { get; set; }
		double ArrowStrokeThickness { get; set; }
		double LineStrokeThickness { get; set; }
		double MeasureStrokeThickness { get; set; }
		double ScribbleStrokeThickness { get; set; }
		double AngleStrokeThickness { get; set; }
		double TextStrokeThickness { get; set; }
		double TimeCodeStrokeThickness { get; set; }
		double SmartArrowStrokeThickness { get; set; }
		double SmartSightStrokeThickness { get; set; }

		#endregion Drawing Stroke Thicknesses

		#region Text input handler

		ITextInputHandlerFactory TextInputHandlerFactory { get; set; }

		#endregion Text input handler

		#region Persistency methods

		/// <summary>
		/// Each Persist method takes a tool id and a value, so one call covers every tool instead
		/// of one setter per tool.
		/// </summary>
		void PersistColor(DrawingToolIdsEnum tool, DrawingColorIdsEnum color);

		void PersistStrokeThickness(DrawingToolIdsEnum tool, double thickness);

		void PersistFontSize(DrawingToolIdsEnum tool, double fontSize);

		#endregion Persistency methods
	}
}

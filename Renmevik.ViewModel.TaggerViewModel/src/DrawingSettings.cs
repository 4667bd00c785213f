/*
 * Holds the user-adjustable drawing defaults: per-tool colors, stroke thicknesses and font sizes,
 * plus anchor, angle-arc and time-code box sizes, along with a small type that pairs a color with
 * its id. Field initializers supply the defaults. PersistColor, PersistStrokeThickness and
 * PersistFontSize route a value chosen for a tool to the matching property, whose setter stores it
 * and raises a change notification by name. Validate stamps the settings with the latest version
 * string.
 */
using System;
using Renmevik.Math;
using Renmevik.Model.Drawing;
using System.Xml.Serialization;

namespace Renmevik.ViewModel.Tagger
{
    /// <summary>
    /// Immutable pairing of a color with its id; the private setters mean that only the constructor
    /// fixes both values.
    /// </summary>
    public class DrawingColor : IDrawingColor
    {
        ///<summary>
        /// Creates an instance of DrawingColor
        ///</summary>
        ///<param name="color">the drawing color</param>
        ///<param name="id">the drawing color id</param>
        public DrawingColor(Model.Drawing.Color color, DrawingColorIdsEnum id)
        {
            Color = color;
            Id = id;
        }

        ///<summary>
        /// The drawing color associated with this drawing color
        ///</summary>
        public Model.Drawing.Color Color { get; private set; }

        ///<summary>
        /// The id of this drawing color
        ///</summary>
        public DrawingColorIdsEnum Id { get; private set; }
    }

/// <summary>
    /// This class contains a list of all persistable settings about the drawing.
    /// </summary>
    public class DrawingSettings : Common.BindableObject
            , IDrawingSettings
    {
        #region private fields

        /// <summary>
        /// NonSerialized keeps this field out of binary serialization; this initializer recreates
        /// the factory whenever an instance is constructed.
        /// </summary>
        [NonSerialized]
        private ITextInputHandlerFactory m_textInputHandlerFactory = new TextInputHandlerFactory();
        private double m_angleMaxArcRadius = 8.0;
        private Vector2 m_relativeTimeCodeTextBoxSize = new Vector2(4.5, 1.2);

        private bool m_enableAnchors = true;            // Should we display anchors around selected shapes?
        private double m_anchorSize = 2;            // Anchor cube size in drawing units
        private double m_highlightAnchorSize = 3; // Anchor cube size in drawing units
        private double m_anchorTouchSizeInPixels = 12;           // This represents the maximum distance in pixels from the mouse down to the shape anchor.
        private DrawingToolIdsEnum m_defaultDrawingTool = DrawingToolIdsEnum.Scribble;
        /// <summary>
        /// All four font sizes start equal at 3.5 and change independently, through PersistFontSize
        /// or their own properties.
        /// </summary>
        private double m_angleFontSize = 3.5;
        private double m_textFontSize = 3.5;
        private double m_measureFontSize = 3.5;
        private double m_timeCodeFontSize = 3.5;

        /// <summary>
        /// Colors are stored as ids rather than color values; DrawingColor is the type that pairs
        /// an id with an actual color.
        /// </summary>
        private DrawingColorIdsEnum m_ellipseColor = DrawingColorIdsEnum.White;
        private DrawingColorIdsEnum m_rectangleColor = DrawingColorIdsEnum.Blue;
        private DrawingColorIdsEnum m_arrowColor = DrawingColorIdsEnum.Green;
        /// <summary>
        /// These two have no initializer, so line and measure colors start at the enum value whose
        /// underlying number is 0, while the other tools name an explicit color.
        /// </summary>
        private DrawingColorIdsEnum m_lineColor;
        private DrawingColorIdsEnum m_measureColor;
        private DrawingColorIdsEnum m_scribbleColor = DrawingColorIdsEnum.Yellow;
        private DrawingColorIdsEnum m_angleColor = DrawingColorIdsEnum.Purple;
        private DrawingColorIdsEnum m_textColor = DrawingColorIdsEnum.Yellow;
        private DrawingColorIdsEnum m_timeCodeColor = DrawingColorIdsEnum.White;
        private DrawingColorIdsEnum m_smartArrowColor = DrawingColorIdsEnum.Green;
        private DrawingColorIdsEnum m_smartSightColor = DrawingColorIdsEnum.Green;

        /// <summary>
        /// Shared starting stroke thickness for every shape tool; text and time code start thinner,
        /// at 0.3.
        /// </summary>
        private const double DefaultThickness = 0.6;

        private double m_ellipseStrokeThickness = DefaultThickness;
        private double m_rectangleStrokeThickness = DefaultThickness;
        private double m_arrowStrokeThickness = DefaultThickness;
        private double m_lineStrokeThickness = DefaultThickness;
        private double m_measureStrokeThickness = DefaultThickness;
        private double m_scribbleStrokeThickness = DefaultThickness;
        private double m_angleStrokeThickness = DefaultThickness;
        private double m_textStrokeThickness = 0.3;
        private double m_timeCodeStrokeThickness = 0.3;
        private double m_smartArrowStrokeThickness = DefaultThickness;
        private double m_smartSightStrokeThickness = DefaultThickness;
        private Model.Data.LengthUnit m_lengthMeasureUnit = Model.Data.LengthUnit.Meters;
        /// <summary>
        /// m_version starts at this value, so newly created settings already carry the version that
        /// Validate writes.
        /// </summary>
        private const string LATEST_VERSION = "1.0";
        private string m_version = LATEST_VERSION;
        #endregion

        /// <summary>
        /// Field initializers have already applied every default before the constructor body runs.
        /// </summary>
        public DrawingSettings()
        {
            ReadDrawingSettings();
        }

        private void ReadDrawingSettings()
        {
        }

        public string Version
        {
            get
            {
                return m_version;
            }

            // Plain assignment with no change notification and no format check; the string is
            // parsed only in Validate.
            set
            {
                m_version = value;
            }
        }

        public void Validate()
        {
            // System.Version throws if the stored string is null or not a numeric version of two
            // to four parts, so a malformed value surfaces here as an exception instead of being
            // overwritten.
            Version toEvaluate = new Version(Version);
            Version latest = new Version(LATEST_VERSION);

            // Any version that parses is replaced with LATEST_VERSION.
            Version = LATEST_VERSION;
        }

        /// <summary>
        /// Maps a tool id to its color property; assigning through the property rather than the
        /// field raises the change notification. Edit, EllipseBy2Points and any other tool without
        /// a color setting are ignored.
        /// </summary>
        public void PersistColor(DrawingToolIdsEnum tool, DrawingColorIdsEnum color)
        {
            switch (tool)
            {
                case DrawingToolIdsEnum.Ellipse:
                    EllipseColor = color;
                    break;
                case DrawingToolIdsEnum.Rectangle:
                    RectangleColor = color;
                    break;
                case DrawingToolIdsEnum.Line:
                    LineColor = color;
                    break;
                case DrawingToolIdsEnum.Measure:
                    MeasureColor = color;
                    break;
                case DrawingToolIdsEnum.Arrow:
                    ArrowColor = color;
                    break;
                case DrawingToolIdsEnum.Angle:
                    AngleColor = color;
                    break;
                case DrawingToolIdsEnum.Text:
                    TextColor = color;
                    break;
                case DrawingToolIdsEnum.TimeCode:
                    TimeCodeColor = color;
                    break;
                case DrawingToolIdsEnum.Scribble:
                    ScribbleColor = color;
                    break;
                case DrawingToolIdsEnum.SmartArrow:
                    SmartArrowColor = color;
                    break;
                case DrawingToolIdsEnum.SmartSight:
                    SmartSightColor = color;
                    break;
                case DrawingToolIdsEnum.Edit:
                case DrawingToolIdsEnum.EllipseBy2Points:
                default:
                    break;
            }
        }

        /// <summary>
        /// Same mapping as PersistColor, but for stroke thickness; tools outside the eleven listed
        /// cases change nothing. No range check is made, so zero or negative thicknesses are stored
        /// as given.
        /// </summary>
        public void PersistStrokeThickness(DrawingToolIdsEnum tool, double thickness)
        {
            switch (tool)
            {
                case DrawingToolIdsEnum.Ellipse:
                    EllipseStrokeThickness = thickness;
                    break;
                case DrawingToolIdsEnum.Rectangle:
                    RectangleStrokeThickness = thickness;
                    break;
                case DrawingToolIdsEnum.Line:
                    LineStrokeThickness = thickness;
                    break;
                case DrawingToolIdsEnum.Measure:
                    MeasureStrokeThickness = thickness;
                    break;
                case DrawingToolIdsEnum.Arrow:
                    ArrowStrokeThickness = thickness;
                    break;
                case DrawingToolIdsEnum.Angle:
                    AngleStrokeThickness = thickness;
                    break;
                case DrawingToolIdsEnum.Text:
                    TextStrokeThickness = thickness;
                    break;
                case DrawingToolIdsEnum.TimeCode:
                    TimeCodeStrokeThickness = thickness;
                    break;
                case DrawingToolIdsEnum.Scribble:
                    ScribbleStrokeThickness = thickness;
                    break;
                case DrawingToolIdsEnum.SmartArrow:
                    SmartArrowStrokeThickness = thickness;
                    break;
                case DrawingToolIdsEnum.SmartSight:
                    SmartSightStrokeThickness = thickness;
                    break;
                case DrawingToolIdsEnum.Edit:
                case DrawingToolIdsEnum.EllipseBy2Points:
                default:
                    break;
            }
        }

        /// <summary>
        /// Only angle, text, measure and time code have a font size; any other tool id falls
        /// through the switch and nothing is stored.
        /// </summary>
        public void PersistFontSize(DrawingToolIdsEnum tool, double fontSize)
        {
            switch (tool)
            {
                case DrawingToolIdsEnum.Angle:
                    AngleFontSize = fontSize;
                    break;
                case DrawingToolIdsEnum.Text:
                    TextFontSize = fontSize;
                    break;
                case DrawingToolIdsEnum.Measure:
                    MeasureFontSize = fontSize;
                    break;
                case DrawingToolIdsEnum.TimeCode:
                    TimeCodeFontSize = fontSize;
                    break;
            }
        }

        #region ISettings implementation

        /// <summary>
        /// Each notifying setter stores the value and then raises a notification that names the
        /// property, on every assignment, even when the value is unchanged. The literal must stay
        /// equal to the property name if the property is renamed.
        /// </summary>
        public double AngleFontSize
        {
            get { return m_angleFontSize; }
            set
            {
                m_angleFontSize = value;
                RaisePropertyChanged("AngleFontSize");
            }
        }

        /// <summary>
        /// Unlike the font and color properties, this setter, the time-code box setter and the
        /// anchor setters further down raise no change notification. Views bound to them see new
        /// values only when they re-read the property.
        /// </summary>
        public double AngleMaxArcRadius
        {
            get { return m_angleMaxArcRadius; }
            set { m_angleMaxArcRadius = value; }
        }

        public double TextFontSize
        {
            get { return m_textFontSize; }
            set
            {
                m_textFontSize = value;
                RaisePropertyChanged("TextFontSize");
            }
        }

        public double MeasureFontSize
        {
            get { return m_measureFontSize; }
            set
            {
                m_measureFontSize = value;
                RaisePropertyChanged("MeasureFontSize");
            }
        }

        public double TimeCodeFontSize
        {
            get { return m_timeCodeFontSize; }
            set
            {
                m_timeCodeFontSize = value;
                RaisePropertyChanged("TimeCodeFontSize");
            }
        }

        public Vector2 RelativeTimeCodeTextBoxSize
        {
            get { return m_relativeTimeCodeTextBoxSize; }
            set { m_relativeTimeCodeTextBoxSize = value; }
        }

        public bool EnableAnchors
        {
            get { return m_enableAnchors; }
            set { m_enableAnchors = value; }
        }

        /// <summary>
        /// No check relates the two anchor sizes; by default the highlight anchor is 3 against 2.
        /// </summary>
        public double AnchorSize
        {
            get { return m_anchorSize; }
            set { m_anchorSize = value; }
        }

        public double HighlightAnchorSize
        {
            get { return m_highlightAnchorSize; }
            set { m_highlightAnchorSize = value; }
        }

        public double AnchorTouchSizeInPixels
        {
            get { return m_anchorTouchSizeInPixels; }
            set { m_anchorTouchSizeInPixels = value; }
        }

        /// <summary>
        /// XmlSerializer skips this property, so a deserialized instance keeps the factory created
        /// by the field initializer.
        /// </summary>
        [XmlIgnore]
        public ITextInputHandlerFactory TextInputHandlerFactory
        {
            get { return m_textInputHandlerFactory; }
            set { m_textInputHandlerFactory = value; }
        }

        /// <summary>
        /// Starts as Scribble and notifies on change like the per-tool properties.
        /// </summary>
        public DrawingToolIdsEnum DefaultDrawingTool
        {
            get { return m_defaultDrawingTool; }
            set
            {
                m_defaultDrawingTool = value;
                RaisePropertyChanged("DefaultDrawingTool");
            }
        }

        public DrawingColorIdsEnum EllipseColor
        {
            get { return m_ellipseColor; }
            set
            {
                m_ellipseColor = value;
                RaisePropertyChanged("EllipseColor");
            }
        }

        public DrawingColorIdsEnum RectangleColor
        {
            get { return m_rectangleColor; }
            set
            {
                m_rectangleColor = value;
                RaisePropertyChanged("RectangleColor");
            }
        }

        public DrawingColorIdsEnum ArrowColor
        {
            get { return m_arrowColor; }
            set
            {
                m_arrowColor = value;
                RaisePropertyChanged("ArrowColor");
            }
        }

        public DrawingColorIdsEnum LineColor
        {
            get { return m_lineColor; }
            set
            {
                m_lineColor = value;
                RaisePropertyChanged("LineColor");
            }
        }

        public DrawingColorIdsEnum MeasureColor
        {
            get { return m_measureColor; }
            set
            {
                m_measureColor = value;
                RaisePropertyChanged("MeasureColor");
            }
        }

        public DrawingColorIdsEnum ScribbleColor
        {
            get { return m_scribbleColor; }
            set
            {
                m_scribbleColor = value;
                RaisePropertyChanged("ScribbleColor");
            }
        }

        public DrawingColorIdsEnum AngleColor
        {
            get { return m_angleColor; }
            set
            {
                m_angleColor = value;
                RaisePropertyChanged("AngleColor");
            }
        }

        public DrawingColorIdsEnum TextColor
        {
            get { return m_textColor; }
            set
            {
                m_textColor = value;
                RaisePropertyChanged("TextColor");
            }
        }

        public DrawingColorIdsEnum TimeCodeColor
        {
            get { return m_timeCodeColor; }
            set
            {
                m_timeCodeColor = value;
                RaisePropertyChanged("TimeCodeColor");
            }
        }

        public DrawingColorIdsEnum SmartArrowColor
        {
            get { return m_smartArrowColor; }
            set
            {
                m_smartArrowColor = value;
                RaisePropertyChanged("SmartArrowColor");
            }
        }

        public DrawingColorIdsEnum SmartSightColor
        {
            get { return m_smartSightColor; }
            set
            {
                m_smartSightColor = value;
                RaisePropertyChanged("SmartSightColor");
            }
        }

        public double EllipseStrokeThickness
        {
            get { return m_ellipseStrokeThickness; }
            set
            {
                m_ellipseStrokeThickness = value;
                RaisePropertyChanged("EllipseStrokeThickness");
            }
        }

        public double RectangleStrokeThickness
        {
            get { return m_rectangleStrokeThickness; }
            set
            {
                m_rectangleStrokeThickness = value;
                RaisePropertyChanged("RectangleStrokeThickness");
            }
        }

        public double ArrowStrokeThickness
        {
            get { return m_arrowStrokeThickness; }
            set
            {
                m_arrowStrokeThickness = value;
                RaisePropertyChanged("ArrowStrokeThickness");
            }
        }

        public double LineStrokeThickness
        {
            get { return m_lineStrokeThickness; }
            set
            {
                m_lineStrokeThickness = value;
                RaisePropertyChanged("LineStrokeThickness");
            }
        }

        public double MeasureStrokeThickness
        {
            get { return m_measureStrokeThickness; }
            set
            {
                m_measureStrokeThickness = value;
                RaisePropertyChanged("MeasureStrokeThickness");
            }
        }

        public double ScribbleStrokeThickness
        {
            get { return m_scribbleStrokeThickness; }
            set
            {
                m_scribbleStrokeThickness = value;
                RaisePropertyChanged("ScribbleStrokeThickness");
            }
        }

        public double AngleStrokeThickness
        {
            get { return m_angleStrokeThickness; }
            set
            {
                m_angleStrokeThickness = value;
                RaisePropertyChanged("AngleStrokeThickness");
            }
        }

        public double TextStrokeThickness
        {
            get { return m_textStrokeThickness; }
            set
            {
                m_textStrokeThickness = value;
                RaisePropertyChanged("TextStrokeThickness");
            }
        }

        public double TimeCodeStrokeThickness
        {
            get { return m_timeCodeStrokeThickness; }
            set
            {
                m_timeCodeStrokeThickness = value;
                RaisePropertyChanged("TimeCodeStrokeThickness");
            }
        }

        public double SmartArrowStrokeThickness
        {
            get { return m_smartArrowStrokeThickness; }
            set
            {
                m_smartArrowStrokeThickness = value;
                RaisePropertyChanged("SmartArrowStrokeThickness");
            }
        }

        public double SmartSightStrokeThickness
        {
            get { return m_smartSightStrokeThickness; }
            set
            {
                m_smartSightStrokeThickness = value;
                RaisePropertyChanged("SmartSightStrokeThickness");
            }
        }

        /// <summary>
        /// Starts in meters and notifies on change like the per-tool properties.
        /// </summary>
        public Model.Data.LengthUnit LengthMeasureUnit
        {
            get { return m_lengthMeasureUnit; }
            set
            {
                m_lengthMeasureUnit = value;
                RaisePropertyChanged("LengthMeasureUnit");
            }
        }
        #endregion
    }
}

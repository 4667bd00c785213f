/*
 * Holds the data for one event button: a label, a color tag and three time values (position,
 * duration and preroll). Each property raises a change notification only when its value actually
 * changes. DeepCopyTo copies all five values into another instance through its setters. Load and
 * Save read and write the values as an XML element, storing times as tick counts. The element-name
 * constants serve both as XML tag names and as the property names passed to RaisePropertyChanged.
 */
using System;
using System.Xml;
using System.Windows;

using Renmevik.ViewModel.Tagger;
using Renmevik.Common;
using Renmevik.Model.Presenter;

namespace Renmevik.ViewModel.Tagger
{
    public class EventButton : BindableObject
    {
        /// <summary>
        /// Starts at -1 tick from the constructor, not zero, until a value is set or loaded.
        /// </summary>
        private TimeSpan m_position;
        private TimeSpan m_duration;
        private TimeSpan m_preroll;
        private string m_label;
        private ColorTag m_color;

        private const string TOP_ELEMENT_NAME = "EventButton";
        private const string LABEL_ELEMENT_NAME = "Label";
        private const string POSITION_ELEMENT_NAME = "Position";
        private const string DURATION_ELEMENT_NAME = "Duration";
        private const string PREROLL_ELEMENT_NAME = "Preroll";
        private const string COLOR_ELEMENT_NAME = "Color";
        
        
        /// <summary>
        /// Only Position and Color get explicit defaults here; Duration and Preroll start at zero
        /// and Label starts at null.
        /// </summary>
        public EventButton()
        {
            m_position = new TimeSpan(-1);
            m_color = ColorTag.NoColor;
        }

        #region Fields

        /// <summary>
        /// Position of CodelButton
        /// </summary>
		public TimeSpan Position
		{
			get { return m_position; }
			set 
			{
				if (m_position == value)
				{
					return;
				}

				m_position = value;

				// The constant "Position" doubles as the property name, so renaming the constant
				// changes both the XML tag and the notification name.
				RaisePropertyChanged(POSITION_ELEMENT_NAME);
			}
		}

        /// <summary>
        /// Defines how long the CodingBar is displayed.
        /// </summary>
		public TimeSpan Duration
		{
			get { return m_duration; }
			set 
			{
				if (m_duration == value)
				{
					return;
				}

				m_duration = value;

				RaisePropertyChanged(DURATION_ELEMENT_NAME);
			}
		}

        /// <summary>
        /// Defines how much time before the button gets
        /// displayed it is already put into view.
        /// </summary>
		public TimeSpan Preroll
		{
			get { return m_preroll; }
			set 
			{
				if (m_preroll == value)
				{
					return;
				}

				m_preroll = value;

				RaisePropertyChanged(PREROLL_ELEMENT_NAME);
			}
		}

		public string Label
		{
			get { return m_label; }
			set 
			{
				if (m_label == value)
				{
					return;
				}

				m_label = value;


				RaisePropertyChanged(LABEL_ELEMENT_NAME);
			}
		}

		public ColorTag Color
		{
			get { return m_color; }
			set 
			{
				if (m_color == value)
				{
					return;
				}

				m_color = value;


				RaisePropertyChanged(COLOR_ELEMENT_NAME);
			}
		}
        #endregion Fields


        #region Copy Constructors

        /// <summary>
        /// Copies the EventButton into a other.
        /// </summary>
        public void DeepCopyTo(EventButton eventButton)
        {
            // The values are assigned through the target's setters, so the target raises a
            // notification for each value that differs from its own.
            eventButton.Color = Color;
            eventButton.Duration = Duration;
            eventButton.Preroll = Preroll;
            eventButton.Label = Label;
            eventButton.Position = Position;
        }

        #endregion Copy Constructors

      
        #region Save/Load
		
		/// <summary>
		/// The reader must be positioned on an EventButton element, or ReadStartElement throws.
		/// Children may come in any order. Unknown children are skipped, and any child that is
		/// missing leaves that property unchanged.
		/// </summary>
		public void Load(XmlReader reader)
		{
			reader.ReadStartElement(TOP_ELEMENT_NAME);
			
			while (reader.IsStartElement())
			{
				if (reader.Name == POSITION_ELEMENT_NAME)
				{
					// The value is read as a tick count. For example, 10000000 becomes one second.
					Position = TimeSpan.FromTicks(reader.ReadElementContentAsLong());
				}
				else if (reader.Name == LABEL_ELEMENT_NAME)
				{
					Label = reader.ReadElementContentAsString();
				}
				else if (reader.Name == PREROLL_ELEMENT_NAME)
				{
					Preroll = TimeSpan.FromTicks(reader.ReadElementContentAsLong());
				}
				else if (reader.Name == DURATION_ELEMENT_NAME)
				{
					Duration = TimeSpan.FromTicks(reader.ReadElementContentAsLong());
				}
				else if (reader.Name == COLOR_ELEMENT_NAME)
				{
					// Enum.Parse throws if the text is not a ColorTag member name.
					Color = (ColorTag)Enum.Parse(typeof(ColorTag), reader.ReadElementContentAsString());
				}
				else
				{
					reader.Skip();
				}
			}
			
			reader.ReadEndElement(); // Top-level Element
		}
		
		public void Save(XmlWriter writer)
		{
			writer.WriteStartElement(TOP_ELEMENT_NAME);
			
			writer.WriteElementString(LABEL_ELEMENT_NAME, Label);
			
			// Invariant culture keeps the tick count free of culture-specific formatting, so Load
			// can read it back.
			writer.WriteElementString(POSITION_ELEMENT_NAME, Position.Ticks.ToString(System.Globalization.CultureInfo.InvariantCulture));
			
			writer.WriteElementString(DURATION_ELEMENT_NAME, Duration.Ticks.ToString(System.Globalization.CultureInfo.InvariantCulture));
			
			writer.WriteElementString(PREROLL_ELEMENT_NAME, Preroll.Ticks.ToString(System.Globalization.CultureInfo.InvariantCulture));
			
			writer.WriteElementString(COLOR_ELEMENT_NAME, Color.ToString());
			
			// WriteFullEndElement always writes an explicit closing tag, never a self-closing one.
			writer.WriteFullEndElement(); // Top-level Element
		}
		#endregion
    }
}

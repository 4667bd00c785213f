using System;
using System.ComponentModel;
using Renmevik.Math;
using Renmevik.Model.Data;

namespace Renmevik.Model.Drawing
{
    /// <summary>
    /// A spoken comment placed on the drawing as a box at Position of Size; it tells its
    /// listeners when its State or AudioUrl change.
    /// </summary>
    public class AudioAnnotationNode : Node, IAudioAnnotationNode
    {
        private AudioAnnotationNodeState m_state;
        private Uri m_audioUrl;

        public AudioAnnotationNode()
        {
            Position = new Vector2ConstData(new Vector2(0, 0));
            Size = new Vector2ConstData(new Vector2(0, 0));
            m_state = AudioAnnotationNodeState.Stopped;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public event AudioAnnotationNodeActionTriggeredHandler ActionTriggered;

        public IData<Vector2> Position { get; private set; }

        public IData<Vector2> Size { get; private set; }

        public AudioAnnotationNodeState State
        {
            get { return m_state; }
            set
            {
                if (value != m_state)
                {
                    m_state = value;
                    RaisePropertyChanged("State");
                }
            }
        }

        public Uri AudioUrl
        {
            get { return m_audioUrl; }
            set
            {
                if (value != m_audioUrl)
                {
                    m_audioUrl = value;
                    RaisePropertyChanged("AudioUrl");
                }
            }
        }

        private void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected override void AcceptCore(IVisitor visitor)
        {
            if (!Dispatch<IAudioAnnotationNode>(visitor, this))
            {
                base.AcceptCore(visitor);
            }
        }

        protected override void CopyDeep()
        {
            base.CopyDeep();
            PropertyChanged = null;
            ActionTriggered = null;
            Position = Copy(Position);
            Size = Copy(Size);
        }

        internal override void UpdateData(PropertyUpdateVisitor visitor)
        {
            Position = visitor.Update(Position);
            Size = visitor.Update(Size);
        }

        internal override void Move(DataTime time, Vector2 offset)
        {
            Translate(Position, time, offset);
        }

        internal override bool HitTest(Rect2 rect, DataTime time)
        {
            Vector2 position = Position.GetValue(time);
            return Geometry.Intersects(new Rect2(position, position + Size.GetValue(time)), rect);
        }

        internal override void WriteAttributes(XMLDumper.Writer writer)
        {
            base.WriteAttributes(writer);
            writer.Attribute("position", Position);
            writer.Attribute("size", Size);
            writer.Attribute("state", State);
            writer.Attribute("audioUrl", AudioUrl);
        }
    }
}

namespace Midi
{
    /// <summary>
    /// MIDI command codes, numbered as in the file format.
    /// </summary>
    public enum MidiCommandCode
    {
        NoteOff = 0x80,
        NoteOn = 0x90,
        MetaEvent = 0xFF
    }

    /// <summary>
    /// Meta event types, numbered as in the file format.
    /// </summary>
    public enum MetaEventType
    {
        SetTempo = 0x51
    }

    public class MidiEvent
    {
        public long AbsoluteTime { get; }
        public MidiCommandCode CommandCode { get; }

        public MidiEvent(long p_absoluteTime, MidiCommandCode p_commandCode)
        {
            AbsoluteTime = p_absoluteTime;
            CommandCode = p_commandCode;
        }
    }

    /// <summary>
    /// A note with its length. Track is the index of the track that holds it.
    /// </summary>
    public class NoteOnEvent : MidiEvent
    {
        private static readonly string[] NoteNames = { "C", "C#", "D", "D#", "E", "F", "F#", "G", "G#", "A", "A#", "B" };

        public int NoteNumber { get; }
        public int Velocity { get; }
        public int NoteLength { get; }
        public int Track { get; }

        /// <summary>
        /// Name and octave, e.g. "C4" for 60 and "A#0" for 22.
        /// </summary>
        public string NoteName
        {
            get { return NoteNames[NoteNumber % 12] + (NoteNumber / 12 - 1); }
        }

        public NoteOnEvent(long p_absoluteTime, int p_noteNumber, int p_velocity, int p_noteLength, int p_track)
            : base(p_absoluteTime, MidiCommandCode.NoteOn)
        {
            NoteNumber = p_noteNumber;
            Velocity = p_velocity;
            NoteLength = p_noteLength;
            Track = p_track;
        }
    }

    public class MetaEvent : MidiEvent
    {
        public MetaEventType MetaEventType { get; }

        public MetaEvent(long p_absoluteTime, MetaEventType p_metaEventType)
            : base(p_absoluteTime, MidiCommandCode.MetaEvent)
        {
            MetaEventType = p_metaEventType;
        }
    }

    /// <summary>
    /// A tempo change, in beats per minute.
    /// </summary>
    public class TempoEvent : MetaEvent
    {
        public double Tempo { get; }

        public TempoEvent(long p_absoluteTime, double p_tempo)
            : base(p_absoluteTime, MetaEventType.SetTempo)
        {
            Tempo = p_tempo;
        }
    }
}

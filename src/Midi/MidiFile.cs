using UnityEngine;

namespace Midi
{
    /// <summary>
    /// A standard MIDI file read from a TextAsset under Resources. NAudio.Midi parses the bytes;
    /// the events are kept per track in the forms that the game plays.
    /// </summary>
    public class MidiFile
    {
        public int Tracks { get; }
        public int DeltaTicksPerQuarterNote { get; }
        public List<List<MidiEvent>> Events { get; } = new List<List<MidiEvent>>();
        /// <summary>
        /// Beats per minute: the file's first tempo, or 120 where it has none.
        /// </summary>
        public double Tempo { get; set; } = 120;
        /// <summary>
        /// Time of the file's last event, in ticks.
        /// </summary>
        public long MaxAbsoluteTime { get; }

        public MidiFile(string p_strResourcePath)
        {
            TextAsset objMidi = (TextAsset)Resources.Load(p_strResourcePath, typeof(TextAsset));
            NAudio.Midi.MidiFile objFile = new NAudio.Midi.MidiFile(new MemoryStream(objMidi.bytes), false);
            Tracks = objFile.Tracks;
            DeltaTicksPerQuarterNote = objFile.DeltaTicksPerQuarterNote;
            for (int track = 0; track < Tracks; track++)
            {
                List<MidiEvent> trackEvents = new List<MidiEvent>();
                foreach (NAudio.Midi.MidiEvent midiEvent in objFile.Events[track])
                {
                    trackEvents.Add(Convert(midiEvent, track));
                    MaxAbsoluteTime = Math.Max(MaxAbsoluteTime, midiEvent.AbsoluteTime);
                }
                Events.Add(trackEvents);
            }
            TempoEvent firstTempo = Events.SelectMany(e => e).OfType<TempoEvent>().FirstOrDefault();
            if (firstTempo != null)
            {
                Tempo = firstTempo.Tempo;
            }
        }

        private static MidiEvent Convert(NAudio.Midi.MidiEvent p_midiEvent, int p_track)
        {
            // A note-on with velocity 0 ends a note, so it has no note-off of its own and counts
            // as a note-off; so does a note-on that nothing ends.
            if (p_midiEvent is NAudio.Midi.NoteOnEvent noteOn)
            {
                if (noteOn.OffEvent == null)
                    return new MidiEvent(noteOn.AbsoluteTime, MidiCommandCode.NoteOff);
                return new NoteOnEvent(noteOn.AbsoluteTime, noteOn.NoteNumber, noteOn.Velocity, noteOn.NoteLength, p_track);
            }
            if (p_midiEvent is NAudio.Midi.TempoEvent tempo)
                return new TempoEvent(tempo.AbsoluteTime, tempo.Tempo);
            if (p_midiEvent is NAudio.Midi.MetaEvent meta)
                return new MetaEvent(meta.AbsoluteTime, (MetaEventType)meta.MetaEventType);
            return new MidiEvent(p_midiEvent.AbsoluteTime, (MidiCommandCode)p_midiEvent.CommandCode);
        }
    }
}

namespace Midi
{
    //Specifies MIDI output device type
    public enum MidiOutTechnology
    {
        /// <summary>
        /// Port is a MIDI hardware output port
        /// </summary>
        MidiPort = 1,
        /// <summary>
        /// Synthesizer is a voltage-controlled synthesizer
        /// </summary>
        Synth = 2,
        /// <summary>
        /// Synthesizer is a square-wave synthesizer
        /// </summary>
        SquareWaveSynth = 3,
        /// <summary>
        /// Synthesizer is an FM synthesizer
        /// </summary>
        FMSynth = 4,
        /// <summary>
        /// Midi output mapper
        /// </summary>
        MidiMapper = 5,
        /// <summary>
        /// Synthesizer is a hardware wavetable synthesizer
        /// </summary>
        WaveTableSynth = 6,
        /// <summary>
        /// Synthesizer is a software synthesizer
        /// </summary>
        SoftwareSynth = 7
    }
}

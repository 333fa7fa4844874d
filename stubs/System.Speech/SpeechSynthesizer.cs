// Stand-in for System.Speech.Synthesis.SpeechSynthesizer: no speech engine here, the text to
// speak is written to standard output and no audio is produced.
using System;
using System.IO;

namespace System.Speech.Synthesis
{
    public class SpeechSynthesizer : IDisposable
    {
        public int Volume { get; set; }

        public void SetOutputToWaveStream(Stream audioDestination)
        {
        }

        public void Speak(string textToSpeak)
        {
            Console.WriteLine("speak: " + textToSpeak);
        }

        public void SpeakAsync(string textToSpeak)
        {
            Speak(textToSpeak);
        }

        public void Dispose()
        {
        }
    }
}

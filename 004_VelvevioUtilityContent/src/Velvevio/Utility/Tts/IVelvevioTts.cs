/*
 * Declares what every speech engine offers: speed, volume and voice settings, a SpeakCompleted
 * event and a State property. It also covers blocking and asynchronous speaking with cancel, pause
 * and resume, output to an audio stream, a voice list, and conversion of text into pronunciation
 * strings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Velvevio.Utility.Tts
{
    /// <summary>
    /// 音声合成エンジン（VelvevioSapi、VelvevioVoiceSommelier）に共通の操作
    /// </summary>
    public interface IVelvevioTts
    {
        event EventHandler SpeakCompleted;

        int Speed { get; set; }

        int Volume { get; set; }

        string Voice { get; set; }

        TtsState State { get; }

        void Speak(string textToSpeak);

        void SpeakAsync(string textToSpeak);

        void SpeakAsyncCancelAll();

        void Pause();

        void Resume();

        void OutputToAudioStream(string textToSpeak, Stream audioDestination, int samplesPerSecond, int bitsPerSample, int channelCount);

        List<string> GetVoices();

        int TextToPron(string text, StringBuilder pron);

        int TextToWordPron(string text, StringBuilder wordPron);
    }
}

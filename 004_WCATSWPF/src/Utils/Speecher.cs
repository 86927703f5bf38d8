/*
 * Speaks text through one shared SpeechSynthesizer using an installed Chinese voice. The private
 * constructor collects enabled voices whose culture is in a fixed Chinese list, ordered by that
 * list and grouped by gender. Singleton builds the instance once, and Speak picks a voice and
 * queues the text under the same static lock.
 */
using System.Collections.Generic;
using System.Linq;
using System.Speech.Synthesis;
using System.Globalization;
using System;
using WCATSWPF.Common;

namespace WCATSWPF.Utils;

public class Speecher
{
    private Speecher()
    {
        SpeechSynthesizer tmpSpeak = _speak = new SpeechSynthesizer { Volume = 100, Rate = 0 };
        var installedVoices = tmpSpeak.GetInstalledVoices();
        var successCultures = new CultureInfo[] { CultureInfo.GetCultureInfo("zh-Hans"), CultureInfo.GetCultureInfo("zh-Cn"), CultureInfo.GetCultureInfo("zh-TW") };
        // Voices whose culture IndexOfEx does not place in successCultures are dropped. Within
        // each gender, voices keep the list's order, and only the male and female groups are read
        // afterwards.
        var zhVoices = (from p in installedVoices
                        where p.Enabled
                        let cultureInfo = p.VoiceInfo.Culture
                        let tt = new { p, index = successCultures.IndexOfEx(cultureInfo) }
                        where tt.index >= 0
                        orderby tt.index
                        group tt.p by tt.p.VoiceInfo.Gender into g
                        select g).ToDictionary(p => p.Key, p => p.ToList());
        zhVoices.TryGetValue(VoiceGender.Male, out this.voiceMales);
        zhVoices.TryGetValue(VoiceGender.Female, out this.voiceFemales);
        // If construction throws, _singleton stays null, so the next Singleton access tries again.
        if (this.voiceMales == null && this.voiceFemales == null)
        {
            throw new Exception(ResourcesHelper.GetResource("Res_ChineseTTSNotInstalled"));
        }
    }

    private static readonly object SyncObject = new object();

    private static Speecher _singleton;

    public static Speecher Singleton
    {
        get
        {
            if (_singleton == null)
            {
                lock (SyncObject)
                {
                    if (_singleton == null)
                    {
                        _singleton = new Speecher();
                    }
                }
            }

            return _singleton;
        }
    }
    private List<InstalledVoice> voiceMales;
    private List<InstalledVoice> voiceFemales;
    private readonly SpeechSynthesizer _speak;

    public void Speak(string text, bool isMale, int voiceIndex, bool isCancelAll = false)
    {
        lock (SyncObject)
        {
            // Falls back to the other gender when the preferred one has no voices. The index
            // wraps, so with two voices a voiceIndex of 3 selects voices[1]; a negative voiceIndex
            // gives a negative index.
            List<InstalledVoice> voices = (!isMale ? this.voiceFemales : this.voiceMales) ?? (!isMale ? this.voiceMales : this.voiceFemales);
            _speak.SelectVoice(voices[voiceIndex % voices.Count].VoiceInfo.Name);
            // Cancelling first drops speech that is queued or playing. Otherwise SpeakAsync queues
            // the new text behind it.
            if (isCancelAll)
            {
                _speak.SpeakAsyncCancelAll();
            }
            _speak.SpeakAsync(text);
        }
    }
}

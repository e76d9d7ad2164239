// Stand-in for Crosstales.Radio's SimplePlayer and its internet radio stations, which can't be had
// here: the host gives the player stations, each with the record it is playing. Play starts the
// first station and Next the following one (wrapping) on Source; once the audio starts (the frame
// after) it raises OnAudioStart, then OnRecordChange with the station's record. Stop stops Source.
using System;
using System.Collections.Generic;
using Crosstales.Radio.Model;
using UnityEngine;

namespace Crosstales.Radio.Model
{
    public class RecordInfo
    {
        public string Title;
        public string Artist;
    }

    public class RadioStation
    {
        public string Name;
        public RecordInfo Record;
    }
}

namespace Crosstales.Radio
{
    public class SimplePlayer : MonoBehaviour
    {
        public AudioSource Source;
        public List<RadioStation> Stations = new List<RadioStation>();

        int _index = -1;
        bool _starting;

        public event Action<RadioStation> OnAudioStart;
        public event Action<RadioStation, RecordInfo> OnRecordChange;

        public void Play() => Tune(0);

        public void Next() => Tune((_index + 1) % Stations.Count);

        public void Stop()
        {
            Source.Stop();
            _starting = false;
        }

        void Tune(int index)
        {
            _index = index;
            Source.clip = AudioClip.Create(Stations[index].Name, 44100, 2, 44100, true);
            Source.Play();
            _starting = true;
        }

        void Update()
        {
            if (!_starting) return;
            _starting = false;
            OnAudioStart?.Invoke(Stations[_index]);
            OnRecordChange?.Invoke(Stations[_index], Stations[_index].Record);
        }
    }
}

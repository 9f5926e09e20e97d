/*
 * Each effect name gets its own AudioSource, added to this object the first time that name plays
 * and reused afterward; music uses one separate source tracked by name. The two switches are read
 * from PlayerPrefs each time they are needed, and a missing key counts as on. Changing a switch
 * saves it immediately and stops whatever it turns off.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ObreFen
{
    /// <summary>
    /// 声音：音效与背景音乐（Resources/Sound/名字），开关存在 PlayerPrefs "ISSOUNDON" / "ISMUSICON"
    /// </summary>
    public class SoundMgr : SingletonMono<SoundMgr>
    {
        private const string SOUND_FOLDER = "Sound/";

        // 每个音效名一个 AudioSource：同名循环音不会叠加，也能按名字停止
        private Dictionary<string, AudioSource> _sounds = new Dictionary<string, AudioSource>();
        private AudioSource _bgm;
        private string _bgmName;

        public void SoundPlay(string name, bool loop = false, float volume = 1f)
        {
            // With effects off nothing is created or played, so a name gets no source until it is
            // played while effects are on.
            if (!getIsSoundOn())
            {
                return;
            }

            AudioSource source;
            if (!_sounds.TryGetValue(name, out source))
            {
                source = gameObject.AddComponent<AudioSource>();
                _sounds[name] = source;
            }
            else if (loop && source.loop && source.isPlaying)
            {
                // A looping sound that is already playing is left alone; any other call restarts
                // the source and cuts off an earlier play of the same name.
                return;
            }

            source.clip = Resources.Load<AudioClip>(SOUND_FOLDER + name);
            source.loop = loop;
            source.volume = volume;
            source.Play();
        }

        public void SoundStop(string name)
        {
            AudioSource source;
            if (_sounds.TryGetValue(name, out source))
            {
                source.Stop();
            }
        }

        public void BGMPlay(string name, float volume = 1f)
        {
            if (_bgm == null)
            {
                _bgm = gameObject.AddComponent<AudioSource>();
            }

            // 同一首正在放时不重头放
            if (_bgmName == name && _bgm.isPlaying)
            {
                _bgm.volume = volume;
                return;
            }

            _bgmName = name;
            _bgm.clip = Resources.Load<AudioClip>(SOUND_FOLDER + name);
            _bgm.loop = true;
            _bgm.volume = volume;
            // With music off the clip is still assigned, so setMusicOn(true) can start it later.
            if (getIsMusicOn())
            {
                _bgm.Play();
            }
            else
            {
                _bgm.Stop();
            }
        }

        public bool getIsMusicOn()
        {
            return PlayerPrefs.GetInt("ISMUSICON", 1) == 1;
        }

        public bool getIsSoundOn()
        {
            return PlayerPrefs.GetInt("ISSOUNDON", 1) == 1;
        }

        public void setSoundOn(bool on)
        {
            PlayerPrefs.SetInt("ISSOUNDON", on ? 1 : 0);
            PlayerPrefs.Save();
            // Turning effects back on does not restart looping sounds stopped here.
            if (!on)
            {
                foreach (AudioSource source in _sounds.Values)
                {
                    source.Stop();
                }
            }
        }

        public void setMusicOn(bool on)
        {
            PlayerPrefs.SetInt("ISMUSICON", on ? 1 : 0);
            PlayerPrefs.Save();
            // Before any BGMPlay call there is no source, so only the saved setting changes.
            if (_bgm == null)
            {
                return;
            }
            if (on)
            {
                if (!_bgm.isPlaying && _bgm.clip != null)
                {
                    _bgm.Play();
                }
            }
            else
            {
                _bgm.Stop();
            }
        }
    }
}

/*
 * Plays background music and sound effects through AudioSource components on one GameObject that
 * survives scene changes, loading clips by name from the "Audio/" folder through ResourceManager's
 * cache. Init builds that object once, and both play methods call Init themselves, so they work
 * without a prior Init; StopAudio does not create the object and returns early when it is absent.
 * Music uses one looping source. Effects get one non-looping source per channel number, created on
 * first use, so a new effect on a busy channel replaces the one playing there. The two mute flags
 * are kept even before any source exists and are applied to each source when it is created.
 */
using System.Collections.Generic;
using UnityEngine;

namespace JALMEDEX
{
    /// <summary>
    /// 声音管理：背景音乐与音效，声音文件在Resources/Audio下
    /// </summary>
    public sealed class AudioManager : Singleton<AudioManager>
    {
        private GameObject m_audioObj = null;
        private AudioSource m_bgmSource = null;
        /// <summary>
        /// Channel number to its effect source; PlayAudio adds sources here and they stay on the
        /// object after they finish playing.
        /// </summary>
        private Dictionary<int, AudioSource> m_effectSources = new Dictionary<int, AudioSource>();
        private bool m_muteOfMusic = false;
        private bool m_muteOfAudioEffect = false;

        public bool MuteOfMusic
        {
            get { return m_muteOfMusic; }
            set
            {
                // Stored as well as applied, so the source Init creates later starts with this
                // setting.
                m_muteOfMusic = value;
                if (m_bgmSource != null)
                {
                    m_bgmSource.mute = value;
                }
            }
        }

        public bool MuteOfAudioEffect
        {
            get { return m_muteOfAudioEffect; }
            set
            {
                m_muteOfAudioEffect = value;
                // Only sources that already exist are changed here; PlayAudio copies the stored
                // flag onto channels created later.
                foreach (KeyValuePair<int, AudioSource> item in m_effectSources)
                {
                    item.Value.mute = value;
                }
            }
        }

        /// <summary>
        /// 创建挂声音源的对象（切换场景不销毁）
        /// </summary>
        public void Init()
        {
            if (m_audioObj != null)
            {
                return;
            }
            m_audioObj = new GameObject("AudioManager");
            Object.DontDestroyOnLoad(m_audioObj);
            m_bgmSource = m_audioObj.AddComponent<AudioSource>();
            m_bgmSource.loop = true;
            m_bgmSource.mute = m_muteOfMusic;
            // Any old entries would point at sources on an earlier object; clearing keeps every
            // entry on the object just created.
            m_effectSources.Clear();
        }

        public void PlayBgm(string name)
        {
            Init();
            // Assigning the clip and calling Play restarts the music from the beginning, even when
            // the same name is passed again.
            m_bgmSource.clip = LoadClip(name);
            m_bgmSource.Play();
        }

        /// <summary>
        /// 在指定通道播放音效
        /// </summary>
        public void PlayAudio(string name, int channel)
        {
            Init();
            AudioSource source;
            if (!m_effectSources.TryGetValue(channel, out source))
            {
                source = m_audioObj.AddComponent<AudioSource>();
                source.loop = false;
                source.mute = m_muteOfAudioEffect;
                m_effectSources.Add(channel, source);
            }
            source.clip = LoadClip(name);
            source.Play();
        }

        /// <summary>
        /// 停止正在播放该声音的背景音乐或音效
        /// </summary>
        public void StopAudio(string name, bool isBgm)
        {
            if (m_audioObj == null)
            {
                return;
            }
            // Loading by the same name yields the cached instance the sources hold, so the
            // reference comparisons below match; this can load the asset if it is not yet cached.
            AudioClip clip = LoadClip(name);
            if (isBgm)
            {
                if (m_bgmSource.clip == clip)
                {
                    m_bgmSource.Stop();
                }
                return;
            }
            // Every effect channel holding this clip is stopped, not just the first one found.
            foreach (KeyValuePair<int, AudioSource> item in m_effectSources)
            {
                if (item.Value.clip == clip)
                {
                    item.Value.Stop();
                }
            }
        }

        private AudioClip LoadClip(string name)
        {
            return Singleton<ResourceManager>.Instance.LoadObject("Audio/" + name, typeof(AudioClip)) as AudioClip;
        }
    }
}

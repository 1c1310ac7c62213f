/*
 * Plays a sound file (the landmark guidance sounds MainMaster writes to a temporary file) through
 * WPF's MediaPlayer. The player keeps itself alive until the sound has ended.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;

namespace Zenvidor.Panacea.Gioconda
{
    public sealed class MP3Player
    {
        private static readonly HashSet<MediaPlayer> Playing = new HashSet<MediaPlayer>();
        private readonly MediaPlayer _player = new MediaPlayer();

        /// <summary>fileName, when given, is opened at once.</summary>
        public MP3Player(string fileName)
        {
            _player.MediaEnded += (sender, e) => { _player.Close(); Playing.Remove(_player); };
            if (fileName != null) Open(fileName);
        }

        public void Open(string fileName)
        {
            _player.Open(new Uri(fileName, UriKind.Absolute));
        }

        public void Play()
        {
            Playing.Add(_player);
            _player.Play();
        }
    }
}

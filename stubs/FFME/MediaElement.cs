// Stand-in for FFME's MediaElement, Library and MediaPlaybackState: only the members CaldaTec calls.
// The FFmpeg renderer is not rebuilt: playback is handed to WPF's own MediaElement.
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using WpfMediaElement = System.Windows.Controls.MediaElement;

namespace Unosquare.FFME.Common
{
    public enum MediaPlaybackState
    {
        Manual,
        Play,
        Close,
        Pause,
        Stop
    }
}

namespace Unosquare.FFME
{
    using Unosquare.FFME.Common;

    public static class Library
    {
        /// <summary>Kept for callers that point it at FFmpeg; WPF's player does not need it.</summary>
        public static string FFmpegDirectory { get; set; }
    }

    public class MediaElement : ContentControl
    {
        private readonly WpfMediaElement _player = new WpfMediaElement
        {
            LoadedBehavior = MediaState.Manual,
            UnloadedBehavior = MediaState.Close
        };

        public MediaElement()
        {
            Content = _player;
            _player.MediaEnded += (sender, args) => MediaEnded?.Invoke(this, args);
        }

        public event EventHandler MediaEnded;

        /// <summary>
        /// Only stored here: the wrapped player stays in manual mode and Open leaves the media
        /// paused whatever this holds, unlike FFME, which acts on this value once media opens.
        /// </summary>
        public MediaPlaybackState LoadedBehavior { get; set; } = MediaPlaybackState.Manual;

        /// <summary>
        /// Read-only here, while FFME's Source can also be set to open media.
        /// </summary>
        public Uri Source => _player.Source;

        public TimeSpan? NaturalDuration =>
            _player.NaturalDuration.HasTimeSpan ? _player.NaturalDuration.TimeSpan : (TimeSpan?)null;

        public TimeSpan Position
        {
            get => _player.Position;
            set => _player.Position = value;
        }

        public double SpeedRatio
        {
            get => _player.SpeedRatio;
            set => _player.SpeedRatio = value;
        }

        public double Volume
        {
            get => _player.Volume;
            set => _player.Volume = value;
        }

        /// <summary>Opens the media and completes once it is open or has failed.</summary>
        public async Task Open(Uri uri)
        {
            var opened = new TaskCompletionSource<bool>();
            RoutedEventHandler onOpened = (sender, args) => opened.TrySetResult(true);
            EventHandler<ExceptionRoutedEventArgs> onFailed = (sender, args) => opened.TrySetException(args.ErrorException);
            _player.MediaOpened += onOpened;
            _player.MediaFailed += onFailed;
            try
            {
                _player.Source = uri;
                _player.Pause();
                await opened.Task;
            }
            finally
            {
                _player.MediaOpened -= onOpened;
                _player.MediaFailed -= onFailed;
            }
        }

        public Task Play()
        {
            _player.Play();
            return Task.CompletedTask;
        }

        public Task Pause()
        {
            _player.Pause();
            return Task.CompletedTask;
        }

        public Task Stop()
        {
            _player.Stop();
            return Task.CompletedTask;
        }
    }
}

/*
 * Plays one AudioFile in the AudioPlayer element and keeps a seek slider and progress bar in step
 * with it. The constructor creates a one-second timer and points FFME at an ffmpeg folder. On
 * load, the window opens the file, sets speed and volume, and can start playback. Timer ticks copy
 * duration and position into the slider and progress bar, while buttons and sliders write seek,
 * volume and speed back to the player. When the media ends, the player and controls reset to the
 * start; closing the window stops the timer and forces a garbage collection.
 */
using System;
using System.IO;
using System.Runtime;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using CaldaTec.Model.ModelClass;

namespace CaldaTec.View.Player
{
    /// <summary>
    /// Interaction logic for AudioPlayerWindow.xaml
    /// </summary>
    public partial class AudioPlayerWindow
    {
        protected AudioFile AudioFile { get; }
        protected bool PlayAfterLoad { get; }
        /// <summary>
        /// Refreshes the seek slider and progress bar. It runs between a play and the next pause,
        /// media end or window close.
        /// </summary>
        protected DispatcherTimer Timer { get; }

        public AudioPlayerWindow(AudioFile audioFile, bool playAfterLoad)
        {
            // A one-second interval means the displayed position can lag the real one by up to a
            // second. Slider values are fractional seconds, for example 42.6.
            Timer = new DispatcherTimer()
            {
                Interval = TimeSpan.FromSeconds(1)
            };
            Timer.Tick += Timer_Tick;
            AudioFile = audioFile;
            PlayAfterLoad = playAfterLoad;

            InitializeComponent();
           
            // The ffmpeg folder is resolved against the current working directory, not the
            // executable's folder, so launching from another directory changes where FFME looks.
            // It is set before Loaded opens the media.
            Unosquare.FFME.Library.FFmpegDirectory = Path.Combine(Directory.GetCurrentDirectory(), "ffmpeg");
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            // Skips ticks until media is open and its duration is known, because reading
            // NaturalDuration.Value without a value would throw.
            if (AudioPlayer.Source == null || !AudioPlayer.NaturalDuration.HasValue) return;
            DurationSlider.Minimum = AudioPlayerProgressBar.Minimum = 0;
            // Both controls share a range of zero to the duration in seconds; a 3:05 file gives a
            // maximum of 185.
            DurationSlider.Maximum = AudioPlayerProgressBar.Maximum = AudioPlayer.NaturalDuration.Value.TotalSeconds;
            DurationSlider.Value = AudioPlayerProgressBar.Value = AudioPlayer.Position.TotalSeconds;
        }

        private async void AudioPlayerWindow_OnLoaded(object sender, RoutedEventArgs e)
        {
            // CoverPath and FilePath must be absolute paths or URIs, because the Uri constructor
            // throws on a relative string.
            AudioFileCover.ImageSource = new BitmapImage(new Uri(AudioFile.CoverPath));
            await AudioPlayer.Open(new Uri(AudioFile.FilePath));

            AudioPlayerProgressBar.Value = 0;

            AudioPlayer.SpeedRatio = 1;
            // Volume 0.5 matches SpeakerSlider value 5 because the volume handlers divide the
            // slider value by 10. Setting the slider also raises ValueChanged, which assigns 0.5
            // again.
            AudioPlayer.Volume = 0.5;
            SpeakerSlider.Value = 5;
            if (PlayAfterLoad)
            {
                await AudioPlayer.Play();
                Timer.Start();
            }
        }

        private async void PlayButton_OnClick(object sender, RoutedEventArgs e)
        {
            await AudioPlayer.Play();
            Timer.Start();
            PauseButton.Visibility = Visibility.Visible;
            PlayButton.Visibility = Visibility.Hidden;
        }

        private void TenSecondBack_OnClick(object sender, RoutedEventArgs e)
        {
            // Seeks relative to the slider value rather than AudioPlayer.Position, so it is only
            // as current as the last tick; a slider value of 42 seeks to 32 seconds.
            AudioPlayer.Position = TimeSpan.FromSeconds(DurationSlider.Value) - TimeSpan.FromSeconds(10);
        }

        private void TenSecondNext_OnClick(object sender, RoutedEventArgs e)
        {
            AudioPlayer.Position = TimeSpan.FromSeconds(DurationSlider.Value) + TimeSpan.FromSeconds(10);
        }

        private void CloseButton_OnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void MinButton_OnClick(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }

        private void HeaderGrid_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove only works while the primary mouse button is held down, which lets the
            // header act as the title bar for moving the window.
            DragMove();
        }

        private void DurationSlider_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            // Seeks only when a thumb drag finishes, so dragging does not seek continuously.
            AudioPlayer.Position = TimeSpan.FromSeconds(DurationSlider.Value);
        }

        private async void PauseButton_OnClick(object sender, RoutedEventArgs e)
        {
            await AudioPlayer.Pause();
            Timer.Stop();
            PauseButton.Visibility = Visibility.Hidden;
            PlayButton.Visibility = Visibility.Visible;
        }

        private void SpeakerSlider_OnDragCompleted(object sender, DragCompletedEventArgs e)
        {
            // Maps the slider to player volume by dividing by 10, so a slider value of 7 gives
            // volume 0.7. The drag-delta and value-changed handlers do the same.
            AudioPlayer.Volume = SpeakerSlider.Value / 10;
        }

        private void SpeakerSlider_OnDragDelta(object sender, DragDeltaEventArgs e)
        {
            AudioPlayer.Volume = SpeakerSlider.Value / 10;
        }

        private void SpeakerSlider_OnValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            AudioPlayer.Volume = SpeakerSlider.Value / 10;
        }

        private void SpeadMeterBorder_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Each click multiplies the speed by 1.25, truncates it to one decimal and caps it at
            // 4, so the speeds cycle 1, 1.2, 1.5, 1.8, 2.2, 2.7, 3.3, 4, then back to 1.
            if (AudioPlayer.SpeedRatio >= 4)
            {
                AudioPlayer.SpeedRatio = 1;
                SpeadMeterLabel.Content = $"{AudioPlayer.SpeedRatio}X";
            }
            else
            {

                // Keeping the first three characters of the string truncates to one decimal place
                // for values under 10; for example 1.5 × 1.25 = 1.875 gives "1.8", and 3.3 × 1.25
                // = 4.125 gives "4.1", which the next check caps at 4.
                AudioPlayer.SpeedRatio = double.Parse((AudioPlayer.SpeedRatio * 1.25).ToString().Substring(0, 3));
                if (AudioPlayer.SpeedRatio > 4.0)
                {
                    AudioPlayer.SpeedRatio = 4;
                }

                SpeadMeterLabel.Content = $"{AudioPlayer.SpeedRatio}X";
            }
        }

        private async void AudioPlayer_OnMediaEnded(object sender, EventArgs e)
        {
            // Returns the window to its start state: playback stopped, timer stopped, speed 1,
            // position and both controls at zero, and Play showing instead of Pause.
            await AudioPlayer.Stop();
            Timer.Stop();
            AudioPlayer.SpeedRatio = 1;
            SpeadMeterLabel.Content = $"{AudioPlayer.SpeedRatio}X";
            AudioPlayer.Position = TimeSpan.Zero;
            AudioPlayerProgressBar.Value = DurationSlider.Value = 0;
            PlayButton.Visibility = Visibility.Visible;
            PauseButton.Visibility = Visibility.Hidden;
        }

        private void ReleaseMemory()
        {
            // CompactOnce makes the next full blocking collection also compact the large object
            // heap. The GC.Collect call below is that collection, after which the setting resets
            // itself.
            GCSettings.LargeObjectHeapCompactionMode = GCLargeObjectHeapCompactionMode.CompactOnce;
            GC.SuppressFinalize(this);
            GC.Collect();
        }

        private void MaxButton_OnClick(object sender, RoutedEventArgs e)
        {
            // Toggles between Normal and Maximized; from Maximized it returns to Normal.
            WindowState = WindowState == WindowState.Normal ? WindowState.Maximized : WindowState.Normal;
        }

        private void AudioPlayerWindow_OnClosed(object sender, EventArgs e)
        {
            // A running DispatcherTimer is held by the dispatcher, so it is stopped when the
            // window closes and no further ticks reach the closed window's controls.
            Timer.Stop();
            ReleaseMemory();
        }
    }
}

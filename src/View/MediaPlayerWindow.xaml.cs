/*
 * Plays one video in a window through the FFME media element TalreNia. Playback starts on its own
 * from the path given to the public constructor, and the user can then open another file, play,
 * pause, stop, change speed, seek and set the volume. A one-second DispatcherTimer drives both the
 * progress display and the check for recorder processes; playing starts it, while pause, stop, end
 * of media and closing stop it. PlayerKeyControl alone enables or disables the transport buttons,
 * and each handler calls it with a state name before acting on the player. On load the window asks
 * Windows to leave it out of screen capture, and on close it stops the timer and forces a garbage
 * collection.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Microsoft.Win32;
using Unosquare.FFME;
using CaldaTec.Logic;
using CaldaTec.Public;

namespace CaldaTec.View
{
    /// <summary>
    /// Interaction logic for MediaPlayerWindow.xaml
    /// </summary>
    public partial class MediaPlayerWindow : Window
    {
        #region Fields
        
        /// <summary>
        /// Write-only: setting it shows the text in WaterMarkLabel, and there is no getter to read
        /// it back.
        /// </summary>
        public string Watermark
        {
            set => WaterMarkLabel.Content = value;
        }

        /// <summary>
        /// Once started it ticks every second; each tick refreshes the progress controls and runs
        /// PreventScreenRecord.
        /// </summary>
        private readonly DispatcherTimer _timer = new DispatcherTimer();
        /// <summary>
        /// Speed set by the speed buttons, which scale it by 1.25; reset to 1 when media ends.
        /// </summary>
        private double _speedRatio = 1;
        /// <summary>
        /// Volume from 0 to 1. The plus and minus buttons step from this value rather than from the
        /// slider, so ChangeVolume has to keep it in step with volumeSlider.
        /// </summary>
        private double _volumeValue;
        private readonly string _videoFilepath;
        private Task _task;
        #endregion
        
        #region Ctor
        /// <summary>
        /// Private, so it runs only when the path constructor chains to it.
        /// </summary>
        private MediaPlayerWindow()
        {
            InitializeComponent();
            // Every transport button starts disabled until a file is playing.
            PlayerKeyControl("LoadPlayer");

            _timer.Interval = TimeSpan.FromSeconds(1);
            _timer.Tick += Timer_Tick;
            Closed += MediaPlayerWindow_Closed; 

            // FFME looks for its FFmpeg binaries in an "ffmpeg" folder under the working
            // directory; this is set before PlayMediaImmediate first calls Open.
            Library.FFmpegDirectory = Path.Combine(Directory.GetCurrentDirectory(), "ffmpeg");
        }
        /// <summary>
        /// Chaining to this() runs InitializeComponent first, so TalreNia exists before playback
        /// starts. Because PlayMediaImmediate is async void, an error in Open surfaces on the
        /// dispatcher, not in this constructor.
        /// </summary>
        public MediaPlayerWindow(string videoFilePath) : this()
        {
            _videoFilepath = videoFilePath;
            PlayMediaImmediate(_videoFilepath);
        }
       
        #endregion

        #region Method

        private async void PlayMediaImmediate(string videoFilePath)
        {
            // Open must finish before Play is issued; if it throws, the lines below never run and
            // the buttons stay disabled.
            await TalreNia.Open(new Uri(videoFilePath));
            PlayerKeyControl("Play");
            _timer.Start();
            TalreNia.SpeedRatio = 1;
            await TalreNia.Play();
            // Requests a one-time large object heap compaction on the next full collection, then
            // collects at once.
            GCSettings.LargeObjectHeapCompactionMode = GCLargeObjectHeapCompactionMode.CompactOnce;
            GC.Collect();
        }
        private void Timer_Tick(object sender, EventArgs e)
        {
            PreventScreenRecord();
            // Source or NaturalDuration is null before media is opened or when the length is
            // unknown, and the display is then left unchanged.
            if (TalreNia.Source != null && TalreNia.NaturalDuration != null)
            {
                MediaDurationProgress.Minimum = DurationSlider.Minimum = 0;
                // The progress bar and the slider share the range from 0 to the duration in
                // seconds.
                MediaDurationProgress.Maximum = DurationSlider.Maximum = TalreNia.NaturalDuration.Value.TotalSeconds;
                MediaDurationProgress.Value = DurationSlider.Value = TalreNia.Position.TotalSeconds;
                // Shows the time remaining: a duration of 600 s at position 150 s gives 00:07:30.
                MediaDurarionLbl.Content = TimeSpan.FromSeconds(TalreNia.NaturalDuration.Value.TotalSeconds -
                                                                TalreNia.Position.TotalSeconds).ToString(@"hh\:mm\:ss");
            }
        }

        #endregion

        #region Events

        #region DragMedia
        private void DurationSlider_DragCompleted(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
        {
            // Seeks only when the drag ends, because Timer_Tick overwrites DurationSlider.Value
            // every second.
            TalreNia.Position = TimeSpan.FromSeconds(DurationSlider.Value);
        }
        #endregion

        #region OpenFile
        private async void OpenFileBtn_Click(object sender, RoutedEventArgs e)
        {
            // The description and the pattern on either side of "|" are the same extension list.
            var openFileDialog = new OpenFileDialog()
            {
                Filter = @"*.wav;*.mp3;*.mpg;*.mpeg;*.avi;*.3gp;*.mp4;*.mkv | *.wav;*.mp3;*.mpg;*.mpeg;*.avi;*.3gp;*.mp4;*.mkv"
            };

            // ShowDialog returns a nullable bool, so cancelling or closing the dialog gives false
            // and nothing changes.
            if (openFileDialog.ShowDialog() != true) return;
            // The current media is stopped before the new file opens, and only Play is enabled, so
            // the new file waits for the user.
            PlayerKeyControl("LoadFile");
            await TalreNia.Stop();
            await TalreNia.Open(new Uri(openFileDialog.FileName));
        }
        #endregion

        #region PlayMedia
        private async void PlayMediaBtn_Click(object sender, RoutedEventArgs e)
        {
            PlayerKeyControl("Play");
            await TalreNia.Play();
            // Speed is set back to 1 after Play, so resuming after a speed change plays at normal
            // speed.
            TalreNia.SpeedRatio = 1;
            _timer.Start();
        }
        #endregion

        #region PauseMedia
        private async void PauseMediaBtn_Click(object sender, RoutedEventArgs e)
        {
            PlayerKeyControl("Pause");
            await TalreNia.Pause();
            // Stopping the timer freezes the progress display and also pauses the recorder check.
            _timer.Stop();
        }
        #endregion

        #region StopMedia
        private async void StopMediaBtn_Click(object sender, RoutedEventArgs e)
        {
            PlayerKeyControl("Stop");
            await TalreNia.Stop();
            _timer.Stop();
            // Rewinds to the start; the label and bars are reset here by hand because the stopped
            // timer no longer updates them.
            TalreNia.Position = TimeSpan.Zero;
            MediaDurarionLbl.Content = @"00:00:00";
            MediaDurationProgress.Value = DurationSlider.Value = 0;
        }
        #endregion

        #region SpeedDown
        private void PlayMediaRewindBtn_Click(object sender, RoutedEventArgs e)
        {
            PlayerKeyControl("SpeedDown");
            // Reads the player's current ratio and divides it, so clicks go 1, 0.8, 0.64 and so
            // on.
            _speedRatio = TalreNia.SpeedRatio / 1.25;
            TalreNia.SpeedRatio = _speedRatio;
        }

        #endregion

        #region SpeedUp
        private void PlayMediaForwardBtn_Click(object sender, RoutedEventArgs e)
        {
            PlayerKeyControl("SpeedUp");
            // Multiplies the current ratio, so clicks go 1, 1.25, 1.5625 and so on.
            _speedRatio = TalreNia.SpeedRatio * 1.25;
            TalreNia.SpeedRatio = _speedRatio;
        }
        #endregion

        #region VolumeControl
        private void ChangeVolume(object sender, RoutedPropertyChangedEventArgs<double> args)
        {
            // The slider value goes to both the player and _volumeValue.
            TalreNia.Volume = _volumeValue = volumeSlider.Value;
        }

        private void Element_MediaEnded(object sender, RoutedEventArgs e)
        {
            // Unlike TalreNia_OnMediaEnded, this does not await Stop, leaves the position alone
            // and sets the buttons to the "Play" state.
            TalreNia.Stop();
            _timer.Stop();
            _speedRatio = 1;
            MediaDurationProgress.Value = DurationSlider.Value = 0;
            PlayerKeyControl("Play");
        }

        private void DecreaseVolumeBtn_Click(object sender, RoutedEventArgs e)
        {
            // Steps down by 0.05 and clamps at 0, so 0.03 becomes 0.
            _volumeValue = Math.Max(0, _volumeValue - 0.05);
            TalreNia.Volume = volumeSlider.Value = _volumeValue;
        }

        private void IncreaseVolumeBtn_Click(object sender, RoutedEventArgs e)
        {
            // Steps up by 0.05 and clamps at 1, so 0.98 becomes 1.
            _volumeValue = Math.Min(1, _volumeValue + 0.05);
            TalreNia.Volume = volumeSlider.Value = _volumeValue;
        }

        private void VolumeSlider_MouseMove(object sender, MouseEventArgs e)
        {
            // Shows the volume as a whole percentage: 0.35 becomes "35".
            volumeSlider.ToolTip = (volumeSlider.Value * 100).ToString("0");
        }

        private void MediaDurationProgress_MouseMove(object sender, MouseEventArgs e)
        {
            // Sets the tooltip on DurationSlider to progress as a percentage: 90 s of 360 s gives
            // "25", and "0" when there is no duration.
            DurationSlider.ToolTip = TalreNia.NaturalDuration != null ? (TalreNia.Position.TotalSeconds / TalreNia.NaturalDuration.Value.TotalSeconds * 100).ToString("0") : "0";

        } 
        #endregion

        #region UIControllers
        /// <summary>
        /// Maps each state name to the enabled flags of five buttons, and an unknown name changes
        /// nothing. SpeedUp and SpeedDown enable all five buttons, Play included.
        /// </summary>
        private void PlayerKeyControl(string state)
        {
            switch (state)
            {
                case "Play":
                    PlayMediaBtn.IsEnabled = false;
                    PauseMediaBtn.IsEnabled = true;
                    StopMediaBtn.IsEnabled = true;
                    PlayMediaForwardBtn.IsEnabled = true;
                    PlayMediaRewindBtn.IsEnabled = true;
                    break;
                case "Pause":
                    PlayMediaBtn.IsEnabled = true;
                    PauseMediaBtn.IsEnabled = false;
                    StopMediaBtn.IsEnabled = true;
                    PlayMediaForwardBtn.IsEnabled = false;
                    PlayMediaRewindBtn.IsEnabled = false;
                    break;
                case "Stop":
                    PlayMediaBtn.IsEnabled = true;
                    PauseMediaBtn.IsEnabled = false;
                    StopMediaBtn.IsEnabled = false;
                    PlayMediaForwardBtn.IsEnabled = false;
                    PlayMediaRewindBtn.IsEnabled = false;
                    break;
                case "SpeedUp":
                    PlayMediaBtn.IsEnabled = true;
                    PauseMediaBtn.IsEnabled = true;
                    StopMediaBtn.IsEnabled = true;
                    PlayMediaForwardBtn.IsEnabled = true;
                    PlayMediaRewindBtn.IsEnabled = true;
                    break;
                case "SpeedDown":
                    PlayMediaBtn.IsEnabled = true;
                    PauseMediaBtn.IsEnabled = true;
                    StopMediaBtn.IsEnabled = true;
                    PlayMediaForwardBtn.IsEnabled = true;
                    PlayMediaRewindBtn.IsEnabled = true;
                    break;
                case "LoadPlayer":
                    PlayMediaBtn.IsEnabled = false;
                    PauseMediaBtn.IsEnabled = false;
                    StopMediaBtn.IsEnabled = false;
                    PlayMediaForwardBtn.IsEnabled = false;
                    PlayMediaRewindBtn.IsEnabled = false;
                    break;
                case "LoadFile":
                    PlayMediaBtn.IsEnabled = true;
                    PauseMediaBtn.IsEnabled = false;
                    StopMediaBtn.IsEnabled = false;
                    PlayMediaForwardBtn.IsEnabled = false;
                    PlayMediaRewindBtn.IsEnabled = false;
                    break;
            }
        } 
       
        private void MediaPlayerWindow_OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            TalreNia.Width = e.NewSize.Width;
            // Keeps the player 150 units shorter than the window.
            TalreNia.Height = e.NewSize.Height - 150;
        }

        private void MediaPlayerWindow_OnLoaded(object sender, RoutedEventArgs e)
        {
            // The window handle is only available once the window has been created, which is why
            // this runs on Loaded rather than in the constructor.
            var windowHandle = new System.Windows.Interop.WindowInteropHelper(this).Handle;
            // WDA_EXCLUDEFROMCAPTURE asks Windows to leave this window out of screen captures.
            WindowDisplayAffinity.
                SetWindowDisplayAffinity(windowHandle, WindowDisplayAffinity.WDA_EXCLUDEFROMCAPTURE);
        }

        private void PreventScreenRecord()
        {
            // Runs on every timer tick and ends each process with exactly this name, given without
            // an extension.
            Process[] localByName = Process.GetProcessesByName("Action");
            foreach (Process process in localByName)
            {
                try
                {
                    process.Kill();
                }
                catch (Exception)
                {
                    // If a process cannot be ended, the user is shown the message and the window
                    // closes.
                    MessageBox.Show(MessageReturn.GetInstance().ReturnMessageById("ForbiddenToUseRecorder"), "",
                        MessageBoxButton.OK, MessageBoxImage.Hand);
                    Close();
                }
                finally
                {
                    // Each process handle is disposed whether or not Kill succeeded.
                    process.Dispose();
                }
            }
        }

        private void ReleaseMemory()
        {
            // Does the same compaction and collection as after playback starts.
            GCSettings.LargeObjectHeapCompactionMode = GCLargeObjectHeapCompactionMode.CompactOnce;
            GC.SuppressFinalize(this);
            GC.Collect();
        }
        #endregion

        #region residual
        private async void TalreNia_OnMediaEnded(object sender, EventArgs e)
        {
            // Awaits Stop, rewinds to zero, resets the bars and applies the "Stop" state, which
            // leaves only Play enabled.
            await TalreNia.Stop();
            _timer.Stop();
            _speedRatio = 1;
            TalreNia.Position = TimeSpan.Zero;
            MediaDurationProgress.Value = DurationSlider.Value = 0;
            PlayerKeyControl("Stop");
        }
        private void MediaPlayerWindow_Closed(object sender, EventArgs e)
        {
            // The timer is stopped first, so no tick runs after the window has closed.
            _timer.Stop();
            ReleaseMemory();
        }
        #endregion

        #endregion
    }
}

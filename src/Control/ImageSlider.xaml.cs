using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Windows.Threading;
using CaldaTec.Model.DbModels;
using CaldaTec.Model.ModelClass;
using CaldaTec.Public;
using CaldaTec.Struct;
using CaldaTec.View;
using Slider = CaldaTec.Model.ModelClass.Slider;

namespace CaldaTec.Control
{
    /// <summary>
    /// Interaction logic for ImageSlider.xaml
    /// </summary>
    public partial class ImageSlider : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Slide cover and video URLs are built as this base URL + "/" + a relative file path.
        /// </summary>
        private readonly string _baseUrl = ResourceReader.GetInstance().GetBaseUrl();

        #region fields & properties

        protected DispatcherTimer TimerImageChange { get; set; }

        // length of time an image is displayed
        public TimeSpan TimeForChangeImage = new TimeSpan(0, 0, 0, 5);

        protected List<Uri> Images;
        protected Rectangle[] ImageControls { get; set; }

        private string TransitionType;

        //array of the transition effects; the order determines the succession of effects
        private static readonly string[] TransitionEffects = { "Fade" };

        // Fields for the current index from the list
        private int oldCtrlIndex;
        private int CurrentSourceIndex = 0;
        private int CurrentCtrlIndex = 0;

        // Fields for the current controls (references to the actual UIElements)
        private Rectangle imgFadeOut = default, imgFadeIn = default;

        // current image path
        private readonly string strImagePath = "";

        // contains the index of the current transition effect
        private int EffectIndex = 0;

        // other fields
        private List<Uri> _imageUris;

        #endregion fields & properties

        public User User { get; set; }
        public UserControl PreviewsUserControl { get; set; }

        private List<Model.ModelClass.Slider> _sliders;

        /// <summary>
        /// Assigning the list clears the URIs, images and selector dots, so Begin can rebuild them
        /// from the new sliders. Assigning alone does not restart the slideshow.
        /// </summary>
        public List<Model.ModelClass.Slider> Sliders
        {
            get { return _sliders; }
            set
            {
                _imageUris?.Clear();
                Images?.Clear();
                st.Children.Clear();
                _sliders = value;
            }
        }

        public ImageSlider()
        {
            InitializeComponent();
            // The interval is read once here, so changing TimeForChangeImage afterwards does not
            // affect this timer.
            TimerImageChange = new DispatcherTimer() { Interval = TimeForChangeImage };
            TimerImageChange.Tick += TimerImageChange_Tick;
        }


        /// <summary>
        ///     initialise the control
        /// </summary>
        public async void Begin()
        {
            // FFME loads its native libraries from this folder under the working directory, so it
            // is set before any video slide can be played.
            Unosquare.FFME.Library.FFmpegDirectory = System.IO.Path.Combine(System.IO.Directory.GetCurrentDirectory(), @"ffmpeg");
            Images = new List<Uri>();
            ImageControls = new Rectangle[] { myImage, myImage2 };

            // get image uris from the sliders
            _imageUris = Sliders
                .Select(x => new Uri(_baseUrl + @"/" + x.File.Cover))
                .ToList();

            LoadImagesFromUriList(_imageUris);

            //add RadioButtons to the StackPanel          
            var i = 0;
            // Each URI gets one selector dot. Its Tag holds the URI and the index for the Checked
            // handler. The dot is marked checked before the handler is attached, so the first dot
            // triggers no transition during setup.
            foreach (var uri in _imageUris)
            {
                var source = Resources["RadioButtonTemplate"] as RadioButton;
                source.Name = $"RadioButton{i}";
                source.Tag = new RadioButtonTag() { ImageUri = uri, Index = i };
                source.IsChecked = i == 0;
                i += 1;
                source.Checked += RadioButton_Checked;
                st.Children.Add(source);
            }

            // start the timer
            TimerImageChange.Start();

            // invoke the animation
            await PlaySlideShow();
        }


        /// <summary>
        ///     invokes slideshow on check
        /// </summary>
        private void RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            // Both user clicks and timer ticks arrive here, because PlaySlideShow checks the next
            // dot. Storing the index lets the timer continue from a clicked slide.
            var radioButton = sender as RadioButton;
            var tag = radioButton.Tag as RadioButtonTag;
            imgFadeIn.Fill = new ImageBrush(new BitmapImage(tag.ImageUri));
            CurrentSourceIndex = tag.Index;

            // If several sliders share a cover, the first match decides whether the play button is
            // shown.
            var slider = Sliders.FirstOrDefault(x => new Uri(_baseUrl + @"/" + x.File.Cover) == tag.ImageUri);
            // A video File.Type shows the play button. Int32.Parse throws if the type is not
            // numeric.
            if ((FileType)Int32.Parse(slider.File.Type) == FileType.Video)
            {
                PlayBtn.Visibility = Visibility.Visible;
            }
            else
            {
                PlayBtn.Visibility = Visibility.Hidden;
            }

            // Storyboard resources must be named after the effect with an "Out" and an "In"
            // suffix.
            TransitionType = TransitionEffects[EffectIndex];
            // animate image transitions          
            var fadeOutSb = (Resources[TransitionType + "Out"] as Storyboard).Clone();
            fadeOutSb.Begin(imgFadeOut);
            var fadeInSb = Resources[$"{TransitionType}In"] as Storyboard;
            fadeInSb.Begin(imgFadeIn);
        }

        private async void TimerImageChange_Tick(object sender, EventArgs e)
        {
            await PlaySlideShow();
        }

        /// <summary>
        ///     Loads the images from the <paramref name="imageUriList" />
        /// </summary>
        /// <returns>The images from folder.</returns>
        private void LoadImagesFromUriList(List<Uri> imageUriList)
        {
            Images.Clear();
            foreach (var uri in imageUriList)
            {
                Images.Add(uri);
            }
        }

        /// <summary>
        ///     create an image source based on a file path
        /// </summary>
        /// <param name="file">file path</param>
        /// <param name="forcePreLoad">
        ///     if true the image will immediately be loaded in full into memory; else it will be loaded when
        ///     required
        /// </param>
        /// <returns></returns>
        private static ImageSource CreateImageSource(string file, bool forcePreLoad)
        {
            // preload the image - decrease image quality on fade in 
            if (forcePreLoad)
            {
                // With OnLoad the whole file is read during EndInit. Freezing makes the source
                // immutable and usable from other threads.
                var bi = new BitmapImage();
                bi.BeginInit();
                bi.UriSource = new Uri(file, UriKind.Relative);
                bi.CacheOption = BitmapCacheOption.OnLoad;
                bi.EndInit();
                bi.Freeze();
                return bi;
            }
            else // create lazy image  - increase image quality on fade in
            {
                var imgSource = new BitmapImage(new Uri(file, UriKind.Relative));
                imgSource.Freeze();
                return imgSource;
            }
        }

        /// <summary>
        ///     change the control and source index
        /// </summary>
        private void changeIndexes()
        {
            /**************************************
             * XAML controls are DEPENDENCY OBJECTS
             * The XAML control I am using for the transitioning
             * images happens to BE of a RectangleType.
             * I can move it around in the window canvas
             * and swap it out in the visual tree.
             * DEPENDENCY OBJECTS are UNIQUE.  They can only have
             * ONE REFERENCE - And that's all we are managing here..
             * we just swap these controls in the tree..
             **************************************/

            // use two int for control indexes
            // use another int to support source indexing
            oldCtrlIndex = CurrentCtrlIndex;
            // Control indexes alternate 0,1,0,... so the visible rectangle becomes the fade-out
            // target. The source index wraps: with 3 images it goes 0→1→2→0.
            CurrentCtrlIndex = (CurrentCtrlIndex + 1) % 2;
            CurrentSourceIndex = (CurrentSourceIndex + 1) % Images.Count;
        }

        private async Task PlaySlideShow()
        {
            try
            {
                // With no images a tick does nothing.
                if (Images.Count != 0)
                {
                    // A single image is drawn directly. The index then wraps from 0 back to 0, and
                    // checking an already checked dot raises no Checked event.
                    if (Images.Count == 1)
                    {
                        myImage.Fill = new ImageBrush(new BitmapImage(Images[0]));
                        myImage.Visibility = Visibility.Visible;
                        myImage2.Visibility = Visibility.Hidden;
                    }

                    
                    changeIndexes();

                    // Both targets must be set before the dot is checked, because the Checked
                    // handler fills imgFadeIn and animates these two. Begin's first call already
                    // advances from dot 0 to dot 1.
                    imgFadeOut = ImageControls[oldCtrlIndex];
                    imgFadeIn = ImageControls[CurrentCtrlIndex];

                    (st.Children[CurrentSourceIndex] as RadioButton).IsChecked =true;
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed so a failed tick reaches neither the async
                // void handler nor the dispatcher.
                Logger.GetInstance().WriteExceptionLog(ex);
            }
        }

        private void PlayBtn_OnClick(object sender, RoutedEventArgs e)
        {
            // The video comes from File.Path of the current slide, not from its cover. The dialog
            // blocks until closed.
            var respath = _baseUrl + @"/" + Sliders[CurrentSourceIndex].File.Path;
            var mediaPlayerWindow = new MediaPlayerWindow(respath);
            mediaPlayerWindow.ShowDialog();
        }

        // store some references for the fading
        public class RadioButtonTag
        {
            public Uri ImageUri { get; set; }
            public int Index { get; set; }
        }

        private void ImageSlider_OnUnloaded(object sender, RoutedEventArgs e)
        {
            // Stopping the timer stops ticks on a control that has left the visual tree.
            if (TimerImageChange.IsEnabled)
            {
                TimerImageChange.Stop();
            }
        }

        private void ImageSlider_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            // The click acts on the slide whose dot was last checked.
            var slider = Sliders[CurrentSourceIndex];
            var sliderAction = new SliderAction(slider, User, PreviewsUserControl);
            sliderAction.DoAction();
        }
    }
}

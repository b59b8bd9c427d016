/*
 * Shows the files found in the Images folder as items of a transition container, and lets the user
 * open the current video in a player window. The constructor collects absolute URIs, and the
 * Loaded handler turns each one into an Image or a paused MediaElement. Each completed transition
 * advances CurrentCtrlIndex, which both the Play button's visibility and its click handler read.
 * Items are added only on Loaded, so the index logic depends on that handler having run first.
 */
using System;
using System.Windows;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Media.Imaging;
using Unosquare.FFME;
using Unosquare.FFME.Common;
using CaldaTec.Public;
using CaldaTec.Struct;
using CaldaTec.View;
using FluidKit.Controls;

namespace CaldaTec.Control
{
    /// <summary>
    /// Interaction logic for Slider.xaml
    /// </summary>
    public partial class Slider
    {
        int CurrentSourceIndex = 0;

        #region Properties  

        string _backItem = "";
        string _frontItem = "";

        public List<Uri> MedialUris = new List<Uri>();

        #endregion
        public Slider()
        {
            InitializeComponent();
            Loaded += TransitionTester_Loaded;
            // A relative path is resolved against the current working directory, and GetFiles
            // throws if Images is missing there; the returned paths stay relative.
            var pics = Directory.GetFiles("Images");
            string currentDirectory = Directory.GetCurrentDirectory();
            // Combining with the current directory makes each path absolute, which new Uri(string)
            // needs, because a relative string throws UriFormatException.
            var paths = pics.Select(x => Path.Combine(currentDirectory,x)).ToList();
            MedialUris = paths.Select(x => new Uri(x)).ToList();
        }

        #region Event Handlers  
        int CurrentCtrlIndex = 0;

        private void TransitionTester_Loaded(object sender, RoutedEventArgs e)
        {
            _transContainer.TransitionCompleted += _transContainer_TransitionCompleted;
            int count = 0;


            foreach (var uri in MedialUris)
            {
                // A URI classed as neither Image nor Video adds no item, but count still advances.
                if (FileManager.GetInstance().GetFileType(uri.AbsoluteUri)==FileType.Image)
                {
                    var image = new System.Windows.Controls.Image { Source = new BitmapImage(uri), Name = string.Format("_media{0}", count) };
                    _transContainer.Items.Add(image);
                }
                else
                {
                    if (FileManager.GetInstance().GetFileType(uri.AbsoluteUri) == FileType.Video)
                    {
                        // Manual LoadedBehavior leaves playback to code. The element is opened and
                        // paused at once, so it does not play while sitting in the container.
                        var mediaElem = new MediaElement()
                        {
                            LoadedBehavior = MediaPlaybackState.Manual

                        };
                        mediaElem.Open(uri);
                        mediaElem.Pause();
                        _transContainer.Items.Add(mediaElem);
                    }
                }

                count++;

            }
        }

        private void _transContainer_TransitionCompleted(object sender, EventArgs e)
        {
            Increment();
            var presenter = sender as TransitionPresenter;

            // Only a MediaElement item shows the Play button; an image hides it. The handler is
            // attached only to _transContainer, so sender is that presenter.
            if (presenter.Items[CurrentCtrlIndex].GetType() == typeof(MediaElement))
            {
                PlayButton.Visibility = Visibility.Visible;
            }
            else
            {
                PlayButton.Visibility = Visibility.Hidden;
            }

        }

       


        #region Methods  

        /// <summary>
        /// Wraps to 0 after the last item: with three items, 0→1→2→0. _backItem and _frontItem hold
        /// the names of the old and new items.
        /// </summary>
        private void Increment()
        {
            var oldIndex = CurrentCtrlIndex;
            CurrentCtrlIndex++;
            if (CurrentCtrlIndex > _transContainer.Items.Count - 1)
            {
                CurrentCtrlIndex = 0;
            }
            _backItem = string.Format("_media{0}", oldIndex);
            _frontItem = string.Format("_media{0}", CurrentCtrlIndex);
        }

        #endregion

        #endregion

        private void PlayButton_OnClick(object sender, RoutedEventArgs e)
        {
            // The as cast yields null when the current item is an Image rather than a
            // MediaElement.
            var mediaElement = _transContainer.Items[CurrentCtrlIndex] as MediaElement;

            var currentMedia = mediaElement.Source;

            // Source.LocalPath turns the file URI back into a filesystem path, and ShowDialog
            // blocks until the player window closes.
            MediaPlayerWindow mediaPlayerWindow = new MediaPlayerWindow(currentMedia.LocalPath);
            mediaPlayerWindow.ShowDialog();
        }
    }
}

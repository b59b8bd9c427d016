/*
 * Shows one slider entry as a clickable image. The constructor keeps the slider, user and previous
 * control. Loaded resolves the picture from the base URL and the file record. A mouse press runs a
 * new SliderAction built from those same three values.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CaldaTec.Model.DbModels;
using CaldaTec.Model.ModelClass;
using CaldaTec.Public;
using CaldaTec.Struct;

namespace CaldaTec.Control
{
    /// <summary>
    /// Interaction logic for SliderControl.xaml
    /// </summary>
    public partial class SliderControl
    {
        private readonly Model.ModelClass.Slider _slider;
        private readonly User _user;
        /// <summary>
        /// SliderAction receives this as is on every click; nothing else in this control uses it.
        /// </summary>
        private readonly System.Windows.Controls.UserControl _previewsUserControl;

        public SliderControl(Model.ModelClass.Slider slider, User user, System.Windows.Controls.UserControl previewsUserControl)
        {
            _slider = slider;
            _user = user;
            _previewsUserControl = previewsUserControl;
            InitializeComponent();
        }

        private void UIElement_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            // A new SliderAction is created on every press, so no action state is shared between
            // clicks.
            new SliderAction(_slider, _user, _previewsUserControl).DoAction();
        }

        /// <summary>
        /// A video Type shows File.Cover and any other type shows File.Path, appended as BaseUrl + "/"
        /// + name. A non-numeric Type makes int.Parse throw.
        /// </summary>
        private void SliderControl_OnLoaded(object sender, RoutedEventArgs e)
        {
            var uri = (FileType)int.Parse(_slider.File.Type) == FileType.Video
                ? new Uri(ResourceReader.GetInstance().GetBaseUrl() + "/" + _slider.File.Cover)
                : new Uri(ResourceReader.GetInstance().GetBaseUrl() + "/" + _slider.File.Path);
            BannerImage.ImageSource = new System.Windows.Media.Imaging.BitmapImage(uri);
        }
    }
}

/*
 * Shows one special offer slide as a titled image; on mouse down it hands the slide, the user and
 * the previous control to SliderAction, which carries out the slide's action.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CaldaTec.Model.DbModels;
using CaldaTec.Model.ModelClass;
using CaldaTec.Public;
using Slider = CaldaTec.Model.ModelClass.Slider;

namespace CaldaTec.Control
{
    /// <summary>
    /// Логическое взаимодействие для SpecialOfferItemControl.xaml
    /// </summary>
    public partial class SpecialOfferItemControl : UserControl
    {
  
        private readonly Model.ModelClass.Slider _offerDetail;
        private readonly User _user;
        private readonly UserControl _previewsUserControl;
        /// <summary>
        /// Read once per instance during field initialization, before the constructor body runs.
        /// </summary>
        private readonly string _baseUrl = ResourceReader.GetInstance().GetBaseUrl();
        public SpecialOfferItemControl(Model.ModelClass.Slider offerDetail, User user, UserControl previewsUserControl)
        {
            _offerDetail = offerDetail;
            _user = user;
            _previewsUserControl = previewsUserControl;
            InitializeComponent();
        }

        #region events

        private void UIElement_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            new SliderAction(_offerDetail, _user, _previewsUserControl).DoAction();
        }

        private void SpecialOfferItemControl_OnLoaded(object sender, RoutedEventArgs e)
        {
            SpecialOfferLabel.Content = _offerDetail.Title;
            // The image address is the base URL, a slash and the cover path, so base B and cover
            // img/x.png give B/img/x.png; the Uri constructor throws if the result is not an
            // absolute address.
            SpecialOfferImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri($"{_baseUrl}/{_offerDetail.Cover}"));

        }

        #endregion
    }
}

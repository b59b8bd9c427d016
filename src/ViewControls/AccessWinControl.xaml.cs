/*
 * Presents a signed-in user's menu of clickable tiles, and fills its banner strip and slider when
 * the control loads. Most tile handlers follow the same path: show the wait cursor, await an
 * internet check, then open a view through the shared window generator or show a modal dialog. The
 * user passed to the constructor is kept in one field and handed to every view opened here. Where
 * a view's constructor takes a parent control, this control is passed. On failure paths the
 * handlers clear the cursor before returning; on success paths they leave it set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CaldaTec.Control;
using CaldaTec.Logic;
using CaldaTec.Model.DbModels;
using CaldaTec.Model.ModelClass;
using CaldaTec.Public;
using CaldaTec.View;

namespace CaldaTec.ViewControls;

public partial class AccessWinControl : UserControl
{
    /// <summary>
    /// _user is readonly, so this is the only place it is assigned; every handler reads its Uuid,
    /// ApiToken or Wallet from here.
    /// </summary>
    public AccessWinControl(User user)
    {
        InitializeComponent();
        _user = user;
    }

    /// <summary>
    /// Loads all course categories with their parent courses and opens them in the training
    /// products view.
    /// </summary>
    private async void AllCourseBorder_OnMouseDown(object sender, MouseButtonEventArgs e)
    {
        Application.Current.Dispatcher.Invoke(
            delegate { Mouse.OverrideCursor = Cursors.Wait; });
        // The wait cursor is set before this await so it shows during the check; on a failed check
        // the message is shown and the cursor is reset before returning.
        if (!await InternetConnectionManager.IsConnetionOk())
        {
            MessageBox.Show(MessageReturn.GetInstance().ReturnMessageById("ConnectionError"));

            Application.Current.Dispatcher.Invoke(
                delegate { Mouse.OverrideCursor = null; });
            return;
        }

        var courseParents = new List<CourseParent>();
        var courseCategories = new List<CourseCategory>();

        // Both lists are filled through ref; when the call returns false, _responseMessage holds
        // the text shown in the warning box.
        if (BusinessLogic.GetInstance().GetCourseCategoryAll(_user.Uuid, _user.ApiToken, "", ref _responseMessage,
                ref courseParents, ref courseCategories))
        {
            var windowGenerator = WindowGenerator.GetGenerator();
            windowGenerator.Show(new AllTrainingProductsWinControl(this, _user, courseCategories, courseParents));
        }
        else
        {
            Application.Current.Dispatcher.Invoke(
                delegate { Mouse.OverrideCursor = null; });
            // RtlReading lays out the message box text right to left.
            MessageBox.Show(_responseMessage, MessageReturn.GetInstance().ReturnMessageById("Warning"),
                MessageBoxButton.OK, MessageBoxImage.Exclamation, MessageBoxResult.OK, MessageBoxOptions.RtlReading);
        }
    }

    /// <summary>
    /// Opens the wallet charge dialog, seeded with the user's balance and credentials.
    /// </summary>
    private async void WalletBorder_OnMouseDown(object sender, MouseButtonEventArgs e)
    {
        Application.Current.Dispatcher.Invoke(
            delegate { Mouse.OverrideCursor = Cursors.Wait; });
        if (!await InternetConnectionManager.IsConnetionOk())
        {
            MessageBox.Show(MessageReturn.GetInstance().ReturnMessageById("ConnectionError"));

            Application.Current.Dispatcher.Invoke(
                delegate { Mouse.OverrideCursor = null; });
            return;
        }

        var walletChargeWindow = new WalletChargeWindow
        {
            walletBalance = _user.Wallet,
            apiToken = _user.ApiToken,
            uuid = _user.Uuid
        };
        // ShowDialog blocks until the dialog closes; this handler does not reset the wait cursor
        // afterwards.
        walletChargeWindow.ShowDialog();
    }

    private async void MyCoursesBorder_OnMouseDown(object sender, MouseButtonEventArgs e)
    {
        Application.Current.Dispatcher.Invoke(
            delegate { Mouse.OverrideCursor = Cursors.Wait; });
        if (!await InternetConnectionManager.IsConnetionOk())
        {
            MessageBox.Show(MessageReturn.GetInstance().ReturnMessageById("ConnectionError"));

            Application.Current.Dispatcher.Invoke(
                delegate { Mouse.OverrideCursor = null; });
            return;
        }

        var courseParents = new List<CourseParent>();
        var courseCategories = new List<CourseCategory>();
        // Follows the all-courses flow but fetches only the user's own courses, shown in the same
        // view type; on failure it shows the fixed connection error text rather than
        // _responseMessage.
        if (BusinessLogic.GetInstance().GetUserCourse(_user.Uuid, _user.ApiToken, ref _responseMessage, ref courseParents,
                ref courseCategories))
            WindowGenerator.GetGenerator()
                .Show(new AllTrainingProductsWinControl(this, _user, courseCategories, courseParents));
        else
        {
            Application.Current.Dispatcher.Invoke(
                delegate { Mouse.OverrideCursor = null; });
            MessageBox.Show(MessageReturn.GetInstance().ReturnMessageById("ConnectionError"),
                MessageReturn.GetInstance().ReturnMessageById("Warning"), MessageBoxButton.OK, MessageBoxImage.Exclamation,
                MessageBoxResult.OK,
                MessageBoxOptions.RtlReading);
        }
    }

    /// <summary>
    /// The only tile handler that opens its view without an internet check.
    /// </summary>
    private void MyDownloadsBorder_OnMouseDown(object sender, MouseButtonEventArgs e)
    {
        Application.Current.Dispatcher.Invoke(
            delegate { Mouse.OverrideCursor = Cursors.Wait; });
        WindowGenerator.GetGenerator().Show(new MyDownloadsWinControl(this, _user));
    }

    private async void MessageBoxBorder_OnMouseDown(object sender, MouseButtonEventArgs e)
    {
        Application.Current.Dispatcher.Invoke(
            delegate { Mouse.OverrideCursor = Cursors.Wait; });
        if (!await InternetConnectionManager.IsConnetionOk())
        {
            MessageBox.Show(MessageReturn.GetInstance().ReturnMessageById("ConnectionError"));

            Application.Current.Dispatcher.Invoke(
                delegate { Mouse.OverrideCursor = null; });
            return;
        }

        var messageBoxWindow = new MessageBoxWindow(_user);
        messageBoxWindow.ShowDialog();
    }

    private async void SpecialOfferBorder_OnMouseDown(object sender, MouseButtonEventArgs e)
    {
        Application.Current.Dispatcher.Invoke(
            delegate { Mouse.OverrideCursor = Cursors.Wait; });
        if (!await InternetConnectionManager.IsConnetionOk())
        {
            MessageBox.Show(MessageReturn.GetInstance().ReturnMessageById("ConnectionError"));

            Application.Current.Dispatcher.Invoke(
                delegate { Mouse.OverrideCursor = null; });
            return;
        }

        var specialOfferWinControl = new SpecialOfferWinControl(_user, this);
        WindowGenerator.GetGenerator().Show(specialOfferWinControl);
    }

    /// <summary>
    /// Banners and slider are fetched independently; a failed banner fetch leaves the container
    /// untouched, while a failed slider fetch hides the slider.
    /// </summary>
    private void AccessWinControl_OnLoaded(object sender, RoutedEventArgs e)
    {
        if (BusinessLogic.GetInstance().GetBannerList(ref _banners)) CreateBanner(_banners);
        if (BusinessLogic.GetInstance().GetSliderList(ref _sliders))
        {
            CreateSlider(_sliders);
            Slider.Visibility = Visibility.Visible;
        }
        else
        {
            // Hidden, unlike Collapsed, keeps the slider's layout space.
            Slider.Visibility = Visibility.Hidden;
        }
    }

    private void CreateSlider(List<Model.ModelClass.Slider> sliders)
    {
        // The null-conditional skips the clear when no list has been assigned yet.
        Slider.Sliders?.Clear();
        Slider.Sliders = sliders;
        Slider.PreviewsUserControl = this;
        Slider.User = _user;
        // Begin is called only after the list, parent control and user are all set.
        Slider.Begin();
    }

    private void CreateBanner(List<Model.ModelClass.Slider> banners)
    {
        BannerContainer.Children.Clear();

        // Each entry becomes one BannerControl bound to the user and this control, added in list
        // order.
        foreach (var banner in banners.Select(banner => new BannerControl(banner, _user, this)))
            BannerContainer.Children.Add(banner);
    }

    private readonly User _user;
    /// <summary>
    /// Shared by both course handlers as the ref target for the server's response text.
    /// </summary>
    private string _responseMessage;
    /// <summary>
    /// Filled by ref in the Loaded handler; banners and slider items use the same model type.
    /// </summary>
    private List<Model.ModelClass.Slider> _banners;
    private List<Model.ModelClass.Slider> _sliders;
}

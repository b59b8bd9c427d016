/*
 * Shows the contact details it receives at construction. On load it positions itself against the
 * window generator's container and fills a rich text description and three text boxes from HTML
 * fields of ContactUsDetail, converted by FileManager.
 */
using System;
using System.Windows;
using CaldaTec.Model.ModelClass;
using CaldaTec.Public;

namespace CaldaTec.View.Profile
{
    /// <summary>
    /// Interaction logic for ContactUsWindow.xaml
    /// </summary>
    public partial class ContactUsWindow
    {
        public ContactUsDetail ContactUsDetail;
        public ContactUsWindow(ContactUsDetail contactUsDetail)
        {
            ContactUsDetail = contactUsDetail;
            InitializeComponent();
        }

        private void ReturnBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void ContactUsWindow_OnLoaded(object sender, RoutedEventArgs e)
        {
            PointToCenterContainer();
            DescriptionTextBox.Document.Blocks.Clear();
            // The description is replaced by a whole new FlowDocument built from the AboutUs HTML,
            // while the phone, Telegram and email fields get plain text.
            DescriptionTextBox.Document = FileManager.GetInstance().ConvertHtmlToXml(ContactUsDetail.AboutUs);
            PhoneNumberTextBox.Text = FileManager.GetInstance().HtmlTextToNormalText(ContactUsDetail.Phone);
            TelegramIdTextBox.Text = FileManager.GetInstance().HtmlTextToNormalText(ContactUsDetail.Telegram);
            EmailTextBox.Text = FileManager.GetInstance().HtmlTextToNormalText(ContactUsDetail.Email);
        }

        private void PointToCenterContainer()
        {
            var w = WindowGenerator.GetGenerator().Container.ActualWidth;
            var h = WindowGenerator.GetGenerator().Container.ActualHeight;

            // Offsets are half the size difference, made positive: a 1000-wide container with a
            // 400-wide window gives Left 300, and a 1200-wide window gives |(1000-1200)/2| = 100.
            this.Left = Math.Abs((w - this.Width) / 2);
            this.Top = Math.Abs((h - this.Height) / 2);
        }
    }
}

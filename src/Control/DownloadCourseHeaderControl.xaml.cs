/*
 * Header for a downloaded course: it sets the title and replaces the rich text box content with
 * one paragraph holding the description, after FileManager turns its HTML into plain text.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using CaldaTec.Public;

namespace CaldaTec.Control
{
    /// <summary>
    /// Логическое взаимодействие для DownloadCourseHeaderControl.xaml
    /// </summary>
    public partial class DownloadCourseHeaderControl : UserControl
    {
        public DownloadCourseHeaderControl(string title , string description)
        {
            InitializeComponent();
            CourseNameLbl.Text = title;
            CourseInBriefRichTextBox.Document.Blocks.Clear();
            CourseInBriefRichTextBox.Document.Blocks.Add(new Paragraph(new Run(FileManager.GetInstance().HtmlTextToNormalText(description))));
        }
    }
}

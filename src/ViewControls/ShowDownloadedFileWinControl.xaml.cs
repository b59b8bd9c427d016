/*
 * Shows a class or subclass with its title, a plain-text description and the files the user has
 * downloaded for it, read from the local database. A constructor stores the items. The Loaded
 * handler fills the title and description and then calls LoadFileToPanel, and the return button
 * shows the base control again.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using CaldaTec.Control;
using CaldaTec.Dal.DatabaseContext;
using CaldaTec.Dal.RepoInfrastructure;
using CaldaTec.Model.DbModels;
using CaldaTec.Public;
using CaldaTec.View;

namespace CaldaTec.ViewControls
{
    /// <summary>
    /// Interaction logic for ShowDownloadedFileWinControl.xaml
    /// </summary>

    public partial class ShowDownloadedFileWinControl
    {
        private readonly UserControl _baseControl;
        private readonly SubClass _subClass;
        private readonly Class _class;
        /// <summary>
        /// Each instance creates its own unit of work, used only to read downloaded file records.
        /// </summary>
        private readonly IUnitOfWork<QuaviriaDbContext> _db;

        public ShowDownloadedFileWinControl(
            UserControl baseControl,
            Class @class
        )
        {
            _db = new UnitOfWork<QuaviriaDbContext>();
            _baseControl = baseControl;
            _class = @class;
            InitializeComponent();
        }

        /// <summary>
        /// Use this overload when the class has subclasses, since LoadFileToPanel then reads
        /// _subClass.
        /// </summary>
        public ShowDownloadedFileWinControl(
            UserControl baseControl,
            Class @class,
            SubClass subClass
        )
        {
            _db = new UnitOfWork<QuaviriaDbContext>();
            _baseControl = baseControl;
            _class = @class;
            _subClass = subClass;
            InitializeComponent();
        }

        private void ReturnBtn_Click(
            object sender,
            RoutedEventArgs e
        )
        {
            // Hands the stored base control back to the window generator to display.
            WindowGenerator.GetGenerator().Show(_baseControl);
        }

        private void ShowDownloadedFileWinControl_OnLoaded(
            object sender,
            RoutedEventArgs e
        )
        {
            // A supplied subclass takes precedence over its class for the title and description.
            if (_subClass != null)
            {
                CourseTitleLbl.Content = _subClass.Title;
                // The HTML description is converted to plain text and appended as a new paragraph,
                // so each run of this handler adds another one.
                CourseDescriptionRichTextBox.Document.Blocks.Add(new Paragraph(new Run(
                    FileManager.GetInstance().HtmlTextToNormalText(_subClass.Description)
                )));
            }
            else
            {
                CourseTitleLbl.Content = _class.Title;
                CourseDescriptionRichTextBox.Document.Blocks.Add(new Paragraph(new Run(
                    FileManager.GetInstance().HtmlTextToNormalText(_class.Description)
                )));
            }

            LoadFileToPanel();
        }

        private void LoadFileToPanel()
        {
            // Branches on the class's HasSubClass flag; when it is set, _subClass must be non-null
            // because its Uuid and UserUuid are read.
            if (_class.HasSubClass)
            {
                // Records match only when both the subclass uuid and the subclass's user uuid
                // agree.
                var files = _db.DownloadedFileRepository.GetAll()
                    .Where(x => x.SubClassUuid == _subClass.Uuid && x.UserUuid == _subClass.UserUuid).ToList();

                // Clearing first keeps repeated loads from stacking duplicate file controls.
                FilesStackPanel.Children.Clear();
                foreach (var file in files)
                {
                    var control = new CourseDownloadFileControl(file);
                    FilesStackPanel.Children.Add(control);
                }

                // With no records the panel holds a single placeholder control built with no
                // message.
                if (files.Count == 0)
                {
                    var control = new CourseInformationErrorControl();
                    FilesStackPanel.Children.Clear();
                    FilesStackPanel.Children.Add(control);
                }
            }
            else
            {
                var files = _db.DownloadedFileRepository.GetAll()
                    .Where(x => x.ClassUuid == _class.Uuid && x.UserUuid == _class.UserUuid).ToList();

                FilesStackPanel.Children.Clear();
                foreach (var file in files)
                {
                    var control = new CourseDownloadFileControl(file);
                    FilesStackPanel.Children.Add(control);
                }

                if (files.Count == 0)
                {
                    // The class branch gives the placeholder the text looked up by the
                    // NoFileForDisplay id.
                    var control = new CourseInformationErrorControl(
                        MessageReturn.GetInstance().ReturnMessageById("NoFileForDisplay"));
                    FilesStackPanel.Children.Clear();
                    FilesStackPanel.Children.Add(control);
                }
            }
        }
    }
}

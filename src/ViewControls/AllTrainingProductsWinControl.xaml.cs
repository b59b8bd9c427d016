/*
 * Builds a course catalogue page. On load it turns the parent categories into a row of image
 * toggle buttons, then fills a stack with one card per saleable course. Checking a toggle unchecks
 * the others. It then asks ListManagement to narrow the full course list by that toggle's Tag, the
 * parent Uuid, and rebuilds the cards from the result, so the stack shows the last checked filter.
 * CategoryUuid, set by the caller before the page loads, picks which toggle starts checked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using CaldaTec.Control;
using CaldaTec.Logic;
using CaldaTec.Model.DbModels;
using CaldaTec.Model.ModelClass;
using CaldaTec.Public;
using CaldaTec.View;
using Application = System.Windows.Application;
using HorizontalAlignment = System.Windows.HorizontalAlignment;
using Image = System.Windows.Controls.Image;
using Mouse = System.Windows.Input.Mouse;
using MouseButtonEventArgs = System.Windows.Input.MouseButtonEventArgs;
using Size = System.Windows.Size;
using UserControl = System.Windows.Controls.UserControl;
using VerticalAlignment = System.Windows.VerticalAlignment;


namespace CaldaTec.ViewControls
{
    /// <summary>
    /// Interaction logic for AllTrainingProductsWinControl.xaml
    /// </summary>
    public partial class AllTrainingProductsWinControl : UserControl
    {
        private readonly UserControl _baseControl;
        /// <summary>
        /// The full, unfiltered course list, used for the first fill and as the starting point of
        /// every filter search.
        /// </summary>
        private readonly List<CourseCategory> _allCourseList;
        private readonly List<CourseParent> _courseParentsList;
        private readonly User _user;

        /// <summary>
        /// Uuid of the parent category to preselect on load; the value "0" means the first toggle
        /// is checked instead of looking one up by Tag.
        /// </summary>
        public string CategoryUuid = "0";

        /// <summary>
        /// The working list handed by ref to the filter search; after the search it holds the list
        /// the cards are rebuilt from.
        /// </summary>
        List<CourseCategory> _allCourseListCopy;


        public AllTrainingProductsWinControl(UserControl baseControl, User user, List<CourseCategory> allCourseList, List<CourseParent> courseParentsList)
        {
            _baseControl = baseControl;
            _user = user;
            _allCourseList = allCourseList;
            _courseParentsList = courseParentsList;

            InitializeComponent();

            // All building is deferred to Loaded, so a CategoryUuid set by the caller after
            // construction is already in place when the preselected toggle is chosen.
            Loaded += AllTrainingProductsWindow_Loaded;
        }

        private void AllTrainingProductsWindow_Loaded(object sender, RoutedEventArgs e)
        {
            CreateToggleButton(_courseParentsList);

            // With no categories the filter strip is collapsed and the course stack is pulled up
            // by a -10 top margin to take its space.
            if (FilterPanel.Children.Count == 0)
            {
                FilterPanelBorder.Visibility = Visibility.Collapsed;
                AllTrainingStackScrollViewer.Margin = new Thickness(0, 0, 0, 0);
                AllTrainingStack.Margin = new Thickness(0, -10, 0, 0);
            }

            // First fill with every saleable course; if a toggle is checked below, its Checked
            // handler replaces these cards with the filtered ones.
            LoadCoursesToFrom(_allCourseList);

            // An empty result shows a single error control instead of a blank stack.
            if(AllTrainingStack.Children.Count == 0)
            {
                var courseInformationErrorControl = new CourseInformationErrorControl();
                AllTrainingStack.Children.Add(courseInformationErrorControl);
            }


            // Clears the wait-cursor override through the dispatcher once the page is built.
            Application.Current.Dispatcher.Invoke((Action)delegate
            {
                Mouse.OverrideCursor = null;
            });

            // Setting IsChecked raises Checked, which runs ToggleButton_Checked and reloads the
            // stack filtered by that toggle's Tag.
            if (FilterPanel.Children.Count > 0)
            {
                if (CategoryUuid == "0")
                {
                    var toggleButton = FilterPanel.Children[0] as System.Windows.Controls.Primitives.ToggleButton;
                    {
                        toggleButton.IsChecked = true;
                    }
                }
                else
                {
                    // Finds the toggle whose Tag equals CategoryUuid; CreateToggleButton stores
                    // each parent's Uuid in Tag.
                    var toggleButton = FilterPanel.Children.Cast<System.Windows.Controls.Primitives.ToggleButton>().FirstOrDefault(x => (string)x.Tag == CategoryUuid);
                    toggleButton.IsChecked = true;
                }
            }

        }

        /// <summary>
        /// Shows again the control passed in at construction.
        /// </summary>
        private void ReturnBtn_Click(object sender, RoutedEventArgs e)
        {
            WindowGenerator.GetGenerator().Show(_baseControl);
        }

        /// <summary>
        /// Clears and rebuilds the course cards from the given list; a null list leaves the stack
        /// empty, and the callers then add the error control.
        /// </summary>
        private void LoadCoursesToFrom(List<CourseCategory> CoureseCategoryList)
        {
            // count goes up only for cards actually added, so names stay consecutive (cic0, cic1,
            // ...) even when unsaleable courses are skipped.
            int count = 0;
            string buyValue = null;
            bool isPay = false;

            AllTrainingStack.Children.Clear();


            if (CoureseCategoryList != null )
            {
                foreach (var item in CoureseCategoryList)
                {
                    // Price is parsed with float.Parse under the current culture. IsSaleable
                    // decides whether the course is shown and writes isPay and buyValue through
                    // ref. Both variables are declared outside the loop and reused for every
                    // course, and they feed the card's IsPayed and CoursePrice.
                    if (ListManagement.GetInstance().IsSaleable(float.Parse(item.Price), ref isPay, ref buyValue))
                    {
                        // Each card gets this page as its base control, so its return path leads
                        // back here, plus the user's Uuid, API token and wallet.
                        var courseInformationControl = new CourseInformationControl(this, _user)
                        {
                            Name = $"cic{count}",
                            CourseId = item.Uuid,
                            CourseTitle = item.Title,
                            UnitCount = item.Count_children,
                            CoursePrice = buyValue,
                            IsPayed = isPay,
                            Summary = item.Summary,
                            Participant = item.Bookmark,
                            Uuid = _user.Uuid,
                            ApiToken = _user.ApiToken,
                            BalanceWallet = _user?.Wallet,
                            PriceValue = item.Price,
                            ImageUrl = item.Image
                        };

                        AllTrainingStack.Children.Add(courseInformationControl);
                        count++;
                    }
                }
            }


        }

        /// <summary>
        /// Unchecks every toggle whose Tag text differs from Key, so the filter buttons behave like
        /// a single-choice group.
        /// </summary>
        private void ToggleButtonControl(string Key)
        {
            foreach (System.Windows.Controls.Primitives.ToggleButton item in FilterPanel.Children)
            {
                if (item.Tag.ToString() != Key)
                {
                    item.IsChecked = false;
                }

            }
        }

        /// <summary>
        /// Runs for each filter toggle that becomes checked, whether by a click or by the Loaded
        /// handler setting IsChecked.
        /// </summary>
        private void ToggleButton_Checked(object sender, RoutedEventArgs e)
        {
            // Points the working list back at the full list before each search; the search
            // receives it by ref and leaves its result in _allCourseListCopy.
            _allCourseListCopy = _allCourseList;
            var toggleButton = (System.Windows.Controls.Primitives.ToggleButton)sender;
            var key = toggleButton.Tag.ToString();
            // The other toggles are unchecked before the reload, so only the toggle that drove
            // this filter stays checked.
            ToggleButtonControl(key);

            ListManagement.GetInstance().SerachCourseCategoryListByKeyValue(ref _allCourseListCopy, key);

            LoadCoursesToFrom(_allCourseListCopy);

            if (AllTrainingStack.Children.Count == 0)
            {
                var courseInformationErrorControl = new CourseInformationErrorControl();
                AllTrainingStack.Children.Add(courseInformationErrorControl);
            }
        }

        /// <summary>
        /// Builds one toggle per parent category; a null list leaves FilterPanel empty, which the
        /// Loaded handler then hides.
        /// </summary>
        private void CreateToggleButton(List<CourseParent> CourseParentsList)
        {
            int count = 0;
            FilterPanel.Children.Clear();

            if (CourseParentsList != null)
            {
                foreach (var item in CourseParentsList)
                {

                    // Each toggle's content is a 160x120 image above a 150x40 clipping canvas that
                    // holds the title label.
                    var panel = new StackPanel
                    {
                        Orientation = System.Windows.Controls.Orientation.Vertical,
                        Width = 200,
                        Height = 200
                    };

                    var canvas = new Canvas
                    {
                        Width = 150,
                        ClipToBounds = true,
                        Height = 40
                    };

                    var label = new Label()
                    {
                        FontSize = 16,
                        Content = item.Title,
                        Height = 30,
                        VerticalAlignment = VerticalAlignment.Bottom,
                        HorizontalAlignment = HorizontalAlignment.Center,
                        FontFamily = Application.Current.Resources["IranYekan"] as FontFamily,

                    };

                    // Measures the title with the label's own font family and size 16, so the
                    // width matches what the label will draw.
                    var labelWidth = MeasureString(item.Title, label);

                    // The image URI is the base URL joined to the category's Image path with "/".
                    var image = new Image()
                    {
                        Margin = new Thickness(0, 10, 0, 0),
                        VerticalAlignment = VerticalAlignment.Center,
                        HorizontalAlignment = HorizontalAlignment.Center,
                        Source = new BitmapImage(new Uri(ResourceReader.GetInstance().GetBaseUrl() + "/" + item.Image)),
                        Height = 120,
                        Width = 160,
                        Stretch = System.Windows.Media.Stretch.Fill
                    };

                    canvas.Children.Add(label);
                    panel.Children.Add(image);
                    panel.Children.Add(canvas);



                    // Scrolls the title on Canvas.Right, from minus the title width (text just
                    // past the canvas's right edge) to 150 (panel width 200 minus 50, past the
                    // left edge). The title therefore runs right to left through the clipped
                    // canvas. The duration is 0.01 second per unit of title width plus canvas
                    // width: a 250-wide title takes (250 + 150) × 0.01 = 4 seconds per pass.
                    var da = new DoubleAnimation
                    {
                        From = -labelWidth.Width,
                        To = panel.Width - 50,
                        RepeatBehavior = RepeatBehavior.Forever,
                        Duration = new Duration(TimeSpan.FromSeconds((labelWidth.Width + canvas.Width) * 0.01)),

                    };

                    // The animation starts only when the title is wider than the 150-wide canvas.
                    if (labelWidth.Width > canvas.Width)
                        label.BeginAnimation(Canvas.RightProperty, da);

                    // Tag carries the parent Uuid that both the filter search and the CategoryUuid
                    // lookup match on; the look comes from the application resource
                    // "CustomizedToggleButton".
                    var toggleButton = new System.Windows.Controls.Primitives.ToggleButton
                    {
                        Style = (Style)Application.Current.Resources["CustomizedToggleButton"],
                        Name = "toggleButton" + count,
                        Content = panel,
                        Tag = item.Uuid,
                        HorizontalAlignment = HorizontalAlignment.Center,
                        VerticalAlignment = VerticalAlignment.Center,
                        HorizontalContentAlignment = HorizontalAlignment.Center,
                        VerticalContentAlignment = VerticalAlignment.Center,
                        FontFamily = new System.Windows.Media.FontFamily("IRANSans"),
                        FontSize = 12,
                        Foreground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(60, 60, 60)),
                        Margin = new Thickness(5, 5, 5, 5),
                        Padding = new Thickness(5, 5, 5, 5),
                        Height = 170,
                        IsChecked = false,
                        Cursor = System.Windows.Input.Cursors.Hand

                    };
                    // Only Checked is subscribed here, so unchecking a toggle leaves the current
                    // cards as they are.
                    toggleButton.Checked += ToggleButton_Checked;


                    FilterPanel.Children.Add(toggleButton);
                    count++;
                }
            }
        }

        /// <summary>
        /// Returns the size the text takes with the label's typeface and font size, laid out left
        /// to right at pixels-per-dip 1; it decides whether the title scrolls and sets the scroll's
        /// range and speed.
        /// </summary>
        private Size MeasureString(string candidate, Label label)
        {
            var formattedText = new FormattedText(
                candidate,
                System.Globalization.CultureInfo.CurrentCulture,
                System.Windows.FlowDirection.LeftToRight,
                new Typeface(label.FontFamily, label.FontStyle, label.FontWeight, label.FontStretch),
                label.FontSize,
                Brushes.Black, new NumberSubstitution(), 1);

            return new Size(formattedText.Width, formattedText.Height);
        }
    }
}

/*
 * Shows a page of special offers. On load it asks BusinessLogic for offer records, copies each
 * into a Slider model, wraps each one in a SpecialOfferItemControl and adds it to a wrap panel,
 * then clears the mouse cursor override. The return button shows the stored previous view again
 * through WindowGenerator.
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
using CaldaTec.View;
using Slider = CaldaTec.Model.ModelClass.Slider;
using UserControl = System.Windows.Controls.UserControl;

namespace CaldaTec.ViewControls
{
    public partial class SpecialOfferWinControl : UserControl
    {
        private readonly User _user;
        /// <summary>
        /// The view to return to. It is also handed to every item control.
        /// </summary>
        private UserControl _previewsView;

        /// <summary>
        /// The fields are stored before InitializeComponent, so they are already set when the
        /// Loaded handler runs.
        /// </summary>
        public SpecialOfferWinControl(User user, UserControl previewsView)
        {
            _user = user;
            _previewsView = previewsView;
            InitializeComponent();
        }

        private void ReturnBtn_Click(object sender, RoutedEventArgs e)
        {
            // Goes back by showing the stored view again rather than building a new one.
            WindowGenerator.GetGenerator().Show(_previewsView);
        }

        private void SpecialOfferWinControl_OnLoaded(object sender, RoutedEventArgs e)
        {
            List<SpecialOfferDetail> data = new List<SpecialOfferDetail>();
            // The list is filled through the ref argument. When the call returns false, no items
            // are added.
            if (BusinessLogic.GetInstance().GetSpecialOffer(ref data))
            {
                // Each record is copied field by field into a Slider with nested colour and file
                // parts.
                var sliders = data.Select(x => new Slider()
                {
                    Cover = x.CoverPath,
                    Action_Type = x.ActionType,
                    Action_Uuid = x.ActionUuid,
                    Color = new Slider.SliderColor()
                    {
                        Text = x.TextColor,
                        Background = x.BackGroundColor,
                        Border = x.BorderColor
                    },
                    Description = x.Description,
                    Uuid = x.Uuid,
                    File = new Slider.SliderFile()
                    {
                        Cover = x.FileCover,
                        Path = x.FilePath,
                        Hls_path = x.HlsPath,
                        Online_Path = x.OnlinePath,
                        Type = x.FileType,
                        Size = x.FileSize,
                        Downloadable = x.Downloadable,
                        Watermarkable = x.Watermarkabel,
                        time = x.FileTime
                    },
                    Sort = x.Sort,
                    Target = x.Target,
                    Title = x.Title
                }).ToList();
                // Items are added in the order the records came back. The Sort value is copied but
                // not used to reorder them.
                foreach (var layout in sliders.Select(offerDetail =>
                    new SpecialOfferItemControl(offerDetail, _user, _previewsView)))
                {
                    SpecialOfferWrapPanel.Children.Add(layout);
                }
            }

            // The busy cursor is cleared whether or not the offers were fetched.
            Application.Current.Dispatcher.Invoke(new Action(() => { Mouse.OverrideCursor = null; }));

        }
    }
}

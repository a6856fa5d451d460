using System;
using System.Collections.Generic;
using System.Windows;
using VelmeLio.Analytics;
using VelmeLio.Controls.Offers;
using VelmeLio.Entities;

namespace VelmeLio.Controls
{
    /// <summary>
    /// The page of the program the installer was downloaded for, with the offer beside it.
    /// </summary>
    public partial class SoftPage : PageUserControl
    {
        private InitData Init;

        public SoftPage(Action skip)
        {
            InitializeComponent();
            Header = new SoftHeader();
            Footer = new SoftFooter(skip);
            CloseEvent = Events.CloseOffer;
        }

        public override bool Showing(object data)
        {
            // Other data (coming back from the next page) keeps what is shown.
            if (data is InitData init)
            {
                Init = init;
                var soft = init.DefineSoft;
                softName.Text = soft.Name;
                softVersion.Text = "Версия: " + soft.Version;
                softSize.Text = string.Format("Размер: {0} МБ", soft.SizeMB);
                softDescription.Text = soft.Description;
                if (init.Offer != null)
                {
                    offerName.Text = "Также будет установлена программа " + init.Offer.Name;
                    offerPane.Content = PaneFactory.GetPane(init.Offer);
                    offerPanel.Visibility = Visibility.Visible;
                }
                else
                {
                    offerPane.Content = null;
                    offerPanel.Visibility = Visibility.Collapsed;
                }
                AdvancedParameter.Instance.ID = soft.ID;
            }
            return true;
        }

        /// <summary>
        /// Hands the program and the preselected ones on; the offer goes with them only when the
        /// page is left with "Далее" (the skip link leaves with Cancel).
        /// </summary>
        public override bool Hiding(ReasonHide reason, out object data)
        {
            data = null;
            if (reason == ReasonHide.AppClosing)
            {
                return true;
            }
            var list = new List<ContentItem> { Init.DefineSoft };
            list.AddRange(Init.AdditionalSoft);
            if (reason == ReasonHide.Finish && Init.Offer != null)
            {
                list.Add(Init.Offer);
            }
            data = new InstallData { InstallList = list };
            return true;
        }
    }
}

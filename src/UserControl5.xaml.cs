/*
 * Shows picture cards for a list of warnings held as tabs. Entries arrive through MainWindow's P5
 * warning event (trans) or through create_warnning, and each becomes a tab headed like "CB_007".
 * Selecting a tab loads up to four images from pic/ named after that header. It also records which
 * help PDF and which page the help button will open in Acrobat Reader. Clicking an image shows it
 * enlarged in img_s1 until reset hides it, and the interface text follows MainWindow's language
 * event while the control is loaded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Microsoft.Win32;

namespace sollaria
{
    public partial class UserControl5 : UserControl
    {
        /// <summary>
        /// Titles added by trans; Button_Click removes a title here when its tab is closed.
        /// </summary>
        private ArrayList tabs = new ArrayList();
        private ArrayList tabs_copy = new ArrayList();
        /// <summary>
        /// Set once an image has been enlarged; after that, reset hides the enlarged view.
        /// </summary>
        private bool Zooming = false;
        private string[] warnning_info = new string[] { "B_01", "B_01Vck_01", "ck_01" };

        // Related to help button actions and files
        private int page_num = 1;
        /// <summary>
        /// Path relative to the application base directory; it starts on the CB guide and is
        /// replaced whenever a tab is selected.
        /// </summary>
        private string target_file = "\\files\\PHA20053_CB.pdf";
        /// <summary>
        /// Index 0 is a placeholder; selection uses index 1 for "CB" headers and index 2 for every
        /// other prefix.
        /// </summary>
        private string[] help_files = new string[] { "", "\\files\\PHA20053_CB.pdf", "\\files\\PHA20053_FM.pdf" };

        public UserControl5()
        {
            InitializeComponent();
            MainWindow.P5_Warnning_Load_Event += new MainWindow.P5_Warnning_Load(trans);
            this.Loaded += language_wait;
            // Paired with the subscription made on Loaded, so unloading and reloading the control
            // does not stack language handlers.
            this.Unloaded += (sender, e) => MainWindow.Language_Change_Event -= Language_init;
        }
        /// <summary>
        /// Subscribes to language changes, then applies the current language at once so the text is
        /// right on first display.
        /// </summary>
        private async void language_wait(object sender, RoutedEventArgs e)
        {
            MainWindow.Language_Change_Event += new MainWindow.Language_Change(Language_init);
            Language_init(MainWindow.curr_language);
        }
        /// <summary>
        /// In each case, the other language's text is passed first and the selected language's text
        /// second.
        /// </summary>
        private void Language_init(MainWindow.App_Language app_Language)
        {
            switch (app_Language)
            {
                case MainWindow.App_Language.ZH:
                    // The help label lives inside the button's template, so it is looked up with
                    // FindName on that template instead of as a named field.
                    MainWindow.Change_info(help_button.Template.FindName("info", help_button) as TextBlock, "Help Doc.", "帮助文档");
                    MainWindow.Change_info(intro, "Click to enlarge", "点击图片以放大");
                    break;
                case MainWindow.App_Language.EN:
                    MainWindow.Change_info(help_button.Template.FindName("info", help_button) as TextBlock, "帮助文档", "Help Doc.");
                    MainWindow.Change_info(intro, "点击图片以放大", "Click to enlarge");
                    break;
            }
        }
        /// <summary>
        /// The caller has already confirmed that the _1 image exists, so only slots 2 to 4 are
        /// checked, and each one is hidden when its file is missing. All slots are made visible
        /// first so that a previous warning with fewer images leaves no slot hidden.
        /// </summary>
        private void D_Click(string warning)
        {
            foreach(Image im in imgs_Panel.Children)
            {
                im.Visibility = Visibility.Visible;
            }
            img_s1.Visibility = Visibility.Hidden;
            img_d1.Source = new BitmapImage(new Uri(@"pack://SiteOfOrigin:,,,/pic/" + warning + "_1.jpg"));
            if (File.Exists("pic/" + warning + "_2.jpg"))
            {
                img_d2.Source = new BitmapImage(new Uri(@"pack://SiteOfOrigin:,,,/pic/" + warning + "_2.jpg"));
            }
            else
            {
                img_d2.Visibility = Visibility.Hidden;
            }
            if (File.Exists("pic/" + warning + "_3.jpg"))
            {
                img_d3.Source = new BitmapImage(new Uri(@"pack://SiteOfOrigin:,,,/pic/" + warning + "_3.jpg"));
            }
            else
            {
                img_d3.Visibility = Visibility.Hidden;
            }
            if (File.Exists("pic/" + warning + "_4.jpg"))
            {
                img_d4.Source = new BitmapImage(new Uri(@"pack://SiteOfOrigin:,,,/pic/" + warning + "_4.jpg"));
            }
            else
            {
                img_d4.Visibility = Visibility.Hidden;
            }
        }
        private void Img_Click(object sender, RoutedEventArgs e)
        {
            // Copies the clicked thumbnail's source into the large image rather than reloading the
            // file.
            img_s1.Source = (sender as Image).Source;
            img_s1.Visibility = Visibility.Visible;
            Zooming = true;
        }
        private void reset(object sender, RoutedEventArgs e)
        {
            if (Zooming)
            {
                img_s1.Visibility = Visibility.Hidden;
            }
        }
        private void Help_Click(object sender, RoutedEventArgs e)
        {
            // Unchecks the toggle-style button so it does not stay pressed after the click.
            help_button.IsChecked = false;
            if (File.Exists(AppDomain.CurrentDomain.BaseDirectory + target_file))
            {
                string procName = "AcroRd32";
                // Ends the first running Reader process so the new one opens at the requested
                // page; a failure to end it is ignored.
                var ps = System.Diagnostics.Process.GetProcessesByName(procName);
                if (ps.Length != 0)
                {
                    try
                    {
                        ps[0].Kill();
                    }
                    catch
                    {
                    }
                }
                System.Diagnostics.Process p = new System.Diagnostics.Process();
                p.StartInfo.FileName = procName + ".exe";
                // For page_num 7 on the CB guide this yields: /A "page=7=OpenActions"
                // "<base>\files\PHA20053_CB.pdf".
                p.StartInfo.Arguments = "/A \"page=" + page_num.ToString() + "=OpenActions\" \"" + AppDomain.CurrentDomain.BaseDirectory + target_file + "\"";
                try
                {
                    p.Start();
                }
                catch
                {
                    // no default exe located
                    System.Diagnostics.Process.Start(AppDomain.CurrentDomain.BaseDirectory + target_file);
                }
            }
            else
            {
                MessageBox.Show("No EMD Guidecards PDF! Please login again." + page_num.ToString());
            }
        }

        /// <summary>
        /// Each entry is split on '_', and the part after the first '_' is padded to three digits:
        /// "CB_7" becomes "CB_007". An entry with no '_' makes type[1] throw.
        /// </summary>
        private void trans(string[] types)
        {
            warnning_list.Items.Clear();
            foreach (string t in types)
            {
                string[] type = t.Split('_');
                TabItem ti = new TabItem();
                string title = type[0] + "_" + type[1].PadLeft(3, '0');
                tabs.Add(title);
                ti.Header = title;
                warnning_list.Items.Add(ti);
                warnning_list.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// The button's Tag must equal a tab header exactly. Only the first matching tab is
        /// removed, and the list collapses when no tabs remain.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            string target = btn.Tag.ToString();
            foreach (TabItem item in warnning_list.Items)
            {
                if (item.Header.ToString() == target)
                {
                    warnning_list.Items.Remove(item);
                    tabs.Remove(item.Header);
                    break;
                }
            }
            if (warnning_list.Items.Count == 0)
            {
                warnning_list.Visibility = Visibility.Collapsed;
            }
        }

        public void create_warnning(int code, int type)
        {
            TabItem newTabItem = new TabItem();
            // Any type other than 1 is labelled FM.
            String typeLabel = type == 1 ? "CB" : "FM";
            // The code is not padded here: code 7 gives "FM_7", whereas trans would give "FM_007",
            // and image lookup uses the header as written.
            newTabItem.Header = typeLabel + "_" + code;
            warnning_list.Items.Add(newTabItem);
            warnning_list.Visibility = Visibility.Visible;
        }

        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedItem is null after tabs are cleared or removed, so nothing is updated then.
            if ((sender as TabControl).SelectedItem != null)
            {
                string[] warning = (((sender as TabControl).SelectedItem as TabItem).Header as string).Split('_');
                // The header "CB_007" is checked against pic/CB_007_1.jpg. When that file is
                // missing, every image is hidden instead.
                if (File.Exists("pic/" + warning[0] + "_" + warning[1] + "_1.jpg"))
                {
                    D_Click(warning[0] + "_" + warning[1]);
                }
                else
                {
                    foreach (Image im in imgs_Panel.Children)
                    {
                        im.Visibility = Visibility.Hidden;
                    }
                    img_s1.Visibility = Visibility.Hidden;
                }

                int help_file_index = warning[0] == "CB" ? 1 : 2;
                target_file = help_files[help_file_index];
                // "007" parses to page 7. A header whose second part is not a number throws here.
                page_num = Int32.Parse(warning[1]);
            }
        }
    }
}

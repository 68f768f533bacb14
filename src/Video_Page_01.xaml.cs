/*
 * Plays numbered step videos (vid/vid_01.mp4, vid_02.mp4 and so on) with play/pause, restart,
 * previous/next step and open-file buttons. num tracks the current step and _videoPath the source
 * that restart reloads. play_state mirrors whether playback is running and drives the play button
 * through Play_button_update. Opening a file with a listed video extension switches _videoPath to
 * it, while other files are handed to the shell.
 */
using Microsoft.Win32;
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace sollaria
{
    public partial class Video_Page_01 : UserControl
    {
        /// <summary>
        /// Step number used to build vid_NN paths; it starts at 1 to match the video loaded in the
        /// constructor.
        /// </summary>
        int num = 1;
        private string _videoPath = "pack://SiteOfOrigin:,,,/vid/vid_01.mp4";
        /// <summary>
        /// Extensions are stored without the dot so they can match the last three or four
        /// characters of a file name.
        /// </summary>
        string[] video_type = new string[] { "avi", "mp4", "mkv", "wav", "rmvb" };
        bool play_state = false;
        public Video_Page_01()
        {
            InitializeComponent();
            MediaPlayer.Source = new Uri(_videoPath);
            MediaPlayer.Play();
            play_state = true;
            Play_button_update();
        }

        private void ButtonOpen_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "Video File(*.avi;*.mp4;*.mkv;*.wav;*.rmvb)|*.avi;*.mp4;*.mkv;*.wav;*.rmvb" +
                "|PDF File(*.pdf)|*.pdf|All File(*.*)|*.*";
            if (openFileDialog.ShowDialog() == true)
            {
                // "clip.mp4" matches on its last three characters and "clip.rmvb" on its last
                // four; case is ignored through ToLower.
                if (video_type.Contains(openFileDialog.FileName.Substring(openFileDialog.FileName.Length - 3, 3).ToLower()) ||
                    video_type.Contains(openFileDialog.FileName.Substring(openFileDialog.FileName.Length - 4, 4).ToLower()))
                {
                    _videoPath = openFileDialog.FileName;
                    // The stop handler is reused to load the new path and play it from the start.
                    ButtonStop_Click(sender, e);
                }
                else
                {
                    try
                    {
                        System.Diagnostics.Process.Start(openFileDialog.FileName);
                    }
                    catch
                    {
                        MessageBox.Show("不支持的文件类型", "提示");
                    }
                }
            }
        }

        private void Play_button_update()
        {
            // The label names the action a click will take: pause while playing, play while
            // paused.
            play_text.Text = play_state ? "暂停 " : "播放 ";
            play_check.IsChecked = !play_state;
        }

        private void ButtonPlay_Click(object sender, RoutedEventArgs e)
        {
            if(play_state)
                MediaPlayer.Pause();
            else
            {
                MediaPlayer.Play();
            }
            play_state = !play_state;
            Play_button_update();
        }

        /// <summary>
        /// Reloads the source rather than stopping, so playback restarts from the beginning of the
        /// current video.
        /// </summary>
        private void ButtonStop_Click(object sender, RoutedEventArgs e)
        {
            MediaPlayer.Source = new Uri(_videoPath);
            MediaPlayer.Play();
            play_state = true;
            Play_button_update();
        }

        private void ButtonForward_Click(object sender, RoutedEventArgs e)
        {
            // num is advanced before the file check and undone when the file is missing. For
            // example, at step 3 with no vid_04.mp4, the label reports the last step and num
            // returns to 3.
            string next_path = "pack://SiteOfOrigin:,,,/vid/vid_"+ (++num).ToString().PadLeft(2, '0') + ".mp4";
            // Existence is checked through the relative vid/ path, while playback uses the
            // site-of-origin pack URI.
            if (!File.Exists("vid/vid_" + num.ToString().PadLeft(2, '0') + ".mp4"))
            {
                test.Content= "已经是最后一步";
                num--;
            }
            else
            {
                test.Content = "正在播放第"+num.ToString()+"步";
                this._videoPath = next_path;
                MediaPlayer.Source = new Uri(_videoPath);
                MediaPlayer.Play();
                play_state = true;
                Play_button_update();
            }

        }

        private void ButtonBack_Click(object sender, RoutedEventArgs e)
        {
            // Mirrors the forward handler: at step 1, vid_00.mp4 does not exist, so num goes back
            // to 1 and the label reports the first step.
            string next_path = "pack://SiteOfOrigin:,,,/vid/vid_" + (--num).ToString().PadLeft(2, '0') + ".mp4";
            if (!File.Exists("vid/vid_" + num.ToString().PadLeft(2, '0') + ".mp4"))
            {
                test.Content = "已经是第一步";
                num++;
            }
            else
            {
                test.Content = "正在播放第" + num.ToString() + "步";
                this._videoPath = next_path;
                MediaPlayer.Source = new Uri(_videoPath);
                MediaPlayer.Play();
                play_state = true;
                Play_button_update();
            }
        }

        private void MediaPlayer_MediaOpened(object sender, RoutedEventArgs e)
        {

        }
    }
}

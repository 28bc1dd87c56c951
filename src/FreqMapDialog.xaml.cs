/*
 * Lets the user choose a frequency map and a used size for the font whose hash the constructor
 * receives. Opening the dialog rebuilds the project's FreqMaps list from the maps directory. It
 * then preselects the entry stored for that hash, or else the first map. OK adds or updates that
 * hash's SizedFreqMap and closes the dialog with a true result.
 */
using DiagramDesigner;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace DiagramDesigner {
    /// <summary>
    /// Interaction logic for FreqMapDialog.xaml
    /// </summary>
    public partial class FreqMapDialog : Window {
        string font_hash_val;

        public FreqMapDialog(string hash_val) {
        
            InitializeComponent();
            font_hash_val = hash_val;

            /**************** FILL THE COMBOBOX WITH FREQ MAPS *************/
            string[] freqMaps = Directory.GetFiles(Window1.frequency_maps_dir);
            Window1.curr_project.FreqMaps = new List<FreqMap>();
            foreach(string freqMap in freqMaps){
                // Each map's size is the number on its file's first line, so an empty file or one
                // whose first line is not an integer makes this constructor throw.
                Window1.curr_project.FreqMaps.Add(new FreqMap(freqMap, Path.GetFileNameWithoutExtension(freqMap), Convert.ToInt32(File.ReadLines(freqMap).First())));
            }
            // populate the frequency maps for the combobox
            foreach (FreqMap freqMap in Window1.curr_project.FreqMaps)
                freqMaps_combobox.Items.Add(freqMap.map_name);
                
            //If pair existed use the used size in slider
            if (SizedFreqMap.SizedFreqMapExists(Window1.curr_project.freqMapHashTable, font_hash_val))
            {
                freqMaps_combobox.SelectedValue = SizedFreqMap.GetFreqMapByHash(Window1.curr_project.freqMapHashTable, font_hash_val).map_name;
                freqMap_Slider.Maximum = SizedFreqMap.GetFreqMapByHash(Window1.curr_project.freqMapHashTable, font_hash_val).map_size;
                freqMap_Slider.Value = SizedFreqMap.GetFreqMapByHash(Window1.curr_project.freqMapHashTable, font_hash_val).used_size;
            }
            else
            {
                //some intialization
                freqMaps_combobox.SelectedItem = freqMaps_combobox.Items[0];
                // This relies on the directory holding at least one file, because the first
                // combobox item is read directly.
                freqMap_Slider.Maximum = FreqMap.getFreqMapByName(freqMaps_combobox.Items[0].ToString()).map_size;
                freqMap_Slider.Value = 0;//Font freq map always starts with 0
            }
            
        }

        private void closeWindow(object sender, System.Windows.RoutedEventArgs e)
        {
            Close();
        }
        
        private void dragWindow(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
                DragMove();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e) {
            // add the frequency map to the current project
            FreqMap freqMap = FreqMap.getFreqMapByName(freqMaps_combobox.SelectedValue.ToString());
            if (!SizedFreqMap.SizedFreqMapExists(Window1.curr_project.freqMapHashTable, font_hash_val))
                Window1.curr_project.freqMapHashTable.Add(new SizedFreqMap(freqMap.map_file_name, freqMap.map_name, freqMap.map_size, (int)freqMap_Slider.Value, font_hash_val));
            else
                if (SizedFreqMap.GetFreqMapByHash(Window1.curr_project.freqMapHashTable, font_hash_val).used_size != (int)freqMap_Slider.Value)
                    SizedFreqMap.GetFreqMapByHash(Window1.curr_project.freqMapHashTable, font_hash_val).used_size = (int)freqMap_Slider.Value;
            //Close window
            this.DialogResult = true;
        }

        private void sliderValue_TextBox_Changed(object sender, TextChangedEventArgs e) {
            try {
                // Text that does not parse, such as an empty box, is ignored and the slider keeps
                // its value. A number above the slider's Maximum is clamped to it, so 900 with a
                // maximum of 500 gives 500.
                freqMap_Slider.Value = Convert.ToInt32(sliderValue_TextBox.Text);
            }
            catch (Exception) {
            }
        }

        /// <summary>
        /// The override sits on the window, so rejecting input here blocks it in every text control
        /// of the dialog. Char.IsNumber also accepts characters such as '½', which the text handler
        /// then fails to parse and ignores.
        /// </summary>
        protected override void OnPreviewTextInput(TextCompositionEventArgs e) {
            // e.Text may hold several characters, as from an input method; each must be a digit.
            if (e.Text.All(Char.IsNumber))
                e.Handled = false;
            else
                e.Handled = true;

            base.OnPreviewTextInput(e);
        }
    }
}

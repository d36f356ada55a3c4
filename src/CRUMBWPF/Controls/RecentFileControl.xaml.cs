using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml.Serialization;
using XMLDataTypes;

namespace CRUMBWPF.Controls
{
    /// <summary>
    /// Interaction logic for RecentFileControl.xaml
    /// </summary>
    public partial class RecentFileControl : UserControl
    {
        private OpenDesignDialog odd;
        private string fileName;

        public RecentFileControl(string name, DateTime time, OpenDesignDialog o)
        {
            InitializeComponent();
            fileName = name;
            Name.Content = Path.GetFileNameWithoutExtension(name);
            Modified.Content = "Last Modified: " + time.ToString("MM/dd/yy HH:mm");
            odd = o;

            // The whole save file is deserialized only to get its preview image. FileMode.Open
            // throws if the file is gone.
            // The using block closes the file even when it does not read as SaveData.
            XmlSerializer s = new XmlSerializer(typeof(SaveData));
            SaveData data;
            using (FileStream f = new FileStream(name, FileMode.Open))
            {
                data = (SaveData)s.Deserialize(f);
            }

            PreviewImage.ImageSource = ImageFromBuffer(data.imageData);
        }

        public BitmapImage ImageFromBuffer(Byte[] bytes)
        {
            // Null or empty image data gives no preview instead of a decode error.
            if (bytes == null || bytes.Length == 0) return null;
            var image = new BitmapImage();
            using (var mem = new MemoryStream(bytes))
            {
                mem.Position = 0;
                image.BeginInit();
                image.CreateOptions = BitmapCreateOptions.PreservePixelFormat;
                // OnLoad decodes during EndInit, so the using block can dispose the stream. Freeze
                // then makes the image usable across threads.
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.UriSource = null;
                image.StreamSource = mem;
                image.EndInit();
            }
            image.Freeze();
            return image;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            odd.OpenDesign(fileName);
            odd.Close();
        }
    }
}

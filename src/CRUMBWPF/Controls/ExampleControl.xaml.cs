/*
 * Tile for one bundled example design. The constructor deserializes the embedded XML resource into
 * SaveData only to show its preview image and description. The button copies the raw resource
 * bytes into a named memory-mapped block, sends its size over CRUMB_IPC, resets the title, dirty
 * flag and current file, then closes the open-design dialog.
 */
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml.Serialization;
using System.IO.MemoryMappedFiles;
using System.Windows.Resources;
using System;
using System.Threading.Tasks;

namespace CRUMBWPF.Controls
{
  /// <summary>
  /// Interaction logic for ExampleControl.xaml
  /// </summary>
  public partial class ExampleControl : UserControl
  {
    private string filePath;
    private MemoryMappedFile mmf;
    private MemoryMappedViewStream mmvStream;

    public ExampleControl(string resPath, string desc)
    {
      InitializeComponent();

      filePath = resPath;
      Name.Content = System.IO.Path.GetFileNameWithoutExtension(resPath);

      //Preview Image
      StreamResourceInfo sr = Application.GetResourceStream(new Uri(resPath, UriKind.Relative));
      XmlSerializer serializer = new XmlSerializer(typeof(XMLDataTypes.SaveData));
      XMLDataTypes.SaveData data = (XMLDataTypes.SaveData)serializer.Deserialize(sr.Stream);
      sr.Stream.Dispose();

      PreviewImage.ImageSource = this.ImageFromBuffer(data.imageData);

      //Description
      Description.Text = desc;
    }

    public BitmapImage ImageFromBuffer(Byte[] bytes)
    {
      // Returns null for a null or empty buffer, leaving the preview without an image.
      if (bytes == null || bytes.Length == 0)
      {
        return null;
      }

      BitmapImage image = new BitmapImage();
      using (MemoryStream mem = new MemoryStream(bytes))
      {
        mem.Position = 0;
        image.BeginInit();
        image.CreateOptions = BitmapCreateOptions.PreservePixelFormat;
        // OnLoad decodes the whole image during EndInit, so the stream can be disposed when the
        // using block ends.
        image.CacheOption = BitmapCacheOption.OnLoad;
        image.UriSource = null;
        image.StreamSource = mem;
        image.EndInit();
      }
      // Freezing makes the finished bitmap read-only and usable from any thread.
      image.Freeze();
      return image;
    }

    private void Button_Click(object sender, RoutedEventArgs e)
    {
      // This section loads file contents and replaces the design that's currently open
      StreamResourceInfo sr = Application.GetResourceStream(new Uri(filePath, UriKind.Relative));

      int resSize = (int)sr.Stream.Length;
      byte[] loadData = new byte[resSize];
      sr.Stream.Read(loadData, 0, resSize);
      sr.Stream.Dispose();

      mmf = MemoryMappedFile.CreateNew("ExampleData", resSize);
      mmvStream = mmf.CreateViewStream(0, resSize);

      mmvStream.Seek(0, SeekOrigin.Begin);
      mmvStream.Write(loadData, 0, resSize);

      // The byte count goes in the first text field so the receiver knows how much of
      // "ExampleData" to read.
      CRUMB_IPC.SendData(MessageCode.EXAMPLE, resSize.ToString(), "");
      CRUMB_IPC.SetTitleText(Name.Content.ToString());
      CRUMB_IPC.SetDirty(false);
      CRUMB_IPC.CurrentFile = "";
      MainWindow.inst.Activate();
      OpenDesignDialog.CloseWindow();

      // The mapping is kept for 150 ms so it still exists while the receiving side opens and reads
      // it.
      Task.Factory.StartNew(() =>
      {
        System.Threading.Thread.Sleep(150);
        mmf.Dispose();
        mmvStream.Dispose();
      });
    }
  }
}

/*
 * Links the WPF front end to another process over two named pipes: SendData writes IPCData as XML
 * to the outbound "CRUMB" pipe, and StartReadingAsync reads the inbound "CRUMBIN" pipe one byte at
 * a time. The constructor stores the new instance in the static inst, which every static member
 * reads, so it must run before SendData, SetTitleText, SetDirty or the static properties are used.
 * Each complete inbound message is deserialised and passed to TranslateMessage. TranslateMessage
 * switches on the message code and queues most of its UI work on the application dispatcher.
 * SetTitleText and SetDirty keep the title, the save button and the dirty flag in step.
 */
using System;
using System.Globalization;
using System.IO;
using System.IO.Pipes;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Serialization;
using System.Xml.XPath;
using CRUMBWPF;

public class CRUMB_IPC
{
    /// <summary>
    /// The shared instance that all static members forward to; each new construction replaces it.
    /// </summary>
    private static CRUMB_IPC inst;

    public static string CurrentFile;

    private Interaction interactionType;

    public static Interaction InteractionType 
    {
        get { return inst.interactionType; }
        set { inst.interactionType = value; }
    }

    /// <summary>
    /// The constructor sets this to true, SetTitleText clears it and SetDirty sets it to the value
    /// it is given.
    /// </summary>
    private bool designDirty = false;

    public static bool IsDesignDirty { get { return inst.designDirty; } }

    private StreamReader reader;
    private StreamWriter writer;

    private NamedPipeServerStream pipeOut;
    private NamedPipeServerStream pipeIn;

    /// <summary>
    /// Holds the characters of the message still arriving; it is cleared after each parse attempt
    /// and on disconnect.
    /// </summary>
    private System.Text.StringBuilder dataBuilder = new System.Text.StringBuilder();

    /// <summary>
    /// Kept across the one-byte reads so that a multi-byte UTF-8 character is emitted only once its
    /// last byte arrives; for "é" (two bytes) the first call yields 0 chars and the second yields
    /// 1.
    /// </summary>
    private Decoder utf8Decoder = Encoding.UTF8.GetDecoder();

    private XmlSerializer serializer;

    private IPCData readData;

    /// <summary>
    /// Registers the instance before the pipes open, because messages handled later call static
    /// members that read inst.
    /// </summary>
    public CRUMB_IPC()
    {
        inst = this;
        designDirty = true;
        Initialise();
    }
    /// <summary>
    /// Neither connection wait is awaited, so this returns at once, and the read loop polls
    /// IsConnected until a client connects. The inbound pipe uses message mode, which the
    /// IsMessageComplete check depends on.
    /// </summary>
    public void Initialise()
    {
        pipeOut = new NamedPipeServerStream("CRUMB");
        pipeOut.WaitForConnectionAsync();

        pipeIn = new NamedPipeServerStream("CRUMBIN",PipeDirection.InOut, 1, PipeTransmissionMode.Message,PipeOptions.Asynchronous);
        pipeIn.WaitForConnectionAsync();

        reader = new StreamReader(pipeIn);
        writer = new StreamWriter(pipeOut);

        // The same serializer is used in both directions, so both sides exchange the same IPCData
        // XML shape.
        serializer = new XmlSerializer(typeof(IPCData));

        StartReadingAsync(pipeIn);
    }

    /// <summary>
    /// Reads one byte per call and calls itself again. A buffer left over when the pipe reports a
    /// complete message is deserialised as one IPCData on the next call; one that is not an
    /// IPCData document is dropped, so reading goes on with the next message.
    /// </summary>
    public async Task StartReadingAsync(NamedPipeServerStream pipe)
    {
        // While no client is connected, it waits one second on a pool thread and tries again. This
        // is how both the first connection and a reconnection are picked up.
        if (!pipe.IsConnected)
        {
            await Task.Run(new Action(() => { System.Threading.Thread.Sleep(1000); }));
            await StartReadingAsync(pipe);

            return;
        }

        // The boundary check runs before the next read: once the last byte of a message has been
        // read, IsMessageComplete is true and the builder holds the whole message. An empty
        // builder is never parsed.
        if (pipe.IsMessageComplete && !String.IsNullOrEmpty(dataBuilder.ToString()))
        {
            try
            {
                readData = (IPCData)serializer.Deserialize(new StringReader(dataBuilder.ToString()));

                TranslateMessage(readData);
            }
            catch (InvalidOperationException)
            {
                // XmlSerializer reports malformed XML this way.
            }
            // The builder is cleared whether or not parsing succeeded, so a bad message never
            // becomes the start of the next one.
            dataBuilder.Clear();
        }

        // Reading a single byte means IsMessageComplete is checked after every byte, so a
        // message's end is seen before any byte of the next message is appended.
        int bufferSize = 1;
        byte[] readBuffer = new byte[bufferSize];

        await pipe.ReadAsync(readBuffer, 0, bufferSize).ContinueWith(async t =>
           {
               if (t.IsFaulted || t.Result == 0)
               {
                   // The engine closed its ends or the read failed: the part of a message read so
                   // far is dropped, and both pipes wait for the engine to connect again, which
                   // the IsConnected poll then picks up.
                   dataBuilder.Clear();
                   utf8Decoder.Reset();
                   pipeOut.Disconnect();
                   pipe.Disconnect();
                   _ = pipeOut.WaitForConnectionAsync();
                   _ = pipe.WaitForConnectionAsync();
                   await StartReadingAsync(pipe);
                   return;
               }
               // Two chars is the most one byte can produce: the last byte of a four-byte UTF-8
               // sequence yields a surrogate pair.
               char[] chars = new char[2];
               int charCount = utf8Decoder.GetChars(readBuffer, 0, t.Result, chars, 0);
               dataBuilder.Append(chars, 0, charCount);
               // The next read is started from inside this continuation, which keeps the loop
               // running.
               await StartReadingAsync(pipe);

           }
            );
    }

    /// <summary>
    /// Serialises the data to one XML string, then writes and flushes it so the other side receives
    /// it at once. When the outbound pipe is not connected, the data is dropped without notice.
    /// </summary>
    public static void SendData(IPCData data)
    {
        if(!inst.pipeOut.IsConnected) { return; }
        
        StringWriter stream = new StringWriter();
        inst.serializer.Serialize(stream, data);

        inst.writer.Write(stream.ToString());
        inst.writer.Flush();
    }

    /// <summary>
    /// Builds an IPCData from the code (stored as an int) and the two strings. It sends nothing if
    /// there is no instance, no pipe or no connection.
    /// </summary>
    public static void SendData(MessageCode code, string str = "", string var = "")
    {
        if(inst == null || inst.pipeOut == null) { return; }
        if (!inst.pipeOut.IsConnected)
        {
            return;
        }

        IPCData data = new IPCData()
        {
            msgCode = (int)code,
            stringMsg = str,
            variables = var
        };

        StringWriter stream = new StringWriter();
        inst.serializer.Serialize(stream, data);

        inst.writer.Write(stream.ToString());
        inst.writer.Flush();
    }

    /// <summary>
    /// Codes that need UI work are queued with BeginInvoke so they run on the dispatcher thread.
    /// EEPROMDATA is only logged, and unknown or listed no-op codes are ignored.
    /// </summary>
    private void TranslateMessage(IPCData data)
    {
        switch ((MessageCode)data.msgCode)
        {
            default:
                break;

            case MessageCode.VIEWPORTSETTINGS:
                DisplayViewportSettings(data);
                break;

            case MessageCode.LOADEDFILE:
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() => { SetTitleText(data.stringMsg); }));
                break;

            case MessageCode.DIRTY:
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() => { SetDirty(true); }));
                break;

            case MessageCode.SIMSTATUS:
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() => { MainWindow.UpdateStatusText(data.stringMsg); }));

                break;

            case MessageCode.SIMRUNSTATUS:
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() => { MainWindow.UpdateSimStatus(data.stringMsg); }));

                break;

            case MessageCode.REQUESTSETTINGS:
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() => {
                    // stringMsg holds three numbers in invariant culture followed by a flag, where
                    // "1" means true; for example "0.5,10,0.001,1" gives 0.5, 10, 0.001 and true.
                    var splitString = data.stringMsg.Split(',');
                    MainWindow.OpenSimSettings(double.Parse(splitString[0], CultureInfo.InvariantCulture), double.Parse(splitString[1], CultureInfo.InvariantCulture),
                        double.Parse(splitString[2], CultureInfo.InvariantCulture), splitString[3] == "1");
                }));

                break;

            case MessageCode.UNDO:
                // For both UNDO and REDO, "1" enables the button and any other string disables it.
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() => { MainWindow.UndoButtonEnable(data.stringMsg == "1"); }));
                break;
            case MessageCode.REDO:
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() => { MainWindow.RedoButtonEnable(data.stringMsg == "1"); }));
                break;

            case MessageCode.BOOT:
                // Closes MainWindow.im, makes the main window resizable and responsive to input
                // again, then shows a modal OpenDesignDialog owned by it.
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() => { MainWindow.im.Close();
                    MainWindow.inst.ResizeMode = System.Windows.ResizeMode.CanResize;
                    MainWindow.inst.IsHitTestVisible = true;

                    new OpenDesignDialog(true) { Owner = MainWindow.inst}.ShowDialog();
                }));
                break;

            case MessageCode.SELECT:
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() => { MainWindow.CloseCTW(); }));
                break;
                
            case MessageCode.PROPERTIES:
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() => { MainWindow.PropertiesCTW(data); }));
                break;
            case MessageCode.EEPROMDATA:
                System.Console.WriteLine("Received EEPROM Data");
                break;

            case MessageCode.OPENSCOPE:
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() => { MainWindow.OpenScope(data.stringMsg); }));
                break;

            case MessageCode.SERIAL:
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() => { System.Console.WriteLine(data.stringMsg); SerialMonitorWindow.AddLine(data.stringMsg); }));

                break;

            // These codes have no action in this direction and are ignored.
            case MessageCode.OPENFILE:
            case MessageCode.SAVE:
            case MessageCode.SAVEAS:
            case MessageCode.INTERACTIONTYPE:
            case MessageCode.CREATE:
            case MessageCode.RESET:
            case MessageCode.SCOPETICK:
            case MessageCode.EXAMPLE:
                break;

        }
    }

    /// <summary>
    /// The last title set by SetTitleText; SetDirty reuses it when appending "*".
    /// </summary>
    static string currentTitle;
    private void DisplayViewportSettings(IPCData data)
    {
        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
        {
            MainWindow.ViewSettings = new ViewportSettings(data);
            MainWindow.ViewSettings.Show();
        }));
    }

    /// <summary>
    /// For example, "Design1" gives "CRUMB - Design1". Loading a design clears the dirty flag and
    /// disables saving. It sets UI content, which is why TranslateMessage calls it through the
    /// dispatcher.
    /// </summary>
    public static void SetTitleText(string designName)
    {
        currentTitle = "CRUMB - " + designName;
        MainWindow.TitleLabel.Content = currentTitle ;
        inst.designDirty = false;
        MainWindow.SaveButtonEnable(inst.designDirty);
    }

    /// <summary>
    /// For example, a dirty "CRUMB - Design1" becomes "CRUMB - Design1*". Before any SetTitleText
    /// call currentTitle is null, so the label shows just "*" or an empty string.
    /// </summary>
    public static void SetDirty(bool dirty) 
    { 
        inst.designDirty = dirty;
        MainWindow.TitleLabel.Content = currentTitle + (dirty ? "*" : "");
        MainWindow.SaveButtonEnable(dirty);
    }

    /// <summary>
    /// msgCode carries a MessageCode as an int, so numbers with no matching case fall to the
    /// default branch of TranslateMessage.
    /// </summary>
    [XmlRoot]
    public struct IPCData
    {
        [XmlElement]
        public int msgCode;
        [XmlElement]
        public string variables;
        [XmlElement]
        public string stringMsg;
    }
}

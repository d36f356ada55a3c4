// Stand-in for the simulation engine, a separate program that can't be had here. It simulates
// nothing and draws no viewport: it connects to the front end's pipes as their client, sends BOOT,
// prints every message it gets, answers the ones the front end waits for, holds the memory maps
// the code and hex editors read, and sends each line typed at its console to the front end.
using System;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Text;
using System.Threading;
using System.Xml.Serialization;
using CRUMBWPF;
using XMLDataTypes;

namespace SimEngine
{
    /// <summary>
    /// The XML form of the front end's CRUMB_IPC.IPCData.
    /// </summary>
    [XmlRoot("IPCData")]
    public struct IPCData
    {
        public int msgCode;
        public string variables;
        public string stringMsg;
    }

    static class Program
    {
        private static readonly XmlSerializer messages = new XmlSerializer(typeof(IPCData));
        private static readonly XmlSerializer designs = new XmlSerializer(typeof(SaveData));
        private static readonly object sendLock = new object();
        private static NamedPipeClientStream toFrontEnd;

        /// <summary>
        /// REQUESTSETTINGS' comma form: frequency in Hz, time scale, resistance, "1" for adaptive
        /// timing.
        /// </summary>
        private static string settings = "1000,1,0.001,1";

        /// <summary>
        /// The parts CREATE placed, in order; a design file holds them.
        /// </summary>
        private static SaveData design = new SaveData();

        static void Main(string[] args)
        {
            // MainWindow's control passes "-parentHWND <handle>"; there is no window to parent here.
            Console.WriteLine("Engine stand-in: " + string.Join(" ", args));
            HoldProgram(Encoding.UTF8.GetBytes("void setup() {\n}\n\nvoid loop() {\n}\n"));
            HoldEEPROM(Enumerable.Repeat((byte)0xFF, 2048).ToArray());

            NamedPipeClientStream fromFrontEnd = new NamedPipeClientStream(".", "CRUMB", PipeDirection.In);
            toFrontEnd = new NamedPipeClientStream(".", "CRUMBIN", PipeDirection.Out);
            fromFrontEnd.Connect();
            toFrontEnd.Connect();
            Send(MessageCode.BOOT, "", "");
            Console.WriteLine("Type CODE|text|variables to send a message, e.g. SIMSTATUS|Running or PROPERTIES|Resistor|1000,0.25");

            new Thread(ReadConsole) { IsBackground = true }.Start();
            Read(fromFrontEnd);
        }

        /// <summary>
        /// The Nano's program, for the code editor; its PROPERTIES carry the byte count printed here.
        /// </summary>
        private static void HoldProgram(byte[] program)
        {
            SharedMemory.Write("CodeDataIn", program);
            Console.WriteLine("Nano program in CodeDataIn: " + program.Length + " bytes");
        }

        private static void HoldEEPROM(byte[] eeprom)
        {
            SharedMemory.Write("EEPROMDataIn", eeprom);
            Console.WriteLine("28C16 data in EEPROMDataIn: " + eeprom.Length + " bytes");
        }

        /// <summary>
        /// The front end writes its XML documents to a byte-mode pipe, so a message ends at its
        /// root's end tag. Returns when the front end closes the pipe.
        /// </summary>
        private static void Read(Stream pipe)
        {
            const string end = "</IPCData>";
            Decoder utf8 = Encoding.UTF8.GetDecoder();
            StringBuilder text = new StringBuilder();
            byte[] buffer = new byte[4096];
            char[] chars = new char[Encoding.UTF8.GetMaxCharCount(buffer.Length)];
            int read;
            while ((read = pipe.Read(buffer, 0, buffer.Length)) > 0)
            {
                text.Append(chars, 0, utf8.GetChars(buffer, 0, read, chars, 0));
                int at;
                while ((at = text.ToString().IndexOf(end, StringComparison.Ordinal)) >= 0)
                {
                    string xml = text.ToString(0, at + end.Length);
                    text.Remove(0, at + end.Length);
                    Handle((IPCData)messages.Deserialize(new StringReader(xml)));
                }
            }
            Console.WriteLine("The front end closed the pipe.");
        }

        private static void Handle(IPCData message)
        {
            MessageCode code = (MessageCode)message.msgCode;
            Console.WriteLine("<- " + code + " " + message.stringMsg + " | " + message.variables);
            switch (code)
            {
                case MessageCode.REQUESTSETTINGS:
                    // Empty asks for the settings; the settings window sends them back filled in.
                    if (string.IsNullOrEmpty(message.stringMsg))
                    {
                        Send(MessageCode.REQUESTSETTINGS, settings, "");
                    }
                    else
                    {
                        settings = message.stringMsg;
                    }
                    break;
                case MessageCode.CREATE:
                    design.components.Add(new SaveComponent(design.components.Count, new object[] { message.stringMsg, message.variables }));
                    Send(MessageCode.DIRTY, "", "");
                    break;
                case MessageCode.PROPERTIES:
                    // The code editor sends the Nano's program as the bytes of the "CodeData" map.
                    if (message.stringMsg == "Nano")
                    {
                        HoldProgram(SharedMemory.Read("CodeData", int.Parse(message.variables)));
                    }
                    Send(MessageCode.DIRTY, "", "");
                    break;
                case MessageCode.EEPROMDATA:
                    HoldEEPROM(SharedMemory.Read("EEPROMData", int.Parse(message.stringMsg)));
                    break;
                case MessageCode.SAVE:
                case MessageCode.SAVEAS:
                    using (FileStream file = File.Create(message.stringMsg))
                    {
                        designs.Serialize(file, design);
                    }
                    break;
                case MessageCode.OPENFILE:
                    using (FileStream file = File.OpenRead(message.stringMsg))
                    {
                        Load(file);
                    }
                    break;
                case MessageCode.EXAMPLE:
                    Load(new MemoryStream(SharedMemory.Read("ExampleData", int.Parse(message.stringMsg))));
                    break;
                case MessageCode.NEWDESIGN:
                    design = new SaveData();
                    break;
            }
        }

        private static void Load(Stream file)
        {
            design = (SaveData)designs.Deserialize(file);
            Console.WriteLine("Design read: " + design.components.Count + " parts");
        }

        /// <summary>
        /// A line "CODE|text|variables" goes to the front end; CODE is a MessageCode name or number.
        /// </summary>
        private static void ReadConsole()
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                string[] fields = line.Split('|');
                if (!Enum.TryParse(fields[0].Trim(), true, out MessageCode code))
                {
                    Console.WriteLine("Unknown message code: " + fields[0]);
                    continue;
                }
                Send(code, fields.Length > 1 ? fields[1] : "", fields.Length > 2 ? fields[2] : "");
            }
        }

        /// <summary>
        /// The front end reads "CRUMBIN" in message mode, so each message is one write.
        /// </summary>
        private static void Send(MessageCode code, string text, string variables)
        {
            StringWriter xml = new StringWriter();
            messages.Serialize(xml, new IPCData { msgCode = (int)code, stringMsg = text, variables = variables });
            byte[] bytes = Encoding.UTF8.GetBytes(xml.ToString());
            lock (sendLock)
            {
                toFrontEnd.Write(bytes, 0, bytes.Length);
                toFrontEnd.Flush();
            }
            Console.WriteLine("-> " + code + " " + text + " | " + variables);
        }
    }
}

namespace CRUMBWPF
{
    /// <summary>
    /// The msgCode of an IPCData message. The engine uses the same numbers, so members are only
    /// ever added at the end.
    /// </summary>
    public enum MessageCode
    {
        NEWDESIGN = 0,
        // OpenDesignDialog sends 2 for opening a file.
        OPENFILE = 2,
        SAVE,
        SAVEAS,
        INTERACTIONTYPE,
        CREATE,
        RESET,
        SCOPETICK,
        EXAMPLE,
        VIEWPORTSETTINGS,
        LOADEDFILE,
        DIRTY,
        SIMSTATUS,
        SIMRUNSTATUS,
        REQUESTSETTINGS,
        UNDO,
        REDO,
        BOOT,
        SELECT,
        PROPERTIES,
        EEPROMDATA,
        OPENSCOPE,
        SERIAL
    }

    /// <summary>
    /// The viewport tool; its number travels in INTERACTIONTYPE.
    /// </summary>
    public enum Interaction
    {
        SELECT,
        INTERACT,
        SCOPE
    }

    public enum Component
    {
        BREADBOARD,
        POWERRAIL,
        JUMPERWIRE,
        RESISTOR,
        CAPACITOR,
        INDUCTOR,
        POTENTIOMETER,
        TACTILESWITCH,
        SLIDESWITCH,
        _4BITDIPSWITCH,
        _8BITDIPSWITCH,
        DIODE,
        ZENER,
        TRANSISTOR,
        LED,
        BUZZER,
        _7SEGDISPLAY,
        HD44780,
        DC12,
        IC,
        LABEL,
        NANO,
        ST7735,
        MOSFET,
        SCR,
        SIGNALGEN
    }

    public enum DialogType
    {
        NEWDESIGN,
        QUIT,
        OPENDESIGN
    }
}

namespace Modulus96.Instrument
{
    ///<summary>
    ///Possible run modes of an action
    ///</summary>
    public enum ProtocolCat
    {
        ///<summary>
        ///Only for Factory run.
        ///</summary>
        Factory,
        ///<summary>
        ///This run are going to be stored inside the ProtocolWell of the [obsolet]ProtocolModule.
        ///Analysis should be done afterwards if we need to get results of kind XYZ.
        ///</summary>
        User,
        ///<summary>
        ///This run should immediately perform the calculation and give the desire kind of result.
        ///</summary>
        Service
    }

    public enum OperationType
    {
        // Other names the screens use for the measuring steps. Declared first and left out of the
        // XML, so that a step's type is written (ToString, and in the files) under its own name.
        [System.Xml.Serialization.XmlIgnore]
        AbsMeasure = Absorbance,
        [System.Xml.Serialization.XmlIgnore]
        FluoMeasure = Fluorescence,
        /// <summary>
        /// The explicit values fix each operation's integer code, so reordering or inserting
        /// members would change existing codes.
        /// </summary>
        Absorbance = 0,
        Luminescence = 1,
        Fluorescence = 2,
        Shaking = 3,
        Incubation = 4,
        Dispense = 5,
        UserPrompt = 6
    }

    public enum ShakeIntensities
    {
        Low,
        Medium,
        High,
        Variable
    }
    public enum ShakeTypes
    {
        Linear,
        Orbital
    }

    public enum WellData
    {
        /// <summary>
        /// Values are fixed integers, so a new field should take the next unused number rather than
        /// be inserted.
        /// </summary>
        Label = 0,
        Result = 1,
        Concentration = 2,
        GroupId = 3,
        SampleGroupId = 4,
        GroupIdForASample = 5,
        // Names the Excel report uses for the same fields
        WelllabelsforWritingresults = Label,
        actualresults = Result,
        WellsWithSamples = GroupId,
        Sample = SampleGroupId,
        SampleWells = GroupIdForASample
    }

    public enum ResultMode
    {
        Raw,
        Analysis,
        Graph,
        // Sample group view
        sg,
        CurveFit = Analysis
    }

    public enum InjectorOptions
    {
        /// <summary>
        /// Both single injectors and the combined choice map to 0, 1 and 2.
        /// </summary>
        injector1 = 0,
        injector2 = 1,
        bothInjectors = 2
    }

    public enum PMTState
    {
        Deactivated,
        Activating,
        Activated,
        Unsupported
    }
    /// <summary>
    /// States are listed in the order an instrument moves through from detection to a finished run.
    /// </summary>
    public enum RunState
    {
        NotDetected,
        Initializing,
        Updating,
        UpdateComplete,
        Ready,
        StartingRun,
        Running,
        Finishing,
        RunComplete,
        // The run wizard is open on the screen
        Wizard,
        // Just connected to the instrument, before it reports Ready
        Connected,
        Idle = NotDetected,
        UpdateMode = UpdateComplete,
        STARTUP = StartingRun,
        RUN_IN_PROGRESS = Running,
        UNLOAD = Finishing,
        Complete = RunComplete,
        Completed = RunComplete
    }

    /// <summary>
    /// Run errors set by the program itself. They are negative so that they never meet an
    /// instrument error code; 0 is a good run.
    /// </summary>
    public enum RunError
    {
        Success = 0,
        Unknown = -1,
        UserStop = -2,
        TempMismatch = -3
    }

    /// <summary>
    /// What a well holds in the plate layout; NONE for a well not assigned.
    /// </summary>
    public enum SelectState
    {
        NONE,
        STANDARD,
        UNKNOWN,
        BLANK,
        Measure
    }
    /// <summary>
    /// Reports dispense progress as strokes completed out of the total, for example 3 of 10
    /// strokes.
    /// </summary>
    public delegate void PumpCallback(int currentStroke, int totalStrokes);
}

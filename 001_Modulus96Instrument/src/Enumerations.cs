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
        GroupIdForASample = 5
    }

    public enum ResultMode
    {
        Raw,
        Analysis,
        Graph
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
        Activated
    }
    /// <summary>
    /// States are listed in the order an instrument moves through from detection to a finished run.
    /// </summary>
    public enum RunState
    {
        NotDetected,
        Updating,
        UpdateComplete,
        Ready,
        StartingRun,
        Running,
        RunComplete
    }
    /// <summary>
    /// Reports dispense progress as strokes completed out of the total, for example 3 of 10
    /// strokes.
    /// </summary>
    public delegate void PumpCallback(int currentStroke, int totalStrokes);
}

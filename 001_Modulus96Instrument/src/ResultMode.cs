namespace Modulus96.Instrument
{
	/// <summary>
	/// The status and ProtocolInfo classes both default to Luminescence.
	/// </summary>
	public enum OperationType
	{
		Luminescence, 
		Fluorescence, 
		Absorbance
	}

   public enum ResultMode
   {
		/// <summary>
		/// The values are stored numbers, so keep them as they are; 2 is not used.
		/// </summary>
		active_injector = 0,
		both_injectors = 1,
		dispense_one_injector = 3,
		dispense_both_injectors = 4
   }

   /// <summary>
   /// Fluoro reading options
   /// </summary>
   public enum FluorometerFP
   {
      /// <summary>
      /// None means no fluorometer filter is chosen.
      /// </summary>
      None,
      UV,
      Blue,
      Green,
      Red,
      AFC
   }
   
   public enum ActionOptions
   {
      /// <summary>
      /// Starts at 0, so flush is 1 and purge is 2.
      /// </summary>
      prime=0,
      flush,
      purge
   }
}

/*
 * Carries the name, category, operation type and script index that ProtocolFileManager uses to
 * locate and select protocols. The defaults are Luminescence, the User category and the name
 * "Protocol".
 */
using Modulus96.Instrument;

namespace Modulus96.Instrument
{
	public class ProtocolInfo
	{
		private OperationType operationType;
		
		private int protocolIndex;
		
		private ProtocolCat category = ProtocolCat.User;
		
		private string protName = "Protocol";

		public ProtocolInfo()
		{
			OperationType = OperationType.Luminescence;
			Category = ProtocolCat.User;
		}

		/// <summary>
		/// Not validated here; GetProtocol rejects an out-of-range value.
		/// </summary>
		public int ProtocolIndex
		{
			get {return protocolIndex;}
			set {protocolIndex = value;}
		}

		public string Name
		{
			get {return protName;}
			set {protName = value;}
		}

		public OperationType OperationType
		{
			get {return operationType;}
			set {operationType = value;}
		}

		public ProtocolCat Category
		{
			get {return category;}
			set {category = value;}
		}
	}
}

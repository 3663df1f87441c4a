/*
 * Decodes one packed trip value into a trip code and slot, and builds its caption from a shared
 * code-to-text table.
 */
using System.Collections.Generic;
using FenveZa.CommsServer;

namespace FenveZa.ElreVia.Comms.Trips
{
	internal class IoTrip : IBasicTrip
	{
		private readonly Dictionary<int, string> _tripsStringDictionary;

		public int Slot { get; private set; }
		
		public IoTrip(int number, ParameterValue value, Dictionary<int, string> tripsStringDictionary)
		{
			_tripsStringDictionary = tripsStringDictionary;
			TripNumber = number;
			// Low 16 bits give the code and the top byte gives the slot: 0x03018005 yields TripId
			// 0x8005 and Slot 3.
			TripId = (short)value.UINTData & 0xFFFF;
			Slot = (int) value.UINTData >> 24;
		}

		public int TripNumber { get; private set; }
		public int TripId { get; private set; }
		public string Caption
		{
			get
			{
				if (!_tripsStringDictionary.ContainsKey(TripId))
					return "Unknown trip";

				return string.Format(_tripsStringDictionary[TripId], Slot);
			} 
		}
	}
}

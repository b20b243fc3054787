/*
 * Declares the queries over loaded result data. Each query is addressed by a protocol id and, for
 * group and well lookups, also by a group id, sample group id, well label or read number.
 * ReadResultFile takes a file name and returns an int. Most other members return the requested
 * value as a string; a few return a number, a boolean or a string array. Nothing here fixes the
 * range of the ids, so implementations decide how they map to stored protocols.
 */
using System;

namespace Modulus96.Instrument
{
	public interface ICOMProtocol 
	{
		bool AreBothInjectorsSelected(int protocolId);
		/// <summary>
		/// ProtocolCount is the only member with a setter, so callers can change the count
		/// directly.
		/// </summary>
		int ProtocolCount { get; set; }
		int ReadResultFile(string filename);
		string GetAbsDetails(int protocolId);
		string GetAvgMaxMinPerWell(int protocolId, string groupId);
		string GetAvgRawData(int protocolId, string groupId, string sampleGroupId);
		string GetCoeff(int protocolId, int index, int coeffNum);
		int GetCoeffCount(int protocolId);
		string GetConcentration(int protocolId, string groupId, bool standard, bool dilution);
		string GetCurveFit(int protocolId);
		string GetCV(int protocolId, string groupId);
		string GetDispenseDetails(int protocolId);
		string GetExperimentNotes();
		string GetExtCoeff(int protocolId, string groupId);
		string GetFluoDetails(int protocolId);
		string GetGroupEC50(int protocolId, string groupId);
		string GetGroupId(int protocolId, string sampleGroupId);
		/// <summary>
		/// GetGroupsForASample and GetWellData also take a WellData argument, along with an untyped
		/// first parameter that is passed as object.
		/// </summary>
		string[] GetGroupsForASample(object a, int protocolId, WellData wellData, string sampleGroupId);
		string GetIncuabtionDetails(int protocolId);
		string GetIndividualWellConcentration(int protocolId, string label, int readNumber);
		string GetIndividualWellData(int protocolId, string label, int readNumber);
		string GetIndividualWellEC50(int protocolId, string label);
		string GetIndividualWellGroupId(int protocolId, string label);
		string GetIndividualWellMaxMinDiff(int protocolId, string label);
		string GetIndividualWellSampleGroupId(int protocolId, string label);
		string GetLumiDetails(int protocolId);
		int GetNumberOfWells(int protocolId);
		string GetPathLen(int protocolId, string groupId);
		int GetPlateCols(int protocolId);
		int GetPlateRows(int protocolId);
		string GetProtocolName(int protocolId);
		string GetProtocolStartTime(int protocolId, int index);
		string GetProtocolType(int protocolId);
		string GetR2Value(int protocolId, int index);
		int GetRepeats(int protocolId);
		/// <summary>
		/// GetSampleGroupId is overloaded: one form looks up by group id, the other by integer
		/// index.
		/// </summary>
		string GetSampleGroupId(int protocolId, string groupId);
		string GetSampleGroupId(int protocolId, int index);
		string GetShakingDetails(int protocolId);
		string GetSignalBlankRatio(int protocolId, string groupId);
		string[] GetStartTime(int protocolId, int readNumber);
		/// <summary>
		/// GetStdDev and GetTemperature return float, unlike the string returned by most getters.
		/// </summary>
		float GetStdDev(int protocolId, string groupId);
		string GetStdError(int protocolId, int index);
		float GetTemperature(int protocolId);
		int GetTime(int protocolId);
		string GetUnits(int protocolId);
		string GetWaveLength(int protocolId, int index);
		int GetWaveLengthCount(int protocolId);
		int GetWellCount(int protocolId);
		/// <summary>
		/// Besides the read number and WellData, GetWellData takes a noDups flag.
		/// </summary>
		string[] GetWellData(System.Object a, int protocolId, int readNumber, WellData wellData, bool noDups);
		string[] GetWellSubGroup(System.Object a, int protocolId, string groupId, string sampleGroupId);
		bool IsKinetics(int protocolId);
		bool IsOutlier(int protocolId, string label);
		bool IsScanning(int protocolId);
		bool IsUnknown(int protocolId, string groupId);
		void LoadProperties();
		bool ProtocolHasAnalysis(int protocolId);
	}
}

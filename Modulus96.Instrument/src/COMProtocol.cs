using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using Modulus;
using System.Windows.Forms;
using UIControls;
using DeviceDriver;
namespace Modulus96.Instrument
{
	/// <summary>
	/// Retrieves protocol related information from ResultFile.xml for use in the Viewer software
	/// </summary>
	[ProgId("Modulus96.Instrument.COMProtocol")]	
	[ClassInterface(ClassInterfaceType.None)]
	[Guid("F6FEE602-5236-467a-8859-BB5C3E20DBDC")]
	public class COMProtocol : ICOMProtocol
	{

		private int wellCount;
		private int wellRepeats;
		private float temperature;
		private int time;
		private int numberOfWells;
		private int plateCols;
		private int plateRows;
		private string name;
		private string experimentNotes;
		private int protocolCount;
		public int ProtocolCount
		{
			get{return protocolCount;}
			set{protocolCount = value;}	
		}


		/// <summary>
		/// Protocol List retrieved from results file
		/// </summary>
		internal List<ProtocolSerializable> pList = new List<ProtocolSerializable>();



		/// <summary>
		/// Constructor
		/// </summary>
		public COMProtocol()
		{            
		}

		/// <summary>
		/// Load the well data from the result file
		/// </summary>
		/// <param name="filename"></param>
		/// <returns>returns 0 sucessful -1 unsuccessful result</returns>
		public int ReadResultFile(string filename)
		{
			int success=0;
			try
			{
				// The protocol list is passed by reference, so a successful read replaces the list
				// in place. ProtocolCount is updated only after deserialization succeeds.
				XMLUtility.DeserializeData(filename,ref this.pList);
				this.LoadProperties();
			}
			catch(Exception e)
			{
				// Failure is reported with a modal message box and the method returns -1. COM
				// callers must check the return value, because no exception reaches them.
				MessageBox.Show("Error reading file\n" + e.Message,"Unable to read data file",MessageBoxButtons.OK,MessageBoxIcon.Error,MessageBoxDefaultButton.Button1);
				success=-1;
			}
			return success;
		}
		public string GetIndividualWellSampleGroupId(int protocolId, string label)
		{
			string individualWellGroupId="";
			if(pList.Count>0 && protocolId<pList.Count)
			{
				foreach(WellDetails wd in pList[protocolId].WellList)
				{
					if(wd.WellLabel.Equals(label) && wd.IsAssigned==true)
					{
						// The combined id is up to three characters of the sample group, then up
						// to three of the replicate group. A sample group shorter than three
						// characters gets a "-" separator. Example: "S1" and "STD01" give
						// "S1-STD".
						individualWellGroupId=wd.SampleGroupId.Length>2?wd.SampleGroupId.Substring(0,3):wd.SampleGroupId+"-";
						individualWellGroupId+=wd.StandardReplicateGroupId.Length>2?wd.StandardReplicateGroupId.Substring(0,3):wd.StandardReplicateGroupId;
						break;
					}
				}
			}
			return individualWellGroupId;
		}

		public string GetIndividualWellEC50(int protocolId, string label)
		{
			string ec50="";
			if(pList.Count>0 && protocolId<pList.Count)
			{
				foreach(WellDetails wd in pList[protocolId].WellList)
				{
					if(wd.WellLabel.Equals(label) && wd.IsAssigned==true)
					{
						ec50=wd.EC50Value.ToString();
						break;
					}
				}
			}
			return ec50;
		}

		public string GetIndividualWellMaxMinDiff(int protocolId, string label)
		{
			string maxMinDiff="";
			if(pList.Count>0 && protocolId<pList.Count)
			{
				foreach(WellDetails wd in pList[protocolId].WellList)
				{
					if(wd.WellLabel.Equals(label) && wd.IsAssigned==true)
					{
						maxMinDiff=wd.MaxMinDiff.ToString();
						break;
					}
				}
			}
			return maxMinDiff;
		}
		public string GetAvgMaxMinPerWell(int protocolId,string groupId)
		{
			string avgMaxMinDiff="";
			if(pList.Count>0 && protocolId<pList.Count && pList[protocolId].WellList.Count>0)
			{
				foreach(WellDetails wd in pList[protocolId].WellList)
				{
					if(wd.StandardReplicateGroupId.Equals(groupId))
					{
						avgMaxMinDiff=wd.MaxMinDiff.ToString();
						break;
					}
				}
			}
			return avgMaxMinDiff;
		}

		public string GetIndividualWellGroupId(int protocolId, string label)
		{
			string individualWellGroupId="";
			if(pList.Count>0 && protocolId<pList.Count)
			{
				foreach(WellDetails wd in pList[protocolId].WellList)
				{
					if(wd.WellLabel.Equals(label))
					{
						individualWellGroupId=wd.StandardReplicateGroupId;
						break;
					}
				}
			}
			return individualWellGroupId;
		}

		public bool IsOutlier(int protocolId, string label)
		{
			bool isOutlier=false;
			if(pList.Count>0 && protocolId < pList.Count)
			{
				foreach(WellDetails wd in pList[protocolId].WellList)
				{
					if(wd.WellLabel.Equals(label))
					{
						isOutlier=wd.IsOutlier;
						break;
					}
				}
			}
			return isOutlier;
		}

		public bool IsUnknown(int protocolId, string groupId)
		{
			bool isUnknown=false;
			if(pList.Count>0 && protocolId < pList.Count)
			{
				foreach(WellDetails wd in pList[protocolId].WellList)
				{
					if(wd.StandardReplicateGroupId==groupId)
					{
						if(wd.SelectState==SelectState.UNKNOWN)
						{
							// Only the first well with a matching group decides the result. Later
							// wells in the same group are never looked at.
							isUnknown=true;
							break;
						}
						else
						{
							break;
						}
					}
				}
			}
			return isUnknown;
		}
		public bool ProtocolHasAnalysis(int protocolId)
		{
			bool bAnalysis=false;
			if(pList.Count>0 && protocolId<pList.Count)
			{
				foreach(WellDetails wd in pList[protocolId].WellList)
				{
					if(wd.IsAssigned==true)
					{
						bAnalysis=true;
						break;
					}
				}
			}
			return bAnalysis;
		}
		public string GetIndividualWellConcentration(int protocolId, string label, int readNumber)
		{
			string individualWellConc="";
			string type="";
			double maxValue=0;
			double dResult=0;
			type = GetProtocolType(protocolId);
			
			// Readings at or above these limits are shown as "SAT". Absorbance and fluorescence
			// use 1e8 and luminescence uses 1e26. Other types keep maxValue at 0, so any
			// non-negative result shows as "SAT".
			if (type == "Absorbance" || type == "Fluorescence") 
			{
				maxValue = 1e+08;
			}
			else if (type == "Luminescence") 
			{
				maxValue = 1e+26;
			}
			if(pList.Count>0 && protocolId<pList.Count)
			{
				foreach(WellDetails wd in pList[protocolId].WellList)
				{
					if(wd.WellLabel.Equals(label))
					{
						// A readNumber beyond the stored Result or AnalyzedValue entries returns
						// an empty string.
						if (wd.Result.Count <= readNumber || wd.AnalyzedValue.Count <= readNumber)
						{
							break;
						}
						dResult = Convert.ToDouble(wd.Result[readNumber]);
						if (dResult >= maxValue) 
						{
							individualWellConc="SAT";
							break;
						}
						// A stored analysed value of -999 marks a well with no computed
						// concentration and is shown as "n/a". The saturation check runs first, so
						// a saturated well shows "SAT" even when no value was analysed.
						if (Convert.ToSingle(wd.AnalyzedValue[readNumber]) == -999f) 
						{
							individualWellConc = "n/a";
							break;
						}
						else if (wd.SelectState == SelectState.STANDARD) 
						{
							individualWellConc=wd.ConcDil.ToString();
							break;
						}
						else  if(wd.SelectState == SelectState.UNKNOWN)
						{
							individualWellConc=wd.AnalyzedValue[readNumber].ToString();
							break;

						}
						else
						{
							break;
						}
					}
				}
			}
			return individualWellConc;
		}

		/// <summary>
		/// Retrieves the well data from readfile.xml for use in data grid
		/// </summary>
		/// <param name="a">dummy variable</param>
		/// <param name="protocolId">protocol selected</param>
		/// <param name="readNumber">readnumber for which the data is required</param>
		/// <param name="wellData">which data within the well is required</param>
		/// <param name="noDups">this flag tells the method to return the groups list without duplicates</param>
		/// <returns>returns the well data in array</returns>
		public string[] GetWellData(object a,int protocolId, int readNumber, WellData wellData, bool noDups)
		{
			// The object parameter exists only to match the delegate signature. Its incoming value
			// is ignored, and it is reused to hold the result before the cast back.
			a = GetWellData(protocolId, readNumber, wellData, noDups,"");

			return (string[])a;
		}
		/// <summary>
		/// Retrieves the well data from readfile.xml for use in data grid
		/// </summary>
		/// <param name="a">dummy variable</param>
		/// <param name="protocolId">protocol selected</param>
		/// <param name="wellData">which data within the well is required</param>
		/// <param name="sampleGroupId">sample group for which the group id list is required</param>
		/// <returns>returns the group ids for a particular sample as an array</returns>
		public string[] GetGroupsForASample(object a, int protocolId, WellData wellData, string sampleGroupId)
		{
			a= GetWellData(protocolId,0,wellData,true,sampleGroupId);
			return (string[])a;
		}
		/// <summary>
		/// Retrieves the well data from readfile.xml for use in data grid
		/// </summary>
		/// <param name="protocolId">protocol selected</param>
		/// <param name="readNumber">readnumber for which the data is required</param>
		/// <param name="wellData">which data within the well is required</param>
		/// <param name="noDups">this flag tells the method to return the groups without duplicates</param>
		/// <returns>returns the well data in array</returns>
		private string[] GetWellData(int protocolId, int readNumber, WellData wellData, bool noDups, string sampleGroupId)
		{
			int index=0;
			string groupId="";
			string type="";
			double dResult=0;
			
			type = GetProtocolType(protocolId);
			// GetWellCount writes the shared wellCount field. For an out-of-range protocolId it
			// returns whatever was stored by the previous call.
			wellCount = GetWellCount(protocolId);

			// The array is sized to the well count, but only the first index slots are filled.
			// Wells that are skipped or filtered out leave null entries at the end, and callers
			// must allow for them.
			string[] wellDetails=new string[wellCount];
			if(protocolId<pList.Count)
			{

				foreach(WellDetails wd in pList[protocolId].WellList)
				{
					switch(wellData)
					{
							//get the label
						case WellData.Label:
							if(wd.Result.Count>readNumber)
							{
								wellDetails[index++]=wd.WellLabel.ToString();
							}
							break;
							//get the result
						case WellData.Result:

							if(type=="Absorbance")
							{
								ArrayList odList=wd.OD;
								// look for a result for this well and read
								bool odListItemExists=false;
								int odListItemIndex=readNumber;
								// if its  a multi wavelength read then check twice
								if(pList[protocolId].WaveLengthCount[0]==2)
								{
									// For a dual-wavelength read, read numbers below RunCount are
									// taken as first-wavelength reads and index OD directly at
									// readNumber.
									if(readNumber<pList[protocolId].RunCount)
									{
										if(odList.Count>(readNumber*2))
											// if its the first readnumber try result[wellrun]
											odListItemExists=true;
									}
									else
									{
										// Read numbers at or above RunCount address the second
										// wavelength, so they are rebased to start from zero
										// before the reverse index is worked out.
										odListItemIndex=readNumber-pList[protocolId].RunCount;
										int nTemp=odListItemIndex*2+1;
										// if its not the first readnumber then try result[wellrun*2+1]
										if(odList.Count>nTemp)
										{
											// calculate the revers index
											int mId=(odList.Count-1)/2;
											// Dual-wavelength OD lists hold the second-wavelength
											// reads in reverse order. Example: OD.Count 7 gives
											// mId 3; readNumber = RunCount + 1 gives
											// odListItemIndex 1 and nTemp 3, so the index becomes
											// 3 - 1 + 3 = 5.
											odListItemIndex=mId-odListItemIndex+nTemp;
											odListItemExists=true;
										}
									}
								}
								else
								{
									odListItemExists=(wd.OD.Count>readNumber);
								}

								if(odListItemExists==true)
								{
									dResult=Convert.ToDouble(wd.OD[odListItemIndex]);
									wellDetails[index++]=dResult>=1e+08?"SAT":wd.OD[odListItemIndex].ToString();
								}
							}
							else if(type=="Luminescence")
							{
								if(wd.Result.Count > readNumber)
								{
									dResult = Convert.ToDouble(wd.Result[readNumber]);
									wellDetails[index++] = (dResult >= 1e+26)? "SAT" : wd.Result[readNumber].ToString();
								}
							}
							else if(type=="Fluorescence")
							{
								if(wd.Result.Count > readNumber)
								{
									dResult = Convert.ToDouble(wd.Result[readNumber]);
									wellDetails[index++] = (dResult >= 1e+08)? "SAT" : wd.Result[readNumber].ToString();
								}
							}
							break;
							//get the concentration
						case WellData.Concentration:
							if(wd.SelectState==SelectState.STANDARD)
							{
								wellDetails[index++]=wd.ConcDil.ToString();
							}
							else if(wd.SelectState==SelectState.UNKNOWN)
							{
								if (wd.AnalyzedValue.Count>readNumber)
								{
									wellDetails[index++]=wd.AnalyzedValue[readNumber].ToString();
								}
							}
							else if(wd.SelectState==SelectState.BLANK)
							{
								wellDetails[index++]="Blank";
							}
							break;

							//get the groupId
						case WellData.GroupId:
							if(noDups)
							{
								// Empty group ids are skipped so that de-duplicated lists contain
								// only assigned groups.
								if(!wd.StandardReplicateGroupId.Equals("") && VerifyGroupId(wd.StandardReplicateGroupId,wellDetails))
								{
									wellDetails[index++]=wd.StandardReplicateGroupId;
								}
							}
							else
							{
								// Without de-duplication, ids are cut to three characters, and
								// every well adds an entry even when the id is empty.
								groupId=wd.StandardReplicateGroupId.Length>2?wd.StandardReplicateGroupId.Substring(0,3):wd.StandardReplicateGroupId;
								wellDetails[index++]=groupId;
							}
							break;

							//get the sample group
						case WellData.SampleGroupId:
							if(noDups)
							{
								if(!wd.SampleGroupId.Equals("") && VerifyGroupId(wd.SampleGroupId,wellDetails))
								{
									wellDetails[index++]=wd.SampleGroupId;
								}
							}
							else
							{
								groupId=wd.SampleGroupId.Length>2?wd.SampleGroupId.Substring(0,3):wd.SampleGroupId;
								wellDetails[index++]=groupId;
							}
							break;
							// get the replicate group for the given sample group
						case WellData.GroupIdForASample:
							if(noDups)
							{
								if(wd.SampleGroupId.Equals(sampleGroupId) && !wd.StandardReplicateGroupId.Equals("") && VerifyGroupId(wd.StandardReplicateGroupId,wellDetails))
								{
									wellDetails[index++]=wd.StandardReplicateGroupId;
								}
							}
							else if(wd.SampleGroupId.Equals(sampleGroupId))
							{
								groupId=wd.StandardReplicateGroupId.Length>2?wd.StandardReplicateGroupId.Substring(0,3):wd.StandardReplicateGroupId;
								wellDetails[index++]=groupId;
							}
							break;
					}
					
				}
				if(noDups)
				{
					// Sorting moves the non-null group ids to the front. VerifyGroupId has already
					// dropped duplicates, so after the sort only the leading entries are
					// meaningful.
					SortArray(wellDetails,false);
				}
			}
			return wellDetails;
		}
		/// <summary>
		/// Checks whether the group id passed is present in the arr parameter
		/// </summary>
		/// <param name="groupId"></param>
		/// <param name="arr"></param>
		/// <returns>true if the group id doesnt exist in the passed in array</returns>
		private bool VerifyGroupId(string groupId,string[] arr)
		{
			for(int i=0;i<arr.Length;i++)
			{
				if(arr[i]!=null && arr[i].Equals(groupId))
				{
					return false;
				}
			}
			return true;
		}
		/// <summary>
		/// Sorts the array
		/// </summary>
		/// <param name="arr">array containing the group ids</param>
		/// <param name="isSubGroup">flag to determine if its a subgroup</param>
		private void SortArray(string[] arr,bool isSubGroup)
		{
			// Null slots are dropped before sorting. Non-null values are copied back from index 0,
			// and the trailing slots keep their earlier contents.
			ArrayList thearray = new ArrayList();
			bool isBlank=false;
			foreach(string i in arr)
			{
				if(i!=null)
				{
					thearray.Add(i);
					if(i=="blank")
					{
						isBlank=true;
					}

				}
			}
			// GroupComparer is used only for group lists that contain "blank". Subgroup lists of
			// well labels always use the default string ordering.
			if(isBlank && !isSubGroup)
			{
				thearray.Sort(new GroupComparer());
			}
			else
			{
				thearray.Sort();
			}
			int cnt=0;

			foreach(string s in thearray)
			{
				arr[cnt++]=s;
			}
		}
		/// <summary>
		/// Get a well subgroup
		/// </summary>
		/// <param name="a">Dummy Variable needed for the delegate type</param>
		/// <param name="protocolId">Selected Protocol</param>
		/// <param name="groupId">Well Group Id</param>
		/// <param name="sampleGroupId">Well Sample Group Id</param>
		/// <returns>List of Well Subgroups</returns>
		public string[] GetWellSubGroup(object a,int protocolId,string groupId, string sampleGroupId)
		{
			a=GetWellSubGroup(protocolId,groupId,sampleGroupId);
			return (string[])a;
		}
		/// <summary>
		/// Get a well subgroup
		/// </summary>
		/// <param name="protocolId">Selected Protocol</param>
		/// <param name="groupId">Well Group Id</param>
		/// <param name="sampleGroupId">Well Sample Group Id</param>
		/// <returns>List of Well Subgroups</returns>
		private string[] GetWellSubGroup(int protocolId,string groupId, string sampleGroupId)
		{
			int index=0;
			wellCount = GetWellCount(protocolId);
			string[] subGroup=new string[wellCount];
			if(protocolId<pList.Count)
			{
				foreach(WellDetails wd in pList[protocolId].WellList)
				{
					// An empty sampleGroupId means matching on the replicate group alone.
					// Otherwise both ids must match.
					if(!sampleGroupId.Equals(""))
					{
						//need to check if radiobutton GroupID is checked in that case need to check on sample id also
						if(wd.StandardReplicateGroupId.Equals(groupId) && wd.SampleGroupId==sampleGroupId)
						{
							subGroup[index++]=wd.WellLabel;
						}
					}
						// in this case whether it is checked or not it has to be done by group id only
					else if(wd.StandardReplicateGroupId.Equals(groupId))
					{
						subGroup[index++]=wd.WellLabel;
					}

				}
				SortArray(subGroup,true);
			}
			return subGroup;
		}
		/// <summary>
		/// Get the Well group id for a particular Well sample group id
		/// </summary>
		/// <param name="protocolId">Selected Protocol</param>
		/// <param name="groupId">Well Group Id</param>
		/// <returns>Well sample group id</returns>
		public string GetSampleGroupId(int protocolId,string groupId)
		{
			string sampleGroupId="";
			if(pList.Count>0 && protocolId<pList.Count && pList[protocolId].WellList.Count>0)
			{
				foreach(WellDetails wd in pList[protocolId].WellList)
				{
					if(wd.StandardReplicateGroupId.Equals(groupId))
					{
						sampleGroupId=wd.SampleGroupId;
						break;
					}
				}
			}
			return sampleGroupId;
		}
		/// <summary>
		/// Get the well standard group id for the a particular sample group id
		/// </summary>
		/// <param name="protocolId">Selected Protocol</param>
		/// <param name="sampleGroupId">Sample Group Id</param>
		/// <returns>Well Group Id</returns>
		public string GetGroupId(int protocolId,string sampleGroupId)
		{
			string groupId="";
			if(pList.Count>0 && protocolId<pList.Count && pList[protocolId].WellList.Count>0)
			{
				foreach(WellDetails wd in pList[protocolId].WellList)
				{
					if(wd.SampleGroupId.Equals(sampleGroupId))
					{
						groupId=wd.StandardReplicateGroupId;
						break;
					}
				}
			}
			return groupId;
		}
		/// <summary>
		/// Gets the units to be used for the analyte concentration
		/// </summary>
		/// <param name="protocolId">Selected Protocol</param>
		/// <returns>Units</returns>
		public string GetUnits(int protocolId)
		{

			string units="";
			if(pList.Count>0 && protocolId<pList.Count)
			{
				units = pList[protocolId].Units;
			}
			return units;
		}
		/// <summary>
		/// Gets the coeffficient value
		/// </summary>
		/// <param name="protocolId">Selected Protocol</param>
		/// <param name="index">Readnumber</param>
		/// <returns>coefficient for a particular readnumber</returns>
		public string GetR2Value(int protocolId, int index)
		{
			string r2Value="";
			if(pList.Count>0 && protocolId<pList.Count && index <pList[protocolId].r2Value.Count)
			{
				r2Value=pList[protocolId].r2Value[index].ToString();
			}
			return r2Value;
		}
		/// <summary>
		/// Gets the start time
		/// </summary>
		/// <param name="protocolId">Selected Protocol</param>
		/// <param name="index">Readnumber</param>
		/// <returns>Start time for the particular readnumber</returns>
		public string GetProtocolStartTime(int protocolId, int index)
		{
			string startTime="";
			if(pList.Count>0 && protocolId<pList.Count && index < pList[protocolId].StartTimes.Count)
			{
				startTime=pList[protocolId].StartTimes[index].ToString();
			}
			return startTime;
		}
		/// <summary>
		/// Get the standard deviation
		/// </summary>
		/// <param name="protocolId">Selected Protocol</param>
		/// <param name="index">Readnumber</param>
		/// <returns>checks the CFStdDev</returns>
		public string GetStdError(int protocolId, int index)
		{
			string stderr="";
			if(pList.Count>0 && protocolId<pList.Count && index < pList[protocolId].CFStdDev.Count)
			{
				stderr=pList[protocolId].CFStdDev[index].ToString();
			}
			return stderr;
		}
		/// <summary>
		/// Gets the sample group id
		/// </summary>
		/// <param name="protocolId">Selected Protocol</param>
		/// <param name="index">Readnumber</param>
		/// <returns>Sample Group Id</returns>
		public string GetSampleGroupId(int protocolId, int index)
		{
			string sampleGrpId="";
			if(pList.Count>0 && protocolId<pList.Count && index < pList[protocolId].DoseResponseGroupID.Count)
			{
				sampleGrpId=pList[protocolId].DoseResponseGroupID[index].ToString();
			}
			return sampleGrpId;
		}
		/// <summary>
		/// Gets the particular coefficient
		/// </summary>
		/// <param name="protocolId">Selected Protocol</param>
		/// <param name="index">Read Number</param>
		/// <param name="coeffNum">Coefficient Number</param>
		/// <returns>the particular coefficient</returns>
		public string GetCoeff(int protocolId, int index,int coeffNum)
		{
			string coeff="";
			if(pList.Count>0 && protocolId<pList.Count)
			{
				if(index==-1)
				{
					if(pList[protocolId].CFCoeff.Count>coeffNum)
					{
						// With index -1, CFCoeff is treated as one flat list of coefficients. The
						// element type of the last entry decides between this case and the
						// per-read ArrayList case below.
						Type t=pList[protocolId].CFCoeff[pList[protocolId].CFCoeff.Count-1].GetType();
						if(t.ToString()=="System.Double")
						{
							coeff=pList[protocolId].CFCoeff[coeffNum].ToString();
						}
					}
				}
				else if(index>=0 && pList[protocolId].CFCoeff.Count>0 && index < pList[protocolId].CFCoeff.Count)
				{
					ArrayList coeffArr=new ArrayList();
					// The cast expects each entry to be a per-read ArrayList of coefficients. A
					// flat list of doubles would throw here.
					coeffArr=(ArrayList)pList[protocolId].CFCoeff[index];
					if(coeffArr.Count>coeffNum)
					{
						coeff=coeffArr[coeffNum].ToString();
					}
				}
			}
			return coeff;
		}
		/// <summary>
		/// Gets the coefficient count
		/// </summary>
		/// <param name="protocolId">Selected Protocol</param>
		/// <returns>int</returns>
		public int GetCoeffCount(int protocolId)
		{
			int coeffCount=0;
			if(pList.Count>0 && protocolId<pList.Count)
			{
				coeffCount=pList[protocolId].CFCoeff.Count;
			}
			return coeffCount;
		}
		/// <summary>
		/// CHecks to see if one protocol is of kinetic type
		/// </summary>
		/// <param name="protocolId">Selected Protocol</param>
		/// <returns>Checks the Kinetics property</returns>
		public bool IsKinetics(int protocolId)
		{
			bool isKinetics=false;
			if(pList.Count>0 && protocolId<pList.Count)
			{
				isKinetics=pList[protocolId].Kinetics;
			}
			return isKinetics;
		}
		/// <summary>
		/// Gets the group ec50
		/// </summary>
		/// <param name="protocolId">Selected Protocol</param>
		/// <param name="groupId">Well Sample Group Id</param>
		/// <returns>Well EC50</returns>
		public string GetGroupEC50(int protocolId,string groupId)
		{
			string ec50 = "";
			if(pList.Count>0 && protocolId<pList.Count)
			{
				foreach(WellDetails wd in pList[protocolId].WellList)
				{
					if(wd.SampleGroupId.Equals(groupId))
					{
						ec50=wd.EC50Value.ToString();
						break;
					}
				}
			}
			return ec50;
		}
		/// <summary>
		/// Gets the average raw data
		/// </summary>
		/// <param name="protocolId">Selected Protocol</param>
		/// <param name="groupId">Well Group ID</param>
		/// <param name="sampleGroupId">Well Sample Id</param>
		/// <returns>The average raw data for the group id and sample group id passed</returns>
		public string GetAvgRawData(int protocolId, string groupId, string sampleGroupId)
		{
			string avgRawData="";
			if(pList.Count>0 && protocolId<pList.Count && pList[protocolId].WellList.Count>0)
			{
				foreach(WellDetails wd in pList[protocolId].WellList)
				{
					if(sampleGroupId=="")
					{
						if(wd.StandardReplicateGroupId.Equals(groupId))
						{
							float temp=wd.AvgRawData;
							avgRawData=temp.ToString();
							break;
						}
					}
					else 
						if(wd.StandardReplicateGroupId.Equals(groupId) && wd.SampleGroupId.Equals(sampleGroupId))
					{
						avgRawData=wd.AvgRawData.ToString();
						break;
					}
				}
			}
			return avgRawData;
		}
		/// <summary>
		/// Gets the standard deviation
		/// </summary>
		/// <param name="protocolId">Selected Protocol</param>
		/// <param name="groupId">Well Group ID</param>
		/// <returns>The standard deviation for the group id passed</returns>
		public float GetStdDev(int protocolId, string groupId)
		{
			float stDev=0;
			if(pList.Count>0 && protocolId<pList.Count && pList[protocolId].WellList.Count>0)
			{
				foreach(WellDetails wd in pList[protocolId].WellList)
				{
					if(wd.StandardReplicateGroupId.Equals(groupId))
					{
						stDev= wd.StDev;
						break;
					}
				}
			}
			return stDev;
		}
		/// <summary>
		/// Gets the cv value
		/// </summary>
		/// <param name="protocolId">Selected Protocol</param>
		/// <param name="groupId">Well Group ID</param>
		/// <returns>The cv value for the group id passed</returns>
		public string GetCV(int protocolId, string groupId)
		{
			string cv="";
			if(pList.Count>0 && protocolId<pList.Count && pList[protocolId].WellList.Count>0)
			{
				foreach(WellDetails wd in pList[protocolId].WellList)
				{
					if(wd.StandardReplicateGroupId.Equals(groupId))
					{
						cv = wd.CVValue.ToString();
						break;
					}
				}

			}
			return cv;
		}
		/// <summary>
		/// Gets the path len
		/// </summary>
		/// <param name="protocolId"></param>
		/// <param name="groupId"></param>
		/// <returns></returns>
		public string GetPathLen(int protocolId, string groupId)
		{
			string pathLen="";
			if(pList.Count>0 && protocolId<pList.Count && pList[protocolId].WellList.Count>0)
			{
				foreach(WellDetails wd in pList[protocolId].WellList)
				{
					if(wd.StandardReplicateGroupId.Equals(groupId))
					{
						pathLen= wd.Volume.ToString();
						break;
					}
				}

			}
			return pathLen;
		}
		/// <summary>
		/// Gets the extinction coeff
		/// </summary>
		/// <param name="protocolId"></param>
		/// <param name="groupId"></param>
		/// <returns></returns>
		public string GetExtCoeff(int protocolId, string groupId)
		{
			string extCoeff="";
			if(pList.Count>0 && protocolId<pList.Count && pList[protocolId].WellList.Count>0)
			{
				foreach(WellDetails wd in pList[protocolId].WellList)
				{
					if(wd.StandardReplicateGroupId.Equals(groupId))
					{
						// The extinction coefficient is stored as text with "." as the decimal
						// point. It is converted to the regional separator for display, and a null
						// value is passed through unchanged.
						extCoeff= wd.ExtCoeff ==null?wd.ExtCoeff: wd.ExtCoeff.Replace(".",Modulus.RegionalSettings.DecimalSeperator);
						break;
					}
				}

			}
			return extCoeff;
		}
		/// <summary>
		/// Gets teh signalblank ratio
		/// </summary>
		/// <param name="protocolId"></param>
		/// <param name="groupId"></param>
		/// <returns></returns>
		public string GetSignalBlankRatio(int protocolId, string groupId)
		{
			string sbRatio="";
			if(pList.Count>0 && protocolId<pList.Count && pList[protocolId].WellList.Count>0)
			{
				foreach(WellDetails wd in pList[protocolId].WellList)
				{
					if(wd.StandardReplicateGroupId.Equals(groupId))
					{
						sbRatio=wd.SignalBlankRatio.ToString();
						break;
					}
				}
			}
			return sbRatio;
		}
		/// <summary>
		/// retrieves teh concentration
		/// </summary>
		/// <param name="protocolId"></param>
		/// <param name="groupId"></param>
		/// <param name="standard"></param>
		/// <param name="dilution"></param>
		/// <returns></returns>
		public string GetConcentration(int protocolId, string groupId, bool standard, bool dilution)
		{
			string conc="";
			if(pList.Count>0 && protocolId<pList.Count && pList[protocolId].WellList.Count>0)
			{
				foreach(WellDetails wd in pList[protocolId].WellList)
				{
					if(wd.StandardReplicateGroupId.Equals(groupId))
					{
						if(dilution)
						{
							if(wd.SelectState==SelectState.UNKNOWN)
							{
								// For unknowns a dilution of 1 is shown as 0.
								float temp = wd.ConcDil;temp=temp==1?0:temp;
								conc=temp.ToString();
							}
							else
							{
								conc="n/a";
							}
						}
						else if(standard)
						{
							if(wd.SelectState==SelectState.STANDARD)
							{
								float temp=wd.ConcDil;
								conc=temp.ToString();
							}
							else
							{
								conc="n/a";
							}
						}
						else
						{
							if(wd.SelectState==SelectState.UNKNOWN)
							{
								conc=wd.AvgCalcConc.ToString();
							}
							else
							{
								conc="n/a";
							}
						}
						break;
					}
				}
			}
			// A float NaN renders as "NaN" under ToString, and it is replaced with the same "n/a"
			// used for non-matching wells.
			if(conc=="NaN")
			{
				conc="n/a";
			}
			return conc;
		}
		/// <summary>
		/// Gets the start time
		/// </summary>
		/// <param name="protocolId"></param>
		/// <param name="readNumber"></param>
		/// <returns></returns>
		public string[] GetStartTime(int protocolId,int readNumber)
		{
			string[] startTime=new string[1];
			if(protocolId<pList.Count)
			{
				foreach(WellDetails wd in pList[protocolId].WellList)
				{
					// Only the first well's start time is used. readNumber is not checked, and an
					// empty well list leaves the single array slot null.
					startTime[0]=wd.StartTime[readNumber].ToString();
					break;
				}
			}
			return startTime;
		}
		/// <summary>
		/// Gets the well count
		/// </summary>
		/// <param name="protocolId"></param>
		/// <returns></returns>
		public int GetWellCount(int protocolId)
		{
			if(protocolId<pList.Count)
			{
				wellCount=pList[protocolId].WellList.Count;
			}
			return wellCount;
		}
		/// <summary>
		/// Gets the well repeats
		/// </summary>
		/// <param name="protocolId"></param>
		/// <returns></returns>
		public int GetRepeats(int protocolId)
		{
			if(pList.Count>0 && protocolId<pList.Count && pList[protocolId].WellList.Count>0)
			{
				// Repeats come from the first well only, so every well is assumed to share the
				// same run count.
				wellRepeats=pList[protocolId].WellList[0].RunNumber;
				// for scanning its one run one readnumber hence repeats will be the number of readnumbers
				if(pList[protocolId].Type == OperationType.Absorbance && pList[protocolId].MultiReadsPerWell && pList[protocolId].WellList[0].Result!=null)
				{
					// A scanning absorbance read stores one result per read number, so repeats are
					// capped at the actual result count.
					wellRepeats=Math.Min(wellRepeats,pList[protocolId].WellList[0].Result.Count);
				}

			}
			return wellRepeats;
		}

		/// <summary>
		/// Check if a protocol needs two injectors
		/// </summary>
		/// <param name="protocolId"></param>
		/// <returns></returns>
		public bool AreBothInjectorsSelected(int protocolId)
		{
			// Both injectors count only for non-kinetic protocols. Kinetic protocols always return
			// false.
			if(pList.Count>0 && protocolId<pList.Count && pList[protocolId].Inject[0] && pList[protocolId].Inject[1] && pList[protocolId].Kinetics ==false)
			{
				return true;
			}
			else
			{
				return false;
			}

		}

		/// <summary>
		/// Gets the well result for an individual well
		/// </summary>
		/// <param name="protocolId"></param>
		/// <param name="label"></param>
		/// <param name="readNumber"></param>
		/// <returns></returns>
		public string GetIndividualWellData(int protocolId, string label, int readNumber)
		{
			string individualWellData="";
			string type="";
			double dResult=0;
			type = GetProtocolType(protocolId);
			if(pList.Count>0 && protocolId<pList.Count)
			{
				foreach(WellDetails wd in pList[protocolId].WellList)
				{
					// Unlike the other label lookups, this one tolerates wells that have a null
					// label.
					if(wd.WellLabel!=null && wd.WellLabel.Equals(label))
					{
						if(type=="Absorbance")
						{
							bool odItemExists=false;
							// if its  a multi wavelength read then check twice
							if(pList[protocolId].WaveLengthCount[0]==2)
							{
								if(readNumber<pList[protocolId].RunCount)
								{
									if(wd.OD.Count>(readNumber*2))
										// if its the first readnumber try result[wellrun]
										odItemExists=true;
								}
								else
								{
									// This changes the parameter in place. Any use of readNumber
									// after this point sees the rebased value, not the caller's
									// one.
									readNumber-=pList[protocolId].RunCount;
									int temp=readNumber*2+1;
									// if its not the first readnumber then try result[wellrun*2+1]
									if(wd.OD.Count>temp)
									{
										// calculate the revers index
										int mId=(wd.OD.Count-1)/2;
										// This repeats the reverse-index arithmetic in
										// GetWellData. readNumber itself is overwritten here, so
										// the OD lookup below uses the rebased, reversed index.
										readNumber=mId-readNumber+temp;
										odItemExists=true;
									}
								}
							}
							else
							{
								odItemExists=(wd.OD.Count>readNumber);
							}

							if(odItemExists==true)
							{
								dResult=Convert.ToDouble(wd.OD[readNumber]);
								individualWellData=dResult>=1e+08?"SAT":wd.OD[readNumber].ToString();
								break;
							}

						}
						else if(type=="Luminescence")
						{
							if(wd.Result.Count>readNumber)
							{
								dResult=Convert.ToDouble(wd.Result[readNumber]);
								individualWellData=dResult>=1e+26?"SAT":wd.Result[readNumber].ToString();
								break;
							}
						}
						else if(type=="Fluorescence")
						{
							if(wd.Result.Count>readNumber)
							{
								dResult=Convert.ToDouble(wd.Result[readNumber]);
								individualWellData=dResult>=1e+08?"SAT":wd.Result[readNumber].ToString();
								break;
							}
						}
						// A matching label with no in-range reading stops the search and returns
						// an empty string.
						break;
					}
				}
			}
			return individualWellData;
		}

		public string GetCurveFit(int protocolId)
		{
			string curveFit="";
			if(pList.Count>0 && protocolId<pList.Count)
			{
				curveFit=pList[protocolId].CurveFit;
			}
			return curveFit;
		}

		/// <summary>
		/// Get the Incubation Temperature
		/// </summary>
		/// <returns>float</returns>
		public float GetTemperature(int protocolId)
		{
			if(pList.Count>0  && protocolId<pList.Count)
			{
				temperature = pList[protocolId].IncubateTemp;
			}
			return temperature;
		}
		/// <summary>
		/// Get the Incubation Time
		/// </summary>
		/// <returns></returns>
		public int GetTime(int protocolId)
		{
			if(pList.Count>0  && protocolId<pList.Count)
			{
				time = pList[protocolId].IncubateTime;
			}
			return time;
		}
		/// <summary>
		/// Get the number of Wells in the Plate
		/// </summary>
		/// <returns></returns>
		public int GetNumberOfWells(int protocolId)
		{
			if(pList.Count>0 && protocolId<pList.Count)
			{
				// The well count comes from the plate geometry rather than the stored well list,
				// so it can differ from GetWellCount.
				numberOfWells = pList[protocolId].PlateColumns * pList[protocolId].PlateRows;
			}
			return numberOfWells;
		}
		/// <summary>
		/// Get the columns in the plate
		/// </summary>
		/// <returns></returns>
		public int GetPlateCols(int protocolId)
		{
			if(pList.Count>0 && protocolId<pList.Count)
			{
				plateCols = pList[protocolId].PlateColumns;
			}
			return plateCols;
		}
		/// <summary>
		/// Get the rows in a plate
		/// </summary>
		/// <returns></returns>
		public int GetPlateRows(int protocolId)	
		{
			if(pList.Count>0 && protocolId<pList.Count)
			{
				plateRows = pList[protocolId].PlateRows;
			}
			return plateRows;
		}
		/// <summary>
		/// Get the protocol name
		/// </summary>
		/// <param name="protocolId"></param>
		/// <returns></returns>
		public string GetProtocolName(int protocolId)
		{
			if(pList.Count>0 && protocolId<pList.Count)
			{
				name =  pList[protocolId].Label;
			}
			return name;
		}
		/// <summary>
		/// Get the Dispense Details for the protocol
		/// </summary>
		/// <param name="protocolId"></param>
		/// <returns></returns>
		public string GetDispenseDetails(int protocolId)
		{
			string details = "";
			if(pList.Count>0 && protocolId<pList.Count)
			{
				details = GetProtocolType(protocolId);
				if(pList[protocolId].Inject[0]==true)
				{
					details += Modulus.RegionalSettings.RecordSeparator + " " +pList[protocolId].Volume[0] + "µl per well (Injector 1)";
				}
				if(pList[protocolId].Inject[1]==true)
				{
					details += Modulus.RegionalSettings.RecordSeparator + " " +pList[protocolId].Volume[1] + "µl per well (Injector 2)";
				}
			}
			return details;
		}
		/// <summary>
		/// Get the Shaking Details of the protocol
		/// </summary>
		/// <param name="protocolId"></param>
		/// <returns></returns>
		public string GetShakingDetails(int protocolId)
		{
			string details = "";
			if(pList.Count>0 && protocolId<pList.Count)

			{
				details = GetProtocolType(protocolId) + Modulus.RegionalSettings.RecordSeparator + " " + pList[protocolId].ShakeTime+"secs" + Modulus.RegionalSettings.RecordSeparator + " " + pList[protocolId].ShakeIntensity + Modulus.RegionalSettings.RecordSeparator + " " + pList[protocolId].ShakeType;
			}
			return details;
		}
		/// <summary>
		/// Get the Incubation Details of the protocol
		/// </summary>
		/// <param name="protocolId"></param>
		/// <returns></returns>
		public string GetIncuabtionDetails(int protocolId)
		{
			string details = "";
			if(pList.Count>0 && protocolId<pList.Count)
			{
				details = GetProtocolType(protocolId) + Modulus.RegionalSettings.RecordSeparator + " " + pList[protocolId].IncubateTime + "secs" + Modulus.RegionalSettings.RecordSeparator + " " + pList[protocolId].IncubateTemp + "°C";
			}
			return details;
		}
		/// <summary>
		/// Get the Absorbance details of the protocol
		/// </summary>
		/// <param name="protocolId"></param>
		/// <returns></returns>
		public string GetAbsDetails(int protocolId)
		{
			string details="";
			string strWL2="";
			string strWL1="";
			string strWL2Concat="";
			string strScanning="";
			if(pList.Count>0 && protocolId<pList.Count)
			{
				// dynamic wavelength setting, get the value that user entered eg: 405/690 then it will be "5"
				if(pList[protocolId].WaveLengthCount[0]==2)
				{
					if(pList[protocolId].WaveLength1[0]=="A" || pList[protocolId].WaveLength1[0]=="B")
					{
						strWL1="(" + pList[protocolId].WaveLength1[1] + ")";
					}
				}
				if(pList[protocolId].WaveLengthCount[0]==2)
				{
					if(pList[protocolId].WaveLength2[0]=="A" || pList[protocolId].WaveLength2[0]=="B")
					{
						strWL2="(" + pList[protocolId].WaveLength2[1] + ")";
					}
				}
				// The second wavelength is included only for dual-wavelength reads.
				strWL2Concat=pList[protocolId].WaveLengthCount[0]==2?Modulus.RegionalSettings.RecordSeparator + " " + pList[protocolId].WaveLength2[0] + strWL2 + "nm":"";
				strScanning= pList[protocolId].MultiReadsPerWell==true?Modulus.RegionalSettings.RecordSeparator + " well scanning":"";
				details = GetProtocolType(protocolId) + Modulus.RegionalSettings.RecordSeparator + " " + pList[protocolId].WaveLength1[0] + strWL1 + "nm" + strWL2Concat +Modulus.RegionalSettings.RecordSeparator + " " + GetNumberOfWells(protocolId) + " well plate" + strScanning;
			}
			return details;
		}

		public bool IsScanning(int protocolId)
		{
			bool scanning=false;
			if(pList.Count>0 && protocolId<pList.Count && pList[protocolId].MultiReadsPerWell==true)
			{
				scanning=true;
			}
			return scanning;
		}

		public int GetWaveLengthCount(int protocolId)
		{
			int wavelengthCount=0;
			if(pList.Count>0 && protocolId<pList.Count)
			{
				wavelengthCount=Convert.ToInt32(pList[protocolId].WaveLengthCount[0]);
			}
			return wavelengthCount;
		}

		public string GetWaveLength(int protocolId, int index)
		{
			string wavelength="";
			if(pList.Count>0 && protocolId<pList.Count)
			{
				if(index==1)
				{
					wavelength=pList[protocolId].WaveLength1[0].ToString();
					if(wavelength=="A"||wavelength=="B")
					{
						wavelength=wavelength + "(" + pList[protocolId].WaveLength1[1] + ")";
					}
				}
				else if(index==2)
				{
					wavelength=pList[protocolId].WaveLength2[0].ToString();
					if(wavelength=="A"||wavelength=="B")
					{
						wavelength=wavelength + "(" + pList[protocolId].WaveLength2[1] + ")";
					}
				}
			}
			return wavelength;
		}

		/// <summary>
		/// Get the Luminescence details of the protocol
		/// </summary>
		/// <param name="protocolId"></param>
		/// <returns></returns>
		public string GetLumiDetails(int protocolId)
		{
			string details="";
			string scanning="";
			if(pList.Count>0 && protocolId<pList.Count)
			{	
				scanning=pList[protocolId].MultiReadsPerWell==true?Modulus.RegionalSettings.RecordSeparator + " well scanning":"";	
				details = GetProtocolType(protocolId);
				if(pList[protocolId].Inject[0]==true)
				{
					details += Modulus.RegionalSettings.RecordSeparator + " " +pList[protocolId].Volume[0] + "µl per well (Injector 1)" + Modulus.RegionalSettings.RecordSeparator +  " " + pList[protocolId].Delay[0] + "sec";
				}
				if(pList[protocolId].Inject[1]==true)
				{
					details += Modulus.RegionalSettings.RecordSeparator + " " +pList[protocolId].Volume[1] + "µl per well (Injector 2)" + Modulus.RegionalSettings.RecordSeparator +  " " + pList[protocolId].Delay[1] + "sec";
				}
				details += Modulus.RegionalSettings.RecordSeparator + " " +GetRepeats(protocolId) + "repeats" + Modulus.RegionalSettings.RecordSeparator + " " + GetNumberOfWells(protocolId) + " well plate" + scanning;
			}
			return details;
		}
		/// <summary>
		/// Get the fluorescence details
		/// </summary>
		/// <param name="protocolId"></param>
		/// <returns></returns>
		public string GetFluoDetails(int protocolId)
		{
			string details="";
			string scanning="";
			if(pList.Count>0 && protocolId<pList.Count)
			{
				scanning=pList[protocolId].MultiReadsPerWell==true?Modulus.RegionalSettings.RecordSeparator + " well scanning":"";				
				details = GetProtocolType(protocolId) + Modulus.RegionalSettings.RecordSeparator + " " + pList[protocolId].FluoroFilter;
				if(pList[protocolId].Inject[0]==true)
				{
					details += Modulus.RegionalSettings.RecordSeparator + " " +pList[protocolId].Volume[0] + "µl per well (Injector 1)" + Modulus.RegionalSettings.RecordSeparator +  " " + pList[protocolId].Delay[0]+ "sec";
				}
				if(pList[protocolId].Inject[1]==true)
				{
					details += Modulus.RegionalSettings.RecordSeparator + " " +pList[protocolId].Volume[1] + "µl per well (Injector 2)" + Modulus.RegionalSettings.RecordSeparator +  " " + pList[protocolId].Delay[1] + "sec";
				}
				details += Modulus.RegionalSettings.RecordSeparator + " " +GetRepeats(protocolId) + "repeats" + Modulus.RegionalSettings.RecordSeparator + " " + GetNumberOfWells(protocolId) + " well plate" + scanning;
			}
			return details;
		}

		public string GetExperimentNotes()
		{
			if(pList.Count>0)
			{
				// Notes are taken from the first protocol only, so they are shared by the whole
				// file.
				experimentNotes = pList[0].ExperimentNotes;
			}
			return experimentNotes;
		}


		/// <summary>
		/// Updates Total Number of Protocols
		/// </summary>
		public void LoadProperties()
		{
			protocolCount = pList.Count;
		}

		/// <summary>
		/// Retrieves the protocol type
		/// </summary>
		/// <param name="protocolId"></param>
		/// <returns></returns>
		public string GetProtocolType(int protocolId)
		{
			string type="";
			OperationType opType=OperationType.UserPrompt;
			// An out-of-range id falls back to UserPrompt rather than throwing. The type-string
			// comparisons elsewhere then match none of the measurement types.
			if(pList.Count>protocolId)
			{
				opType=pList[protocolId].Type;
			}
			switch(opType)
			{
				case OperationType.Absorbance:
					type="Absorbance";
					break;
				case OperationType.Luminescence:
					type="Luminescence";
					break;
				case OperationType.Fluorescence:
					type="Fluorescence";
					break;
				case OperationType.Shaking:
					type="Shaking";
					break;
				case OperationType.Incubation:
					type="Incubation";
					break;
				case OperationType.Dispense:
					type="Dispense";
					break;
				case OperationType.UserPrompt:
					type="UserPrompt";
					break;
			}
			return type;

		}


	}
}

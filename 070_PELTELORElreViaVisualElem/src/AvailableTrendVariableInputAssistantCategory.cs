/*
 * Supplies the input assistant with the trend variable names for one packet, found by matching the
 * packet name. It works in one of two modes, fixed by the constructor. In remote mode it lists the
 * names handed in at construction. Otherwise it finds the application of the requesting object,
 * reads each trend recording manager object in that application, and takes the variables of the
 * trend record whose packet name matches. GetItems passes the request straight to CollectItems,
 * and the flag members keep no state.
 */
using System;
using System.Collections;
using System.Collections.Generic;


using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Application;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.GVLObject;
using _3S.ElreVia.Utilities;
using _3S.ElreVia.InputAssistant;
using _3S.ElreVia.TrendRecordingObjects;
using System.Windows.Forms;
using _3S.ElreVia.TextDocument;
using _3S.ElreVia.Core.Objects;

using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// An IInputAssistantCategory implementation filling the available variables
    /// </summary>
    public class AvailableTrendVariableInputAssistantCategory : IInputAssistantCategory2
    {
		#region fields
		/// <summary>
		/// Set only by the remote constructor; while it is null, remote mode yields an empty list.
		/// </summary>
		string[] _arVariablesToUse;
		/// <summary>
		/// Chooses the branch in CollectItems: the fixed list when true, the project lookup when
		/// false.
		/// </summary>
		bool _bForRemoteTrend = false;
		/// <summary>
		/// Compared with each trend record's packet name in project mode and also returned as the
		/// category Name.
		/// </summary>
		string _stName = "Trendname";
		#endregion

		#region constructors
		/// <summary>
        /// Constructor for category without subcategories.
        /// </summary>
        public AvailableTrendVariableInputAssistantCategory(string stPacketname)
        {
            _stName = stPacketname;
		}

		/// <summary>
		/// Constructor for remote trend 
		/// </summary>
		public AvailableTrendVariableInputAssistantCategory(string stPacketname, string[] arVariablesToUse)
		{
			_stName = stPacketname;
			_arVariablesToUse = arVariablesToUse;
			_bForRemoteTrend = true;
		}
		#endregion

		#region IInputAssistantCategory Members

		public bool EnableStructuredView
		{
			get { return false; }
		}

		public string Name
		{
			get
			{
				return _stName;
			}
			set
			{
				_stName = value;
			}
		}

		/// <summary>
		/// bStructuredView is not used, since EnableStructuredView is false and the list is always
		/// flat.
		/// </summary>
		public IInputAssistantItem[] GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid)
		{
			return CollectItems(nProjectHandle, objectGuid);
		}

		public bool Sorted
		{
			get { return true; }
		}
		#endregion

		#region IInputAssistantCategory2 Members

		/// <summary>
		/// No flag is stored, so this returns false and SetFlag discards its arguments.
		/// </summary>
		public bool GetFlag(CategoryFlags cfFlag)
		{
			return false;
		}

		/// <summary>
		/// Returns false without looking at the project, so the category is offered even when
		/// GetItems would give an empty array.
		/// </summary>
		public bool IsEmpty(int nProjectHandle, Guid objectGuid)
		{
			return false;
		}

		public void SetFlag(CategoryFlags cfFlags, bool bSetTrue)
		{
		}
		#endregion

		/// <summary>
        /// Returns all variables that can be used. Which are there depends on the current device and the settings
        /// in the <see cref="_3S.ElreVia.TrendRecordingObjects.ITrendRecordingManagerObject"/>
        /// </summary>
        private TrendVarsInputAssistantItem[] CollectItems(int nRequestingProjHandle, Guid gdrequestingObj)
        {
            ArrayList alItems = new ArrayList();
			// An empty requesting guid gives an empty array in both modes, because this check runs
			// before the mode is tested.
			if (Guid.Empty == gdrequestingObj) return new TrendVarsInputAssistantItem[0];

			if (_bForRemoteTrend)
			{
				if (null != _arVariablesToUse)
				{
					foreach (string stVar in _arVariablesToUse)
					{
						alItems.Add(new TrendVarsInputAssistantItem(stVar));
					}
				}
				else
					return new TrendVarsInputAssistantItem[0];

			}
			else
			{
                Guid gdApplication = Utilities.GetApplicationGuid(nRequestingProjHandle, gdrequestingObj);
                // Without an owning application there are no trend managers to search, so the
                // result is empty.
                if (Guid.Empty == gdApplication) return new TrendVarsInputAssistantItem[0];
                IMetaObjectStub[] aTargetTrecObjs = Utilities.FindApplicationObjectsByType(nRequestingProjHandle, typeof(ITrendRecordingManagerObject3), gdApplication);
                foreach (IMetaObjectStub metaObjectStub in aTargetTrecObjs)
                {
                    ITrendRecordingManagerObject3 tcMgr = APEnvironment.ObjectMgr.GetObjectToRead(metaObjectStub.ProjectHandle, metaObjectStub.ObjectGuid).Object as ITrendRecordingManagerObject3;
                    foreach (ITrendRecordingObject2 tcObject in tcMgr.TrendRecord)
                    {
                        // Die Variablen erst hier suchen, weil Variablenlisten von Trendlisten unterschiedlich sein können:
                        if (tcObject.Packet.PacketName == _stName)
                        {
                            foreach (ITraceMgrVariable tmVariable in tcObject.Packet.Variables)
                            {
                                alItems.Add(new TrendVarsInputAssistantItem(tmVariable.VariableName));
                            }
                            // Stops at the first matching record in this manager only; the outer
                            // loop goes on, so a match in each further manager adds its names
                            // again, duplicates included.
                            break;
                        }
                    }
                }
            }
            // The untyped list is copied into the typed array the interface needs, keeping the
            // order the names were added in.
            TrendVarsInputAssistantItem[] items = new TrendVarsInputAssistantItem[alItems.Count];
            alItems.CopyTo(items);
            return items;
        }
    }
}

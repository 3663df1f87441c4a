/*
 * Represents an alarm configuration in the project tree. It decides where it may be placed and
 * which children it takes. It writes its alarm classes, alarm groups, referenced images and fonts
 * as one XML string, and it supplies generated structured text as a language model. The XML is
 * built from object lists queried through APEnvironment.ObjectMgrUtilities, which private helpers
 * write element by element. GetLanguageModel2 reads the _bInBeforeCompile flag, which
 * PutLanguageModel raises only while it runs, to choose whether and how DoGetLanguageModel
 * generates code. Ids for child elements come from a private generator whose state is saved and
 * restored as a string.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration;
using PELTELOR.ElreVia.AlarmConfigurationObjects.AlarmClass;
using _3S.ElreVia.ApplicationObject;
// using _3S.ElreVia.Compiler; (not in the host stand-in; nothing of it is used)
using _3S.ElreVia.Core;
// using _3S.ElreVia.Core.Compiler; (not in the host stand-in; nothing of it is used)
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Options;
// using _3S.ElreVia.Core.Tools; (not in the host stand-in; nothing of it is used)
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.ObjectManagerUtilities;
using _3S.ElreVia.Utilities;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
	/// <summary>The representation of an alarm configuration object</summary>
	[TypeGuid("{C0A56CE5-14A3-4757-AC56-3EAB44C974B3}")]
	[StorageVersion("3.4.3.0")]
	public class AlarmConfigurationObject : AlarmConfigurationChildObject, IAlarmConfigurationObject2, ILanguageModelProvider3
	{
        /// <summary>If language model generation is allowed or not</summary>
        private Boolean _bInBeforeCompile = false;

        /// <summary>The language model data</summary>
        [DefaultSerialization("LanguageModelData")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.Reference)]
        private AlarmConfigurationLanguageModelData _alarmConfigurationLanguageModelData = new AlarmConfigurationLanguageModelData();

        /// <summary>
        /// The unique id generator of the alarm configuration object.
        /// maintains ids for child elements, e.g. alarms or alarm classes
        /// </summary>
        private ChildElementUniqueIdGenerator _idGen = new ChildElementUniqueIdGenerator();

        #region construction/destruction
		
		/// <summary>
		/// Default constructor.
		/// </summary>
		public AlarmConfigurationObject()
			: base()
		{
		}

        #endregion construction/destruction

        #region IAlarmConfigurationObject Members

        private void AddAlarmClass(XmlTextWriter xmlwriter, IAlarmClassObject alarmClass)
        {
            // A null class is skipped with no element written. This covers objects that the
            // caller's 'as' cast could not turn into IAlarmClassObject.
            if (null != alarmClass)
            {
                xmlwriter.WriteStartElement("alarmclass");
                xmlwriter.WriteAttributeString("name", alarmClass.MetaObject.Name);
                // XmlConvert writes the priority in culture-independent form, so the description
                // does not vary with the machine's locale.
                xmlwriter.WriteAttributeString("priority", XmlConvert.ToString(alarmClass.Priority));
                xmlwriter.WriteEndElement();
            }
        }

        /// <summary>
        /// Writes one empty alarmgroup element carrying the group name, its alarm count and the
        /// name of its text list.
        /// </summary>
        private void AddAlarmGroup(XmlTextWriter xmlwriter, IAlarmGroupObject alarmGroup)
        {
            if (null != alarmGroup)
            {
                xmlwriter.WriteStartElement("alarmgroup");
                xmlwriter.WriteAttributeString("name", alarmGroup.MetaObject.Name);
                int iCount = 0;
                IAlarm[] alarms = alarmGroup.Alarms;
                // A null Alarms array is reported as countalarms="0" rather than causing an
                // exception.
                if (null != alarms)
                {
                    iCount = alarms.Length;
                }
                xmlwriter.WriteAttributeString("countalarms", XmlConvert.ToString(iCount));
                string stName = string.Empty;
                // A group whose text list cannot be resolved still produces an element, with an
                // empty textlist attribute. TextListNotFoundException is swallowed only for this
                // one attribute.
                try
                {
                    stName = alarmGroup.TextList.MetaObject.Name;
                }
                catch (TextListNotFoundException)
                {
                    ;
                }
                xmlwriter.WriteAttributeString("textlist", stName);
                xmlwriter.WriteEndElement();
            }
        }

        /// <summary>
        /// Builds the XML description. The root alarmconfiguration element holds, in fixed order:
        /// alarmclasses, alarmgroups, referencedimages and fonts. Each child element is written
        /// only when its source yields something.
        /// </summary>
        public string GetAlarmConfigurationDescription()
        {
            StringWriter sw = new StringWriter();
            // No WriteStartDocument call is made, so the result has no XML declaration and starts
            // directly with the root element.
            XmlTextWriter xmlwriter = new XmlTextWriter(sw);
            xmlwriter.WriteStartElement("alarmconfiguration");
            String stApplication = string.Empty;
            Guid applicationGuid = Guid.Empty;
            // Without an owning application object the application attribute is written as an
            // empty string.
            IMetaObjectStub part = APEnvironment.ObjectMgrUtilities.FindOwningObject(MetaObject.ProjectHandle, MetaObject.ObjectGuid, typeof(IApplicationObject));
            if (null != part)
            {
                stApplication = part.Name;
                applicationGuid = part.ObjectGuid;
            }
            xmlwriter.WriteAttributeString("application", stApplication);
            xmlwriter.WriteAttributeString("version", XmlConvert.ToString(1));


            // The group list is fetched first, but it is written only after the class list. The
            // element order in the output comes from the writing order below, not from the query
            // order.
            List<IObject> alarmGroupObjects =
                ((IObjectManagerUtilities)APEnvironment.ObjectMgrUtilities).GetAllObjects(
                    MetaObject.ProjectHandle,
                    typeof(IAlarmGroupObject),
                    MetaObject.ObjectGuid);

            List<IObject> alarmClassObjects =
                ((IObjectManagerUtilities)APEnvironment.ObjectMgrUtilities).GetAllObjects(MetaObject.ProjectHandle, typeof(IAlarmClassObject), MetaObject.ObjectGuid);
            // When there are no alarm classes, the alarmclasses element is left out entirely
            // rather than written empty.
            if ((null != alarmClassObjects) && (0 < alarmClassObjects.Count))
            {
                xmlwriter.WriteStartElement("alarmclasses");
                foreach (IObject obj in alarmClassObjects)
                {
                    AddAlarmClass(xmlwriter, obj as IAlarmClassObject);
                }
                xmlwriter.WriteEndElement();
            }
            if ((null != alarmGroupObjects) && (0 < alarmGroupObjects.Count))
            {
                int iCountLatchVariables = 0;
                int iCountMessages = 0;
                // These counts are recomputed by a separate query over the same groups. They are
                // maxima across all alarms, not totals.
                GetNumberOfLatchVariablesAndMessages(out iCountLatchVariables, out iCountMessages);
                xmlwriter.WriteStartElement("alarmgroups");
                xmlwriter.WriteAttributeString("countlatchvars", XmlConvert.ToString(iCountLatchVariables));
                xmlwriter.WriteAttributeString("countmessages", XmlConvert.ToString(iCountMessages));
                foreach (IObject obj in alarmGroupObjects)
                {
                    AddAlarmGroup(xmlwriter, obj as IAlarmGroupObject);
                }
                xmlwriter.WriteEndElement();
            }
            // The helper returns null when there is no owning application or no alarm class, and
            // then the element is skipped. An empty but non-null collection still produces an
            // empty referencedimages element.
            ICollection<IReferencedImagePool> imagePoolsReferencedByDisplayOptions = GetImagePoolsReferencedByDisplayOptions();
            if (null != imagePoolsReferencedByDisplayOptions)
            {
                xmlwriter.WriteStartElement("referencedimages");
                foreach (ReferencedImagePool referencedPool in imagePoolsReferencedByDisplayOptions)
                {
                    xmlwriter.WriteStartElement("imagepool");
                    xmlwriter.WriteAttributeString("name", referencedPool.ImagePoolName);
                    foreach (ImagePoolItemDescription item in referencedPool.ImagePoolItems)
                    {
                        xmlwriter.WriteStartElement("image");
                        xmlwriter.WriteAttributeString("id", item.ImageID);
                        xmlwriter.WriteAttributeString("filename", item.FileName);
                        xmlwriter.WriteEndElement();
                    }
                    xmlwriter.WriteEndElement();
                }
                xmlwriter.WriteEndElement();
            }
            // Fonts follow the same null rule as the image pools: null skips the fonts element,
            // and empty writes it with no children.
            ICollection<IAlarmFontDescription> fonts = GetFontsOfDisplayOptions();
            if (null != fonts)
            {
                xmlwriter.WriteStartElement("fonts");
                foreach (IAlarmFontDescription fontDescription in fonts)
                {
                    xmlwriter.WriteStartElement("font");
                    xmlwriter.WriteAttributeString("name", fontDescription.Name);
                    xmlwriter.WriteAttributeString("height", XmlConvert.ToString(fontDescription.Size));
                    xmlwriter.WriteAttributeString("flags", XmlConvert.ToString(fontDescription.Style));
                    xmlwriter.WriteEndElement();
                }
                xmlwriter.WriteEndElement();
            }
            xmlwriter.WriteEndElement();
            // Closing the writer flushes any buffered output into the StringWriter. Calling
            // ToString before this could return an incomplete document.
            xmlwriter.Close();
            return sw.ToString();
        }

        /// <summary>
        /// Collects the image pools used by the display options of every alarm class. The work is
        /// delegated to the static AlarmClassObject helper, together with the project handle and
        /// the owning application's guid.
        /// </summary>
        public ICollection<IReferencedImagePool> GetImagePoolsReferencedByDisplayOptions()
        {
            ICollection<IReferencedImagePool> imagePools = null;
            Guid applicationObjectGuid = Guid.Empty;
            IMetaObjectStub rootStub = APEnvironment.ObjectMgrUtilities.FindOwningObject(MetaObject.ProjectHandle, MetaObject.ObjectGuid, typeof(IApplicationObject));
            // Returns null both when no owning application exists and when no alarm class is
            // found. Callers must treat null as "nothing referenced".
            if (null != rootStub)
            {
                applicationObjectGuid = rootStub.ObjectGuid;
                List<IObject> alarmClasses =
                    ((IObjectManagerUtilities)APEnvironment.ObjectMgrUtilities).GetAllObjects(MetaObject.ProjectHandle, typeof(IAlarmClassObject), MetaObject.ObjectGuid);
                if ((null != alarmClasses) && (0 < alarmClasses.Count))
                {
                    imagePools = AlarmClassObject.GetImagePoolsReferencedByDisplayOptions(alarmClasses, MetaObject.ProjectHandle, applicationObjectGuid);
                }
            }
            return imagePools;
        }

        /// <summary>
        /// Mirrors GetImagePoolsReferencedByDisplayOptions, but gathers fonts. It returns null
        /// under the same two conditions.
        /// </summary>
        private ICollection<IAlarmFontDescription> GetFontsOfDisplayOptions()
        {
            ICollection<IAlarmFontDescription> fonts = null;
            Guid applicationObjectGuid = Guid.Empty;
            IMetaObjectStub rootStub = APEnvironment.ObjectMgrUtilities.FindOwningObject(MetaObject.ProjectHandle, MetaObject.ObjectGuid, typeof(IApplicationObject));
            if (null != rootStub)
            {
                applicationObjectGuid = rootStub.ObjectGuid;
                List<IObject> alarmClasses =
                    ((IObjectManagerUtilities)APEnvironment.ObjectMgrUtilities).GetAllObjects(MetaObject.ProjectHandle, typeof(IAlarmClassObject), MetaObject.ObjectGuid);
                if ((null != alarmClasses) && (0 < alarmClasses.Count))
                {
                    fonts = AlarmClassObject.GetFontsOfDisplayOptions(alarmClasses, MetaObject.ProjectHandle, applicationObjectGuid);
                }
            }
            return fonts;
        }

        /// <summary>
        /// Finds, across every alarm of every group, the highest used latch variable slot and the
        /// largest message count. Both outputs stay 0 when there is no owning application or no
        /// groups.
        /// </summary>
        private void GetNumberOfLatchVariablesAndMessages(out int iCountLatchVariables, out int iCountMessages)
        {
            iCountMessages = 0;
            int iCountVars = 0;
            Guid applicationObjectGuid = Guid.Empty;
            IMetaObjectStub rootStub = APEnvironment.ObjectMgrUtilities.FindOwningObject(MetaObject.ProjectHandle, MetaObject.ObjectGuid, typeof(IApplicationObject));
            if (null != rootStub)
            {
                applicationObjectGuid = rootStub.ObjectGuid;
                List<IObject> alarmGroupObjects =
                    ((IObjectManagerUtilities)APEnvironment.ObjectMgrUtilities).GetAllObjects(MetaObject.ProjectHandle, typeof(IAlarmGroupObject), MetaObject.ObjectGuid);
                if ((null != alarmGroupObjects) && (0 < alarmGroupObjects.Count))
                {
                    foreach (IObject obj in alarmGroupObjects)
                    {
                        IAlarm[] alarms = (obj as IAlarmGroupObject).Alarms;
                        if (null != alarms)
                        {
                            for (int iIndex = 0; iIndex < alarms.Length; iIndex++)
                            {
                                // Alarms that are not IAlarm3 only have two fixed latch variables
                                // and count as one message. Alarms that are IAlarm3 report a
                                // variable number of each.
                                IAlarm3 alarm = alarms[iIndex] as IAlarm3;
                                if (null == alarm)
                                {
                                    if (!string.IsNullOrEmpty(alarms[iIndex].LatchVariable2))
                                    {
                                        // A plain alarm with LatchVariable2 set counts as 2, even
                                        // if LatchVariable1 is empty. The slot position matters
                                        // here, not how many slots are filled.
                                        iCountVars = Math.Max(iCountVars, 2);
                                    }
                                    else if (!string.IsNullOrEmpty(alarms[iIndex].LatchVariable1))
                                    {
                                        iCountVars = Math.Max(iCountVars, 1);
                                    }
                                    iCountMessages = Math.Max(iCountMessages, 1);
                                }
                                else
                                {
                                    // Messages take the maximum over alarms. For example, alarms
                                    // with 2, 5 and 3 messages give iCountMessages = 5.
                                    iCountMessages = Math.Max(iCountMessages, alarm.CountMessages);
                                    int iCountAlarmLatchVariables = alarm.CountLatchVariables;
                                    bool bFoundLatchVariable = false;
                                    // Scans slots downward from CountLatchVariables to 1 and stops
                                    // at the first non-empty one. For example, with
                                    // CountLatchVariables 4, slots 4 and 3 empty and slot 2 set,
                                    // the result is 2.
                                    while (!bFoundLatchVariable && iCountAlarmLatchVariables >= 1)
                                    {
                                        if (string.IsNullOrEmpty(alarm.GetLatchVariable(iCountAlarmLatchVariables)))
                                        {
                                            iCountAlarmLatchVariables--;
                                        }
                                        else
                                        {
                                            bFoundLatchVariable = true;
                                        }
                                    }
                                    // An IAlarm3 with every slot empty leaves iCountVars unchanged
                                    // instead of lowering it.
                                    if (bFoundLatchVariable)
                                    {
                                        iCountVars = Math.Max(iCountVars, iCountAlarmLatchVariables);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Assigned only at the end, so the out parameter is set on every path, including the
            // paths that find no application.
            iCountLatchVariables = iCountVars;
        }

		#endregion
		#region IAlarmConfigurationObject2 Members

		/// <summary>Puts in the language model when opening SDI without project or when opening visu config.
		/// This is not logged to the output window.</summary>
		internal void PutLanguageModel()
		{
		    // Without a meta object nothing is put, and the flag is never raised.
		    if (null != _metaObject)
            {
                try
                {
                    // Allows language model generation in GetLanguageModel2() for this call.
                    _bInBeforeCompile = true;
                    APEnvironment.LanguageModelMgr.PutLanguageModel(this, false);
                }
                finally
                {
                    // Resetting the flag in finally keeps it from staying raised if
                    // PutLanguageModel throws. Otherwise later GetLanguageModel2 calls would keep
                    // taking the before-compile path.
                    _bInBeforeCompile = false;
                }
            }
        }

		/// <summary>Get the namespace for registration of user defined code completion items (functions). </summary>
		/// <value>is always empty</value>
		public Guid Namespace
		{
			get
			{
				return Guid.Empty;
			}
		}

        /// <summary>
        /// Accepts every name without inspecting it.
        /// </summary>
        public override bool CheckName(String stName)
        {
            return true;
        }

        public override bool CanRename
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// The position is ignored. Every position maps to the object's own name.
        /// </summary>
        public override string GetPositionText(long nPosition)
        {
            return _metaObject.Name;
        }

        /// <summary>is always null</summary>
        public override IEmbeddedObject[] EmbeddedObjects
        {
            get
            {
                return null;
            }
        }

        /// <summary>AlarmConfigurationObject does not implement IUniqueIdGenerator
        /// The reason is that there are no references to IAlarmConfigurationObject objects.
        /// EmbeddedObject, that's what IUniqueIdGenerator and IUniqueIdGenerator2 are used for,
        /// should return null.
        /// </summary>
        public override IUniqueIdGenerator UniqueIdGenerator
        {
            get
            {
                return null;
            }
        }


        /// <summary>
        /// The parent must be an application object that has no alarm configuration yet and is not
        /// itself inside another application object. The Alarms target setting must also be set.
        /// </summary>
        public override bool AcceptsParentObject(IObject parentObject)
        {
            return AlarmConfigurationCommon.AcceptsParentObject(parentObject);
        }

        /// <summary>
        /// Only IDatabaseFileAlarmStorageObject children are restricted. At most one is allowed,
        /// and only when the Storage target setting is set. Every other child type is accepted.
        /// </summary>
        public override bool AcceptsChildObject(Type childObjectType)
        {
            Boolean bAcceptsChild = true;
            if (typeof(IDatabaseFileAlarmStorageObject).IsAssignableFrom(childObjectType))
            {
                Int32 nCountChildObjects = APEnvironment.ObjectMgrUtilities.GetChildObjectCount(this, typeof(IDatabaseFileAlarmStorageObject));
                bAcceptsChild = (nCountChildObjects == 0);
                if (bAcceptsChild)
                {
                    bAcceptsChild = AlarmCommon.IsTargetSettingKeySet(this, LocalTargetSettings.Storage);
                }
            }
                
            return bAcceptsChild;
        }

        #endregion

        #region ILanguageModelProvider Members
        /// <summary>
        /// Decision table: if GE_V35_8 is false, it always generates with flag false. If GE_V35_8
        /// and GE_V35_13 are both true and it is outside PutLanguageModel, it generates with flag
        /// true. If GE_V35_8 is true and it is inside PutLanguageModel, it generates with flag
        /// false. If GE_V35_8 is true, GE_V35_13 is false and it is outside PutLanguageModel, it
        /// returns null.
        /// </summary>
        public string GetLanguageModel2(out System.Collections.Generic.List<System.Collections.Generic.List<string>> codeTables)
        {
            // The out list is created before any branch, so callers get an empty list even when
            // the method returns null.
            codeTables = new System.Collections.Generic.List<System.Collections.Generic.List<string>>();

            if (CompilerVersions.GE_V35_8)
            {
                if (CompilerVersions.GE_V35_13 && !_bInBeforeCompile)
                {
                    return DoGetLanguageModel(codeTables, true);
                }
                else
                {
                    // no language model in the context 'PreCompile'
                    if (_bInBeforeCompile)
                    {
                        // language model only in the context 'Before Compile'
                        return DoGetLanguageModel(codeTables, false);
                    }
                    else
                    {
                        // Returning null here means no language model is contributed outside
                        // PutLanguageModel on compilers from 3.5.8 up to, but not including,
                        // 3.5.13.
                        return null;
                    }
                }
            }
            else
            {
                return DoGetLanguageModel(codeTables, false);
            }
        }

        public bool NeedsContextForLanguageModelProvision
        {
            get { return false; }
        }

        public string GetLanguageModel()
        {
            // Passes no code table list and always uses the flag false, independent of compiler
            // version and of _bInBeforeCompile.
            return DoGetLanguageModel(null, false);
        }

        public void UpdateGuids()
        {
            // Replaces the stored language model data with a new instance, and whatever the old
            // one held is dropped. LanguageModelData returns this new instance afterwards.
            _alarmConfigurationLanguageModelData = new AlarmConfigurationLanguageModelData();
        }

		#endregion

        private String DoGetLanguageModel(List<List<String>> codeTables, Boolean bGenerateOnlyEnumsInPrecompileContext)
        {
            // A new generator is built on every call, so no generated state carries over between
            // language model requests.
            AlarmConfigurationSTCodeGenerator gen = new AlarmConfigurationSTCodeGenerator(this, bGenerateOnlyEnumsInPrecompileContext);
            return gen.GetLanguageModel(codeTables);
        }

        /// <summary>The language model data</summary>
        internal AlarmConfigurationLanguageModelData LanguageModelData
        {
            get
            {
                return _alarmConfigurationLanguageModelData;
            }
        }

        /// <summary>Generator pragma to mark the code to be associated with this IAlarmConfigurationObject with the uuid of this object</summary>
        internal String MessageGuidPragma
        {
            get
            {
                Guid guid = Guid.Empty;
                if (null != _metaObject)
                {
                    guid = _metaObject.ObjectGuid;
                }
                // The doubled braces are string.Format escapes, so the output reads
                // {nobp}{messageguid '...'} followed by a newline. The guid is in the default
                // hyphenated form without braces.
                return string.Format("{{nobp}}{{messageguid '{0}'}}\n", guid);
            }
        }

        #region private member for serialization
		/// <summary>Serialization of _idGen.</summary>
		[DefaultSerialization("UniqueIdGenerator")]
		[StorageVersion("3.4.4.0")]
		[StorageDefaultValue(null)]
		[DefaultDuplication(DuplicationMethod.Deep)]
		private String UniqueIdGeneratorString
		{
			get
			{
				// The generator's whole state is persisted as a single string, under the storage
				// name UniqueIdGenerator.
				return _idGen.StoreToString();
			}
			set
			{
				// Restoring writes into the existing _idGen rather than replacing it. Any
				// reference already handed out by GetChildElementUniqueIdGenerator therefore sees
				// the restored state.
				_idGen.RestoreFromString(value);
			}
		}
		#endregion

        #region UniqueIdGenerator
        /// <summary>Get the child element unique id generator.</summary>
        internal IUniqueIdGenerator GetChildElementUniqueIdGenerator()
        {
            // This is the generator for child elements. It is separate from the UniqueIdGenerator
            // property, which returns null.
            return _idGen;
        }

        /// <summary>
        /// class that implements the unique id generator for child elements of the alarm configuration object
        /// </summary>
        private class ChildElementUniqueIdGenerator : DefaultUniqueIdGenerator, IUniqueIdGenerator
        {
            /// <summary>
            /// Default constructor.
            /// </summary>
            public ChildElementUniqueIdGenerator(): base()
            {
            }

            /// <summary>
            /// Resets this instance: removes all used ids.
            /// </summary>
            void IUniqueIdGenerator.Reset()
            {
                // Each explicit interface member forwards to DefaultUniqueIdGenerator. Calls
                // through the IUniqueIdGenerator reference therefore share the same state that
                // UniqueIdGeneratorString saves and restores.
                base.Reset();
            }

            /// <summary>
            /// Get the next unique id.
            /// </summary>
            /// <param name="bMarkAsUsed">Mark the id as used.</param>
            /// <returns>The new id.</returns>
            long IUniqueIdGenerator.GetNext(bool bMarkAsUsed)
            {
                // Passing false returns an id without reserving it, so a later call may hand out
                // the same id. Use(nId) reserves it afterwards.
                return base.GetNext(bMarkAsUsed);
            }

            /// <summary>
            /// Marks the id as used.
            /// </summary>
            /// <param name="nId">The id.</param>
            void IUniqueIdGenerator.Use(long nId)
            {
                base.Use(nId);
            }

            /// <summary>
            /// Determines whether the id is used.
            /// </summary>
            /// <param name="nId">The id.</param>
            /// <returns>
            /// 	<c>true</c> if the id is used, otherwise <c>false</c>.
            /// </returns>
            bool IUniqueIdGenerator.IsUsed(long nId)
            {
                return base.IsUsed(nId);
            }

            /// <summary>
            /// Restore the state of this instance from string.
            /// </summary>
            /// <param name="st">The state as string.</param>
            void IUniqueIdGenerator.RestoreFromString(string st)
            {
                // Called from the UniqueIdGeneratorString setter during deserialization. The input
                // string comes from StoreToString.
                base.RestoreFromString(st);
            }

            /// <summary>
            /// Save the state of this instance to string.
            /// </summary>
            /// <returns>The state as string.</returns>
            string IUniqueIdGenerator.StoreToString()
            {
                return base.StoreToString();
            }
        }
        #endregion
    }
}
